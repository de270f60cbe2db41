/*
 * Response carrying Name, Extension, a long Size, the Content as a string and a DanePodpisu
 * Signature.
 */
using BRIVOTEC.Desktop.Common.Base;

namespace BRIVOTEC.Desktop.Common;

public class ZadaniePobieraniaPlikuResponse : ResponseBase
{
    public string Name { get; set; }

    public string Extension { get; set; }

    public long Size { get; set; }

    public string Content { get; set; }
    
    public DanePodpisu Signature { get; set; }
}
