using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal abstract class RightAlignLineLengthTagSplitEntry : LineLengthTagSplitEntry
{
    protected RightAlignLineLengthTagSplitEntry(string tagValue, int lineIndexValueIndex, int lineLengthValueIndex) : base(tagValue, lineIndexValueIndex, lineLengthValueIndex)
    {
    }

    protected List<string> SetPadding(List<string> lines)
    {
        return lines.Select(SetPadding).ToList();
    }

    /// <summary>
    /// The word-wrap leaves a separating space at the end of a line; it is dropped so the text
    /// ends at the right edge.
    /// </summary>
    protected string SetPadding(string line)
    {
        return line.TrimEnd(' ').PadLeft(LineLength, ' ');
    }
}
