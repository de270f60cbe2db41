/*
 * Holds template header data: the name, the type, and the integer design width and height.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IPrintTemplateBase
{
    string TemplateName { get; set; }

    int DesignWidth { get; set; }

    int DesignHeight { get; set; }

    string TemplateType { get; set; }
}
