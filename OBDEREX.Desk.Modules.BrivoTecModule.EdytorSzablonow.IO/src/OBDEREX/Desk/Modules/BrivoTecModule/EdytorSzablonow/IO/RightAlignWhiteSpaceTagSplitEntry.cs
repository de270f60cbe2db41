using System.Collections.Generic;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Right-aligned whitespace entry: longer lines keep their rightmost characters, shorter ones are
/// padded on the left to LineMaxLength (the longest line when the tag gives no length).
/// </summary>
internal class RightAlignWhiteSpaceTagSplitEntry : WhiteSpaceTagSplitEntry
{
    public RightAlignWhiteSpaceTagSplitEntry(string tagValue) : base(tagValue, "R")
    {
    }

    protected override List<string> SetReplacement(string data)
    {
        var lines = base.SetReplacement(data);
        LineMaxLength ??= lines.Max(x => x.Length);

        return lines.Select(x => x.Length > LineMaxLength ? x.Substring(x.Length - LineMaxLength.Value) : x.PadLeft(LineMaxLength.Value)).ToList();
    }
}
