/*
 * Defines a complete template: the base name, size and type, plus the list of TemplateObjectBase
 * elements that form its content.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.TemplateObjects.XML;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
public interface IPrintTemplate : IPrintTemplateBase
{
    List<TemplateObjectBase> TemplateObjects { get; set; }
}
