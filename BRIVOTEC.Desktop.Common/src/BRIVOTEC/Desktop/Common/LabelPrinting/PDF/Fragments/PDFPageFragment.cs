using BRIVOTEC.Desktop.Common.Interfaces;
using System;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Fragments
{
    /// <summary>
    /// Strona PDF do wydruku.
    /// </summary>
    [Obsolete("Obsługa wydruków PDF ze względu na problemy z wyświetlaniem PDF w oknach przeglądarki w Electron 8.31.2, zostaje wyłączona.")]
    [XmlType("PDFRemotePath")]
    public class PDFPageFragment : IRawCode
    {
        /// <summary>
        /// Ścieżka do pliku w chmurze.
        /// </summary>
        [XmlText]
        [XmlAttribute("Data")]
        public string Data { get; set; }

        /// <summary>
        /// Stworzenie wydruku strony PDF.
        /// </summary>
        /// <returns>Ścieżka do pliku w chmurze.</returns>
        public string PrintModel()
        {
            // The path is returned as stored, with no checks; null passes through.
            return Data;
        }
    }
}
