/*
 * Describes a PDF label as a list of page fragments that can be stored as XML and turned into
 * printable output. PrintModel passes on only the first page's model, which for a page fragment is
 * its Data string.
 */
using BRIVOTEC.Desktop.Common.Interfaces;
using BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Fragments;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.PDF.Specification
{
    /// <summary>
    /// The XmlInclude registers PDFPageFragment so that sections of that type can be read back from
    /// XML.
    /// </summary>
    [Serializable]
    [Obsolete("Obsługa wydruków PDF ze względu na problemy z wyświetlaniem PDF w oknach przeglądarki w Electron 8.31.2, zostaje wyłączona.")]
    [XmlType("PDF")]
    [XmlInclude(typeof(PDFPageFragment))]
    [ExcludeFromCodeCoverage]
    public class PDFLabelSpecification : ILabelSpecification, ILabelSpecification<PDFPageFragment>
    {
        /// <summary>
        /// Sekcje do wydrukowania
        /// </summary>
        [XmlArray("Sections")]
        public List<PDFPageFragment> LabelSections { get; set; }

        /// <summary>
        /// Konstruuje obiekt specyfikacji etykiet.
        /// </summary>
        public PDFLabelSpecification()
        {

        }

        /// <summary>
        /// Stworzenie wydruku specyfikacji PDF.
        /// </summary>
        /// <returns>Wydruk specyfikacji PDF.</returns>
        public string PrintModel()
        {
            // Later sections are ignored. An empty list, or a first section whose Data is null,
            // yields an empty string rather than null.
            return LabelSections
                                .FirstOrDefault()?
                                .PrintModel() ?? string.Empty;
        }
    }
}
