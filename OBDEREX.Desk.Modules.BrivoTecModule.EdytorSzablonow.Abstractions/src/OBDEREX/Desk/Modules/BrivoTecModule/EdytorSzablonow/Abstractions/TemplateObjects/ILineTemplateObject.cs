using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;

/// <summary>
/// A line element of a print template (written from its callers in 022, 025 and 026).
/// </summary>
public interface ILineTemplateObject : IGraphicalTemplateObject
{
}
