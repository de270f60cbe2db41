/*
 * Adds one rule to the content checks: the rotation must be one of the values listed in
 * IRotatibleTemplateObject.Rotations.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

public abstract class RotatibleContentValidator<TRotatiblePrintObject> : ContentPrintObjectValidator<TRotatiblePrintObject>
    where TRotatiblePrintObject : IRotatibleTemplateObject, IContentTemplateObject
{
    /// <summary>
    /// Calling base() registers the inherited rules before this rotation rule.
    /// </summary>
    public RotatibleContentValidator() : base()
    {
        RuleFor(x => x.Rotation).Must(x => IRotatibleTemplateObject.Rotations.Contains(x));
    }
}
