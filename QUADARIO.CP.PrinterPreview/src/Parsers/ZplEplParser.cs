/*
 * Checks label code against command lists loaded from JSON files under Data. The ZPL and EPL lists
 * are each loaded when first needed, with the Common list's commands appended, and then cached.
 * CheckLabelFormat and GetCommandsListOnDetectedLannguage share these cached lists, so whichever
 * runs first does the loading. CheckLabelFormat splits code into command pieces or text lines and
 * reports each piece whose start matches no listed command. The two start/end checks decide the
 * language from the first and last text lines only.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using OBDEREX.Desk.Common;
using Newtonsoft.Json.Linq;

namespace QUADARIO.CP.PrinterPreview.Parsers
{
    public partial class ZplEplParser
    {
        /// <summary>
        /// Cached per instance; Common's commands are appended only at the moment a list is first
        /// loaded, so a cached list already contains them.
        /// </summary>
        private CommonModels.LanguageModels.ShortCommandsList ZplCommands { get; set; }
        private CommonModels.LanguageModels.ShortCommandsList EplCommands { get; set; }
        private CommonModels.LanguageModels.ShortCommandsList Common { get; set; }

        /// <summary>
        /// Returns a map from one-based piece number to an error message; an empty map means every
        /// non-blank piece matched a command.
        /// </summary>
        private IDictionary<int, string> CheckLabelFormat(string code, bool isZPl, bool splitByNewLine = false)
        {
            var errorLines = new Dictionary<int, string>();
            #region LoadCommandList
            // Common must be loaded before a language list, because that list copies Common's
            // commands when it is created. If Common loads as null, nothing is appended.
            if (Common == null)
            {
                Common = FileHelper
                    .DeserializeFromStreamFile<CommonModels.LanguageModels.ShortCommandsList>(@"Data/Common.json");
            }

            if (isZPl)
            {
                if (ZplCommands == null)
                {
                    ZplCommands = FileHelper
                        .DeserializeFromStreamFile<CommonModels.LanguageModels.ShortCommandsList>(@"Data/ZplShort.json");
                    ZplCommands?
                        .commands
                        .AddRange(Common?.commands ?? new System.Collections.Generic.List<CommonModels.LanguageModels.ShortCommand>());
                }

                // A list that failed to load is replaced by an empty one and cached, so the file
                // is not read again on later calls.
                ShortCommandsList = ZplCommands ?? (ZplCommands = new CommonModels.LanguageModels.ShortCommandsList());
            }
            else
            {
                if (EplCommands == null)
                {
                    EplCommands = FileHelper
                        .DeserializeFromStreamFile<CommonModels.LanguageModels.ShortCommandsList>(@"Data/EplShort.json");
                    EplCommands?
                        .commands
                        .AddRange(Common?.commands ?? new System.Collections.Generic.List<CommonModels.LanguageModels.ShortCommand>());
                }

                ShortCommandsList = EplCommands ?? (EplCommands = new CommonModels.LanguageModels.ShortCommandsList());
            }

            #endregion

            // Only the ^/~ split below uses this joined text. Removing the line breaks lets
            // commands be found regardless of how the lines were wrapped.
            var codeToAnalize = code.Replace(System.Environment.NewLine, string.Empty)?.Replace("\r", string.Empty)?.Trim()
                                    ?? string.Empty;
            var zplLines = new string[] { };
            // ZPL without splitByNewLine is split by a zero-width lookahead before each ^ or ~,
            // which keeps the marker on each piece. For example, "^XA" newline "^FO10,10^FDHi^FS"
            // newline "^XZ" gives a leading empty piece, then ^XA, ^FO10,10, ^FDHi, ^FS and ^XZ.
            // EPL, or ZPL with splitByNewLine, is split on Environment.NewLine from the unjoined
            // code, so each text line must itself start with a command.
            if (isZPl  && splitByNewLine==false)
            {
                //SPLIT BY char ^
                zplLines = Regex.Split(codeToAnalize, @"(?=[\^~])");
            }
            else
            {
                //v-2.0.0.15 split by new Line zebra command will be analyzed carefully
                zplLines = code.Split(System.Environment.NewLine);
            }
            // Blank pieces are skipped below but still counted, so in the ^/~ split the leading
            // empty piece makes ^XA number 2.
            var lineNo = 0;
            foreach (var zplLineItem in zplLines)
            {
                lineNo++;
                var analizeLine = zplLineItem.Trim();
                // Whitespace-only pieces produce no error, and pieces starting with @ are treated
                // as meta tags and skipped.
                if (!string.IsNullOrWhiteSpace(analizeLine))
                {
                    // skip meta lines
                    if (analizeLine.StartsWith("@"))
                        continue; //  not apply on this line of code

                    // A piece passes when it starts with any listed command string, so with ^FO
                    // listed, ^FO10,10 matches.
                    if (ShortCommandsList.commands.FirstOrDefault(tag => analizeLine.StartsWith(tag.command)) == null)
                    {
                        // The message quotes the untrimmed piece, and each key is unique because
                        // lineNo grows on every iteration.
                        errorLines.Add(lineNo, $"Command not found: {zplLineItem}");
                    }
                }
            }

            return errorLines;
        }

        /// <summary>
        /// Only the first and last lines of the trimmed code matter: the first must start with ^XA
        /// and the last must contain ^XZ. A one-line label such as ^XA^FDHi^FS^XZ passes because
        /// that line is both first and last.
        /// </summary>
        public bool CheckIfZplCodeHaseValidStartAndEndFormat(string zplCode)
        {
            var fl = zplCode.Trim().Split(System.Environment.NewLine).FirstOrDefault()?.Trim() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(fl))
            {
                return false;
            }

            var ll = zplCode.Trim().Split(System.Environment.NewLine).LastOrDefault()?.Trim() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(ll))
            {
                return false;
            }

            return fl.StartsWith("^XA") && ll.Contains("^XZ");
        }

        public bool CheckIfEPlCodeHaseValidStartAndEndFormat(string eplCode)
        {
            var fl = eplCode.Trim().Split(System.Environment.NewLine).FirstOrDefault()?.Trim() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(fl))
            {
                return false;
            }

            var ll = eplCode.Trim().Split(System.Environment.NewLine).LastOrDefault()?.Trim() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(ll))
            {
                return false;
            }

            // EPL needs a first line starting with N and a last line starting with P1, each on its
            // own line.
            return fl.StartsWith("N") && ll.StartsWith("P1");
        }

        /// <summary>
        /// True for null, empty or whitespace-only text.
        /// </summary>
        private bool CheckIfCodeIsNullOrEmpty(string zplCode)
        {
            if (string.IsNullOrWhiteSpace(zplCode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like CheckLabelFormat, this loads the list with the Common commands appended once.
        /// </summary>
        public CommonModels.LanguageModels.ShortCommandsList GetCommandsListOnDetectedLannguage(string code)
        {
            if (Common == null)
            {
                Common = FileHelper
                    .DeserializeFromStreamFile<CommonModels.LanguageModels.ShortCommandsList>(@"Data/Common.json");
            }

            if (CheckIfZplCodeHaseValidStartAndEndFormat(code))
            {
                if (ZplCommands == null)
                {
                    // This reads the file directly with Json.NET instead of FileHelper. Unlike
                    // CheckLabelFormat, it leaves ZplCommands null and returns null when the file
                    // deserializes to null.
                    ZplCommands = Newtonsoft.Json.JsonConvert
                           .DeserializeObject<CommonModels.LanguageModels.ShortCommandsList>(
                               System.IO.File.ReadAllText("Data/ZplShort.json"));
                    ZplCommands?
                        .commands
                        .AddRange(Common?.commands ?? new System.Collections.Generic.List<CommonModels.LanguageModels.ShortCommand>());
                }

                return ZplCommands;
            }

            if (CheckIfEPlCodeHaseValidStartAndEndFormat(code))
            {
                if (EplCommands == null)
                {
                    EplCommands = Newtonsoft.Json.JsonConvert
                           .DeserializeObject<CommonModels.LanguageModels.ShortCommandsList>(
                               System.IO.File.ReadAllText("Data/EplShort.json"));
                    EplCommands?
                        .commands
                        .AddRange(Common?.commands ?? new System.Collections.Generic.List<CommonModels.LanguageModels.ShortCommand>());
                }

                return EplCommands;
            }

            // Text in neither format gets a new empty list, which is not cached.
            return new CommonModels.LanguageModels.ShortCommandsList();
        }
    }
}
