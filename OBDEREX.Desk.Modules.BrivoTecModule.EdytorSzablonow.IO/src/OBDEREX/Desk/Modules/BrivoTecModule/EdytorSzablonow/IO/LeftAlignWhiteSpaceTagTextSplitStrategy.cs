/*
 * Strategy for left-aligned white-space tags: passes "L" to its base and turns each tag text into
 * a LeftAlignWhiteSpaceTagTextSplitEntry.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class LeftAlignWhiteSpaceTagTextSplitStrategy : WhiteSpaceTagTextSplitStrategy
{
    private const string LeftSuffix = @"){1}(\]){1}(\[){1}\d+(\])((\[){1}[L]{1}[-]{0,1}\d*(\])){0,1}@";
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new LeftAlignWhiteSpaceTagTextSplitEntry(x);

    public LeftAlignWhiteSpaceTagTextSplitStrategy() : base("L")
    {
    }
}
