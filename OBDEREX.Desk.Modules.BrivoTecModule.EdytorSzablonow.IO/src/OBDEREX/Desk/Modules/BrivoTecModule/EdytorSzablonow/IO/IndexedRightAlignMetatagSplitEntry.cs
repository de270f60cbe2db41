/*
 * Right-aligns the slice from the indexed base entry to MaxLineLength: short slices are padded
 * with spaces on the left, and long ones keep their last MaxLineLength characters.
 */
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal class IndexedRightAlignMetatagSplitEntry : IndexedMetaTagSplitEntry
{
    internal IndexedRightAlignMetatagSplitEntry(string tagValue) : base(tagValue, "R")
    {
    }

    public override string ObtainReplacement(string data)
    {
        var result = base.ObtainReplacement(data);
        if (MaxLineLength is null)
        {
            return result;
        }
        // For a long line it is how many characters are dropped from the left.
        var charsToTrim = Math.Abs((result.Length - MaxLineLength).Value);

        return result.Length > MaxLineLength ? Trim(result, charsToTrim) : Expand(result);
    }

    private string Trim(string data, int charToTrim)
    {
        // "abcdefg" at width 4 drops 3 characters from the left and gives "defg".
        return data.Substring(charToTrim, MaxLineLength.Value);
    }

    private string Expand(string data)
    {
        return data.PadLeft(MaxLineLength.Value);
    }
}
