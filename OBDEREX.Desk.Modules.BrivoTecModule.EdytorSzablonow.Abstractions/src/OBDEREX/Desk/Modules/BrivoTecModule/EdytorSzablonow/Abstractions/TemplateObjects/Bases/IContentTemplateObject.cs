/*
 * Adds a settable text Content string to the base positioned template element.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IContentTemplateObject : IPrintTemplateObject
{
    string Content { get; set; }
}
