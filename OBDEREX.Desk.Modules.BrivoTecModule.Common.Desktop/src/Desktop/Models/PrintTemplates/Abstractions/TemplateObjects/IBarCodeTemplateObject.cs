/*
 * Defines a bar-code element that combines content, rotation and scaling with a narrow-bar width
 * and a height.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
public interface IBarCodeTemplateObject : IPrintTemplateObject, IContentTemplateObject,IRotatibleTemplateObject, IScalableTemplateObject
{
    double NarrowBarWidth { get; set; }
    /// <summary>
    /// This hides the inherited IScalableTemplateObject.Scale, but one public Scale property in an
    /// implementation satisfies both.
    /// </summary>
    double Scale { get; set; }
    double Height { get; set; }
}
