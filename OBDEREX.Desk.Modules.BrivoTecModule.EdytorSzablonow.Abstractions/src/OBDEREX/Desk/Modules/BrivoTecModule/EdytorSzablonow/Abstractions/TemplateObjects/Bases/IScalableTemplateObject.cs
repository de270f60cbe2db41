/*
 * Adds a double Scale factor to the base template element.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IScalableTemplateObject : IPrintTemplateObject
{
    double Scale { get; set; }
}
