/*
 * Uploads a certificate from the user's personal store. The certificate to pick is named by its
 * serial number in the choice variable. The tests mock the API, the common methods and the message
 * client. They check the request's token and its Base64 PKCS#7 content, and the user notification.
 * With no choice made, the API is never called and an error message is sent. The environment
 * variable lives in the "environment" collection.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BRIVOTEC.Desktop.Common;
using Moq;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis;
using QUADARIO.Module.Common.Models;
using Xunit;

namespace Signing.Tests;

/// <summary>
/// Sending a certificate from the user's store: the picker's choice is given through
/// EZD_CERT_CHOICE, as the picker stand-in reads it when no window can be shown.
/// </summary>
[Collection("environment")]
public class CertificateUploadTests
{
    /// <summary>
    /// The token is checked on the sent request below.
    /// </summary>
    private static readonly ArgumentyStartuResponse Start = new() { Token = "token-cert", Url = "http://localhost:5080/" };

    [Fact]
    public async Task Chosen_certificate_reaches_the_server_as_pkcs7()
    {
        using var certificate = TestCertificates.CreateValid("Certyfikat Do Ezd");
        using var _ = TestCertificates.AddToPersonalStore(certificate);
        ZapisPlikuRequest sent = null;
        var api = new Mock<IIceApiIntegration>();
        // Captures the request so its token and file can be checked after the upload.
        api.Setup(a => a.ZapisPliku(It.IsAny<ZapisPlikuRequest>(), It.IsAny<string>(), It.IsAny<string>()))
            .Callback((ZapisPlikuRequest r, string _, string _) => sent = r)
            .ReturnsAsync(System.Net.HttpStatusCode.OK);
        var common = new Mock<ICommonMethods>();
        // The serial number names the certificate to pick. It is cleared in finally, so no choice
        // leaks into other tests.
        Environment.SetEnvironmentVariable(X509Certificate2UI.ChoiceVariable, certificate.SerialNumber);
        try
        {
            await new SystemStorageCertificatesManager(api.Object, common.Object, Mock.Of<IMessageGroupClient>(), Serilog.Core.Logger.None)
                .UploadLocalCertificates(Start);
        }
        finally
        {
            Environment.SetEnvironmentVariable(X509Certificate2UI.ChoiceVariable, null);
        }

        Assert.Equal("token-cert", sent.Token);
        // File carries the content as Base64. Decoded, it must be PKCS#7 holding just the chosen
        // certificate, matched by thumbprint.
        var content = Convert.FromBase64String(sent.File);
        Assert.Equal(X509ContentType.Pkcs7, X509Certificate2.GetCertContentType(content));
        var received = new X509Certificate2Collection();
        received.Import(content);
        Assert.Equal(certificate.Thumbprint, Assert.Single(received).Thumbprint);
        common.Verify(c => c.WyslijPowiadomienieUzytkownikowi(TypOperacji.Wysylka, It.IsAny<string>(), It.IsAny<string>()));
    }

    [Fact]
    public async Task No_choice_sends_nothing_and_tells_the_user()
    {
        // The personal store must exist even though nothing is picked from it.
        TestCertificates.EnsurePersonalStore();
        // Strict: any API call throws instead of returning a default, so an upload attempt would
        // not go unnoticed.
        var api = new Mock<IIceApiIntegration>(MockBehavior.Strict);
        var messages = new Mock<IMessageGroupClient>();

        await new SystemStorageCertificatesManager(api.Object, Mock.Of<ICommonMethods>(), messages.Object, Serilog.Core.Logger.None)
            .UploadLocalCertificates(Start);

        messages.Verify(m => m.SendErrorAsync("Nie wybrano certyfikatu."));
    }
}
