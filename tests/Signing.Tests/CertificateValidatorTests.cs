/*
 * Gives the SB16 validator certificates with chosen validity windows. It expects a not-after
 * message for an expired one, a not-before message for one not yet valid, and an empty string for
 * a current one.
 */
using System;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Validators;
using SBX509;
using Xunit;

namespace Signing.Tests;

public class CertificateValidatorTests
{
    [Fact]
    public void Expired_certificate_gets_the_not_after_message()
    {
        // Validity ended a day ago. The message starts with the subject's common name.
        var expired = new TElX509Certificate(TestCertificates.Create("Stary Certyfikat", DateTimeOffset.UtcNow.AddYears(-2), DateTimeOffset.UtcNow.AddDays(-1)));

        var message = new Sb16CertificateValidator().ValidationMessage(expired);

        Assert.StartsWith("Certyfikat Stary Certyfikat utracił ważność", message);
    }

    [Fact]
    public void Certificate_not_yet_valid_gets_the_not_before_message()
    {
        // Validity starts tomorrow, so the not-before message is expected.
        var future = new TElX509Certificate(TestCertificates.Create("Przyszly Certyfikat", DateTimeOffset.UtcNow.AddDays(1), DateTimeOffset.UtcNow.AddYears(1)));

        var message = new Sb16CertificateValidator().ValidationMessage(future);

        Assert.StartsWith("Certyfikat Przyszly Certyfikat jest ważny dopiero od", message);
    }

    [Fact]
    public void Certificate_within_its_validity_passes()
    {
        Assert.Equal(string.Empty, new Sb16CertificateValidator().ValidationMessage(new TElX509Certificate(TestCertificates.CreateValid("Dobry"))));
    }
}
