using System.Collections.Generic;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// "@name[line][length][R]@": the value is made one line, wrapped at length and right-aligned;
/// the tag takes the given line.
/// </summary>
internal class SingleLineRightAlignLineLengthTagSplitEntry : RightAlignLineLengthTagSplitEntry
{
    public SingleLineRightAlignLineLengthTagSplitEntry(string tagValue) : base(tagValue, 0, 1)
    {
    }

    protected override List<string> SetReplacement(string data) => SetPadding(SplitTextSingleLine(data, LineLength));
}

/// <summary>
/// "@name[line][length][C]@": as the right variant, centred.
/// </summary>
internal class SingleLineCenterAlignLineLengthTagSplitEntry : CenterAlignLineLengthTagSplitEntry
{
    public SingleLineCenterAlignLineLengthTagSplitEntry(string tagValue) : base(tagValue, 0, 1)
    {
    }

    protected override List<string> SetReplacement(string data) => SetPadding(SplitTextSingleLine(data, LineLength));
}

/// <summary>
/// "@name[line][length]@" or "@name[line][length][L]@": as the right variant, left-aligned.
/// </summary>
internal class SingleLineLeftAlignLineLengthTagSplitEntry : LeftAlignLineLengthTagSplitEntry
{
    public SingleLineLeftAlignLineLengthTagSplitEntry(string tagValue) : base(tagValue, 0, 1)
    {
    }

    protected override List<string> SetReplacement(string data) => SetPadding(SplitTextSingleLine(data, LineLength));
}
