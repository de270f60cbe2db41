/*
 * Builds the Autofac container in the background and wires Splat and ReactiveUI to resolve through
 * it. ConfigureAutofacAsync starts the build once, and ConfigureAutofac must then be called to
 * block until it finishes, after which the static container is set. Registrations go into the
 * builder first, and the container is handed to the resolver and view locator only after Build.
 */
using Autofac;
using AutofacSerilogIntegration;
using OBDEREX.Desk.Communication;
using OBDEREX.Desk.ViewModels;
using OBDEREX.Desk.Views.Windows;
using ReactiveUI;
using Splat;
using Splat.Autofac;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Core.Containers
{
    public static class AutofacAvaloniaContainerModule
    {
        public static IContainer container { get; set; }

        private static Task CompleteRegister { get; set; }

        public static void ConfigureAutofacAsync(ContainerBuilder? builder = null)
        {
            // The ??= keeps the first task, so later calls, and any builder they pass, are
            // ignored.
            CompleteRegister ??= Task.Run(() => ConfigureAutofac(builder ?? new ()));
        }

        public static void ConfigureAutofac()
        {
            // Does nothing if the async start never ran; otherwise it waits and rethrows any
            // exception from the build.
            CompleteRegister?.GetAwaiter().GetResult();
        }

        private static void ConfigureAutofac(ContainerBuilder builder)
        {
            builder.RegisterLogger();
            var resolver = builder.UseAutofacDependencyResolver();
            // The Autofac-backed resolver becomes Splat's locator before Splat and ReactiveUI
            // initialize, so their registrations land in this builder.
            Locator.SetLocator(resolver);
            var mutableResolver = Locator.CurrentMutable;
            mutableResolver.InitializeSplat();
            mutableResolver.InitializeReactiveUI();
            RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance;

            mutableResolver.RegisterConstant(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher(),
                typeof(IActivationForViewFetcher));
            mutableResolver.RegisterConstant(new ReactiveUI.Avalonia.AutoDataTemplateBindingHook(),
                typeof(IPropertyBindingHook));
            builder.RegisterInstance(resolver);
            var viewLocator = new ConventionalViewLocator();
            // The factory returns this one instance, whose Container is assigned after the build.
            mutableResolver.RegisterLazySingleton(() => viewLocator, typeof(IViewLocator));
            AvaloniaStartupModule.Configure(builder);
            builder.RegisterType<MainWindow>().AsSelf().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<App>().AsSelf().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ApplicationViewModel>().AsSelf().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<MainWindowViewModel>().AsSelf().AsImplementedInterfaces().SingleInstance();
            // One paginator for the main window's pager and the screen that pages with it.
            builder.RegisterType<OBDEREX.Desk.Models.Reactive.PaginatorModel>().AsSelf().SingleInstance();
            builder.RegisterType<PipeServer>().AsImplementedInterfaces().SingleInstance();
            container = builder.Build();
            // These are set after Build because the resolver and view locator need the finished
            // container to resolve from.
            resolver.SetLifetimeScope(container);
            viewLocator.Container = container;
        }
    }
}
