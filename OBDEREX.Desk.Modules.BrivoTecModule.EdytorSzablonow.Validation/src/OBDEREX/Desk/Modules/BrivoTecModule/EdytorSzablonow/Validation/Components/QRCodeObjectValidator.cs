/*
 * Validates QR code objects with the base position and fragment rules, then requires a model from
 * the allowed list, a scale from 2 to 5 inclusive and non-empty content.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Components;

public class QRCodeObjectValidator : ContentPrintObjectValidator<IQRCodeTemplateObject>
{
    public QRCodeObjectValidator()
    {
        RuleFor(x => x.Model).Must(x => IQRCodeTemplateObject.qrModels.Contains(x));
        // A scale of 6 fails the upper bound, and 1 fails the lower bound.
        RuleFor(x => x.Scale)
            .GreaterThanOrEqualTo(2)
            .LessThanOrEqualTo(5);
        RuleFor(x => x.Content).NotEmpty().MinimumLength(1);
    }
}
