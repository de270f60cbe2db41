/*
 * Fans a bulk signing request out into one invocation per document. Start asks the proxy how many
 * documents to sign, rewrites the configured EZD link once per index and hands each link to the
 * argument consumer. Before each invocation it waits a second if a previous one is still recorded.
 * The static _podpisDomain and _lockGuid are shared across instances: each invocation records the
 * current domain and a fresh Guid under _syncDomainLock. On the end message, OnMessage uses that
 * Guid to tell whether a newer invocation has started before it closes the recorded one.
 */
using Autofac;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using garvatra.proxy.service;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Thread = System.Threading.Thread;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session
{
    public class SessionPodpisHInvoker : SessionBase
    {
        /// <summary>
        /// Held while _podpisDomain and _lockGuid are set together for a new invocation.
        /// </summary>
        private static object _syncDomainLock = new object();

        /// <summary>
        /// Replaced with a new Guid for every document invoked; OnMessage compares a saved copy
        /// against the current value to detect a newer invocation.
        /// </summary>
        private static Guid _lockGuid = Guid.NewGuid();

        /// <summary>
        /// Non-null while an invocation is outstanding; OnMessage clears it on the end message, and
        /// ClosePodpis reads it to decide whether Start should wait.
        /// </summary>
        public static AppDomain _podpisDomain { get; protected set; }

        public SessionPodpisHInvoker(ILifetimeScope container, ILogger logger) : base(container, logger)
        {

        }

        public override System.Threading.Tasks.Task Start()
        {
            Logger.Debug("start podpisH invoker session");

            try
            {
                //generowanie scieżek dokumentów
                var pathList = new List<string>();
                // Zero when the proxy is invalid or the count request fails, so the loop below
                // adds no paths and Start just returns.
                var documentCount = PobierzIloscDokumentow();
                var paramOld = Config.EzdParam;

                for (int i = 0; i < documentCount; ++i)
                {
                    // Example: "...\a15..." becomes "...\a16\autoclose\0..." for i = 0 and
                    // "...\a16\autoclose\1..." for i = 1; Replace rewrites every occurrence, and a
                    // param without \a15 yields the same unchanged string for each index.
                    pathList.Add(paramOld.Replace("\\a15", $"\\a16\\autoclose\\{i}"));
                }

                foreach (var param in pathList)
                {
                    //sprawdzenie licznika domeny

                    if (ClosePodpis())
                    {
                        // ClosePodpis returned true because a previous invocation is still
                        // recorded, so this pause gives it a second before the next document
                        // starts.
                        Logger.Verbose("invoke sleep");
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }

                    Logger.Verbose("create domain");
                    SetSyncState(SyncState.PODPIS_INVOKE);
                    //stworzenie domeny & licznik
                    lock (_syncDomainLock)
                    {
                        // Recording a new Guid makes any delayed close queued by an earlier end
                        // message skip its work.
                        _podpisDomain = AppDomain.CurrentDomain;
                        _lockGuid = Guid.NewGuid();
                    }

                    var path = System.Reflection.Assembly.GetEntryAssembly().Location;
                    Logger.Verbose("invoke {0} {1}", path, param);
                    // Hands the rewritten link to the argument consumer, which starts that document's
                    // signing session (a second AppDomain does not exist on .NET).
                    Container.Resolve<EzdGarvatraArgumentConsumer>().Args(new[] { Constants.EzdProtocol + param });
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                Logger.Error(ex, "Przerwano wykonywanie startu");
                CloseSession();
            }
            catch (Conditions.PostconditionException bcex)
            {
                OnError(bcex.Message, true, bcex);
            }
            catch (Utils.PostconditionException bex)
            {
                OnError(bex.Message, true, bex);
            }
            catch (Utils.PreconditionException pex)
            {
                OnError(pex.Message, true, pex);
            }

            // Start is synchronous and blocks on the count request, so it returns an already
            // completed task; exceptions not caught above are thrown directly from this call
            // rather than through the task.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private static List<string> UnloadedDomains = new List<string>();

        private static void ad_DomainUnload(object sender, EventArgs e)
        {
            var logger = LoggerProvider.Instance.ForContext("DU");
            var ad = (AppDomain)sender;
            logger.Verbose("domain unload {0} {1}", ad == null ? "[brak]" : ad.FriendlyName, UnloadedDomains.Count);
            UnloadedDomains.Add(ad.FriendlyName);
        }

        public override void OnMessage(string msg)
        {
            // Compared after ToLower, so "Podpis.End" matches as well.
            if (msg.ToLower() == "podpis.end")
            {
                // The Guid and domain are copied before _podpisDomain is cleared, so the delayed
                // close works on this invocation's values.
                var myId = _lockGuid;
                var myDomain = _podpisDomain;
                _podpisDomain = null;
                System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        // After 1.5 seconds the close runs only if no new invocation has replaced
                        // _lockGuid meanwhile; the Start loop sets a new Guid before each
                        // document.
                        Thread.Sleep(1500);

                        if (myId == _lockGuid) //skip - dzialanie licznika
                        {
                            ClosePodpis(myDomain);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "wm thread unload");
                    }
                });

                // The session closes at once, without waiting for the queued close.
                CloseSession();
            }
        }
        
        private bool ClosePodpis(AppDomain domain = null)
        {
            // Uses the passed domain if one is given, otherwise the shared one; it returns true
            // when the chosen value is non-null, which Start reads as a reason to wait.
            if ((domain ?? _podpisDomain) != null)
            {
                Logger.Verbose("unload podpis");
                System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                });
                return true;
            }

            Logger.Verbose("no podpis domain");
            return false;
        }

        public override void Dispose()
        {
            Logger.Verbose("podpis invoker dispose");
            base.Dispose();
        }

        private int PobierzIloscDokumentow()
        {
            int result = 0;

            var proxy = Container.Resolve<ProxyClient>();

            if (!proxy.IsValid)
            {
                Logger.Debug("proxy invalid");
                OnError("Brak możliwości pobrania informacji o wydruku", true);
                return 0;
            }

            Logger.Verbose("pobieranie informacji z EZD");

            try
            {

                Logger.Verbose("pobieranie informacji do podpisu hurt");
                SetSyncState(SyncState.PODPIS_POBIERANIE_DANYCH);
                // GetAwaiter().GetResult() blocks until the count arrives, to suit the synchronous
                // Start; when an exception is caught, result keeps its initial 0.
                result = proxy.AddInIloscPodpisow(new AddInPodpisDaneRequest()).GetAwaiter().GetResult().Ilosc;

            }
            catch (System.Threading.ThreadAbortException ex)
            {
                Logger.Error(ex, "Przerwano wykonywanie podpisu");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Signature");
                OnError("Pojawił się problem z pobraniem informacji o podpisie", true);
            }

            return result;
        }
    }
}
