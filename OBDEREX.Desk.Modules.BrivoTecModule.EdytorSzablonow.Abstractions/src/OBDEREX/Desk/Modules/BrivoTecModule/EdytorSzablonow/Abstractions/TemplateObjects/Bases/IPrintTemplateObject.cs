/*
 * Base contract for every template element: start X and Y, fragment name, type and description.
 * Implementers also get a protected shared DefaultValue of 0.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IPrintTemplateObject
{
    protected static readonly int DefaultValue = 0;

    int StartPositionX { get; set; }
    int StartPositionY { get; set; }

    string FragmentName { get; set; }
    string FragmentType { get; set; }
    string Description { get; set; }
}
