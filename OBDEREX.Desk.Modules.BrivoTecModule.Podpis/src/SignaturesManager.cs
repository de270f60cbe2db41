/*
 * Signs a batch of repository documents for one start request. It fetches bulk signing data by
 * token, settles the certificate serial number, then walks the certificate providers chosen for
 * that serial, letting each one look up the certificate and sign whatever tokens are still queued.
 * Every step shares one CacheSesjiPodpisu object that carries the token queue, the current
 * provider, the certificate found and the last downloaded document. A token leaves the queue only
 * after its signed file has been saved, so a provider that gives up leaves the remaining tokens to
 * the next provider. A summary notification closes the run.
 */
using FileMonitor.Module.Signatures;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Resources;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.CertificateProviders;
using OBDEREX.Desk.Modules.BrivoTecModule.Podpis.Settings;
using Serilog;
using BRIVOTEC.Desktop.Common;
using QUADARIO.Module.Common.Models;
using SBX509;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Podpis
{
    /// <summary>
    /// TCertificate is whatever certificate object the providers return; it is handed unchanged to
    /// the signers and type-tested before validation.
    /// </summary>
    public class SignaturesManager<TCertificate> : ISignaturesManager
    {
        private readonly ILogger _logger;
        private readonly ISettingsManager _settingsProvider;
        private readonly SignaturesFactory<TCertificate> _signaturesFactory;
        private readonly IIceApiIntegration _iceApiIntegration;
        private readonly ICommonMethods _commonMethods;
        private readonly IMessageGroupClient _notificationManager;
        /// <summary>
        /// Asked before every document whether the current certificate is usable; a non-empty
        /// message ends signing for the whole session.
        /// </summary>
        private readonly ICertificateValidator _certificateValidator;

        public SignaturesManager(
            ILogger logger,
            ISettingsManager settingsProvider,
            SignaturesFactory<TCertificate> signaturesFactory,
            IIceApiIntegration iceApiIntegration,
            ICommonMethods commonMethods,
            IMessageGroupClient notificationManager,
            ICertificateValidator certificateValidator)
        {
            _logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
            _settingsProvider = settingsProvider ?? throw new System.ArgumentNullException(nameof(settingsProvider));
            _signaturesFactory = signaturesFactory ?? throw new System.ArgumentNullException(nameof(signaturesFactory));
            _iceApiIntegration = iceApiIntegration ?? throw new System.ArgumentNullException(nameof(iceApiIntegration));
            _commonMethods = commonMethods ?? throw new System.ArgumentNullException(nameof(commonMethods));
            _notificationManager = notificationManager ?? throw new System.ArgumentNullException(nameof(notificationManager));
            _certificateValidator = certificateValidator ?? throw new System.ArgumentNullException(nameof(certificateValidator));
        }

        /// <summary>
        /// The order matters: the serial number must be checked and lower-cased before any provider
        /// is chosen, because provider selection, certificate lookup and the not-found notification
        /// all read the normalized value.
        /// </summary>
        public async Task SignFilesAsync(ArgumentyStartuResponse argumentyStartu)
        {
            CacheSesjiPodpisu<TCertificate> sesjaPodpisu = new CacheSesjiPodpisu<TCertificate>
            {
                DaneHurtowe = await _iceApiIntegration.PobieranieDanychHurtowychPodpisu(new DaneHurtowePodpisuRequest(argumentyStartu.Token), url: argumentyStartu.Url),
                ArgumentyStartu = argumentyStartu,
                Ustawienia = _settingsProvider.GetSettings()
            };

            // Weryfikacja danych
            WeryfikujNumerCertyfikatu(sesjaPodpisu);

            // Wybierz standard certyfikatu i podpisz dokumenty.
            await WybierzStandardIIPodpiszDokumenty(sesjaPodpisu);

            WyswietlPodsumowanieSesjiPodpisuUzytkownikowi(sesjaPodpisu);
        }

        /// <summary>
        /// The checks run in precedence order. A missing certificate wins over leftover tokens, so
        /// when the last provider tried found nothing the user sees "certificate not found" even if
        /// earlier providers signed some documents.
        /// </summary>
        private void WyswietlPodsumowanieSesjiPodpisuUzytkownikowi(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            if (sesjaPodpisu.OstatniZnalezionyCertyfikatPodpisu == null)
            {
                WyslijPowiadomienieOBrakuCertyfikatu(sesjaPodpisu);
                return;
            }

            if (sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu.Any())
            {
                WyslijPowiadomienieONiepodpisanychDokumentach(sesjaPodpisu);
                return;
            }

            WyslijPowiadomienieOPomyslnymZakonczeniuOperacjiPodpisu(sesjaPodpisu);
        }

        private void WyslijPowiadomienieOPomyslnymZakonczeniuOperacjiPodpisu(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            _commonMethods.WyslijPowiadomienieUzytkownikowi(TypOperacji.Podpis, Messages.PowiadomienieOPomyslnymZakonczeniuOperacjiPodpisu, DaneAplikacji.APP_ICON_V);
        }

        private void WyslijPowiadomienieONiepodpisanychDokumentach(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            _commonMethods.WyslijPowiadomienieUzytkownikowi(TypOperacji.Podpis, Errors.PowiadomienieONiepodpisanychDokumentach, DaneAplikacji.APP_ICON_X);
        }

        private void WyslijPowiadomienieOBrakuCertyfikatu(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            // The serial shown here is the normalized one, lower-cased and possibly replaced by
            // the default from settings.
            _commonMethods.WyslijPowiadomienieUzytkownikowi(TypOperacji.Podpis, string.Format(Errors.CertificateNotFoundMessage, sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu), DaneAplikacji.APP_ICON_X);
        }

        private async Task WybierzStandardIIPodpiszDokumenty(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            // The tokens are copied into a queue so they can be peeked and removed one at a time
            // as each document is saved.
            sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu = new Queue<string>(sesjaPodpisu.DaneHurtowe.Tokeny);

            // Every provider becomes the current one in turn. Once the queue is empty, later
            // providers are still assigned but never search for a certificate or sign.
            foreach (ICertificateProvider<TCertificate> certificateProvider in GetCertificateProviders(sesjaPodpisu))
            {
                sesjaPodpisu.OstatniWybranyStandardPodpisu = certificateProvider;

                if (sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu.Any())
                {
                    await ZnajdzCertyfikatIPodpiszDokumenty(sesjaPodpisu);
                }
            }
        }

        private async Task ZnajdzCertyfikatIPodpiszDokumenty(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            await ZnajdzCertyfikat(sesjaPodpisu);

            // A null result means this provider could not find the serial. The loop in
            // WybierzStandardIIPodpiszDokumenty then lets the next provider search.
            if (sesjaPodpisu.OstatniZnalezionyCertyfikatPodpisu == null)
            {
                _logger.Verbose(Logs.ContinueSearchingForCertificate);
                // Przerywamy bo nie mamy certyfikatu i szukamy go innym standardem.
                return;
            }

            await SprobujPodpisacDokumentyZTokenow(sesjaPodpisu);
        }

        private async Task ZnajdzCertyfikat(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            _logger.Verbose(Logs.CertificateProviderType, sesjaPodpisu.OstatniWybranyStandardPodpisu.GetType().Name);

            // The result overwrites any certificate from an earlier provider, including with null,
            // so the session always holds what the current provider found.
            sesjaPodpisu.OstatniZnalezionyCertyfikatPodpisu = await sesjaPodpisu.OstatniWybranyStandardPodpisu.FindAsync(sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu, sesjaPodpisu.Ustawienia);
        }

        private async Task SprobujPodpisacDokumentyZTokenow(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            try
            {
                // Each pass signs the document at the head of the queue. A pass that throws
                // without dequeuing retries the same token.
                while (sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu.Any())
                {
                    try
                    {
                        // Validity is checked before every document, not once per provider. A null
                        // certificate yields an empty message and passes this check.
                        var messageCert = CzyNiePrzeterminowanyLubNieprawidlowy(sesjaPodpisu.OstatniZnalezionyCertyfikatPodpisu);
                        if (!string.IsNullOrEmpty(messageCert))
                        {
                            await WyslijOstrzezenieONiewaznosciCertyfikatu(messageCert);
                            // Clearing the queue ends this loop and also makes every remaining
                            // provider skip its search, so an invalid certificate stops the whole
                            // session.
                            sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu.Clear();
                            return;
                        }
                        else
                            await PodpiszDokumentZTokenu(sesjaPodpisu);
                    }
                    catch (System.Exception e) when (Helpers.CzyPobracCertyfikatOdNowa(e))
                    {
                        await ZnajdzCertyfikat(sesjaPodpisu);
                    }
                }
            }
            catch (System.Exception e) when (Helpers.CzyPobracCertyfikatInnymStandardem(e))
            {
                _logger.Warning(Logs.SigningDocumentsExceptionHandled, e);
            }
        }

        private async Task PodpiszDokumentZTokenu(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            // Peek rather than Dequeue, so a failure anywhere below leaves the token queued for a
            // retry.
            string token = sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu.Peek();
            
            // Streaming is used only when the setting exists and is true. Either way the download
            // is skipped when a document kept from an earlier failed attempt on this token is
            // still cached.
            if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.StreamUploadBrivoTec, out bool useStreamingUpload) && useStreamingUpload)
            {
                if (sesjaPodpisu.OstatniPobranyDokumentBezPodpisu == null) 
                    sesjaPodpisu.OstatniPobranyDokumentBezPodpisu = await _iceApiIntegration.PobraniePlikuZRepozytorumStrumieniem(new ZadaniePobieraniaPlikuRequest(token), url: sesjaPodpisu.ArgumentyStartu.Url);
            }
            else
            {
                if (sesjaPodpisu.OstatniPobranyDokumentBezPodpisu == null)
                    sesjaPodpisu.OstatniPobranyDokumentBezPodpisu = await _iceApiIntegration.PobraniePlikuZRepozytorum(new ZadaniePobieraniaPlikuRequest(token), url: sesjaPodpisu.ArgumentyStartu.Url);
            }

            // If the document carries no signature type, or one outside SignatureType, it is
            // fetched again through the non-streaming call after a 500 ms pause. PodpiszDokument
            // repeats the check and throws if the type is still unknown.
            if (sesjaPodpisu.OstatniPobranyDokumentBezPodpisu.Signature?.Type == null || !System.Enum.IsDefined(typeof(SignatureType), sesjaPodpisu.OstatniPobranyDokumentBezPodpisu.Signature.Type))
            {
                _logger.Error("Podpis nie został znaleziony w dokumencie {Signature}", sesjaPodpisu.OstatniPobranyDokumentBezPodpisu.Signature);
                _logger.Error("Nieznany typ podpisu niekompatybilne API lub brak nagłówków.");
                await _notificationManager.SendWarningAsync("Podpis", "Nieznany typ podpisu niekompatybilne API lub brak nagłówków. Pobieranie bez strema.");
                await Task.Delay(500);
                sesjaPodpisu.OstatniPobranyDokumentBezPodpisu = await _iceApiIntegration.PobraniePlikuZRepozytorum(new ZadaniePobieraniaPlikuRequest(token), url: sesjaPodpisu.ArgumentyStartu.Url);
            }

            // The TSA server address from the bulk data is copied into the document's timestamp
            // settings before signing, but only when the document asks for a timestamp.
            if (sesjaPodpisu.OstatniPobranyDokumentBezPodpisu.Signature.ZancznikCzasu != null)
            {
                sesjaPodpisu.OstatniPobranyDokumentBezPodpisu.Signature.ZancznikCzasu.UrlSerweraTSA = sesjaPodpisu.DaneHurtowe.UrlSerweraTSA;
            }

            var podpisanyDokument = await PodpiszDokument(sesjaPodpisu);

            // The token is dequeued only after the save succeeds. The notification reads the
            // document name, so it must run before the cache is cleared. Clearing the cache makes
            // the next token download its own document.
            await ZapiszPodpisanyDokumentWEzd(sesjaPodpisu, token, podpisanyDokument);

            sesjaPodpisu.TokenyDokumentowPozostalychDoPodpisu.Dequeue();
            WyslijPowiadomienieOPodpisaniuDokumentu(sesjaPodpisu);
            sesjaPodpisu.OstatniPobranyDokumentBezPodpisu = null;
        }

        private async Task ZapiszPodpisanyDokumentWEzd(CacheSesjiPodpisu<TCertificate> sesjaPodpisu, string token, byte[] podpisanyDokument)
        {
            // A streamed upload sends the raw signed bytes; the other path wraps them as Base64
            // inside the request.
            SettingsContainer.Instance.GetSettingBool(SettingsKeys.StreamUploadBrivoTec, out bool useStreamingUpload);
            if (useStreamingUpload)
            {
                await _iceApiIntegration.ZapisPlikuStrumieniem(new ZapisPlikuRequest(token), podpisanyDokument, sesjaPodpisu.ArgumentyStartu.Url);
            }
            else
            {
                await _iceApiIntegration.ZapisPliku(new ZapisPlikuRequest(token, System.Convert.ToBase64String(podpisanyDokument)), url: sesjaPodpisu.ArgumentyStartu.Url);
            }
        }

        private void WyslijPowiadomienieOPodpisaniuDokumentu(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            _commonMethods.WyslijPowiadomienieUzytkownikowi(TypOperacji.Podpis, string.Format(Messages.PowiadomienieOPodpisaniuDokumentu, sesjaPodpisu.OstatniPobranyDokumentBezPodpisu.Name), DaneAplikacji.APP_ICON_V);
        }

        private IEnumerable<ICertificateProvider<TCertificate>> GetCertificateProviders(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            // The communication interfaces are picked from the settings for this serial number,
            // logged joined with semicolons, and turned into providers by the factory.
            IEnumerable<CommunicationInterface> communicationInterfaces = Helpers.GetCommunicationInterfacesForCertificate(sesjaPodpisu.Ustawienia, sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu);
            _logger.Verbose(Logs.UsedPkiStandards, string.Join(';', communicationInterfaces));
            return _signaturesFactory.GetCertificateProviders(communicationInterfaces);
        }

        private async Task<byte[]> PodpiszDokument(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            var document = sesjaPodpisu.OstatniPobranyDokumentBezPodpisu;

            // A missing or undefined signature type is rejected here with an ArgumentException,
            // which then goes through the exception filters in SprobujPodpisacDokumentyZTokenow.
            var signatureType = document.Signature?.Type;
            if (signatureType == null || !System.Enum.IsDefined(typeof(SignatureType), signatureType)) 
            {
                throw new System.ArgumentException(Errors.InvalidDocumentOrSignatureTypeMessage);
            }

            _logger.Verbose(Logs.AcquiringSigner, System.Enum.GetName(typeof(SignatureType), signatureType));
            // The signer is picked by the signature type, so the document's own signature settings
            // decide the signing format.
            var signer = _signaturesFactory.GetSigner(signatureType.Value);
            _logger.Verbose(Logs.SigningFile, document.Name);
            // The downloaded content is Base64 text and is decoded before signing. The signer also
            // receives the file name, the session certificate and the signature settings.
            byte[] bytes = await signer.SignAsync(System.Convert.FromBase64String(document.Content), document.Name, sesjaPodpisu.OstatniZnalezionyCertyfikatPodpisu, document.Signature);
            _logger.Verbose(Logs.FileSigned, document.Name);
            return bytes;
        }

        private void WeryfikujNumerCertyfikatu(CacheSesjiPodpisu<TCertificate> sesjaPodpisu)
        {
            // For example, a blank serial with "AB12" set as the default becomes "AB12" and then
            // "ab12" on the next line. If both are blank, an ArgumentException stops the session
            // before any provider runs.
            if (string.IsNullOrWhiteSpace(sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu))
            {
                _logger.Verbose(Logs.UseDefaultCertificateSerialNumber);
                sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu = string.IsNullOrWhiteSpace(sesjaPodpisu.Ustawienia.DefaultCertificateSerial) ? throw new System.ArgumentException(Errors.SerialNumberNotProvidedMessage) : sesjaPodpisu.Ustawienia.DefaultCertificateSerial;
            }

            sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu = sesjaPodpisu.DaneHurtowe.NumerSeryjnyCertyfikatu.ToLower();
        }

        /// <summary>
        /// Returns an empty string when the certificate is acceptable or null, and otherwise the
        /// first validation message. A certificate of neither ZalreNo type always counts as
        /// invalid.
        /// </summary>
        private string CzyNiePrzeterminowanyLubNieprawidlowy(TCertificate certificate)
        {
            var message = string.Empty;
            if (certificate == null)
            {
                return message;
            }
            // Each concrete certificate type goes to the matching ValidationMessage overload of
            // the injected validator; any other type gets the UnknownCertificateType message.
            if (certificate is TElX509Certificate sb16certificate)
            {
                message = _certificateValidator.ValidationMessage(sb16certificate);
            }
            else if (certificate is nsoftware.ZalreNo.Certificate sb20certificate)
            {
                message = _certificateValidator.ValidationMessage(sb20certificate);
            }
            else
            {
                message = string.Format(Logs.UnknownCertificateType);
            }

            return message;
        }

        private async Task WyslijOstrzezenieONiewaznosciCertyfikatu(string message)
        {
            // An empty message sends nothing, so this is only effective when validation produced
            // text.
            if (!message.IsNullOrEmpty())
            {
                _logger.Error(message);
                await _notificationManager.SendErrorAsync("Problem z podpisem", message);
            }
        }
    }
}
