/*
 * Extracts the values of Data attributes (EPL templates) or Data elements (ZPL templates) from
 * text or from a file. The regex matches are collected as strings, and each surround string is
 * then stripped from every match. The file variants return null if reading or matching throws, and
 * RemoveSurrounds passes that null through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace QUADARIO.Module.Common.Helpers
{
    public static class TemplateXMLDataRegexHelper
    {
        /// <summary>
        /// The lookbehind and lookahead keep Data=" and the closing quote out of the match, so
        /// Data="ABC" yields ABC. The lazy .+? stops at the first following quote.
        /// </summary>
        public const string EplDataTags = "(?<=Data=\").+?(?=\\\")";
        /// <summary>
        /// The second alternative also spans line breaks, because . alone does not match \n. The
        /// first alternative is tried first, so single-line values match through it.
        /// </summary>
        public const string ZplDataTags = "(?<=<Data>)(.)+?(?=</Data>)|(?<=<Data>)(.|\\n)+?(?=</Data>)";

        private static readonly string[] EplRemovals = new string[] { "Data=\"", "\"" };
        /// <summary>
        /// Stripping "amp;" turns an escaped &amp;amp; into a bare &amp;. Every removal applies
        /// anywhere in the value, not only at its ends.
        /// </summary>
        private static readonly string[] ZplRemovals = new string[] { "<Data>", "</Data>", "amp;" };

        public static List<string> FindRegexTextInFile(string expression, string file)
        {
            try
            {
                var text = File.ReadAllText(file);
                return FindRegexTextInText(expression, text);
            }
            catch (Exception) { return null; }
        }

        public static List<string> FindRegexTextInText(string expression, string text)
        {
            return
                Regex.Matches(text, expression)
                .Where(x => x.Success)
                .Select(x => x.Value)
                .ToList();
        }

        public static List<string> FindEplTagsFromText(string text)
        {
            return RemoveSurrounds(FindRegexTextInText(EplDataTags, text), EplRemovals);
        }

        public static List<string> FindEplTagsFromFile(string file)
        {
            return RemoveSurrounds(FindRegexTextInFile(EplDataTags, file), EplRemovals);
        }

        public static List<string> FindZplTagsFromText(string text)
        {
            return RemoveSurrounds(FindRegexTextInText(ZplDataTags, text), ZplRemovals);
        }

        public static List<string> FindZplTagsFromFile(string file)
        {
            return RemoveSurrounds(FindRegexTextInFile(ZplDataTags, file), ZplRemovals);
        }

        private static List<string> RemoveSurrounds(List<string> data, string[] surrounds)
        {
            // A null list from a failed file read is returned as null rather than as an empty
            // list.
            if (data == null) return null;
            var output = new List<string>();
            foreach (var entry in data)
            {
                output.Add(RemoveSurrounds(entry, surrounds));
            }
            return output;
        }

        private static string RemoveSurrounds(string entry, string[] surrounds)
        {
            foreach (var surround in surrounds)
            {
                entry = entry.Replace(surround, string.Empty);
            }
            return entry;
        }
    }
}
