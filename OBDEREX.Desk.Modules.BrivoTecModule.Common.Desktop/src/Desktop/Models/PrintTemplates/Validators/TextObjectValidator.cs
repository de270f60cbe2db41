/*
 * Validates text box objects. It adds to the rotation and content rules a check that FontSize is
 * one of the listed font sizes.
 */
using FluentValidation;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using System.Linq;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Validators
{
    public class TextObjectValidator : RotatibleContentValidator<ITextBoxTemplateObject>
    {
        public TextObjectValidator() : base()
        {
            RuleFor(x => x.FontSize).Must(x => IFontSizeTemplateObject.FontSizes.Contains(x));
        }
        /// <summary>
        /// Requires content that is not null, empty or only whitespace.
        /// </summary>
        protected override void ContentLengthRule()
        {
            RuleFor(x => x.Content).NotEmpty().MinimumLength(1);
        }
    }
}
