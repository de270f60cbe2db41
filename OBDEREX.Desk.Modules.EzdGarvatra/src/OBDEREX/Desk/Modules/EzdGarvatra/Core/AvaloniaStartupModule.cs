/*
 * Registers this module's services with an Autofac container and adds a process-wide HTTPS server
 * certificate check. Messaging, argument handling and the session manager live for the whole
 * container. Session objects, their config, the proxy client and the SessionProvider are one per
 * lifetime scope, so each scope gets its own working set. All session kinds are registered as
 * SessionBase and told apart by name, so callers resolve a kind by the text of its SessionType
 * value.
 */
using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Models;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Session;
using QUADARIO.Module.Common;
using System;
using System.Runtime.CompilerServices;

namespace OBDEREX.Desk.Modules.EzdGarvatra.Core
{
    public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
    {

        public override void ConfigureAutofac(ContainerBuilder builder)
        {
            // One shared instance, reachable both by its own type and by every interface it
            // implements.
            builder
                .RegisterType<UiMessaging>()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<EzdGarvatraArgumentConsumer>()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder
                .RegisterType<SessionManager>()
                .AsSelf()
                .SingleInstance();

            // The key is the enum member's name as text; for example SessionType.SessionFile
            // becomes "SessionFile". A named resolve must pass that same string or it finds no
            // registration.
            builder
                .RegisterType<SessionFile>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionFile))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionPrintBarcode>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionPrintBarcode))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionUstawienia>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionUstawienia))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<PodpisInvoker>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionPodpisInvoker))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionPodpis>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionPodpis))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionPodpisHInvoker>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionPodpisHInvoker))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionPodpisHurt>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionPodpisHurt))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionPodpisHurtV2>()
                .Named<SessionBase>(Convert.ToString(SessionType.SessionPodpisHurtV2))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<SessionConfig>()
                .AsSelf()
                .InstancePerLifetimeScope();

            builder
                .RegisterType<ProxyClient>()
                .AsSelf()
                .InstancePerLifetimeScope();

            builder
                .RegisterType<ezd.AddIn.Core.SessionProvider>()
                .AsSelf()
                .InstancePerLifetimeScope();

            // A new DiskFileSession is built on every resolve, unlike the scoped types above.
            builder
               .RegisterType<DiskFileSession>()
               .AsSelf()
               .InstancePerDependency();

            // The handler goes on the static ServicePointManager, so it applies to every
            // connection that class governs in the process, not just this module's. It accepts a
            // server certificate only when there is no policy error, and it is added again each
            // time this method runs.
            System.Net.ServicePointManager.ServerCertificateValidationCallback +=
               (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
