/*
 * Defines a template element with a floating-point Scale factor.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

public interface IScalableTemplateObject : IPrintTemplateObject
{
    double Scale { get; set; }
}
