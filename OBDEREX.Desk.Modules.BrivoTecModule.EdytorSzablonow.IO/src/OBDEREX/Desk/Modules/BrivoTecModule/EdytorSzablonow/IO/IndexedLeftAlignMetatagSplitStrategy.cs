/*
 * Matches indexed left-aligned tags such as @Name[2,8]@ or @Name[2,8][L10]@; the [L…] part is
 * optional, and each match becomes an IndexedLeftAlignMetatagSplitEntry.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
public class IndexedLeftAlignMetatagSplitStrategy : IndexedMetatagTextSplitStrategy
{
    protected const string LeftSuffix = @"((\[L){1}[-]{0,1}\d*(\]){1}){0,1}";
    public override string MetatagTextPattern { get; protected set; } = @$"@{{1}}\w+(\[){{1}}\d+(,){{1}}\d+(\]){{1}}{LeftSuffix}@{{1}}";
    protected override Func<string, ITagSplitEntry> MetatagCreation { get; set; } = x => new IndexedLeftAlignMetatagSplitEntry(x);
}
