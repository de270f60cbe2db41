/*
 * Resolves the SB16 signing registrations from an Autofac container and runs each signer. PAdES
 * gets a minimal PDF and the XAdES forms get a small XML. Each run must end in the library's
 * licence error, including the timestamp path. Other tests cover the signing manager telling the
 * user by serial number when no provider finds the certificate, and the factory keeping the order
 * of the requested interfaces. The last test finds a certificate in the Windows personal store by
 * a lower-case serial.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using BRIVOTEC.Desktop.Common;
using FileMonitor.Module.Signatures;
using Moq;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Signers;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Storages;
using QUADARIO.Module.Common.Models;
using SBBaseClasses;
using SBX509Ex;
using Serilog;
using Xunit;

namespace Signing.Tests;

/// <summary>
/// The Windows signing registrations (ContainerConfig.ConfigureSb16) resolved through
/// SignaturesFactory: each signer gets as far as the library's licence check, which refuses.
/// </summary>
public class SignersTests
{
    /// <summary>
    /// A minimal PDF, a catalog and an empty page tree, used as the PAdES input.
    /// </summary>
    private const string Pdf = "%PDF-1.4\n1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n2 0 obj << /Type /Pages /Kids [] /Count 0 >> endobj\ntrailer << /Root 1 0 R >>\n%%EOF\n";
    /// <summary>
    /// A small XML document, the input of every XAdES case.
    /// </summary>
    private const string Xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><dokument><tresc>Pismo</tresc></dokument>";

    private static IContainer BuildContainer()
    {
        var builder = new ContainerBuilder();
        // Logger, password provider and settings manager are supplied as inert doubles;
        // ConfigureSb16 then adds the signing registrations.
        builder.RegisterInstance<ILogger>(Serilog.Core.Logger.None);
        builder.RegisterInstance(Mock.Of<IPasswordProvider>());
        builder.RegisterInstance(Mock.Of<ISettingsManager>());
        builder.ConfigureSb16();
        return builder.Build();
    }

    private static TElX509CertificateEx SigningCertificate()
    {
        var certificate = new TElX509CertificateEx();
        // The signers take the extended certificate type. The test certificate is loaded into the
        // base type and cloned into a TElX509CertificateEx.
        new SBX509.TElX509Certificate(TestCertificates.CreateValid("Jan Podpisujacy")).Clone(certificate);
        return certificate;
    }

    /// <summary>
    /// Each type gets content in its own format: PDF for PAdES, XML for the three XAdES forms.
    /// </summary>
    [Theory]
    [InlineData(SignatureType.PAdES, Pdf, "pismo.pdf")]
    [InlineData(SignatureType.XAdES_Enveloped, Xml, "pismo.xml")]
    [InlineData(SignatureType.XAdES_Enveloping, Xml, "pismo.xml")]
    [InlineData(SignatureType.XAdES_Detached, Xml, "pismo.xml")]
    public async Task Signer_for_each_type_stops_at_the_licence_check(SignatureType type, string content, string fileName)
    {
        using var container = BuildContainer();
        var factory = container.Resolve<SignaturesFactory<TElX509CertificateEx>>();
        var signer = factory.GetSigner(type);

        // ThrowsAsync requires exactly EElLicenseError, so any other failure along the way fails
        // the case.
        await Assert.ThrowsAsync<EElLicenseError>(() =>
            signer.SignAsync(Encoding.UTF8.GetBytes(content), fileName, SigningCertificate(), new DanePodpisu { Type = type }));
    }

    [Fact]
    public async Task Xades_signer_with_a_timestamp_stops_at_the_licence_check_of_the_timestamp()
    {
        using var container = BuildContainer();
        var signer = container.Resolve<SignaturesFactory<TElX509CertificateEx>>().GetSigner(SignatureType.XAdES_Enveloped);
        // A TSA URL sends the signer down the timestamp path, where the licence check is expected
        // to refuse.
        var dane = new DanePodpisu
        {
            Type = SignatureType.XAdES_Enveloped,
            ZancznikCzasu = new DanePodpisu.DaneZancznikaCzasu { UrlSerweraTSA = "http://localhost:8318/tsa" }
        };

        await Assert.ThrowsAsync<EElLicenseError>(() => signer.SignAsync(Encoding.UTF8.GetBytes(Xml), "pismo.xml", SigningCertificate(), dane));
    }

    [Fact]
    public async Task Signing_tells_the_user_when_no_standard_finds_the_certificate()
    {
        var api = new Mock<IIceApiIntegration>();
        // The bulk data names the certificate by serial number and one document token to sign.
        api.Setup(a => a.PobieranieDanychHurtowychPodpisu(It.IsAny<DaneHurtowePodpisuRequest>(), It.IsAny<string>(), It.IsAny<string>()))
            .ReturnsAsync(new DaneHurtowePodpisuResponse { NumerSeryjnyCertyfikatu = "0badc0de", Tokeny = new[] { "dokument-1" } });
        // Settings without the constructor's Windows defaults, as in Pkcs11ProviderTests.
        var settings = (SignaturesSettings)RuntimeHelpers.GetUninitializedObject(typeof(SignaturesSettings));
        // Csp is the only configured interface, and the index below answers only for it.
        settings.CommunicationInterfaces = new[] { CommunicationInterface.Csp };
        var settingsManager = new Mock<ISettingsManager>();
        settingsManager.Setup(s => s.GetSettings()).Returns(settings);
        var provider = Mock.Of<ICertificateProvider<TElX509CertificateEx>>(); // finds no certificate
        var providers = new Mock<IIndex<CommunicationInterface, ICertificateProvider<TElX509CertificateEx>>>();
        // TryGetValue hands back the empty provider through its out parameter and reports it
        // found.
        providers.Setup(p => p.TryGetValue(CommunicationInterface.Csp, out provider)).Returns(true);
        var common = new Mock<ICommonMethods>();

        await new SignaturesManager<TElX509CertificateEx>(Serilog.Core.Logger.None, settingsManager.Object,
                new SignaturesFactory<TElX509CertificateEx>(providers.Object, Mock.Of<IIndex<SignatureType, ISigner<TElX509CertificateEx>>>()),
                api.Object, common.Object, Mock.Of<IMessageGroupClient>(), Mock.Of<ICertificateValidator>())
            .SignFilesAsync(new ArgumentyStartuResponse { Token = "token-podpis", Url = "http://localhost:5080/" });

        // No certificate is found, so the user is notified for the signing operation with the
        // serial number that was searched for.
        common.Verify(c => c.WyslijPowiadomienieUzytkownikowi(TypOperacji.Podpis, It.Is<string>(m => m.Contains("0badc0de")), It.IsAny<string>()));
    }

    [Fact]
    public void Providers_come_in_the_order_of_the_standards()
    {
        using var container = BuildContainer();
        var factory = container.Resolve<SignaturesFactory<TElX509CertificateEx>>();

        var providers = factory.GetCertificateProviders(new[] { CommunicationInterface.Pkcs11, CommunicationInterface.Csp }).ToList();

        // Pkcs11 is asked for before Csp and the providers follow that order. The `1 is the
        // runtime name's mark of one generic parameter.
        Assert.Equal(new[] { "Pkcs11CertificateProvider`1", "CspCertificateProvider`1" }, providers.Select(p => p.GetType().Name));
    }

    [Fact]
    public void Csp_storage_finds_the_certificate_in_the_users_store_by_serial()
    {
        using var certificate = TestCertificates.CreateValid("Anna Z Magazynu");
        using var _ = TestCertificates.AddToPersonalStore(certificate);
        // Reads the Windows certificate store through the library's storage type, opened with
        // default CspSettings.
        var storage = new Sb16CspCertificateStorage(new SBWinCertStorage.TElWinCertStorage());
        storage.Open(new CspSettings());

        // X509Certificate2.SerialNumber is upper-case hex, so passing it lower-cased checks that
        // the lookup ignores case.
        var found = storage.FindCertificate(certificate.SerialNumber.ToLower());

        Assert.NotNull(found);
        // The common name and country are read from the certificate the store returned.
        Assert.Equal("Anna Z Magazynu", found.SubjectName.CommonName);
        Assert.Equal("PL", found.SubjectName.Country);
    }
}
