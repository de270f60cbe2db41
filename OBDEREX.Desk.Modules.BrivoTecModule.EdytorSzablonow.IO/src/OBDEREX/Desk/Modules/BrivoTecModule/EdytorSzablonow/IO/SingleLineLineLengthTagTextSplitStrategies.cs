/*
 * Two split strategies for single-line metatags with line and length parameters. They differ only
 * in the entry built for each match and in the alignment suffix of the pattern.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// [SL] centred: "@name[line][length][C]@".
/// </summary>
public class SingleLineCenterAlignLineLengthTagTextSplitStrategy : CenterAlignLineLengthTagTextSplitStrategy
{
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new SingleLineCenterAlignLineLengthTagSplitEntry(x);

    /// <summary>
    /// @{1} matches exactly one @ at each end and \w+ matches the tag name; the suffix constants
    /// supply the bracketed parts.
    /// </summary>
    public override string MetatagTextPattern { get; protected set; } = "@{1}\\w+" + LineLengthSuffix + CenterSuffix + "@{1}";
}

/// <summary>
/// [SL] left-aligned: "@name[line][length]@" or "@name[line][length][L]@".
/// </summary>
public class SingleLineLeftAlignLineLengthTagTextSplitStrategy : LeftAlignLineLengthTagTextSplitStrategy
{
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new SingleLineLeftAlignLineLengthTagSplitEntry(x);

    public override string MetatagTextPattern { get; protected set; } = "@{1}\\w+" + LineLengthSuffix + LeftSuffix + "@{1}";
}
