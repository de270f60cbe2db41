/*
 * Lets the user pick one time-valid certificate from the current user's personal store and uploads
 * it to the repository under the start request's token. The store is opened and filtered, a
 * selection dialog is shown, an empty choice is reported as an error, and the chosen certificate
 * is exported as PKCS#7 and sent Base64-encoded. A failed upload is logged and reported instead of
 * thrown. The logger lives in a static field so the static helpers can use it; each constructed
 * instance replaces it.
 */
using BRIVOTEC.Desktop.Common;
using FileMonitor.Module.Signatures;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using QUADARIO.Module.Common.Models;
using Serilog;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis;

public class SystemStorageCertificatesManager : ICertificatesManager
{
    private readonly IIceApiIntegration _iceApiIntegration;
    private readonly ICommonMethods _commonMethods;
    private readonly IMessageGroupClient _messageGroupClient;
    private static ILogger _logger;
    /// <summary>
    /// The property writes through to the static field, so the constructor sets the logger that the
    /// static WalidujCertyfikaty also reads.
    /// </summary>
    private ILogger Logger { get => _logger; set => _logger = value; }

    public SystemStorageCertificatesManager(
        IIceApiIntegration iceApiIntegration,
        ICommonMethods commonMethods,
        IMessageGroupClient messageGroupClient,
        ILogger logger)
    {
        _iceApiIntegration = iceApiIntegration ?? throw new ArgumentNullException(nameof(iceApiIntegration));
        _commonMethods = commonMethods ?? throw new ArgumentNullException(nameof(commonMethods));
        _messageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task UploadLocalCertificates(ArgumentyStartuResponse argumentyStartu)
    {
        var dostepneCertyfikaty = PobierzDostepneCertyfikaty(PobierzSkladCertyfikatow());
        // SingleSelection limits the dialog to one certificate. Cancelling yields an empty
        // collection, which the next check rejects.
        X509Certificate2Collection wybraneCertyfikaty = X509Certificate2UI.SelectFromCollection(dostepneCertyfikaty, "Wybór certyfikatu", "Wybierz certyfikat EZD", X509SelectionFlag.SingleSelection);

        if (!WalidujCertyfikaty(wybraneCertyfikaty))
        {
            await _messageGroupClient.SendErrorAsync(Messages.PowiadomienieOBrakuWybranychCertyfikatow);
            return;
        }

        // A false result means the save threw; the exception has already been logged in
        // WyslijWybraneCertyfikatyDoEzd.
        if (await WyslijWybraneCertyfikatyDoEzd(argumentyStartu, wybraneCertyfikaty))
            await PowiadomOZakonczeniuOperacji(argumentyStartu);
        else
        {
            await _messageGroupClient.SendErrorAsync("Błąd podczas zapisywania certyfikatów do systemu EZD, system nie odpowiedział poprawnie. Spróbuj ponownie.");

        }
    }

    private async Task PowiadomOZakonczeniuOperacji(ArgumentyStartuResponse argumentyStartu)
    {
        await _commonMethods.WyslijPowiadomienieUzytkownikowi(TypOperacji.Wysylka, Messages.PowiadomienieOZakonczeniuOperacjiZapisuCertyfiaktow, DaneAplikacji.APP_ICON_V);
    }

    private async Task<bool> WyslijWybraneCertyfikatyDoEzd(ArgumentyStartuResponse argumentyStartu, X509Certificate2Collection wybraneCertyfikaty)
    {
        // The whole selected collection is packed into one PKCS#7 blob and Base64-encoded, because
        // ZapiszPlikuRequest carries file content as text.
        var certsContent = Convert.ToBase64String(wybraneCertyfikaty.Export(X509ContentType.Pkcs7));
        try
        {
            await _iceApiIntegration.ZapisPliku(new ZapisPlikuRequest(argumentyStartu.Token, certsContent), url: argumentyStartu.Url);
            return true;
        }
        catch (Exception ex)
        {
            Logger?.Error(ex, "Błąd podczas zapisywania certyfikatów do EZD");
            return false;
        }

    }

    private static bool WalidujCertyfikaty(X509Certificate2Collection wybraneCertyfikaty)
    {
        if (wybraneCertyfikaty == null || wybraneCertyfikaty.Count == 0)
        {
            _logger?.Error("Nie wybrano certyfikatu");
            return false;
        }
        return true;
    }

    private static X509Store PobierzSkladCertyfikatow()
    {
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        // OpenExistingOnly opens the store without creating it.
        store.Open(OpenFlags.OpenExistingOnly);
        return store;
    }

    private static X509Certificate2Collection PobierzDostepneCertyfikaty(X509Store skladCertyfikatow)
    {
        // Only certificates within their validity period at the local current time are offered.
        // Passing false skips chain validation, so untrusted or revoked certificates still appear.
        return skladCertyfikatow.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false);
    }
}
