using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Attributes;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Konfiguruje stronę kodową etykiet z znakami nieobsługiwanymi w urządzeniach Zebra.
    /// </summary>
    [XmlType("CodePage")]
    [ExcludeFromCodeCoverage]
    public sealed class ZPLCodePageFragment : ZPLFragment
    {

        /// <summary>
        /// Konstruuje domyślny obiekt, wykorzystujący identyfikator 28.
        /// </summary>
        public ZPLCodePageFragment() : this((int)ZPLCharacterSet.UnicodeUTF8)
        {
        }

        /// <summary>
        /// Konstruuje obiekt z przypisanym identyfikatorem.
        /// </summary>
        /// <param name="zplCodePageId">Identyfikator strony kodowej ZPL.</param>
        /// <param name="comment">Komentarz umieszczany przed komendą w kodzie ZPL.</param>
        public ZPLCodePageFragment(int zplCodePageId, ZPLComment comment = null) : base(comment)
        {
            // The identifier is not range-checked; whatever is stored is emitted after ^CI.
            CodePageId = zplCodePageId;
        }


        /// <summary>
        /// Identyfikator strony kodowej jaka będzie wykorzystywana.
        /// </summary>
        [XmlAttribute("CodePageId")]
        public int CodePageId { get; set; }

        /// <summary>
        /// Komenda ZPL umożliwiające zmianę aktualnej strony kodowej drukarki.
        /// </summary>
        [XmlIgnore]
        protected override string FragmentPattern
        {
            // Unlike most fragments, no comment is printed before this command.
            get => @"^CI{0}";
        }

        /// <summary>
        /// Drukowanie etykiety definiującej aktualnie używaną stronę kodową.
        /// </summary>
        /// <returns>Kod ^CI z identyfikatorem strony kodowej.</returns>
        public override string PrintModel()
        {
            // This uses the current culture, unlike the invariant formatting in the barcode field.
            // With an int that only matters for unusual number formats.
            return string.Format(FragmentPattern, CodePageId);
        }
    }
}
