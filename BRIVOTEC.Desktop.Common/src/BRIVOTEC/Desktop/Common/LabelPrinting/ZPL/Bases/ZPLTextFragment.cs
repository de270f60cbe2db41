using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Reprezentuje etykietę z tekstem.
    /// </summary>
    [Serializable]
    [XmlType("TextFragment")]
    [ExcludeFromCodeCoverage]
    public abstract class ZPLTextFragment : ZPLFragment
    {
        /// <summary>
        /// Konstruuje obiekt klasy ZPLTextFragment
        /// </summary>
        /// <param name="data">Tekst wyrażenia ZPL.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        protected ZPLTextFragment(string data, ZPLComment comment = null) : base()
        {
            // ^ and ~ would start new printer commands inside the text, so both are replaced with
            // %. A null data argument throws here.
            Text = data
                .Replace('^', '%')
                .Replace('~', '%');
            // The comment is assigned after the parameterless base call; the effect is the same as
            // passing it to the base constructor.
            Comment = comment;
        }

        /// <summary>
        /// Wyrażenie ze sformatowanym tekstem, charakterystycznym dla każdej klasy.
        /// </summary>
        [XmlElement("Data")]
        public string Text { get; set; }

        /// <summary>
        /// Drukuje instrukcję porozumiewania się z drukarka ZPL.
        /// </summary>
        /// <returns>Instrukcja w kodzie ZPL.</returns>
        public override string PrintModel()
        {
            // The pattern must take exactly one placeholder for the sanitized text.
            return PrintComment() + string.Format(FragmentPattern, Text);
        }
    }
}
