/*
 * Holds a template's name, type string and design width and height as settable properties.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IPrintTemplateBase
{
    string TemplateName { get; set; }
    int DesignWidth { get; set; }
    int DesignHeight { get; set; }
    string TemplateType { get; set; }
}
