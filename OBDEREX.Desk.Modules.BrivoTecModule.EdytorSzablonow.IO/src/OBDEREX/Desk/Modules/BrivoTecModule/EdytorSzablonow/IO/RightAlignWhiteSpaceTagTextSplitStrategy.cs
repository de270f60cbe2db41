using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Whitespace split of tags marked "[R]" or "[R-n]" (right alignment).
/// </summary>
public class RightAlignWhiteSpaceTagTextSplitStrategy : WhiteSpaceTagTextSplitStrategy
{
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new RightAlignWhiteSpaceTagSplitEntry(x);

    public RightAlignWhiteSpaceTagTextSplitStrategy() : base("R")
    {
    }
}
