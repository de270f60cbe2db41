using BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Attributes;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.EPL.Fragments
{
    /// <summary>
    /// Kod Aztec do umieszczenia na etykiecie.
    /// </summary>
    [XmlType("AztecCode")]
    public class EPLAztecCodeFragment : EPLCodeFragmentBase
    {
        /// <summary>
        /// Konstruuje domyślny kod AztecCode.
        /// </summary>
        public EPLAztecCodeFragment()
        {
            // These defaults match the values that PrintModel leaves out, so a default code prints
            // only the position, "A" and the data.
            Data = string.Empty;
            SymbolScalling = 1;
            EnableFlgFormat = false;
            EnablesSupportMenuOption = false;
            SelectsAnInverseImageOfBarCode = false;
        }

        /// <summary>
        /// Konstruuje kod Aztec z ustaloną pozycją, danymi oraz ustawieniami.
        /// </summary>
        /// <param name="x">Pozycja pozioma.</param>
        /// <param name="y">Pozycja pionowa.</param>
        /// <param name="data">Dane kodu Aztec.</param>
        /// <param name="attributes">Ustawienia kodu Aztec.</param>
        public EPLAztecCodeFragment(int x, int y, string data, AztecCodeAttributes attributes = null) 
            : base(x, y, data) 
        {
            // A null attributes argument falls back to scale 1 and level 0 with all flags off, the
            // same as the parameterless constructor.
            attributes = attributes ?? new AztecCodeAttributes(1, 0, false, false, false);
            SymbolScalling = attributes.SymbolScalling;
            SymbolLayerOrCorrectionLevel = attributes.SymbolLayerOrCorrectionLevel;
            EnableFlgFormat = attributes.EnableFlgFormat;
            EnablesSupportMenuOption = attributes.EnablesSupportMenuOption;
            SelectsAnInverseImageOfBarCode = attributes.SelectsAnInverseImageOfBarCode;
        }

        /// <summary>
        /// Skalowanie symbolu na etykiecie.
        /// </summary>
        [XmlElement("Scale")]
        [DefaultValue(1)]
        public int SymbolScalling { get; set; }

        /// <summary>
        /// Warstwa symbolu lub poziom korekcji błędów - do wyboru.
        /// </summary>
        [XmlElement("CorrectionLevel")]
        [DefaultValue(0)]
        public int SymbolLayerOrCorrectionLevel { get; set; }

        /// <summary>
        /// Flaga ECI
        /// </summary>
        [XmlElement("FlagFormat")]
        [DefaultValue(false)]
        public bool EnableFlgFormat { get; set; }

        /// <summary>
        /// Opcja znajdywania numeru, którego wartość zawiera się w zastosowanych ustawieniach
        /// </summary>
        [XmlElement("SupportMenu")]
        [DefaultValue(false)]
        public bool EnablesSupportMenuOption { get; set; }

        /// <summary>
        /// Wybór odwróconego obrazu symbolu etykiety.
        /// </summary>
        [XmlElement("InverseBarCode")]
        [DefaultValue(false)]
        public bool SelectsAnInverseImageOfBarCode { get; set; }

        /// <summary>
        /// Rozpoczęcie opisu etykiety kodu kreskowego AztecCode.
        /// </summary>
        [XmlIgnore]
        public override string CodeName { get => "b"; }

        /// <summary>
        /// Drukuje instrukcję w języku EPL.
        /// </summary>
        /// <returns>Instrukcja w języku EPL.</returns>
        public override string PrintModel()
        {
            // Optional parts are null when they equal their defaults. For example, scale 3 at
            // (10,20) with data X gives: b10,20,A,d3,"X".
            string[] formatParts =
            {
                CodeName + X.ToString(),
                Y.ToString(),
                "A",
                SymbolScalling != 1 ? "d" + SymbolScalling.ToString() : null,
                SymbolLayerOrCorrectionLevel != 0 ? "e" + SymbolLayerOrCorrectionLevel.ToString() : null,
                EnableFlgFormat ? "f" : null,
                EnablesSupportMenuOption ? "m" : null,
                SelectsAnInverseImageOfBarCode ? "r" : null,
                "\"" + Data + "\""
            };
            // Empty parts are dropped, so omitted options leave no empty comma-separated fields.
            return string.Join(",", formatParts.Where(x => !string.IsNullOrEmpty(x)));
        }
    }
}
