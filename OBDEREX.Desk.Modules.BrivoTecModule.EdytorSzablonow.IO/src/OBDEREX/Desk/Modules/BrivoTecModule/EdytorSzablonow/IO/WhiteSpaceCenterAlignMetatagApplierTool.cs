using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Narzędzie zamieniające metatagi na treść za pomocą strategii segregacji wyrównanej do środka <see cref="CenterAlignWhiteSpaceTagTextSplitStrategy"/>
    /// </summary>
    public class WhiteSpaceCenterAlignMetatagApplierTool : MetatagApplierTool<CenterAlignWhiteSpaceTagTextSplitStrategy>
    {
        /// <summary>
        /// Tworzy nowe narzędzie
        /// </summary>
        public WhiteSpaceCenterAlignMetatagApplierTool(IMetaTagReplacementTool<string> metatagReplacementTool) : base(metatagReplacementTool, new IndexedRightAlignMetatagApplierTool(metatagReplacementTool))
        {
        }
    }
}
