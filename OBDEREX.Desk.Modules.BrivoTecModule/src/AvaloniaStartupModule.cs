/*
 * Registers the module's services in the Autofac container. Most services are singletons shared
 * for the life of the container. File providers and session modes get one instance per lifetime
 * scope, and the registrations with no lifetime set get a new instance on every resolve. Session
 * modes are keyed by TypOperacji values, so a caller can pick the mode for an operation type.
 * Three logging decorators wrap their services when those services are resolved, and a build
 * callback reads the template list once after the container is built.
 */
using System.Collections.Concurrent;
using Autofac;
using BRIVOTEC.Desktop.Common;
using Microsoft.Extensions.Caching.Memory;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Interfaces;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.ComInterfaces;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Decorators;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Helpers;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.Comparer;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.Core;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.Printing.LabelPrinters;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.Printing.PrintManagers;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.QueueWorkers;
using OBDEREX.Desk.Modules.BrivoTecModule.Logic.SystemWatcher.WatchServices;
using OBDEREX.Desk.Modules.BrivoTecModule.Managers;
using OBDEREX.Desk.Modules.BrivoTecModule.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Serializers;
using OBDEREX.Desk.Modules.BrivoTecModule.Sessions;
using Quartz;
using OBDEREX.Desk.Common.TemplateManagement.Implementations;
using OBDEREX.Desk.Common.TemplateManagement.Abstractions;
using System.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule
{
    public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
    {
        /// <summary>
        /// Module autofac container build to register all types e.g., services.
        /// </summary>
        /// <param name="builder"></param>
        public override void ConfigureAutofac(ContainerBuilder builder)
        {
            // Registered as a singleton, so every consumer of ICoreThread, including
            // EzdArgumentConsumer, shares one core thread object.
            builder.RegisterType<CoreThread>().As<ICoreThread>().SingleInstance();
            builder.RegisterType<MetaTagDataBase>().As<IMetaTagDataBase>().SingleInstance();

            builder.RegisterType<CustomCommonMethods>().As<ICommonMethods>().SingleInstance();
            // The consumer is a singleton but takes IFileMonitorProxy, which is per lifetime
            // scope; because it is resolved from the root, it keeps the proxy of that scope for as
            // long as it lives.
            builder.RegisterType<EzdArgumentConsumer>().As<IArgumentConsumer>().SingleInstance();
            // One shared HTTP client; the IceApiIntegrationLoggerDecorator registered further down
            // wraps it whenever IIceApiIntegration is resolved.
            builder.RegisterType<IceApiIntegrationHttpClient>()
                .As<IIceApiIntegration>()
                .SingleInstance();

            builder.RegisterType<WindowsPrinterManager>().As<IPrinterManager>().SingleInstance();
            builder.RegisterType<StrictWatchQuartzService>().As<IWatchService>().SingleInstance();
            builder.RegisterType<FileComparerManager>().As<IFileComparerManager>().SingleInstance();
            builder.RegisterType<JsonSerializer>().As<IJsonSerializer>().SingleInstance();
            builder.RegisterType<WindowsLabelPrinterService>().As<ILabelPrinterService>().SingleInstance();

            // The generic queue worker is closed over a Quartz job and trigger pair. Consumers
            // must ask for exactly IParametrizedQueueWorker<(IJobDetail, ITrigger)>; a tuple with
            // another order or other types will not resolve to this worker.
            builder.RegisterType<SchedulerQueueWorker>().As<IParametrizedQueueWorker<(IJobDetail, ITrigger)>>().SingleInstance();

            // No lifetime is given, so Autofac's default applies and each resolve of
            // ISystemWatcherManager creates a new instance.
            builder.RegisterType<SystemWatcherManager>().As<ISystemWatcherManager>();

            // A single MemoryCache is created here at registration time, and that same object is
            // handed to every consumer of IMemoryCache.
            builder.RegisterInstance(new MemoryCache(new MemoryCacheOptions())).As<IMemoryCache>();

            // Both synchronizers use the same generic interface with different type arguments, so
            // ITemplatePackage consumers and FileInfo consumers each get their own implementation.
            builder.RegisterType<RemoteTemplateSynchronizer>().As<ITemplateSynchronizer<ITemplatePackage>>().SingleInstance();
            builder.RegisterType<DefaultTemplateSynchronizer>().As<ITemplateSynchronizer<FileInfo>>().SingleInstance();
            builder.RegisterType<TemplateManager>().As<ITemplateManager>().SingleInstance();
            // At start the template list is read once, which writes the default templates to Szablony.
            builder.RegisterBuildCallback(scope => scope.Resolve<ITemplateManager>().GetTemplates(PathsProvider.Instance.PathToSzablony()));


            // Decorators are applied at resolve time, so it does not matter that they are
            // registered before ApiFileRpProvider. Anyone resolving IApiFileProvider, ISessionMode
            // or IIceApiIntegration gets the logging wrapper around the registered implementation.
            builder.RegisterDecorator<ApiFileProviderLoggerDecorator, IApiFileProvider>();
            builder.RegisterDecorator<SessionModeLoggerDecorator, ISessionMode>();
            builder.RegisterDecorator<IceApiIntegrationLoggerDecorator, IIceApiIntegration>();

            // All resolves inside one lifetime scope share the same proxy and API file provider,
            // while a different scope gets new ones.
            builder.RegisterType<FileMonitorProxy>().As<IFileMonitorProxy>().InstancePerLifetimeScope();
            builder.RegisterType<ApiFileRpProvider>().As<IApiFileProvider>().InstancePerLifetimeScope();

            builder.RegisterType<PrinterProvider>().As<IPrinterProvider>().SingleInstance();

            builder.RegisterType<IndexedLeftAlignMetatagApplierTool>().As<IMetatagApplierTool>().SingleInstance();
            // Registered as a ready-made object, so its constructor argument is fixed here and
            // that one object serves every IMetaTagReplacementTool<string> consumer.
            builder.RegisterInstance(new RawCodeMetaTagReplacementTool(true)).As<IMetaTagReplacementTool<string>>().SingleInstance();

            // Each session mode is keyed by one TypOperacji value. Resolving ISessionMode with a
            // key returns the matching type; for example, key TypOperacji.OdczytPliku yields
            // OdczytPlikuSessionMode, with one instance per lifetime scope. A key that has no
            // registration here fails to resolve.
            builder.RegisterType<WydrukEtykietRpwLegacySessionSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukEtykietRpwLegacy).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRPWUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukRPW_Updated).InstancePerLifetimeScope();
            builder.RegisterType<WydrukEtykietKkLegacySessionSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukEtykietKkLegacy).InstancePerLifetimeScope();
            builder.RegisterType<WydrukSkladDokumentUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukSkladDokumentu).InstancePerLifetimeScope();
            builder.RegisterType<WydrukSkladKartonUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukSkladKartonu).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRKWEtykietaUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukRKWEtykieta).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRKWKopertaUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukRKWKoperta).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRKWZwrotkaUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukRKWZwrotka).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRKWWkladkaUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukRKWWkladka).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukR).InstancePerLifetimeScope();
            builder.RegisterType<WydrukRKWZwrotkaBlankUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukRKWZwrotkaBlank).InstancePerLifetimeScope();
            builder.RegisterType<WydrukWEWUpdatedSessionMode>().Keyed<ISessionMode>(TypOperacji.WydrukWEW).InstancePerLifetimeScope();
            builder.RegisterType<OdczytPlikuSessionMode>().Keyed<ISessionMode>(TypOperacji.OdczytPliku).InstancePerLifetimeScope();
            builder.RegisterType<EdycjaPlikuSessionMode>().Keyed<ISessionMode>(TypOperacji.EdycjaPliku).InstancePerLifetimeScope();
            builder.RegisterType<PorownaniePlikowSessionMode>().Keyed<ISessionMode>(TypOperacji.PorownaniePlikow).InstancePerLifetimeScope();
            builder.RegisterType<PodpisywaniePlikowSessionMode>().Keyed<ISessionMode>(TypOperacji.PodpisywaniePlikow).InstancePerLifetimeScope();
            builder.RegisterType<ZapisywanieCertyfikatowSessionMode>().Keyed<ISessionMode>(TypOperacji.ZapisywanieCertyfikatow).InstancePerLifetimeScope();

            // Like the three registrations below, this one gives no lifetime, so each resolve
            // builds a new object and no consumers share it.
            builder.RegisterType<ProcessesManagerImpl>()
                .As<IProcessesManager>();



            builder.RegisterType<StorageProvider>().As<IStorageProvider>();
            builder.RegisterType<TemporaryAndSystemFileDetector>().As<ITemporaryAndSystemFileDetector>();
            builder.RegisterType<FileSystemWatcherWorker>().As<IFileSystemWatcherWorker>();
        }
    }
}
