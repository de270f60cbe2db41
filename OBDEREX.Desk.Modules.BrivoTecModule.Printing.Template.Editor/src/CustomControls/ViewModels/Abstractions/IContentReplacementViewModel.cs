/*
 * Adds a settable highlight flag to the shared content-replacement object contract, for use by the
 * editor's view models.
 */
using Material.Icons;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions
{
    public interface IContentReplacementViewModel : OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.ContentReplacement.IContentReplacementObject
    {
        bool IsHighlighted { get; set; }
    }
}
