/*
 * Wraps template text into lines no longer than a length read from a metatag value; the suffix
 * pattern matches two bracketed numbers in a row. Derived entries parse and check that length in
 * the constructor. The static helpers either flatten the text to one line or keep each
 * newline-separated line, then pass the lines to SplitTextInLines. That method gives each line to
 * its own LineDivider and trims a trailing space from the final chunk. LineDivider fills a
 * StringBuilder word by word: short words that don't fit move to a new line, and words at least
 * half the limit are cut to fill the current line.
 */
using DynamicData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Represents a strategy for splitting text based on a line length tag in metadata.
    /// </summary>
    public abstract class LineLengthTagTextSplitStrategy : MetatagTextSplitStrategy
    {
        // [1][235]
        /// <summary>
        /// Suffix pattern used for identifying line length in metadata.
        /// </summary>
        protected const string LineLengthSuffix = @"((\[){1}\d+(\]){1}){2}";          
    }

    /// <summary>
    /// Abstract entry class for handling line index and line length tags during text splitting.
    /// </summary>
    internal abstract class LineLengthTagSplitEntry : LineIndexedTagSplitEntry
    {
        public int LineLength { get; set; }
        /// <summary>
        /// Reads the limit from the base entry's Data at lineLengthValueIndex; int.Parse throws on
        /// non-numeric text, and zero is rejected with an ArgumentException.
        /// </summary>
        public LineLengthTagSplitEntry(string tagValue, int lineIndexValueIndex, int lineLengthValueIndex) : base(tagValue, lineIndexValueIndex)
        {
            LineLength = int.Parse(Data[lineLengthValueIndex]);
            if(LineLength.Equals(0))
            {
                throw new ArgumentException("Długość linii musi być conajmniej 1");
            }
        }
        /// <summary>
        /// Carriage returns are removed and newlines become spaces, so "ab\r\ncd" wraps as the
        /// single line "ab cd".
        /// </summary>
        internal static List<string> SplitTextSingleLine(string text, int maxLineLength)
        {
            text = CleanFromCarriageReturn(text);
            return SplitTextInLines(new string[] { text }, maxLineLength);
        }

        /// <summary>
        /// Each newline-separated line is wrapped on its own, so an original line break always
        /// starts a new output line; results keep their order.
        /// </summary>
        internal static List<string> SplitIndividual(string text, int maxLineLength)
        {

            var lines = new List<string>();
            foreach (var item in Split(text))
            {
                lines.AddRange(SplitTextInLines(new string[] { item }, maxLineLength));
                
            }

            return lines;

        }
        
        

        /// <summary>
        /// Splits a string into lines with a specified maximum length, retaining any existing new lines.
        /// </summary>
        /// <param name="textInLines">The input lines to be split.</param>
        /// <param name="maxLineLength">The maximum length for a single line.</param>
        /// <returns>A list of strings representing the lines produced by the split operation.</returns>
        internal static List<string> SplitTextInLines(IEnumerable<string> textInLines, int maxLineLength) {

            var lines = new List<string>();
            foreach(var line in textInLines)
            {
                // This compares string values, so any line equal to the last one also gets the
                // trailing-space trim.
                if(textInLines.Last().Equals(line))
                {
                    var chunks = ChunkLine(line, maxLineLength).ToList();
                    // Process always ends with EndLine, so it returns at least one chunk, even for
                    // an empty line, and Last() has an element.
                    var lastChunk = chunks.Last();

                    // Words carry a trailing space when room remains; only the final chunk of the
                    // final line is trimmed here, and inner chunks keep theirs.
                    if (lastChunk.EndsWith(' '))
                    {
                        chunks.Replace(chunks.Last(), lastChunk.Substring(0, lastChunk.Length-1));
                    }
                        lines.AddRange(chunks);
                }
                else
                {
                    lines.AddRange(ChunkLine(line, maxLineLength));
                }
            }
            return lines;
        }

        /// <summary>
        /// Splits a single line into multiple chunks based on a maximum length.
        /// </summary>
        /// <param name="lineIn">The input line to be split.</param>
        /// <param name="maxLineLength">The maximum length of each chunk.</param>
        /// <returns>An enumerable collection of strings representing the chunks.</returns>
        private static IEnumerable<string> ChunkLine(string lineIn, int maxLineLength)
        {
            // A fresh LineDivider is needed for each line because it keeps its Builder and
            // collected lines as state.
            return new LineDivider
            {
                MaxLineLength = maxLineLength
            }
            .Process(lineIn);

        }

        internal class LineDivider
        {
            public StringBuilder Builder { get; set; } = new StringBuilder();
            public int MaxLineLength { get; set; }
            readonly List<string> _data = new List<string>();

            private bool CanWordBeAppend(string part)
                => Builder.Length + part.Length < MaxLineLength;

            private bool IsLongWord(string word) 
                => word.Length*2 > MaxLineLength;

            private int RemainingChars
                => MaxLineLength - Builder.Length;

            public List<string> Process(string lineIn)
            {
                var parts = DivideInParts(lineIn);
                
                while(parts.TryDequeue(out var part))
                { 
                        // The part is shorter than the remaining room, so ProcessSimple always
                        // adds a space here; if that fills the line exactly, the next part meets
                        // zero room and takes one of the other branches.
                        if (RemainingChars > part.Length)
                        {
                            ProcessSimple(part);
                            if (RemainingChars == 0)
                            {
                                if(parts.Count == 0)
                                    EndLine();
                                else
                                    continue;
                            }
                        }
                        else if (part.Length < (MaxLineLength/2))
                        {
                            // A word shorter than half the limit is wrapped whole: with limit 10
                            // and "abcdef " built (3 left), "xyz" fails 3 > 3 and starts a new
                            // line.
                            EndLine();
                            ProcessSimple(part);
                        }
                        else
                        {
                            // Example with limit 10, builder "ab " and part "abcdefghijkl":
                            // "abcdefg" fills the line to 10 with no space, the next pass ends
                            // that line, "hijkl " starts the next, and the empty rest breaks out.
                            var rest = part;
                            do
                            {
                                if(RemainingChars == 0)
                                    EndLine();

                                rest = ProcessSimpleWithRest(rest);

                                // After a full line RemainingChars is 0, so this test fails and
                                // the loop goes on to EndLine; a rest that fits the current room
                                // is appended whole.
                                if(rest.Length < RemainingChars)
                                {
                                    if (string.IsNullOrEmpty(rest))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        ProcessSimple(rest);
                                        break;
                                    }
                                }
                            }
                            while (rest.Length > 0);
                            
                        }

                   
                }
                // Flushes the last partial line; this runs even when the builder is empty.
                EndLine();
                return _data;

            }

            /// <summary>
            /// The space is decided before appending, so a word that exactly fills the remaining
            /// room gets no space and the builder stays within MaxLineLength.
            /// </summary>
            private void ProcessSimple(string word)
            {
                var isWordShorterRemaining = word.Length < RemainingChars;
                Builder.Append(word);
                if (isWordShorterRemaining)
                    Builder.Append(" ");

            }

            private string ProcessSimpleWithRest(string word)
            {
                // Takes as many characters as fit. The rest is empty when the whole word fits,
                // including an exact fit, because Substring at the string's length returns an
                // empty string.
                int wordLen = word.Length > RemainingChars ? RemainingChars : word.Length;
                var currentWord = word.Substring(0, wordLen);
                var restWord = wordLen < RemainingChars ? string.Empty : word.Substring(RemainingChars);

                ProcessSimple(currentWord);
                return restWord;
            }

            private Queue<string> DivideInParts(string line)
            {
                var queue = new Queue<string>();
                // Splitting on single spaces with RemoveEmptyEntries collapses runs of spaces and
                // drops leading and trailing ones; tabs stay inside words.
                foreach (var part in line.Split(" ", StringSplitOptions.RemoveEmptyEntries))
                {
                    queue.Enqueue(part);
                }
                return queue;
            }

            private void EndLine()
            {
                _data.Add(Builder.ToString());
                Builder.Clear();
            }
        }

        /// <summary>
        /// Text with no newline gives a one-element array, and a trailing newline gives a final
        /// empty line.
        /// </summary>
        protected static string[] Split(string entry)
            => entry.Replace("\r", string.Empty).Split("\n");

        private static string CleanFromCarriageReturn(string entry) {
            return entry.Replace("\r", string.Empty).Replace("\n", " ");
        }
    }
}
