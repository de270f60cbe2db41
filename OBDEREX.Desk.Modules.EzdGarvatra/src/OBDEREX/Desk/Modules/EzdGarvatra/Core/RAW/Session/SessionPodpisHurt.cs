/*
 * Signs one document of a bulk request, chosen by Config.NrDokumentu, which both the data fetch
 * and the upload carry. The flow matches the single-document session: fetch the signing data,
 * reject a missing certificate, pick a signature class by Tryb, sign, rewind and upload, updating
 * the sync state at each stage. Unlike that session, it calls NotifyOnEndPodpis only after a
 * confirmed upload and has no handler for other exceptions, which therefore propagate to the
 * caller. Its finally block only disposes the signature.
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
    public class SessionPodpisHurt : SessionBase
    {
        public SessionPodpisHurt(ILifetimeScope container, ILogger logger) : base(container, logger)
        {
        }

        /// <summary>
        /// Runs once, before the first instance is created, so the ZalreNo licence and the
        /// PDF modules are set up before any signature object is built.
        /// </summary>
        static SessionPodpisHurt() 
        {
            SBUtils.__Global.SetLicenseKey("<ZALRENO-LICENSE-KEY>");
            SBPDF.__Global.Initialize();
            SBPDFSecurity.__Global.Initialize();
        }

        public override async Task Start()
        {
            Logger.Debug("start podpish session");

            // Declared before the try so the finally block can dispose it; it stays null when
            // Start returns before a format is chosen.
            SignatureBase signature = null;

            try
            {
                Logger.Verbose("tworzenie klienta proxyh");
                var proxy = Container.Resolve<ProxyClient>();
                // An invalid proxy returns before any fetch, and no end notification follows.
                if (!proxy.IsValid)
                {
                    Logger.Debug("proxy invalid");
                    OnError("Brak możliwości pobrania informacji o wydruku", true);
                    return;
                }

                Logger.Verbose("pobieranie informacji z EZD");
                AddInPodpisDaneResponse res = null;

                // Fetch failures are logged and reported with OnError(..., false), not rethrown,
                // so res stays null and reaches the check below.
                try
                {
                    Logger.Verbose("pobieranie informacji do podpisu hurt");
                    SetSyncState(SyncState.PODPIS_POBIERANIE_DANYCH);
                    // The document number from the configuration selects which document of the
                    // bulk set the service returns.
                    var req = new AddInPodpisHDaneRequest { nrDokumentu = Config.NrDokumentu };
                    res = await proxy.AddInPodpisHDane(req);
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

                // Null, empty and whitespace-only values all fail; "  " trims to "" and matches
                // the second test.
                if (string.IsNullOrEmpty(res.CertyfikatUzytkownika) || string.IsNullOrEmpty(res.CertyfikatUzytkownika.Trim()))
                {
                    OnError("Brak wskazanego certyfikatu użytkownika", true);
                    return;
                }

                SetSyncState(SyncState.PODPIS_PRZYGOTOWANIE);

                var addTimestamp = res.IncludeTimestampFromTSA;
                
                // Tryb 1 is built from parsed XML input, codes 2 to 8 from
                // SignatureInputDataAddInResponse, and any other code leaves signature null.
                if (res.Tryb == 1) //XAdES enveloped
                {
                    var podpisDataIn = new SignatureXmlInputData(res);

                    var xml = podpisDataIn.XmlDocument;
                    // The ds:Signature query below needs a document element; the ds and xades
                    // prefixes are registered so the XPath can resolve ds.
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
                    // FileLength, not the difference between 4 and 5, picks the class: a positive
                    // length gives the co-signature, otherwise the plain detached signature.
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
                    // Tryb 3 is the enveloping co-signature and Tryb 2 the plain enveloping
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

                // Signature is null here only for an unmatched Tryb, e.g. 0 or 9, and the message
                // carries that value.
                Condition.Ensures(signature).IsNotNull($"Moduł podpisu nie został utworzony {res.Tryb}");

                //gen podpisu
                SetSyncState(SyncState.PODPIS_SKLADANIE);
                Logger.Verbose("podpisywanie");
                signature.TimeStampAuthoritySettingsCollection = Config.TimeStampAuthoritySettingsCollection;

                // Sign is not awaited, so signing blocks the calling thread until it finishes; the
                // TSA settings must be assigned before this call.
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
                    // first byte; the same document number ties the upload to the fetched
                    // document.
                    var req = new AddInUploadFileHRequest()
                    {
                        nrDokumentu = Config.NrDokumentu,
                        FileByteStream = signature.SignatureStream
                    };

                    if (req.FileByteStream == null)
                    {
                        OnError("Wystąpił problem z odczytaniem danych do podpisu", true);
                        return;
                    }

                    Logger.Verbose("wysylanie podpisu");
                    uploadRes = await proxy.AddInPodpisHUpload(req);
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

                // A null result means the upload threw or was aborted; Status 0 is success, and
                // any other status shows the service's Message after a line break.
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

                // Reached only after a confirmed upload, so the end notice is skipped on every
                // failure path.
                NotifyOnEndPodpis();
                CloseSession();
            }
            catch (ThreadAbortException ex)
            {
                // An abort closes the session instead of reporting an error.
                Logger.Error(ex, "Przerwano wykonywanie startu");
                CloseSession();
            }
            catch (Conditions.PostconditionException bcex)
            {
                // Contract failures are reported through OnError with the exception attached; any
                // other exception type leaves Start once the finally block has run.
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
            finally
            {
                // Runs on every exit, including early returns and propagating exceptions.
                if (signature != null)
                {
                    signature.Dispose();
                }
            }
        }

        private void NotifyOnEndPodpis()
        {
            try
            {
                // Only logs; any exception raised here is logged and swallowed.
                Logger.Verbose("IP podpis end");
    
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
