using BRIVOTEC.Desktop.Common.Enums;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Reprezentuje komendę ^FO ustalającą pozycję pola na etykiecie.
    /// </summary>
    [Serializable]
    [ExcludeFromCodeCoverage]
    public sealed class ZPLFieldOrigin : ZPLPositionableFragment
    {
        /// <summary>
        /// Konstruuje domyślny obiekt, zawierający definicję etykiety ZPL ^FO0,0.
        /// </summary>
        public ZPLFieldOrigin() : this(0, 0)
        {
        }

        /// <summary>
        /// Sposób podpisania etykiety: domyślnie - do lewej krawędzie.
        /// Wartość wpływa podpisanie tekstu etykiety.
        /// </summary>
        [XmlElement("Justification")]
        [DefaultValue(Justification.Left)]
        public Justification Justification { get; set; } = Justification.Left;

        /// <summary>
        /// Konstruuje obiekt etykiety z ustaloną pozycją X, Y oraz podpisu.
        /// </summary>
        /// <param name="x">Pozycja pozioma w punktach.</param>
        /// <param name="y">Pozycja pionowa w punktach.</param>
        /// <param name="justification">Sposób podpisania etykiety: domyślnie - do lewej krawędzie. Wartość wpływa na podpisanie tekstu etykiety.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        public ZPLFieldOrigin(int x, int y,
            Justification justification = Justification.Left, ZPLComment comment = null)
            : base(x, y, comment)
        {
            // An undefined justification falls back to Left. It is emitted as its integer value.
            Justification = GetProperEnumValue(justification, Justification.Left);
        }

        /// <summary>
        /// X and Y are added before clamping, so (100,50) moved by (-150,10) gives (0,60).
        /// Justification and comment are carried over.
        /// </summary>
        internal ZPLFieldOrigin(ZPLFieldOrigin fieldBase, int moveX, int moveY)
            : this(fieldBase.X + moveX, fieldBase.Y + moveY, fieldBase.Justification, fieldBase.Comment) { }

        /// <summary>
        /// Wyrażenie ZPL definiujące pozycję do dalszego wydruku.
        /// </summary>
        [XmlIgnore]
        protected override string FragmentPattern
        {
            // The third parameter is the justification as a number, not a letter.
            get => @"^FO{0},{1},{2}";
        }

        /// <summary>
        /// Drukuje sekcję w języku ZPL w postaci:
        /// Komentarz<br/>
        /// ^FO{X},{Y},{Sposób Podpisania}
        /// </summary>
        /// <returns>Sekcja w kodzie ZPL.</returns>
        public override string PrintModel()
        {
            // This is formatted with the current culture; X and Y are ints already clamped to
            // 0..32000.
            return PrintComment() + string.Format(FragmentPattern, X, Y, (int)Justification);
        }

    }
}
