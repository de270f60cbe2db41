/*
 * Applier for indexed right-aligned tags; the given replacement tool goes both to the base and to
 * a new single-line right-align applier.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class IndexedRightAlignMetatagApplierTool : MetatagApplierTool<IndexedRightAlignMetatagSplitStrategy>
{
    public IndexedRightAlignMetatagApplierTool(IMetaTagReplacementTool<string> metatagReplacementTool) : base(metatagReplacementTool, new SingleLineRightAlignLineLengthTagTextApplierTool(metatagReplacementTool))
    {
    }
}
