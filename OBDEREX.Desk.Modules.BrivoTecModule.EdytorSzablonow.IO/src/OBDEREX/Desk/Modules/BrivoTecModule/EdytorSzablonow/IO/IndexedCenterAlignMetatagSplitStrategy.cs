/*
 * Matches indexed centred tags such as @Name[2,8][C10]@, where the [C…] part is required and holds
 * an optional minus and width, and makes each match an IndexedCenterAlignMetatagSplitEntry.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class IndexedCenterAlignMetatagSplitStrategy : IndexedMetatagTextSplitStrategy
{
    protected const string CenterSuffix = @"((\[C){1}[-]{0,1}\d*(\]){1}){1}";
    public override string MetatagTextPattern { get; protected set; } = @$"@{{1}}\w+(\[){{1}}\d+(,){{1}}\d+(\]){{1}}{CenterSuffix}@{{1}}";
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new IndexedCenterAlignMetatagSplitEntry(x);
}
