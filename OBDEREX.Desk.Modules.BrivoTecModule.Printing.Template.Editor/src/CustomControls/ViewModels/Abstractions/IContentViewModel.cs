using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Abstractions
{
    /// <summary>
    /// Designer element that carries content (text, barcode and QR code elements): an element view
    /// model with the Content the replacement checks look into. Written from its implementers.
    /// </summary>
    public interface IContentViewModel : IIdentityViewModel, IContentTemplateObject
    {
    }
}
