/*
 * Adds a QR model choice, one of two listed names, and a numeric scale to an object that also has
 * content.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IQRCodeTemplateObject : IPrintTemplateObject, IContentTemplateObject
{
    public static List<string> QRModels = new List<string> { "Model 1", "Model 2" };

    public string Model { get; set; }
    public double Scale { get; set; }
}
