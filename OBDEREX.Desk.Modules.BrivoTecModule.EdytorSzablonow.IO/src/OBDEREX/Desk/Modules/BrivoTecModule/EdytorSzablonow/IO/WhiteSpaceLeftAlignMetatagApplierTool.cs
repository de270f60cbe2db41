using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Narzędzie zamieniające metatagi na treść za pomocą strategii segregacji wyrównanej do lewej <see cref="LeftAlignWhiteSpaceTagTextSplitStrategy"/>
    /// </summary>
    public class WhiteSpaceLeftAlignMetatagApplierTool : MetatagApplierTool<LeftAlignWhiteSpaceTagTextSplitStrategy>
    {
        /// <summary>
        /// Tworzy nowe narzędzie
        /// </summary>
        public WhiteSpaceLeftAlignMetatagApplierTool(IMetaTagReplacementTool<string> replacementTool) : base(replacementTool, new IndexedCenterAlignMetatagApplierTool(replacementTool))
        {

        }
    }
}
