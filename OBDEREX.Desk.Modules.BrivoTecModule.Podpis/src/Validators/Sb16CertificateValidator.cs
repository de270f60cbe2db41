/*
 * Validates the validity period of a TElX509Certificate with FluentValidation. It checks that the
 * certificate has not expired and is already in force, and ValidationMessage turns the result into
 * a single string. The string holds the first failure, or is empty when both rules pass.
 */
using FluentValidation;
using QUADARIO.Module.Common.Extensions;
using SBX509;
using System;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Validators
{
    public class Sb16CertificateValidator : AbstractValidator<TElX509Certificate>, ICertificateValidator
    {
        public Sb16CertificateValidator()
        {
            // The reference time is taken once, in the constructor. Both rules compare against
            // that instant, not the time of each Validate call.
            DateTime dateNow = DateTime.UtcNow;
            RuleFor(x => x.ValidTo)
                .GreaterThanOrEqualTo(dateNow)
                .WithMessage(x => string.Format(Logs.VerifyCertificateNotAfter, x.SubjectName.CommonName, x.ValidTo));

            RuleFor(x => x.ValidFrom)
                .LessThanOrEqualTo(dateNow)
                .WithMessage(x => string.Format(Logs.VerifyCertificateNotBefore, x.SubjectName.CommonName, x.ValidFrom));
        }

        public string ValidationMessage(TElX509Certificate certificate)
        {
            var results = Validate(certificate);
            string? message = null;
            if (!results.IsValid())
            {
                // Only the first error is reported. A certificate both expired and not yet valid
                // shows the expiry message, because that rule is declared first.
                message = results.Errors[0]?.ErrorMessage;
            }

            return message ?? string.Empty;

        }

        public string ValidationMessage(nsoftware.ZalreNo.Certificate certificate)
        {
            throw new NotImplementedException("Nie obsługiwany Zalreno 20");
        }
    }
}
