/*
 * Applier for indexed left-aligned tags; the given replacement tool goes both to the base and to a
 * new single-line left-align applier.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class IndexedLeftAlignMetatagApplierTool : MetatagApplierTool<IndexedLeftAlignMetatagSplitStrategy>
{
    public IndexedLeftAlignMetatagApplierTool(IMetaTagReplacementTool<string> replacementTool) : base(replacementTool, new SingleLineLeftAlignLengthMetatagApplierTool(replacementTool))
    {
    }
}
