/*
 * Drives ezd: links through the container's argument consumer and checks what they leave behind:
 * print jobs written as .prn files into a printer folder, messages held by RecordingMessages, and
 * calls logged by the shared EzdService. Each test builds its own container in the constructor and
 * disposes it in Dispose. The service comes from the class fixture and is shared by every test in
 * the class, so files written into its store stay there between tests. The signing tests add a new
 * self-signed certificate to the current user's personal store and write its serial number to
 * profile.txt in the service store. They remove the certificate in finally, whatever the outcome.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Autofac;
using OBDEREX.Desk.Abstraction.Interfaces;

namespace Ezd.Tests;

/// <summary>Print (a11) and signing (a12, a15) links through the argument consumer.</summary>
public class PrintAndSignLinkTests : IClassFixture<EzdServiceFixture>, IDisposable
{
    /// <summary>
    /// Text searched for in the recorded messages to show that the signing path got as far as
    /// reporting this refusal; CountLicence counts how often it appears.
    /// </summary>
    private const string Licence = "ZalreNo license key is not set or is not valid";
    private readonly EzdService _service;
    private readonly RecordingMessages _messages = new();
    private readonly IContainer _container;

    public PrintAndSignLinkTests(EzdServiceFixture fixture)
    {
        _service = fixture.Service;
        _container = Module.Build(_messages);
    }

    public void Dispose() => _container.Dispose();

    /// <summary>
    /// Resolves the consumer from this test's container and hands it the link as a one-element
    /// argument array.
    /// </summary>
    private void Run(string link) => _container.Resolve<IArgumentConsumer>().Args(new[] { link });

    private static string Printer(string name) => Printers.Create(name);

    [Fact]
    public void Print_link_with_label_xml_prints_it()
    {
        var printer = Printer("ezd-link-zebra");

        // The x1 entry carries the label XML inline. The expected file shows [HX:02] becoming the
        // 0x02 character and each [HX:0A] becoming a newline.
        Run($@"ezd:\\PRINT-TOKEN\{_service.Url}\a11\l0\x1<PrintData><Printer>ezd-link-zebra</Printer><DataEPL>[HX:02]L[HX:0A]D11[HX:0A]121100000050010ABC[HX:0A]E[HX:0A]</DataEPL></PrintData>");

        // Printing can finish after Args returns, so WaitFor polls until exactly one job file is
        // present.
        Assert.True(Module.WaitFor(() => Directory.GetFiles(printer, "*.prn").Length == 1));
        Assert.Equal("\u0002L\nD11\n121100000050010ABC\nE\n", File.ReadAllText(Directory.GetFiles(printer, "*.prn").Single()));
    }

    [Fact]
    public void Print_link_with_print_id_prints_the_service_data()
    {
        var printer = Printer("ezd-link-id");
        // Here the x1 entry is followed by 42 rather than XML. The test stores two print XML files
        // under prints/42 in the service store and expects both to be printed.
        var prints = Directory.CreateDirectory(Path.Combine(_service.Store, "prints", "42")).FullName;
        File.WriteAllText(Path.Combine(prints, "1.xml"), "<PrintData><Printer>ezd-link-id</Printer><DataEPL>N\nP1\n</DataEPL></PrintData>");
        File.WriteAllText(Path.Combine(prints, "2.xml"), "<PrintData><Printer>ezd-link-id</Printer><DataEPL>N\nP2\n</DataEPL></PrintData>");

        Run($@"ezd:\\PRINT-TOKEN\{_service.Url}\a11\l0\x142");

        Assert.True(Module.WaitFor(() => Directory.GetFiles(printer, "*.prn").Length == 2));
        // Job contents are sorted before comparing, because the order of the files in the folder
        // is not fixed.
        var jobs = Directory.GetFiles(printer, "*.prn").Select(File.ReadAllText).OrderBy(x => x).ToList();
        Assert.Equal(new[] { "N\nP1\n", "N\nP2\n" }, jobs);
    }

    /// <summary>
    /// Creates a self-signed RSA 2048 certificate valid from a day ago to a year ahead. It reloads
    /// the certificate from a PFX export with Exportable and PersistKeySet, so the copy added to
    /// the store has a persisted private key rather than the disposed in-memory one.
    /// </summary>
    private static X509Certificate2 AddUserCertificate(X509Store store)
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=EZD test signer", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var created = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        var cert = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        store.Add(cert);
        return cert;
    }

    [Fact]
    public void Sign_link_reaches_the_signing_library_and_shows_its_licence_refusal()
    {
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        var cert = AddUserCertificate(store);
        try
        {
            File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), cert.SerialNumber);
            _service.AddDocument("SIGN-TOKEN", "dokument.xml", Encoding.UTF8.GetBytes("<dokument><tresc>abc</tresc></dokument>"));

            Run($@"ezd:\\SIGN-TOKEN\{_service.Url}\a12");

            Assert.True(Module.WaitFor(() => _messages.Has(m => m.Message != null && m.Message.Contains(Licence))));
            // The refusal must leave no signed folder under the token's directory in the service
            // store.
            Assert.False(Directory.Exists(Path.Combine(_service.Store, "SIGN-TOKEN", "signed")));
            // the signing session and the invoker that started it are both closed
            Assert.True(Module.WaitFor(() => _container.Resolve<OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.SessionManager>().Sessions.Count == 0));
        }
        finally
        {
            store.Remove(cert);
        }
    }

    [Fact]
    public void Bulk_sign_link_runs_a_signing_session_per_document()
    {
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        var cert = AddUserCertificate(store);
        try
        {
            File.WriteAllText(Path.Combine(_service.Store, "profile.txt"), cert.SerialNumber);
            _service.AddDocument("BULK-TOKEN", "a.xml", Encoding.UTF8.GetBytes("<a/>"));
            _service.AddDocument("BULK-TOKEN", "b.xml", Encoding.UTF8.GetBytes("<b/>"));

            Run($@"ezd:\\BULK-TOKEN\{_service.Url}\a15");

            // CountLicence reaches 2 only when both documents' sessions have reported the refusal.
            Assert.True(Module.WaitFor(() => CountLicence() == 2, 30));
            // each session asked the service for its own document
            Assert.True(Module.WaitFor(() => _service.Logged("AddInPodpisDane BULK-TOKEN 0") && _service.Logged("AddInPodpisDane BULK-TOKEN 1")));
        }
        finally
        {
            store.Remove(cert);
        }
    }

    private int CountLicence()
    {
        // Counts under a lock on the message list, since messages can still be arriving while
        // WaitFor polls.
        lock (_messages.Messages) return _messages.Messages.Count(m => m.Message != null && m.Message.Contains(Licence));
    }
}
