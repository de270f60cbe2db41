/*
 * Strategy for centred white-space tags: passes "C" to its base and turns each tag text into a
 * CenterAlignWhiteSpaceTagSplitEntry.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class CenterAlignWhiteSpaceTagTextSplitStrategy : WhiteSpaceTagTextSplitStrategy
{
    private const string CenterSuffix = @"){1}(\]){1}(\[){1}\d+(\]){1}(\[){1}[C]{1}[-]{0,1}\d*(\])@";
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new CenterAlignWhiteSpaceTagSplitEntry(x);

    public CenterAlignWhiteSpaceTagTextSplitStrategy() : base("C")
    {
    }
}
