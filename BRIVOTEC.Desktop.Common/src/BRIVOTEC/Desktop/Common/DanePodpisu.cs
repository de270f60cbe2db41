/*
 * Holds a SignatureType, the CzyKontrasygnata flag and a nested DaneZancznikaCzasu record whose
 * only member is a TSA server URL.
 */
using FileMonitor.Module.Signatures;

namespace BRIVOTEC.Desktop.Common;

public class DanePodpisu
{
    public SignatureType Type { get; set; }

    public bool CzyKontrasygnata { get; set; }

    public DaneZancznikaCzasu ZancznikCzasu { get; set; }

    public class DaneZancznikaCzasu
    {
        public string UrlSerweraTSA { get; set; }
    }
}
