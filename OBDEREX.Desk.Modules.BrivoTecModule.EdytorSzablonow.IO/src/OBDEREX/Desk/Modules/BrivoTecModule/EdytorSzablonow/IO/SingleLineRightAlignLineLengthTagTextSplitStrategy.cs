using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Strategia segregacji przestrzeni na metatagu wyrównanym do prawej w terminologii <see cref="LineIndexedTagSplitEntry"/> jako 
    /// [SL] - jednowierszowy tekst wyjściowy wyrównany do prawej
    /// </summary>
    public class SingleLineRightAlignLineLengthTagTextSplitStrategy : RightAlignLineLengthTagTextSplitStrategy
    {
        /// <inheritdoc/>
        protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = (x) => new SingleLineRightAlignLineLengthTagSplitEntry(x);

        /// <inheritdoc/>
        public override string MetatagTextPattern { get; protected set; } = "@{1}\\w+((\\[){1}\\d+(\\]){1}){2}(\\[){1}R(\\]){1}@{1}";
    }
}
