/*
 * Validates QR code template objects. It adds an allowed-model check and a scale range to the
 * inherited content rules, and replaces the content rule with a non-empty requirement.
 */
using FluentValidation;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators
{
    public class QRCodeObjectValidator : ContentPrintObjectValidator<IQRCodeTemplateObject>
    {
        public QRCodeObjectValidator():base()
        {
            RuleFor(x => x.Model).Must(x => IQRCodeTemplateObject.QRModels.Contains(x));
            // Inclusive range: 2 and 5 pass, 1 or 6 fail.
            RuleFor(x => x.Scale).GreaterThanOrEqualTo(2).LessThanOrEqualTo(5);
        }

        protected override void ContentLengthRule()
        {
            // NotEmpty rejects null, empty and whitespace-only content.
            RuleFor(x => x.Content).NotEmpty().MinimumLength(1);
        }
    }
}
