using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal class IndexedCenterAlignMetatagSplitEntry : IndexedMetaTagSplitEntry
{
    internal IndexedCenterAlignMetatagSplitEntry(string tagValue) : base(tagValue, "C")
    {
    }

    public override string ObtainReplacement(string data)
    {
        var result = base.ObtainReplacement(data);
        // Without a width the extracted slice comes back as it is.
        if (MaxLineLength is null)
        {
            return result;
        }

        // Half the width gap, rounded down; used as the trim offset or the left padding.
        var charToExpand = Math.Abs((MaxLineLength - result.Length).Value / 2);
        return result.Length > MaxLineLength ? Trim(result, charToExpand) : Expand(result, charToExpand);
    }

    private string Trim(string line, int sideChars)
    {
        // Cuts half the gap from the left, so an odd gap loses its extra character on the right:
        // "abcdefg" at width 4 starts at 1 and gives "bcde".
        return line.Substring(sideChars, MaxLineLength.Value);
    }

    private string Expand(string line, int sideChars)
    {
        var length = line.Length + sideChars;
        return line.PadLeft(length).PadRight(MaxLineLength.Value);
    }
}
