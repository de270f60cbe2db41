using BRIVOTEC.Desktop.Common.Extensions;
using BRIVOTEC.Desktop.Common.Interfaces;
using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments;
using FileMonitor.Common.Enums;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Specification
{
    /// <summary>
    /// Specyfikacja dla EPL.
    /// </summary>
    [XmlType("Label")]
    [XmlInclude(typeof(EPLAztecCodeFragment))]
    [XmlInclude(typeof(EPLBarCodeFragment))]
    [XmlInclude(typeof(EPLQRCodeFragment))]
    [XmlInclude(typeof(EPLTextCodeFragment))]
    public class EPLLabelSpecification : ILabelSpecification, ILabelSpecification<EPLCodeFragmentBase>
    {
        /// <summary>
        /// Konstruuje obiekt specyfikacji dla EPL.
        /// </summary>
        public EPLLabelSpecification()
        {
            // Width, length and sections stay unset here; PrintModel throws if LabelSections is
            // still null.
            DarknessLevel = Darkness.Darkness7;
        }

        /// <summary>
        /// Konstruuje obiekt specyfikacji dla EPL ze zmienioną ciemnością.
        /// </summary>
        /// <param name="labelDarkness">Stopień ciemności etykiety.</param>
        /// <param name="width">Szerokość etykiety.</param>
        /// <param name="length">Długość etykiety.</param>
        public EPLLabelSpecification(Darkness labelDarkness, int width, int length)
        {
            // Width and length are not range-checked and are printed as given.
            LabelLength = length;
            LabelWidth = width;
            DarknessLevel = labelDarkness;
        }

        /// <summary>
        /// Szerokość etykiety.
        /// </summary>
        [XmlAttribute("Width")]
        public int LabelWidth { get; set; }

        /// <summary>
        /// Wysokość etykiety.
        /// </summary>
        [XmlAttribute("Height")]
        public int LabelLength { get; set; }

        /// <summary>
        /// Stopień ciemności etykiety.
        /// </summary>
        [XmlAttribute("Darkness")]
        public Darkness DarknessLevel { get; set; }

        /// <summary>
        /// Sekcje do wydrukowania
        /// </summary>
        [XmlArray("Sections")]
        public List<EPLCodeFragmentBase> LabelSections { get; set; }

        /// <summary>
        /// Stworzenie wydruku specyfikacji EPL.
        /// </summary>
        /// <returns>Wydruk specyfikacji EPL.</returns>
        public string PrintModel()
        {
            var sb = new StringBuilder();
            // N clears the image buffer first, so nothing from a previous label is left; the setup
            // commands must come before any field.
            sb.AddCommand("N");
            sb.AddCommand($"q{LabelWidth}");
            sb.AddCommand($"Q{LabelLength}");
            // The darkness is emitted as the enum's numeric value.
            sb.AddCommand($"D{(int)DarknessLevel}");
            sb.AddCommand($"I8,B,001"); // set printing mode to UTF-8
            foreach (var section in LabelSections)
            {
                sb.AddCode(section);
            }
            // P1 must come last so the label prints once, after all sections are in the buffer.
            sb.AddCommand("P1");
            return sb.ToString();
        }
    }
}
