/*
 * Defines a text element with content, rotation and font size, plus bold, multiline and reverse
 * flags.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
public interface ITextBoxTemplateObject : IPrintTemplateObject, IRotatibleTemplateObject, IContentTemplateObject, IFontSizeTemplateObject
{
    bool IsBold { get; set; }
    bool IsMultiline { get; set; }
    bool IsReverse { get; set; }
}
