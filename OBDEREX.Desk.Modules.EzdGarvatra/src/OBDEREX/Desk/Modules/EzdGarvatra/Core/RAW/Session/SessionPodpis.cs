/*
 * Signs one document fetched from EZD through the proxy client and uploads the result. Start
 * resolves the proxy, fetches the signing data, rejects a response without a user certificate,
 * picks a signature class by the Tryb code, signs, rewinds the output stream and uploads it,
 * updating the sync state before each stage. Errors are reported through OnError. The finally
 * block then sends the end message through the SessionManager resolved in the constructor and
 * disposes the signature, whether Start succeeds, returns early or fails.
 */
using Autofac;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Data;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Signature;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using garvatra.proxy.service;
using SBPDF;
using SBPDFSecurity;
using SBUtils;
using Serilog;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Condition = Conditions.Condition;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session
{
    public class SessionPodpis : SessionBase
    {
        public SessionPodpis(ILifetimeScope container, ILogger logger) : base(container, logger)
        {
            // Resolved once here because NotifyOnEndPodpis runs inside the finally block of Start
            // and needs it on every exit path.
            SessionManager = container.Resolve<SessionManager>();
        }

        private SessionManager SessionManager { get; }

        /// <summary>
        /// Runs once, before the first instance is created, so the ZalreNo licence and the
        /// PDF modules are set up before any signature object is built.
        /// </summary>
        static SessionPodpis()
        {
            SBUtils.__Global.SetLicenseKey("<ZALRENO-LICENSE-KEY>");
            SBPDF.__Global.Initialize();
            SBPDFSecurity.__Global.Initialize();
        }

        public override async Task Start()
        {
            Logger.Debug("start podpis session");

            // Declared before the try so the finally block can dispose whichever signature was
            // built, or skip disposal when Start left before one existed.
            SignatureBase signature = null;

            try
            {
                Logger.Verbose("tworzenie klienta proxy");
                var proxy = Container.Resolve<ProxyClient>();
                // An invalid proxy ends the run at once; the return still passes through the
                // finally block, so the end message is sent even though nothing was signed.
                if (!proxy.IsValid)
                {
                    Logger.Debug("proxy invalid");
                    OnError("Brak możliwości pobrania informacji o wydruku", true);
                    await Task.CompletedTask;
                    return;
                }

                Logger.Verbose("pobieranie informacji z EZD");
                AddInPodpisDaneResponse res = null;

                // Fetch failures are logged and reported with OnError(..., false) instead of
                // rethrown, so res stays null and is left for the check after this block.
                try
                {
                    Logger.Verbose("pobieranie informacji do podpisu");
                    SetSyncState(SyncState.PODPIS_POBIERANIE_DANYCH);
                    var req = new AddInPodpisDaneRequest();
                    res = await proxy.AddInPodpisDane(req);
                }
                catch (ThreadAbortException ex)
                {
                    Logger.Error(ex, "Przerwano wykonywanie podpisu");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Signature");
                    OnError("Pojawił się problem z pobraniem informacji o podpisie", false);
                }

                Check.Ensure(res != null, "Brak informacji o podpisie");

                // Rejects a null, empty or whitespace-only certificate value; for example "  "
                // trims to "" and fails the second test.
                if (string.IsNullOrEmpty(res.CertyfikatUzytkownika) || string.IsNullOrEmpty(res.CertyfikatUzytkownika.Trim()))
                {
                    OnError("Brak wskazanego certyfikatu użytkownika", true);
                    return;
                }

                SetSyncState(SyncState.PODPIS_PRZYGOTOWANIE);

                var addTimestamp = res.IncludeTimestampFromTSA;

                // Tryb selects the signature format: code 1 is built from parsed XML input, codes
                // 2 to 8 from SignatureInputDataAddInResponse, and any other value leaves
                // signature null.
                if (res.Tryb == 1) //XAdES enveloped
                {
                    var podpisDataIn = new SignatureXmlInputData(res);

                    var xml = podpisDataIn.XmlDocument;
                    // The document element is required because the ds:Signature query below runs
                    // on it; the ds and xades prefixes are registered so the XPath can resolve ds.
                    Check.Ensure(xml?.DocumentElement != null, "Nieprawidłowe dane XML podpisu");
                    var nsmgr = new System.Xml.XmlNamespaceManager(new System.Xml.XmlDocument().NameTable);
                    nsmgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
                    nsmgr.AddNamespace("xades", "http://uri.etsi.org/01903/v1.3.2#");
                    var signatures = xml.DocumentElement.SelectNodes("child::ds:Signature", nsmgr);

                    var signaturesCheck = signatures?.Count ?? 0;

                    signature = new SignatureXadesEnveloped(podpisDataIn, addTimestamp);
                    Logger.Verbose("XAdES enveloped");
                }
                else if (res.Tryb == 4 || res.Tryb == 5) // XAdES detached
                {
                    var podpisDataIn = new SignatureInputDataAddInResponse(res);
                    // For Tryb 4 or 5 the class is chosen by FileLength, not by the code: a
                    // positive length builds the co-signature, zero or less the plain detached
                    // signature.
                    if (res.FileLength > 0)
                    {
                        signature = new SignatureXadesDetachedCoSig(podpisDataIn, addTimestamp);
                        Logger.Verbose("XAdES detached cosig");
                    }
                    else
                    {
                        signature = new SignatureXadesDetached(podpisDataIn, addTimestamp);
                        Logger.Verbose("XAdES detached");
                    }
                }
                else if (res.Tryb == 6) // PAdES
                {
                    var podpisDataIn = new SignatureInputDataAddInResponse(res);
                    signature = new SignaturePades(podpisDataIn, addTimestamp);
                    Logger.Verbose("PAdES");
                }
                else if (res.Tryb == 2 || res.Tryb == 3) // XAdES enveloping
                {
                    var podpisDataIn = new SignatureInputDataAddInResponse(res);
                    // Tryb 3 builds the enveloping co-signature and Tryb 2 the plain enveloping
                    // signature.
                    if (res.Tryb == 3)
                    {
                        signature = new SignatureXadesEnvelopingCoSig(podpisDataIn, addTimestamp);
                        Logger.Verbose("XAdES enveloping cosig");
                    }
                    else
                    {
                        signature = new SignatureXadesEnveloping(podpisDataIn, addTimestamp);
                        Logger.Verbose("XAdES enveloping");
                    }
                }
                else if (res.Tryb == 7) // ZIP XAdES enveloped
                {
                    var podpisDataIn = new SignatureInputDataAddInResponse(res);
                    signature = new SignatureZipxXadesEnveloped(podpisDataIn, addTimestamp);
                    Logger.Verbose("ZIPX XAdES enveloped");
                }
                else if (res.Tryb == 8) // ZIP XAdES enveloping
                {
                    var podpisDataIn = new SignatureInputDataAddInResponse(res);
                    signature = new SignatureZipxXadesEnveloping(podpisDataIn, addTimestamp);
                    Logger.Verbose("ZIPX XAdES enveloping");
                }

                // Signature is still null here only when Tryb matched none of the branches above,
                // e.g. 0 or 9, and the message carries that value.
                Condition.Ensures(signature).IsNotNull($"Moduł podpisu nie został utworzony {res.Tryb}");

                //gen podpisu
                SetSyncState(SyncState.PODPIS_SKLADANIE);
                Logger.Verbose("podpisywanie");
                // TSA settings come from the session configuration and must be set before Sign;
                // Sign is not awaited, so signing blocks this thread before the upload starts.
                signature.TimeStampAuthoritySettingsCollection = Config.TimeStampAuthoritySettingsCollection;

                signature.Sign(null);
                Logger.Verbose("podpisano");

                //sprawdzenie danych wynikowych
                Check.Ensure(signature.SignatureStream != null, "Brak danych wynikowyh podpisu");

                //wysłanie podpisu do proxy
                signature.SignatureStream.Seek(0, SeekOrigin.Begin);

                AddInUploadFileResponse uploadRes = null;
                try
                {
                    SetSyncState(SyncState.PODPIS_WYSLANIE);

                    // The stream was rewound above so the upload reads the signed data from its
                    // first byte, whatever position Sign left it at.
                    var req = new AddInUploadFileRequest()
                    {
                        FileByteStream = signature.SignatureStream
                    };

                    if (req.FileByteStream == null)
                    {
                        OnError("Wystąpił problem z odczytaniem danych do podpisu", true);
                        return;
                    }

                    Logger.Verbose("wysylanie podpisu");
                    uploadRes = await proxy.AddInPodpisUpload(req);
                }
                catch (ThreadAbortException ex)
                {
                    Logger.Error(ex, "Przerwano wysyłanie danych podpisu do EZD");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Signature");
                    OnError("Pojawił się problem z wysłaniem danych podpisu do EZD", false);
                }

                // uploadRes stays null when the upload threw or was aborted, since those catches
                // only log and report; Status 0 is success, and any other status shows the
                // service's Message after a line break.
                if (uploadRes == null)
                {
                    OnError("Wystąpił problem z otrzymaniem potwierdzenia wysłania podpisu", true);
                    return;
                }

                if (uploadRes.Status != 0)
                {
                    OnError($"Wystąpił problem z wysłaniem podpisu do EZD:{Environment.NewLine}{uploadRes.Message}", true);
                    return;
                }

                // Inside the try, CloseSession is reached only after a confirmed upload; every
                // failure path there ends in OnError instead.
                CloseSession();
            }
            catch (ThreadAbortException ex)
            {
                // An abort anywhere in the run closes the session instead of reporting an error.
                Logger.Error(ex, "Przerwano wykonywanie startu");
                CloseSession();
            }
            catch (Conditions.PostconditionException bcex)
            {
                // Contract failures from the Conditions library and from Check are reported
                // through OnError with the exception attached.
                OnError(bcex.Message, true, bcex);
            }
            catch (PostconditionException bex)
            {
                OnError(bex.Message, true, bex);
            }
            catch (PreconditionException pex)
            {
                OnError(pex.Message, true, pex);
            }
            catch (Exception px) when (px.Message.Contains("2148073480") && px.Message.Contains("Win32"))
            {
                // Filtered catches are tested in order before the general one: a message
                // containing both 2148073480 and "Win32" gets a hint about the PKCS registry
                // values.
                OnError(
                    px.Message + "\nW celu skorzystania ze standardu PKCS ustawić wartość 'true' w rejestrze SOFTWARE\\Classes\\EZD pod nazwą: PKCS oraz ustawić ścieżkę sterownika w rejestrze SOFTWARE\\Classes\\EZD pod nazwą: CzytnikKartDLL", true, px);

            }
            catch (Exception px) when (px.Message.Contains("error code is 50") || px.Message.Contains("CKR_TOKEN_NOT_PRESENT"))
            {
                // A message with "error code is 50" or the PKCS#11 code CKR_TOKEN_NOT_PRESENT gets
                // a hint to choose the card reader driver in the registry.
                OnError(
                    px.Message + "\nWybierz prawidłowy sterownik czytnika kart w rejestrze SOFTWARE\\Classes\\EZD pod nazwą: CzytnikKartDLL", true, px);

            }
            catch (Exception ex)
            {
                // Any other exception is reported and then rethrown to the caller; the finally
                // block still runs first.
                OnError(ex.Message, true, ex);
                throw;
            }
            finally
            {
                // The invoker that started this session waits for the end, whatever the outcome.
                NotifyOnEndPodpis();

                // Disposal comes after the end message, so the notification has already been sent
                // even if disposing throws.
                if (signature != null)
                {
                    signature.Dispose();
                }
            }
        }

        private void NotifyOnEndPodpis()
        {
            // Exceptions here are logged and swallowed so the finally block still disposes the
            // signature.
            try
            {
                Logger.Verbose("IP podpis end");
                SessionManager.SendMessage(Constants.WmCopydataPodpisend);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "IP podpis end");
            }
        }

        public override void Dispose()
        {
            Logger.Verbose("podpis dispose");
            base.Dispose();
        }
    }
}
