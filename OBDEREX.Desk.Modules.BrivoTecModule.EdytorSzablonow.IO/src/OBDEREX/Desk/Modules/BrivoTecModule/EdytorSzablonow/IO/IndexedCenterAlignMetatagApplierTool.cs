/*
 * Applier for indexed centred tags, tied to the indexed centre split strategy; the given
 * replacement tool goes both to the base and to a new single-line centre applier.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

public class IndexedCenterAlignMetatagApplierTool : MetatagApplierTool<IndexedCenterAlignMetatagSplitStrategy>
{
    public IndexedCenterAlignMetatagApplierTool(IMetaTagReplacementTool<string> metatagReplacementTool) : base(metatagReplacementTool, new SingleLineCenterAlignLineLengthTagTextApplierTool(metatagReplacementTool))
    {
    }
}
