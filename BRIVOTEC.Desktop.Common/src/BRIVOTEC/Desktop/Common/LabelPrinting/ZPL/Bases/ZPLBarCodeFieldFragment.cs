using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Ustala szerokość i wysokość kodu kreskowego i wszystkich jego wystąpień w etykiecie.
    /// </summary>
    [Serializable]
    [XmlType("BarCodeField")]
    [ExcludeFromCodeCoverage]
    public class ZPLBarCodeFieldFragment : ZPLFragment
    {

        /// <summary>
        /// Konstruuje obiekt domyślną szerokością modułu 2 punkty,
        /// stosunkiem grubości linii szerokiej do cienkiej 3
        /// oraz wysokością kodu 10 kropek.
        /// </summary>
        public ZPLBarCodeFieldFragment() : this(2, 3, 10)
        {
        }

        /// <summary>
        /// Konstruuje obiekt z ustaloną szerokością modułu, stosunkiem grubości
        /// linii szerokiej do cienkiej oraz wysokością kodu.
        /// </summary>
        /// <param name="moduleWidth">Grubość cienkiej linii w punktach.</param>
        /// <param name="wideBarToNarrowBarWidthRatio">Szerokość linii szerokiej do cienkiej.</param>
        /// <param name="barCodeHeight">Wysokość kodu kreskowego w punktach.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        public ZPLBarCodeFieldFragment(int moduleWidth, double wideBarToNarrowBarWidthRatio, int barCodeHeight, ZPLComment comment = null)
            : base(comment)
        {

            // Clamped to 1..10 dots, so 0 becomes 1 and 15 becomes 10.
            ModuleWidth = GetProperValue(moduleWidth, 1, 10);
            // The ratio is rounded to one decimal before clamping to 2..3, so 2.46 becomes 2.5 and
            // 3.7 becomes 3.
            WideBarToNarrowWidthRatio = GetProperValue(Math.Round(wideBarToNarrowBarWidthRatio, 1), 2, 3);
            // Clamped to 1..32000; negative or zero heights print as 1.
            BarCodeHeight = GetProperValue(barCodeHeight, 1, 32000);
        }


        /// <summary>
        /// Grubość cienkiej linii w punktach.
        /// </summary>
        [XmlAttribute("Width")]
        public int ModuleWidth { get; set; }

        /// <summary>
        /// Stosunek grubości linii grubej do cienkiej.
        /// </summary>
        [XmlAttribute("BarsRatio")]
        public double WideBarToNarrowWidthRatio { get; set; }

        /// <summary>
        /// Wysokość kodu kreskowego w punktach.
        /// </summary>
        [XmlAttribute("BarCodeHeight")]
        public int BarCodeHeight { get; set; }

        /// <summary>
        /// Komenda użyta we wzorze sekcji
        /// </summary>
        [XmlIgnore]
        protected override string FragmentPattern
        {
            // The three placeholders are filled in PrintModel in the order width, ratio, height.
            get => @"^BY{0},{1},{2}";
        }

        /// <summary>
        /// Drukuje sekcję w języku ZPL w postaci:
        /// Komentarz<br/>
        /// ^BY{Szerokość modułu},{Stosunek grubości linii szerokiej do cienkiej},{Wysokość kodu}
        /// </summary>
        /// <returns>Sekcja w kodzie ZPL.</returns>
        public override string PrintModel()
        {
            // Invariant culture keeps the ratio's decimal point as '.', so a comma-decimal locale
            // cannot turn 2.5 into "2,5" and add a fourth parameter.
            return PrintComment() + string.Format(CultureInfo.InvariantCulture, FragmentPattern,
                                                ModuleWidth,
                                                WideBarToNarrowWidthRatio,
                                                BarCodeHeight);
        }
    }
}
