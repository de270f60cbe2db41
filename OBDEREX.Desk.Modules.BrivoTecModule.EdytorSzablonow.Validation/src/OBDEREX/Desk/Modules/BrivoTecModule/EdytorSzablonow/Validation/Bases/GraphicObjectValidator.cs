/*
 * Extends the print object checks so that end coordinates cannot precede the start or exceed
 * 20000, and line thickness is at least 1.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

public abstract class GraphicObjectValidator<TGraphicObject> : PrintObjectValidator<TGraphicObject>
    where TGraphicObject : IGraphicalTemplateObject
{
    public GraphicObjectValidator()
    {
        // Compares against the same object's start, so StartPositionX 100 with EndingPositionX 50
        // fails.
        RuleFor(x => x.EndingPositionX).GreaterThanOrEqualTo(x => x.StartPositionX).LessThanOrEqualTo(20000);
        RuleFor(x => x.EndingPositionY).GreaterThanOrEqualTo(x => x.StartPositionY).LessThanOrEqualTo(20000);
        RuleFor(x => x.LineThickness).GreaterThanOrEqualTo(1);
    }
}
