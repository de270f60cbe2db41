/*
 * Validates the validity period of a ZalreNo certificate with FluentValidation. Its dates are
 * strings and are parsed before being compared with a time captured when the validator is built.
 * ValidationMessage returns the first rule's failure text, or an empty string when the certificate
 * is in force.
 */
using FluentValidation;
using QUADARIO.Module.Common.Extensions;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Validators
{
    public class Sb20CertificateValidator : AbstractValidator<nsoftware.ZalreNo.Certificate>, ICertificateValidator
    {
        public Sb20CertificateValidator()
        {
            DateTime dateNow = DateTime.UtcNow;
            // ValidTo and ValidFrom are text, so they are parsed with DateTime.Parse under the
            // current culture. The messages show the original strings.
            RuleFor(x => DateTime.Parse(x.ValidTo))
                .GreaterThanOrEqualTo(dateNow)
                .WithMessage(x => string.Format(Logs.VerifyCertificateNotAfter, x.Subject, x.ValidTo));

            RuleFor(x => DateTime.Parse(x.ValidFrom))
                .LessThanOrEqualTo(dateNow)
                .WithMessage(x => string.Format(Logs.VerifyCertificateNotBefore, x.Subject, x.ValidFrom));
        }

        public string ValidationMessage(nsoftware.ZalreNo.Certificate certificate)
        {
            var results = Validate(certificate);
            string? message = null;
            if (!results.IsValid())
            {
                // The first error wins, so the expiry message takes precedence over the
                // not-yet-valid message when both apply.
                message = results.Errors[0]?.ErrorMessage;
            }

            return message ?? string.Empty;

        }

        public string ValidationMessage(SBX509.TElX509Certificate certificate)
        {
            throw new NotImplementedException("Nie obsługiwany Zalreno 20");
        }
    }
}
