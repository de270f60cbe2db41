namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

/// <summary>
/// Line drawn from the start position to the ending position.
/// </summary>
public interface ILineTemplateObject : IGraphicalTemplateObject
{
}
