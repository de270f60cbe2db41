/*
 * Base rules for every print template validator: start coordinates within 0 to 20000 inclusive,
 * and a non-empty fragment name and type.
 */
using FluentValidation;

using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.TemplateObjects.Bases;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Validation.Bases;

public abstract class PrintObjectValidator<TPrintTemplateObject> : AbstractValidator<TPrintTemplateObject> where TPrintTemplateObject : IPrintTemplateObject
{

    protected PrintObjectValidator()
    {
        RuleFor(x => x.StartPositionX).GreaterThanOrEqualTo(0).LessThanOrEqualTo(20000);
        RuleFor(x => x.StartPositionY).GreaterThanOrEqualTo(0).LessThanOrEqualTo(20000);
        // NotEmpty fails on null or a default value, and also on empty or whitespace-only text.
        RuleFor(x => x.FragmentName).NotEmpty();
        RuleFor(x => x.FragmentType).NotEmpty();
    }

}
