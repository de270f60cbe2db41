/*
 * Runs a label-printing session driven by Config.Xml. When Config.Xml holds an integer, that
 * number goes to the server as a print id, and each returned print item is passed to
 * PrintHelper.Print in order. Any other non-empty text is printed as it stands. Every path that
 * reaches the end waits PrintSleepExit milliseconds, returns to START and closes the session.
 */
using Autofac;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Data;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;
using Serilog;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session
{
    public class SessionPrintBarcode : SessionBase
    {
        public SessionPrintBarcode(ILifetimeScope container, ILogger logger) : base(container, logger) { }

        public override async Task Start()
        {
            Logger.Debug("start print session");

            try
            {
                Logger.Verbose("tworzenie klienta proxy");
                ProxyClient proxy = Container.Resolve<ProxyClient>();

                if (!proxy.IsValid)
                {
                    Logger.Debug("proxy invalid");

                    // An invalid proxy returns here without the exit delay or CloseSession.
                    OnError("Brak możliwości pobrania informacji o wydruku", true);
                    await Task.CompletedTask;
                    return;
                }

                Logger.Verbose("pobieranie informacji z EZD");

                int idWydruku = 0;

                // A null or empty Config.Xml prints nothing and goes straight to the delay and
                // CloseSession.
                if (!string.IsNullOrEmpty(Config.Xml))
                {
                    // For example "42" parses and requests print 42, while "abc" fails the parse
                    // and is sent to the printer unchanged by the else branch.
                    if (int.TryParse(Config.Xml, out idWydruku))
                    {
                        Logger.Debug( $"xml int: {Config.Xml} {idWydruku}");

                        //ustaw etap ładowania
                        SetSyncState(SyncState.POBIERANIE_INFORMACJI_DRUKOWANIE_ETYKIET);

                        garvatra.proxy.service.GenerujKodyKreskoweReq reqModel = new garvatra.proxy.service.GenerujKodyKreskoweReq();
                        reqModel.IdWydruku = idWydruku;

                        //pobieranie drukowanie
                        garvatra.proxy.service.GenerujKodyKreskoweRes res = await proxy.AddInGenerujKody(reqModel);

                        // A null response or item list prints nothing, but the session still ends
                        // normally below.
                        if (res != null && res.Wydruki != null)
                        {
                            //script wydruku  
                            SetSyncState(SyncState.DRUKOWANIE_ETYKIET);

                            for (int i = 0; i < res.Wydruki.Length; i++)
                            {
                                PrintHelper.Print(res.Wydruki[i].PrintData);

                                // The pause follows every item, the last one included; a value of
                                // zero or less disables it.
                                if (Config.PrintPageSleep > 0)
                                    Thread.Sleep(Config.PrintPageSleep);
                            }
                        }
                    }
                    else
                    {
                        SetSyncState(SyncState.DRUKOWANIE_ETYKIET);

                        Logger.Debug($"xml: {Config.Xml}");

                        //custom xml
                        if (string.IsNullOrEmpty(Config.Xml))
                        {
                            Logger.Verbose($"custom print xml");

                            var urlParameters = UrlHelper.UrlFilter(Environment.GetCommandLineArgs()[1]).Substring("ezd:\\\\".Length);
                        }
                        PrintHelper.Print(Config.Xml);
                        // This path waits PrintSleepExit here and once more below, so its total
                        // delay is twice the setting.
                        Thread.Sleep(Config.PrintSleepExit);
                    }


                }

                Thread.Sleep(Config.PrintSleepExit);

                SetSyncState(SyncState.START);

                CloseSession();

            }
            catch (ThreadAbortException exTA)
            {
                // Only aborts close the session in these handlers; precondition and postcondition
                // failures are only reported through OnError, and any other exception escapes
                // Start.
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
            Logger.Verbose("print dispose");
            base.Dispose();
        }
    }

}
