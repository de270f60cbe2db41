/*
 * Reads template text from a file and passes it, with the replacement values, to an inner
 * RawCodeMetaTagReplacementTool built with the constructor flag. The overloads take one path with
 * one set of values, many path/value pairs, or one path with many label sets. Failures are written
 * to the console and rethrown.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    public class FromFileMetaTagReplacementTool : IMetaTagReplacementTool<string>
    {
        private RawCodeMetaTagReplacementTool RawCodeTool { get; set; }

        public FromFileMetaTagReplacementTool(bool fillUnusedMetaTagAsEmpty)
        {
            RawCodeTool = new RawCodeMetaTagReplacementTool(fillUnusedMetaTagAsEmpty);
        }

        /// <summary>
        /// Results follow labelData order; an exception on any pair ends the whole call, so no
        /// partial list is returned.
        /// </summary>
        public List<string> ReplaceMetaTags(List<(string path, Dictionary<string, string> replacements)> labelData)
        {
            var result = new List<string>();
            foreach (var data in labelData)
            {
                result.Add(ReplaceMetaTags(data.path, data.replacements));
            }

            return result;
        }

        public string ReplaceMetaTags(string path, Dictionary<string, string> replacements)
        {
            try
            {
                var fileContent = File.ReadAllText(path);
                return RawCodeTool.ReplaceMetaTags(fileContent, replacements);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex); 
                throw;
            }
        }

        /// <summary>
        /// Unlike the single-set overload, an unreadable file does not throw here: the text becomes
        /// null and is still passed to the inner tool.
        /// </summary>
        public virtual List<string> ReplaceMetaTags(string path, List<Dictionary<string, string>> labelReplacements)
        {
            try
            {
                var fileContent = TryReadText(path);
                RawCodeTool.GetMetatagsFromTemplate(fileContent);
                return RawCodeTool.ReplaceMetaTags(fileContent, labelReplacements);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Any read failure, such as a missing file or denied access, gives null.
        /// </summary>
        private string? TryReadText(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
