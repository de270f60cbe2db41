/*
 * Lets the user pick a default signing certificate and registers it with the server. Time-valid
 * certificates from the current user's personal store are shown in the Windows selection dialog,
 * and the chosen one's serial number is sent through the proxy. Choosing nothing, or a successful
 * save, closes the session. A proxy or save failure is reported through OnError and returns
 * without CloseSession.
 */
using Autofac;
using garvatra.proxy.service;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using Serilog;
using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session
{
    public class SessionUstawienia : SessionBase
    {
        public SessionUstawienia(ILifetimeScope container, ILogger logger) : base(container, logger) { }

        public override async Task Start()
        {
            Logger.Verbose("start ustawienia session");

            try
            {
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // OpenExistingOnly makes Open fail rather than create the store when it does not
                // exist.
                store.Open(OpenFlags.OpenExistingOnly);

                X509Certificate2Collection certColl = store.Certificates;

                Logger.Verbose("cert count {0}", certColl.Count);

                X509FindType xfindType = X509FindType.FindByTimeValid;
                X509Certificate2Collection validCertificates = null;

                // FindByTimeValid with DateTime.Now keeps certificates valid at this moment;
                // passing false for validOnly skips chain verification, so a certificate whose
                // chain does not validate can still be offered.
                validCertificates = certColl.Find(xfindType, DateTime.Now, false);

                Logger.Verbose("cert valid count {0}", validCertificates.Count);

                // SingleSelection lets the user choose at most one certificate; a null or empty
                // result, as when nothing is chosen, goes to the else branch.
                X509Certificate2Collection selectedCertificates = X509Certificate2UI.SelectFromCollection(validCertificates, "Wybór certyfikatu", "Wybierz domyślny certyfikat EZD", X509SelectionFlag.SingleSelection);

                if (selectedCertificates != null && selectedCertificates.Count > 0)
                {
                    string serialNo = string.Empty;
                    // Only the first selected certificate is used, and its SerialNumber is the hex
                    // string that X509Certificate2 provides.
                    foreach (var x509 in selectedCertificates)
                    {
                        serialNo = x509.SerialNumber;
                        Logger.Information("Friendly Name: {0}", x509.FriendlyName);
                        Logger.Information("Serial No: {0}", serialNo);
                        break;
                    }
                    store.Close();

                    if (!string.IsNullOrEmpty(serialNo))
                    {
                        Logger.Verbose("tworzenie klienta proxy");

                        // Idź na SERWER EZD i ustaw dla podanego SerialNo

                        ProxyClient proxy = Container.Resolve<ProxyClient>();

                        if (!proxy.IsValid)
                        {
                            Logger.Debug("proxy invalid");

                            OnError("Brak możliwości wysłania informacji o certyfikacie", true);
                            return;
                        }

                        Logger.Verbose("wysyłanie informacji do EZD");

                        garvatra.proxy.service.AddInProfilUstawieniaRequest reqModel = new AddInProfilUstawieniaRequest();
                        reqModel.Certyfikat = serialNo;

                        garvatra.proxy.service.AddInProfilUstawieniaResponse res = await proxy.AddInProfilUstawienia(reqModel);
                        // Only a null response or Status 1 counts as failure; Status 0 or any
                        // other value goes on to CloseSession.
                        if (res == null || res.Status == 1)
                        {
                            OnError("Pojawił się problem z potwierdzeniem zapisania informacji o wybranym certyfikacie", true);
                            return;
                        }
                    }
                }
                else
                {
                    Logger.Information("No cert selected");
                }

                CloseSession();


            }
            catch (ThreadAbortException exTA)
            {
                // As in the other sessions, only an abort closes the session in these handlers;
                // the other handlers only report through OnError.
                Logger.Error(exTA, $"Przerwano wykonywanie startu");
                CloseSession();
            }
            catch (PostconditionException ex)
            {
                OnError(ex.Message, true, ex);
            }
            catch (PreconditionException ex)
            {
                OnError(ex.Message, true, ex);
            }
        }

        public override void Dispose()
        {
            Logger.Verbose("ustawienia dispose");
            base.Dispose();
        }
    }
}
