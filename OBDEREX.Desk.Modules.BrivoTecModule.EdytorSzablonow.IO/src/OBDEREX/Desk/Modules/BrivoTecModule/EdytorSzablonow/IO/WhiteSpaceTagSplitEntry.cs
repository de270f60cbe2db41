using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Typ <see cref="ITagSplitEntry"/> odpowiedzialny za przetwarzanie metatagów z dopisanymi odstępami jako podział tekstu
    /// </summary>
    /// <remarks>Descendant klasą dla innych wpisów</remarks>
    internal abstract class WhiteSpaceTagSplitEntry : LineIndexedTagSplitEntry
    {
        /// <summary>Dzielnik, dla którego podziałem jest myślnik</summary>
        private const char Divide_Dash = 'D';

        /// <summary>Dzielnik, dla którego podziałem jest przejście do nowej linii</summary>
        private const char Divide_EndLine = 'E';

        /// <summary>Dzielnik, dla którego podziałem jest spacja</summary>
        private const char Divide_Space = 'S';

        /// <summary>Dzielnik, dla którego podziałem jest tabulator</summary>
        private const char Divide_Tabulators = 'T';

        /// <summary>Dzielnik, dla którego podziałem jest podkreślenie</summary>
        private const char Divide_Underline = 'U';

        /// <summary>Wszystkie dostępne dzielniki</summary>
        private const string AllDividers = "DESTU";

        /// <summary>Maksymalna długość linii wymagane dla wszystkich</summary>
        protected int? LineMaxLength = default;

        /// <summary>Konstruuje nowe wpisy</summary>
        /// <param name="tagValue">Wartość <see cref="ITagSplitEntry.Data" path="tagValue"/></param>
        /// <param name="switchLetter">Prefix identyfikujący liczbę w grupie</param>
        /// <exception cref="ArgumentException"><paramref name="tagValue"/> jest niepoprawne</exception>
        public WhiteSpaceTagSplitEntry(string tagValue, string switchLetter) : base(tagValue, 1)
        {
            // The first bracket group holds the divider letters, e.g. "SE" splits first on spaces
            // and then on line ends.
            Strategies = Data[0];

            // Only upper-case divider letters are allowed; a lower-case letter or a digit rejects
            // the whole tag.
            if (Strategies.Any(x => char.IsLower(x) || char.IsDigit(x)))
            {
                throw new ArgumentException("Przełącznik ma niewłaściwe znaki w grupie");
            }

            // Letters must be in ascending order, as the strategies' pattern lists them, e.g.
            // "EST" is accepted and "TSE" is rejected.
            for (int i = 0; i < Strategies.Length - 1; i++)
            {
                if (Strategies[i] > Strategies[i + 1])
                {
                    throw new ArgumentException("Przełącznik w grupie ma niewłaściwą kolejność");
                }
            }

            if (Data.Length > 2)
            {
                // The third group looks like "[L-40]"; removing the switch letter and the dash
                // leaves "40" as the maximum line length.
                string linemaxString = Data[2].Replace(switchLetter, string.Empty).Replace("-", string.Empty);

                if (!string.IsNullOrEmpty(linemaxString))
                {
                    // A length that does not parse leaves LineMaxLength null, which means no limit
                    // is applied.
                    if (int.TryParse(linemaxString, out int linemax))
                    {
                        LineMaxLength = linemax;
                    }
                }
            }
        }

        /// <summary>
        /// Maski przełączników
        /// </summary>
        public string Strategies { get; set; }

        /// <inheritdoc/>
        protected override List<string> SetReplacement(string data)
        {
            return SplitLine(data);
        }

        /// <summary>
        /// Dzieli linię na wiersze
        /// </summary>
        /// <param name="data">Dane wejściowe</param>
        /// <returns>Podzielony tekst</returns>
        protected List<string> SplitLine(string data)
        {
            bool isFirstStrategy = true;
            List<string> ret= [];

            // Each divider splits every piece produced by the previous one, so the order of the
            // letters sets the split order.
            foreach (char strategy in Strategies)
            {
                if (isFirstStrategy)
                {
                    ret = Split_Internal(data, strategy);
                    isFirstStrategy = false;
                }
                else
                {
                    ret = Split_Internal(ret, strategy);
                }
            }

            return ret;
        }

        private List<string> Split_Internal(string data, char divideOption)
        {
            if (divideOption == Divide_EndLine)
            {
                // Removing carriage returns first lets Windows and Unix line ends split alike
                // without leaving stray "\r" in pieces.
                return data.Replace("\r", string.Empty).Split("\n").ToList();
            }

            string group = GetGroup(divideOption);
            return data.Split(group).ToList();
        }

        private List<string> Split_Internal(List<string> source, char divideOption)
        {
            List<string> ret = new List<string>();

            foreach (string str in source)
            {
                ret.AddRange(Split_Internal(str, divideOption));
            }

            return ret;
        }

        /// <summary>Zwraca nazwę grupy na podstawie zdefiniowanego prefiksu dzielnika</summary>
        /// <param name="divider">Kod prefiksu</param>
        /// <returns>Nazwa opcji</returns>
        /// <exception cref="ArgumentException"><paramref name="divider"/>: Niepoprawny prefix</exception>
        protected string GetGroup(char divider)
        {
            switch (divider)
            {
                case Divide_Dash:
                    return "-";
                case Divide_Space:
                    return " ";
                case Divide_Tabulators:
                    return "\t";
                case Divide_Underline:
                    return "_";
                default:
                    // E never reaches this method because Split_Internal handles it first; any
                    // other letter throws.
                    throw new ArgumentException(nameof(divider));
            }
        }
    }
}
