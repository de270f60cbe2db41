/*
 * Centres each line of a line-length tag entry within LineLength by padding spaces on both sides.
 */
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal abstract class CenterAlignLineLengthTagSplitEntry : LineLengthTagSplitEntry
{
    protected CenterAlignLineLengthTagSplitEntry(string tagValue, int lineIndexValueIndex, int lineLengthValueIndex) : base(tagValue, lineIndexValueIndex, lineLengthValueIndex)
    {

    }

    protected List<string> SetPadding(List<string> lines)
    {
        return lines.Select(SetPadding).ToList();
    }

    protected string SetPadding(string line)
    {
        var diff = LineLength - line.Length;
        // Gaps of 0 or 1, and lines at or over the width, come back unchanged.
        if (diff <= 1)
        {
            return line;
        }

        // LineLength 10, line of 4: diff 6, pad left to 7, then right to 10, giving three spaces
        // on each side.
        var length = line.Length + diff / 2;

        return line.PadLeft(length, ' ').PadRight(LineLength, ' ');
    }
}
