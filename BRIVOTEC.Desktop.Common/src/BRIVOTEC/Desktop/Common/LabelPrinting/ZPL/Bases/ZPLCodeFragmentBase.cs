using BRIVOTEC.Desktop.Common.Interfaces;
using FileMonitor.Common.Enums;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Reprezentuje pojedynczy element etykiety w kodzie ZPL, używający komend
    /// ^FO (<see cref="ZPLFieldOrigin"/>), ^FH (<see cref="ZPLMultilineFieldData"/>)
    /// lub ZPLFieldDataFragment z komendami ^FD i ^FS.
    /// </summary>
    [XmlType("LabelSection")]
    [XmlInclude(typeof(ZPLMultilineFieldData))]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLCodeFragmentBase : ZPLFragment, IRawCode
    {

        /// <summary>
        /// Stała wyrażenia symbolizująca koniec sekcji.
        /// </summary>
        [XmlIgnore]
        protected const string FieldSeparator = @"^FS";

        /// <summary>
        /// Pochodna klasa, która będzie określać, jak konkretnie wyrażenie będzie się prezentować.
        /// </summary>
        /// <returns>Podstawowa sekcja bez komentarza i brzegu kończącego.</returns>
        protected abstract string PrintFragmentBase();

        /// <summary>
        /// Konstruuje domyślny obiekt etykiety.
        /// </summary>
        protected ZPLCodeFragmentBase() : this(null, null, Rotation.Rotate0)
        {
        }

        /// <summary>
        /// Konstruuje oiekt etykiety.
        /// </summary>
        /// <param name="origin">Pozycja etykiety.</param>
        /// <param name="data">Dane kreskowe.</param>
        /// <param name="rotation">Orientacja (obrót) etykiety.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        protected ZPLCodeFragmentBase(ZPLFieldOrigin origin, ZPLFieldData data,
            Rotation rotation = Rotation.Rotate0, ZPLComment comment = null)
            : base(comment)
        {
            // Undefined enum values, such as a cast integer, fall back to Rotate0, so the
            // orientation lookup never misses.
            Rotation = GetProperEnumValue(rotation, Rotation.Rotate0);
            // Null data becomes an empty field, so PrintModel never dereferences a null FieldData.
            FieldData = data ?? new ZPLFieldData(string.Empty, (ZPLComment)null);
            // A null origin becomes ^FO0,0 at the top-left corner.
            FieldOrigin = origin ?? new ZPLFieldOrigin();
        }

        /// <summary>
        /// Pozycja wydruku etykiety.
        /// </summary>
        [XmlElement("FieldOrigin")]
        public ZPLFieldOrigin FieldOrigin { get; set; }

        /// <summary>
        /// Typ etykiety i dane będące na niej zawarte.
        /// </summary>
        [XmlElement("FieldData")]
        public ZPLFieldData FieldData { get; set; }

        /// <summary>
        /// Orientacja etykiety.
        /// </summary>
        [XmlElement("Rotation")]
        public Rotation Rotation { get; set; }

        /// <summary>
        /// Etykieta z polem komentarza, sekcji pozycjonującej, wyrażenia drukowanego
        /// oraz końca sekcji.
        /// </summary>
        /// <returns>Sekcję w kodzie ZPL.</returns>
        public override string PrintModel()
        {
            // The order origin, command, data, separator is fixed. ^FS must come last so the field
            // is closed before the next one starts.
            var sb = new StringBuilder();
            sb.AppendLine(FieldOrigin.PrintModel());
            sb.AppendLine(PrintFragmentBase());
            sb.AppendLine(FieldData.PrintModel());
            sb.AppendLine(FieldSeparator);
            return sb.ToString();
        }

        /// <summary>
        /// Metoda, która przesuń etykietę o wartość przesunięcia.
        /// </summary>
        /// <param name="x">Przesunięcie poziome.</param>
        /// <param name="y">Przesunięcie pionowe.</param>
        internal void MoveFragmentBy(int x, int y)
        {
            // This builds a new origin instead of mutating, so other fragments sharing the old
            // instance are not shifted. The sum is clamped again to 0..32000, so moving past an
            // edge stops at that edge.
            FieldOrigin = new ZPLFieldOrigin(FieldOrigin, x, y);
        }
    }
}
