using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO
{
    /// <summary>
    /// Narzędzie zamieniające metatagi na treść za pomocą strategii segregacji wyrównanej do prawej <see cref="RightAlignWhiteSpaceTagTextSplitStrategy"/>
    /// </summary>
    public class WhiteSpaceRightAlignMetatagApplierTool : MetatagApplierTool<RightAlignWhiteSpaceTagTextSplitStrategy>
    {
        /// <summary>
        /// Tworzy nowe narzędzie
        /// </summary>
        public WhiteSpaceRightAlignMetatagApplierTool(IMetaTagReplacementTool<string> metatagReplacementTool) : base(metatagReplacementTool, null)
        {
        }
    }
}
