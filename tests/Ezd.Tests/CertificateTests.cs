/*
 * Checks that an ezd: link for the settings document accepts only a certificate that is currently
 * valid. A valid and an expired self-signed certificate both go into the current user's My store.
 * The same link runs twice: first with X509Certificate2UI.ChoiceVariable set to the expired
 * certificate's serial, then to the valid one's. profile.txt in the service store must appear only
 * after the second run and must hold the chosen serial. The finally block clears the variable and
 * removes both certificates.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;

namespace Ezd.Tests;

/// <summary>
/// Tests that share the "certificate store" collection never run in parallel with each other.
/// </summary>
[Collection("certificate store")]
public class CertificateTests : IClassFixture<EzdServiceFixture>
{
    private readonly EzdService _service;

    public CertificateTests(EzdServiceFixture fixture) => _service = fixture.Service;

    private static X509Certificate2 Create(string name, DateTimeOffset from, DateTimeOffset to)
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest($"CN={name}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var cert = request.CreateSelfSigned(from, to);
        // PersistKeySet keeps the private key after this object is gone, so the copy added to the
        // store still has a usable key.
        return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
    }

    [Fact]
    public void Only_a_time_valid_certificate_can_be_chosen_and_is_registered()
    {
        var valid = Create("EZD test valid", DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        var expired = Create("EZD test expired", DateTimeOffset.Now.AddYears(-2), DateTimeOffset.Now.AddYears(-1));
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(valid);
        store.Add(expired);
        var profile = Path.Combine(_service.Store, "profile.txt");
        _service.AddDocument("USTAWIENIA", "profil.txt", new byte[] { 1 });
        try
        {
            using var container = Module.Build(new RecordingMessages());
            var consumer = container.Resolve<IArgumentConsumer>();
            var link = $@"ezd:\\USTAWIENIA0123456789\{_service.Url}\a13";

            // the expired one is not offered, so choosing it chooses nothing
            Environment.SetEnvironmentVariable(X509Certificate2UI.ChoiceVariable, expired.SerialNumber);
            consumer.Args(new[] { link });
            // A fixed three-second wait, because the test must show that something does not
            // happen; polling could not prove that.
            Thread.Sleep(3000);
            Assert.False(File.Exists(profile));

            Environment.SetEnvironmentVariable(X509Certificate2UI.ChoiceVariable, valid.SerialNumber);
            consumer.Args(new[] { link });
            Assert.True(Module.WaitFor(() => File.Exists(profile)));
            // The file's content must equal the serial number of the valid certificate.
            Assert.Equal(valid.SerialNumber, File.ReadAllText(profile));
        }
        finally
        {
            Environment.SetEnvironmentVariable(X509Certificate2UI.ChoiceVariable, null);
            store.Remove(valid);
            store.Remove(expired);
        }
    }
}
