using System;
using System.Collections.Generic;
using System.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Base class for metatag applier tools.
    /// </summary>
    /// <typeparam name="TMetatagSplitStrategy">Type of metatag split strategy.</typeparam>
    public abstract class MetatagApplierTool<TMetatagSplitStrategy> : IMetatagApplierTool
        where TMetatagSplitStrategy : class, IMetatagTextSplitStrategy, new()
    {
        private readonly IMetaTagReplacementTool<string> _metatagReplacementTool;
        private readonly TMetatagSplitStrategy _strategy;
        private readonly IMetatagApplierTool _next;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetatagApplierTool{TMetatagSplitStrategy}"/> class.
        /// </summary>
        /// <param name="metatagReplacementTool">Metatag replacement tool.</param>
        /// <param name="next">Next metatag applier tool.</param>
        protected MetatagApplierTool(IMetaTagReplacementTool<string> metatagReplacementTool, IMetatagApplierTool next)
        {
            _metatagReplacementTool = metatagReplacementTool ?? throw new ArgumentNullException(nameof(metatagReplacementTool));
            // The new() constraint lets each tool create its own strategy instance, which is not
            // shared with other tools.
            _strategy = new TMetatagSplitStrategy();
            // A null next marks the end of the chain, and that tool performs the actual
            // replacement.
            _next = next;
        }

        /// <summary>
        /// Handles metatags from the content of a file at the specified path.
        /// </summary>
        /// <param name="entries">Metatag entries.</param>
        /// <param name="path">File path.</param>
        /// <returns>List of lines with applied metatag replacements.</returns>
        public List<string> HandleMetatagsFromTemplateFile(List<Dictionary<string, string>> entries, string path)
        {
            string fileText;
            try
            {
                fileText = File.ReadAllText(path);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so a missing or unreadable file reaches the caller with its
                // original exception.
                throw;
            }
            return HandleMetatagsFromRawCode(entries, fileText);
        }

        /// <summary>
        /// Handles metatags from raw text.
        /// </summary>
        /// <param name="entries">Metatag entries.</param>
        /// <param name="rawCode">Raw text.</param>
        /// <returns>List of lines with applied metatag replacements.</returns>
        public List<string> HandleMetatagsFromRawCode(List<Dictionary<string, string>> entries, string rawCode)
        {
            try
            {
                // Each strategy refines the entries before they go on, so the order of the chain
                // decides the order in which tags are split.
                entries = _strategy.Split(entries, rawCode);
                // Only the last tool replaces tags; earlier tools just pass the raw text along
                // together with the transformed entries.
                return _next == null 
                     ? _metatagReplacementTool.ReplaceMetaTags(rawCode, entries)
                     : _next.HandleMetatagsFromRawCode(entries, rawCode);
            }
            catch (Exception ex)
            {
                // Logs every failure, and each tool in the chain logs it again while it
                // propagates, before rethrowing.
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
