/*
 * Adds an end point and line thickness to a template element. The protected default thickness is
 * unassigned, so it stays 0.
 */
namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

public interface IGraphicalTemplateObject : IPrintTemplateObject
{
    protected static readonly int DefaultLineThickness;

    int EndingPositionX { get; set; }
    int EndingPositionY { get; set; }
    int LineThickness { get; set; }
}
