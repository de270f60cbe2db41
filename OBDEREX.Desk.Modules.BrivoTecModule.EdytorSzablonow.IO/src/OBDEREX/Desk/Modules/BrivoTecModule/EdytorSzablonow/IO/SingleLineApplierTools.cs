using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

/// <summary>
/// Single-line left-aligned step of the chain; next is the whitespace left-aligned step.
/// </summary>
public class SingleLineLeftAlignLengthMetatagApplierTool : MetatagApplierTool<SingleLineLeftAlignLineLengthTagTextSplitStrategy>
{
    public SingleLineLeftAlignLengthMetatagApplierTool(IMetaTagReplacementTool<string> replacementTool) : base(replacementTool, new WhiteSpaceLeftAlignMetatagApplierTool(replacementTool))
    {
    }
}

/// <summary>
/// Single-line centred step of the chain; next is the whitespace centred step.
/// </summary>
public class SingleLineCenterAlignLineLengthTagTextApplierTool : MetatagApplierTool<SingleLineCenterAlignLineLengthTagTextSplitStrategy>
{
    public SingleLineCenterAlignLineLengthTagTextApplierTool(IMetaTagReplacementTool<string> replacementTool) : base(replacementTool, new WhiteSpaceCenterAlignMetatagApplierTool(replacementTool))
    {
    }
}

/// <summary>
/// Single-line right-aligned step of the chain; next is the whitespace right-aligned step, the last one.
/// </summary>
public class SingleLineRightAlignLineLengthTagTextApplierTool : MetatagApplierTool<SingleLineRightAlignLineLengthTagTextSplitStrategy>
{
    public SingleLineRightAlignLineLengthTagTextApplierTool(IMetaTagReplacementTool<string> replacementTool) : base(replacementTool, new WhiteSpaceRightAlignMetatagApplierTool(replacementTool))
    {
    }
}
