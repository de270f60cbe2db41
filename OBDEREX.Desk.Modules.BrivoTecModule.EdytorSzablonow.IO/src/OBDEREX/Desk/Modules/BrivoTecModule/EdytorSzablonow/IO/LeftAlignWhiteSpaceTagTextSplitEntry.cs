/*
 * Left-aligns each line of the base white-space split: lines over the width keep their first
 * characters, and shorter ones are padded on the right.
 */
using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

internal class LeftAlignWhiteSpaceTagTextSplitEntry : WhiteSpaceTagSplitEntry
{
    public LeftAlignWhiteSpaceTagTextSplitEntry(string tagValue) : base(tagValue, "L")
    {
    }

    protected override List<string> SetReplacement(string data)
    {
        var lines = base.SetReplacement(data);
        // With no width from the tag, the longest line sets it and the entry keeps it; Max throws
        // on an empty list.
        LineMaxLength ??= lines.Max(x => x.Length);

        return lines.Select(x => x.Length > LineMaxLength ? Trim(x) : Expand(x)).ToList();
    }

    private string Trim(string line)
    {
        return line.Substring(0, LineMaxLength.Value);
    }

    private string Expand(string line)
    {
        if (LineMaxLength.HasValue)
        {
            return line.PadRight(LineMaxLength.Value);
        }

        return line;
    }
}
