using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRIVOTEC.Desktop.Common.LabelPrinting.ZPL.Bases
{
    /// <summary>
    /// Pole ZPL wraz z polem ^FH - interpretuj każdy znak zaczynający się od zadeklarowanego znaku szesnastkowego.
    /// </summary>
    [Serializable]
    [XmlType("MultilineFieldData")]
    [ExcludeFromCodeCoverage]
    public sealed class ZPLMultilineFieldData : ZPLFieldData
    {

        /// <summary>
        /// Konstruuje domyślny obiekt.
        /// </summary>
        public ZPLMultilineFieldData() : base("ZPLMultilineFieldData") { }

        /// <summary>
        /// Konstruuje obiekt z ustaloną kolekcją linii.
        /// </summary>
        /// <param name="data">Dane umieszczane w sekcji.</param>
        /// <param name="comment">Komentarz umieszczany przed etykietą w kodzie ZPL.</param>
        public ZPLMultilineFieldData(IEnumerable<string> data, ZPLComment comment = null) 
            : base(AggregateMultiLines(data), comment) { }

        /// <summary>
        /// Sekcja ^FH dla wielolinijkowej etykiety.
        /// </summary>
        [XmlIgnore]
        protected override string FragmentPattern
        {
            // ^FH goes on its own line before the data command, so hexadecimal escapes inside the
            // joined lines are interpreted.
            get => $"^FH{Environment.NewLine}" + base.FragmentPattern;
        }

        /// <summary>
        /// Skalanie poszczególnych linii w jedną, pojedynczą.
        /// </summary>
        /// <param name="data">Linie wielowierszowej etykiety.</param>
        /// <returns>Linia scalonej etykiety.</returns>
        private static string AggregateMultiLines(IEnumerable<string> data)
        {
            // Lines are joined with the \& line-break marker plus a newline, e.g. ["A","B"] gives
            // "A\&" newline "B". An empty sequence gives an empty string.
            return string.Join($"\\&{Environment.NewLine}", data);
        }


    }
}
