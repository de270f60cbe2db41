namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;

/// <summary>
/// Rectangle spanning the start position and the ending position.
/// </summary>
public interface IRectangleTemplateObject : IGraphicalTemplateObject
{
}
