using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;

namespace BrivoTec.Tests;

public class CertificateAndSigningTests : IClassFixture<IceApiServer>
{
    private readonly IceApiServer _server;
    private readonly RecordingMessages _messages = new();
    private readonly IArgumentConsumer _consumer;

    public CertificateAndSigningTests(IceApiServer server)
    {
        _server = server;
        _consumer = TestEnvironment.BuildContainer(_messages).Resolve<IArgumentConsumer>();
    }

    /// <summary>
    /// Builds a self-signed RSA 2048 certificate, valid from a day ago for one year, and reloads it
    /// from a PFX export so that its private key is exportable. It then adds the certificate to the
    /// current user's store and returns it.
    /// </summary>
    private static X509Certificate2 AddUserCertificate(string subject)
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var withKey = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        var certificate = X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable);
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(certificate);
        return certificate;
    }

    [Fact]
    public async Task Certificate_link_sends_the_chosen_certificate_as_pkcs7()
    {
        // A second certificate in the store gives the choice by serial number something to pass
        // over.
        AddUserCertificate("CN=Inny Urzednik");
        var chosen = AddUserCertificate("CN=Jan Urzednik");
        Environment.SetEnvironmentVariable("EZD_CERT_CHOICE", chosen.SerialNumber);
        var onServer = Path.Combine(_server.DataRoot, "certs", "jan.p7b");

        _consumer.Args([_server.Link(_server.Token("certs/jan.p7b"), "Certyfikaty")]);

        // The file arrives asynchronously, so WaitFor polls for it for up to 30 seconds.
        Assert.True(await TestEnvironment.WaitFor(() => File.Exists(onServer)));
        var cms = new SignedCms();
        cms.Decode(File.ReadAllBytes(onServer));
        // Assert.Single fails unless the decoded PKCS#7 carries exactly one certificate.
        Assert.Equal(chosen.Thumbprint, Assert.Single(cms.Certificates).Thumbprint);
    }

    [Fact]
    public async Task Signing_link_ends_with_the_platforms_not_supported_message()
    {
        _server.Put("podpis/paczka.json", """{ "Pliki": ["a.pdf"], "NumerSeryjnyCertyfikatu": "01" }""");

        _consumer.Args([_server.Link(_server.Token("podpis/paczka.json"), "Podpisywanie")]);

        Assert.True(await TestEnvironment.WaitFor(() => _messages.Has("error", new NotSupportedException().Message)));
    }
}
