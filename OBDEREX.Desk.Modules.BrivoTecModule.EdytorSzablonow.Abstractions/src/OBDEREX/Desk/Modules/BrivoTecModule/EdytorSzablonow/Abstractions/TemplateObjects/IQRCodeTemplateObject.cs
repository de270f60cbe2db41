/*
 * QR code element with content and a model string. qrModels lists "Model 1" and "Model 2". Scale
 * is declared directly here rather than inherited from the scalable interface.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects
{
    public interface IQRCodeTemplateObject : IContentTemplateObject, IPrintTemplateObject
    {
        public static readonly List<string> qrModels = new() { "Model 1", "Model 2" };

        string Model { get; set; }
        double Scale { get; set; }
    }
}
