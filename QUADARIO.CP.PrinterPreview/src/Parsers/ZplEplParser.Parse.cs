/*
 * Decides whether label text is valid ZPL or EPL. Both entry points trim the input, expand the
 * @ZPLFont@ placeholder and pick the language. ZPL is tested first with
 * CheckIfZplCodeHaseValidStartAndEndFormat, then EPL with
 * CheckIfEPlCodeHaseValidStartAndEndFormat. CheckLabelFormat then matches each command against
 * that language's list. Parse reduces the result to a bool, while ParseWithErrorLines returns the
 * error map keyed by line. Exceptions are printed to the console and become a failed result
 * instead of propagating.
 */
using System;
using System.Linq;
using QUADARIO.CP.PrinterPreview.Parsers;

namespace QUADARIO.CP.PrinterPreview.Parsers
{
    public partial class ZplEplParser : QUADARIO.CP.Abstraction.IZplEplParser
    {
        /// <summary>
        /// Static, so it is shared by every parser instance; CheckLabelFormat reassigns it to the
        /// chosen language's list before each use.
        /// </summary>
        private static CommonModels.LanguageModels.ShortCommandsList ShortCommandsList { get; set; }

        public System.Threading.Tasks.Task<bool> Parse(string codeToANalize)
        {
            try
            {
                // A null argument throws here and ends in the catch below, which returns false.
                var code = codeToANalize.Trim();
                if (CheckIfCodeIsNullOrEmpty(code))
                {
                    return System.Threading.Tasks.Task.FromResult(false);
                }
                // A line that began with the placeholder would otherwise be skipped as an @ meta
                // line. Replacing it first means that line is checked as the substituted command
                // text.
                code = ReplaceStandardMetaTags(code);
                if (CheckIfZplCodeHaseValidStartAndEndFormat(code))
                {
                    // In this mode ZPL is split at each ^ or ~ rather than per text line, and the
                    // result is valid only when no piece fails lookup.
                    return System.Threading.Tasks.Task.FromResult(
                        CheckLabelFormat(code, isZPl: true).Count == 0);
                }
                //пробуем EPL
                if (CheckIfEPlCodeHaseValidStartAndEndFormat(code))
                {
                    return System.Threading.Tasks.Task.FromResult(
                      CheckLabelFormat(code, isZPl: false).Count == 0);
                }
               
                    // Text matching neither format is accepted without any command check.
                    return System.Threading.Tasks.Task.FromResult(true);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                return System.Threading.Tasks.Task.FromResult(false);
            }
        }

        public System.Threading.Tasks.Task<Tuple<bool, System.Collections.Generic.IDictionary<int, string>>> ParseWithErrorLines(string codeToANalize)
        {
            try
            {
                var code = codeToANalize.Trim();
                if (CheckIfCodeIsNullOrEmpty(code))
                {
                    return System.Threading.Tasks.Task.FromResult(
                        new Tuple<bool, System.Collections.Generic.IDictionary<int, string>>(false, new System.Collections.Generic.Dictionary<int, string>() { { 0, "Code is empty" } }));
                }
                // Two adjacent newlines reject the code before any parsing. Every whitespace-only
                // line is listed by zero-based index, so "^XA", "", "^XZ" yields {1: Empty line}.
                // A line holding only spaces does not trigger this.
                if (code.Contains(Environment.NewLine + Environment.NewLine))
                {
                    var res = new System.Collections.Generic.Dictionary<int, string>();
                    var lines = code.Split(Environment.NewLine);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (string.IsNullOrWhiteSpace(lines[i]))
                        {
                            res.Add(i, "Empty line");
                        }
                    }

                    return System.Threading.Tasks.Task.FromResult(
                        new Tuple<bool, System.Collections.Generic.IDictionary<int, string>>(false, res));
                }

                code = ReplaceStandardMetaTags(code);
                if (CheckIfZplCodeHaseValidStartAndEndFormat(code))
                {
                    // Splitting by newline makes ZPL be checked one text line at a time, giving
                    // one-based line keys.
                    var errorLines = CheckLabelFormat(code, isZPl: true, splitByNewLine: true);
                    return System
                     .Threading.Tasks.Task.FromResult(new Tuple<bool, System.Collections.Generic.IDictionary<int, string>>(!errorLines.Any(), errorLines));
                }

                //пробуем EPL
                if (CheckIfEPlCodeHaseValidStartAndEndFormat(code))
                {
                    var errorLines = CheckLabelFormat(code, isZPl: false, splitByNewLine: true);
                    return System
                     .Threading.Tasks.Task.FromResult(new Tuple<bool, System.Collections.Generic.IDictionary<int, string>>(!errorLines.Any(), errorLines));
                }

                // Text in neither format gets the same key 0 and message as empty input, whereas
                // Parse returns true for it.
                return System.Threading.Tasks.Task.FromResult(
                       new Tuple<bool, System.Collections.Generic.IDictionary<int, string>>(false, new System.Collections.Generic.Dictionary<int, string>() { { 0, "Code is empty" } }));
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
                return System.Threading.Tasks.Task.FromResult(
                    new Tuple<bool, System.Collections.Generic.IDictionary<int, string>>(false, new System.Collections.Generic.Dictionary<int, string>() { { 1, e.Message } }));
            }
        }

        /// <summary>
        /// Replaces every occurrence; no other placeholder is handled.
        /// </summary>
        private string ReplaceStandardMetaTags(string zplCode)
        {
            return zplCode.Replace("@ZPLFont@", "^CFD20,12");
        }
    }
}
