/*
 * FluentValidation rules for Wiazania requiring WiazanieId and Pola. NotEmpty fails on null, on
 * empty or whitespace strings, and on empty collections.
 */
using FluentValidation;

using OBDEREX.Desk.Models.Proste.Wiazania;

namespace OBDEREX.Desk.Models.Validation;

public class WiazaniaValidation : AbstractValidator<Wiazania>
{
    public WiazaniaValidation()
    {
        RuleFor(x => x.WiazanieId).NotEmpty().WithMessage("Wartość id wymagana.");
        RuleFor(x => x.Pola).NotEmpty().WithMessage("Wartość pola nie powinna byc pusta.");
    }
}
