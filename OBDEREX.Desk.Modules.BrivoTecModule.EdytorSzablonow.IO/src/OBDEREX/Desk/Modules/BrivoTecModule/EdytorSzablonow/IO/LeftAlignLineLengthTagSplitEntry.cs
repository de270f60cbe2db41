/*
 * Pads each line on the right with spaces up to LineLength, for left-aligned line-length tag
 * entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal abstract class LeftAlignLineLengthTagSplitEntry : LineLengthTagSplitEntry
{
    public LeftAlignLineLengthTagSplitEntry(string tagValue, int lineIndexValueIndex, int lineLengthValueIndex) : base(tagValue, lineIndexValueIndex, lineLengthValueIndex)
    {
    }

    protected List<string> SetPadding(List<string> lines)
    {
        return lines.Select(SetPadding).ToList();
    }

    protected string SetPadding(string line)
    {
        // A gap of 0 or 1 leaves the line as it is, so a line one short is not padded; longer
        // lines are never cut.
        if (LineLength - line.Length <= 1)
        {
            return line;
        }

        return line.PadRight(LineLength, ' ');
    }
}
