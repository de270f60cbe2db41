/*
 * Defines a template element that carries a text Content value.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IContentTemplateObject : IPrintTemplateObject
{
    string Content { get; set; }
}
