/*
 * Builds the regular expression for whitespace-split metatags. It matches an @ and a word, a
 * bracketed set of divider letters, the base numbered bracket, an alignment bracket and a closing
 * @. The divider alternatives are computed once for the type, and each subclass passes its
 * alignment letter to the constructor.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Bazowa klasa strategii segregacji przestrzeni z dopisanymi odstępami
    /// </summary>
    public abstract class WhiteSpaceTagTextSplitStrategy : MetatagTextSplitStrategy
    {
        /// <summary>
        /// Pisownia wszystkich możliwych przełączników metatagu przedstawionych jako zbiór posortowany
        /// </summary>
        private const string Switches = "DESTU";

        /// <summary>
        /// Prefiks metatagu z odstępami
        /// </summary>
        protected const string WhiteSpacePrefix = "@{1}\\w+";

        /// <summary>
        /// Tworzy nową strategię segregacji z odstępami z wybranym typem wyrównania
        /// </summary>
        /// <param name="alignmentChar">Prefiks typu wyrównania</param>
        protected WhiteSpaceTagTextSplitStrategy(string alignmentChar)
        {
            // Matches the alignment letter, an optional minus and any digits inside the base
            // brackets. For letter R this accepts R, R-, R12 or R-12.
            string patternWithoutL = $"{LeftSquareBracket}{alignmentChar}" + "{1}[-]{0,1}\\d*" + $"{RightSquareBracket}";

            // Only the left alignment group may be absent, so a tag without an alignment part
            // still matches the left strategy.
            AlignmentInterfix = alignmentChar.Equals("L") ? $"({patternWithoutL}){{0,1}}" : patternWithoutL;

            MetatagTextPattern = $"{WhiteSpacePrefix}" + AvailableCharacterInterfix + NumberInBracketInterfix + AlignmentInterfix + "@{1}";
        }

        /// <summary>
        /// Infiks prefiksu
        /// </summary>
        protected string AlignmentInterfix { get; set; }

        /// <inheritdoc/>
        public sealed override string MetatagTextPattern { get; protected set; }

        /// <summary>
        /// Przygotowuje prefiksy
        /// </summary>
        protected static string SetupMetatagTextPattern()
        {
            var subsets = GenerateSubsets(Switches.ToCharArray().ToList());
            // Longer subsets come first. The empty subset is always last, because it is the only
            // one of length zero.
            subsets.Sort((x, y) => y.Length.CompareTo(x.Length));

            List<string> GenerateSubsets(List<char> elements)
            {
                List<string> subsets = new List<string>();

                for (int i = 0; i <= elements.Count; i++)
                {
                    // Switches is already in DESTU order, and sorting keeps each alternative
                    // ascending. WhiteSpaceTagSplitEntry demands this same order.
                    foreach (var subset in GetCombinations(elements, i))
                        subsets.Add(string.Concat(subset.OrderBy(by => by)));
                }

                return subsets;
            }

            string alternatives = string.Join("|", subsets);
            // The join ends with a bar before the empty subset, so cutting the last character
            // drops that alternative and leaves 31 of the 32.
            alternatives = alternatives.Substring(0, alternatives.Length - 1);

            return alternatives.Substring(0, alternatives.Length);
        }

        /// <summary>
        /// Dostępne znaki prefiksu
        /// </summary>
        protected static string AvailableCharacterInterfix { get; set; } =
                LeftSquareBracket +
                $"({SetupMetatagTextPattern()})" +
                $"{{1}}" +
                RightSquareBracket;

        internal static IEnumerable<IEnumerable<T>> GetCombinations<T>(IEnumerable<T> elements, int k)
        {
            if (k == 0)
            {
                return new[] { Array.Empty<T>() };
            }

            // Each element is prepended to the (k-1)-combinations of the elements after it. This
            // keeps the input order with no repeats, so DESTU with k=2 gives ten results, starting
            // DE, DS, DT.
            var wrapped = elements.SelectMany((e, i) => GetCombinations(elements.Skip(i + 1), k - 1).Select(c => (new[] { e }).Concat(c)));

            return wrapped;
        }
    }
}
