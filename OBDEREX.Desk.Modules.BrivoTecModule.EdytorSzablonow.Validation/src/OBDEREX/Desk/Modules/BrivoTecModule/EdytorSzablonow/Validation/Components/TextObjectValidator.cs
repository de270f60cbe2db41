/*
 * Validates text boxes with the inherited position, fragment and rotation rules, plus a font size
 * from IFontSizeTemplateObject.FontSizes and non-empty content.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Components;

public class TextObjectValidator : RotatibleContentValidator<ITextBoxTemplateObject>
{
    public TextObjectValidator() : base()
    {
        // Any size missing from the list fails, even one that lies between listed sizes.
        RuleFor(x => x.FontSize).Must(x => IFontSizeTemplateObject.FontSizes.Contains(x));
        RuleFor(x => x.Content).NotEmpty().MinimumLength(1);
    }
}
