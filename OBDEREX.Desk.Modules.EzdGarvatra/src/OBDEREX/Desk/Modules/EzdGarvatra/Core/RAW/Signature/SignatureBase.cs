using System.Security.Cryptography.X509Certificates;
using ezd.AddIn.Core;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Configuration;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using SBX509;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;

/// <summary>
/// One signature of one document: Sign builds it (MakeSignature, with the user's certificate found
/// by its serial number, or with the certificate given) and keeps the result in SignatureStream.
/// </summary>
public abstract class SignatureBase : IDisposable
{
    protected SignatureBase(ISignatureInputData inputData, bool includeTimestampFromTSA)
    {
        InputData = inputData ?? throw new ArgumentNullException(nameof(inputData));
        IncludeTimestampFromTsa = includeTimestampFromTSA;
        Logger = LoggerProvider.Instance.ForContext(GetType());
    }

    public ISignatureInputData InputData { get; private set; }
    public bool IncludeTimestampFromTsa { get; }
    protected ILogger Logger { get; }
    public TimeStampAuthoritySettingsCollection TimeStampAuthoritySettingsCollection { get; set; }
    public Stream SignatureStream { get; private set; }

    /// <summary>
    /// A null certificate means: find the one named by InputData.CertyfikatUzytkownika.
    /// </summary>
    public void Sign(TElX509Certificate certificate)
    {
        if (certificate == null)
            MakeSignature();
        else
            MakeSignature(certificate);

        SignatureStream = GetSignatureStream(true);
    }

    protected abstract void MakeSignature();

    protected abstract void MakeSignature(TElX509Certificate certificate);

    protected abstract Stream GetSignatureStream(bool saveDocument);

    /// <summary>
    /// The signing certificate with the given serial number: from the card (PKCS#11, when the
    /// registry prefers it; the PIN is asked through SignatureHelper.GetCardPin) or from the
    /// current user's certificate store. Null when none has that serial.
    /// </summary>
    protected TElX509Certificate GetSignCert(string serial)
    {
        var wanted = (serial ?? string.Empty).Replace(" ", string.Empty).TrimStart('0');

        using (var pkcs = new PKCS11CertProvider())
        {
            if (pkcs.IsPKCSPreferred())
            {
                return pkcs.GetSignCertPKCS(serial, SignatureHelper.GetCardPin?.Invoke());
            }
        }

        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
        var found = store.Certificates.Cast<X509Certificate2>()
            .FirstOrDefault(c => string.Equals(c.SerialNumber.TrimStart('0'), wanted, StringComparison.OrdinalIgnoreCase));
        Logger.Verbose("certyfikat {Serial} {Found}", serial, found != null);
        return found == null ? null : new TElX509Certificate(found);
    }

    /// <summary>
    /// A time-stamping client for the TSA whose pattern matches the certificate's issuer.
    /// </summary>
    protected SBTSPClient.TElCustomTSPClient CreateTSAClient(TElX509Certificate certificate)
    {
        var issuer = certificate?.IssuerName.ToString() ?? string.Empty;
        var settings = TimeStampAuthoritySettingsCollection?.Cast<TimeStampAuthoritySettingsElement>()
            .FirstOrDefault(x => x.Regex.IsMatch(issuer));
        Check.Ensure(settings != null, $"Brak konfiguracji serwera znacznika czasu dla wystawcy {issuer}");

        Logger.Verbose("TSA {Name} {Url}", settings.Name, settings.Url);
        return new SBHTTPTSPClient.TElHTTPTSPClient
        {
            URL = settings.Url,
            HTTPClient = new SBHTTPSClient.TElHTTPSClient(),
        };
    }

    public virtual void Dispose()
    {
        SignatureStream = null;
        InputData?.Dispose();
        InputData = null;
    }
}
