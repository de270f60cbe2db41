/*
 * Matches indexed right-aligned tags such as @Name[2,8][R10]@, where the [R…] part is required,
 * and makes each match an IndexedRightAlignMetatagSplitEntry.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class IndexedRightAlignMetatagSplitStrategy : IndexedMetatagTextSplitStrategy
{
    protected const string RightSuffix = @"((\[R){1}[-]{0,1}\d*(\]){1}){1}";
    public override string MetatagTextPattern { get; protected set; } = @$"@{{1}}\w+(\[){{1}}\d+(,){{1}}\d+(\]){{1}}{RightSuffix}@{{1}}";
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new IndexedRightAlignMetatagSplitEntry(x);
}
