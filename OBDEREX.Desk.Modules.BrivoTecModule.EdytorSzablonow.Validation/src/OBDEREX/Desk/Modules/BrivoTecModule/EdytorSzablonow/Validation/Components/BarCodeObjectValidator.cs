/*
 * Defines the validation rules for barcode template objects on top of the base rules for rotatable
 * content. It bounds the scale, narrow bar width, bar height and content length.
 */
using FluentValidation;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Components;

public sealed class BarCodeObjectValidator : RotatibleContentValidator<IBarCodeTemplateObject>
{
    public BarCodeObjectValidator()
    {
        RuleFor(x => x.Scale).GreaterThanOrEqualTo(2.0).LessThanOrEqualTo(5.0);
        RuleFor(x => x.NarrowBarWidth).GreaterThanOrEqualTo(1.0).LessThanOrEqualTo(10.0);
        RuleFor(x => x.BarHeight).GreaterThanOrEqualTo(1.0).LessThanOrEqualTo(1000.0);
        // Content must have 1 to 200 characters, so an empty string fails.
        RuleFor(x => x.Content).Length(1, 200);
    }
}
