/*
 * Each theory case makes a self-signed RSA certificate and adds it to the current user's personal
 * store. It writes the certificate's serial number to the service's profile.txt, puts a .podpis
 * file holding the mode number next to the document, and hands a link to the argument consumer.
 * The finally block removes the certificate again, so no case leaves it in the store. The bulk
 * mode 3 fact skips the certificate and uploads the base64 text of an enveloping XML signature as
 * the document.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;

namespace Ezd.Tests;

/// <summary>
/// Each signing mode (Tryb) the service names builds its signature and ends at the signing
/// library's licence refusal, shown to the user.
/// </summary>
public class SignModeTests : IClassFixture<EzdServiceFixture>
{
    private readonly EzdService _service;

    public SignModeTests(EzdServiceFixture fixture) => _service = fixture.Service;

    [Theory]
    [InlineData(1, "a.xml", "<dokument><tresc>abc</tresc></dokument>")]
    [InlineData(2, "a.txt", "tekst")]
    [InlineData(3, "a.xml", "<ds:Signature xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"/>")]
    [InlineData(4, "a.txt", "tekst")]
    [InlineData(6, "a.pdf", "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[]/Count 0>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n")]
    [InlineData(7, "a.xml", "<akt><metryka data=\"2020-01-01\"/><tresc/></akt>")]
    [InlineData(8, "a.zipx", "zip")]
    public void Mode_reaches_the_licence_refusal(int tryb, string name, string content)
    {
        // ReadWrite is needed because the certificate is both added and later removed.
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        using var key = RSA.Create(2048);
        // The validity runs from one day ago to one year ahead, so the certificate is already
        // valid when the signing starts.
        using var created = new CertificateRequest("CN=EZD test signer", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        // Reloading the PFX export with PersistKeySet keeps the private key with the certificate
        // once it is added to the store. Exportable allows the key to be exported again.
        var cert = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        store.Add(cert);
        try
        {
            // The serial number written here names the certificate just added to the service.
            File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), cert.SerialNumber);
            var token = $"TRYB{tryb}-TOKEN";
            var doc = _service.AddDocument(token, name, Encoding.UTF8.GetBytes(content));
            // .podpis sits in the document's own folder and holds the mode as text, e.g. "6" for
            // the PDF case.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(doc), ".podpis"), tryb.ToString());
            var messages = new RecordingMessages();
            using var container = Module.Build(messages);

            container.Resolve<IArgumentConsumer>().Args(new[] { $@"ezd:\\{token}\{_service.Url}\a14" });

            // The failure text joins every recorded message with " | ", so a case that stops
            // before the licence refusal shows where it stopped.
            Assert.True(Module.WaitFor(() => messages.Has(m => m.Message != null && m.Message.Contains("ZalreNo license key is not set")), 10),
                string.Join(" | ", messages.Messages.Select(m => m.Message)));
        }
        finally
        {
            // Runs even when the wait fails, so the personal store gets back to how it was before
            // the case.
            store.Remove(cert);
        }
    }

    [Fact]
    public void Bulk_mode_3_co_signs_the_enveloping_signature()
    {
        File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), "0A1B2C3D");
        var enveloping = "<ds:Signature xmlns:ds=\"http://www.w3.org/2000/09/xmldsig#\"><ds:SignatureValue Id=\"v\">AA==</ds:SignatureValue></ds:Signature>";
        // The document body is the base64 text of the XML signature, not the XML itself.
        var doc = _service.AddDocument("HURT-TRYB3-TOKEN", "a.xml", Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(enveloping))));
        File.WriteAllText(Path.Combine(Path.GetDirectoryName(doc), ".podpis"), "3");
        var messages = new RecordingMessages();
        using var container = Module.Build(messages);

        container.Resolve<IArgumentConsumer>().Args(new[] { $@"ezd:\\HURT-TRYB3-TOKEN\{_service.Url}\a16\autoclose\0" });

        // the base64 enveloping signature is decoded and read as the signature to co-sign
        Assert.True(Module.WaitFor(() => messages.Has(m => m.Message != null && m.Message.Contains("ZalreNo license key is not set")), 10),
            string.Join(" | ", messages.Messages.Select(m => m.Message)));
    }
}
