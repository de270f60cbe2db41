using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Ustala pozycję startową pionową albo poziomą kolejnych etykiet.
    /// ^FT dla wielu etykiet, aż do uruchomienia nowej komendy ^FT.
    /// ^FT dla pojedynczej etykiety, gdy nie ma się pojawić nowa ^FT.
    /// </summary>
    [XmlType("FieldStartPositioningFragment")]
    public abstract class ZPLFieldStartPositioningFragment : ZPLFragment
    {

        /// <summary>
        /// Konstruuje obiekt klasy ZPLFieldStartPositioningFragment
        /// z nadaną pozycją startową.
        /// </summary>
        /// <param name="position">Pozycja startowa.</param>
        protected ZPLFieldStartPositioningFragment(int position) : base(null)
        {
            // Minimum and Maximum are abstract properties read while the base constructor runs.
            // Derived overrides therefore must not depend on their own constructor state, which is
            // not yet set.
            Position = GetProperValue(position, Minimum, Maximum);
        }

        /// <summary>
        /// Najmniejsza dopuszczalna wartość pozycji startowej
        /// </summary>
        [XmlIgnore]
        protected abstract int Minimum { get; }

        /// <summary>
        /// Największa dopuszczalna wartość pozycji startowej.
        /// </summary>
        [XmlIgnore]
        protected abstract int Maximum { get; }

        /// <summary>
        /// Pozycja startowa dla generowanej etykiety.
        /// </summary>
        [XmlElement("LabelPositionStart")]
        public int Position { get; set; }

        /// <summary>
        /// Typ pozycjonowania: R - pozycjonowanie od krawędzi, A - pozycjonowanie bezwzględne.
        /// </summary>
        [XmlElement("FragmentType")]
        protected abstract char Relative { get; }

        /// <summary>
        /// Wyrażenie pozycjonowania początku etykiety.
        /// </summary>
        [XmlIgnore]
        protected override string FragmentPattern
        {
            // The output is ^F followed by the positioning letter and the number, e.g. ^FT120 for
            // 'T' and 120.
            get => $"^F{Relative}{Position}";
        }

        /// <summary>
        /// Drukowanie informacji o pozycjonowaniu etykiety.
        /// </summary>
        /// <returns>Popawnie sformatowana składnia etykiety.</returns>
        public override string PrintModel()
        {
            // No comment is ever printed for positioning fragments; the base constructor passes
            // null.
            return FragmentPattern;
        }
    }
}
