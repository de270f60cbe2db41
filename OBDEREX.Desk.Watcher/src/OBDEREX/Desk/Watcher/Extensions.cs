/*
 * Registers the watcher services with an Autofac container builder. Each registration shares one
 * instance per lifetime scope, so every consumer resolving it inside the same scope gets the same
 * object.
 */
using Autofac;
using OBDEREX.Desk.Watcher.Interfaces;

namespace OBDEREX.Desk.Watcher;

/// <summary>
/// Extensions for module.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public static class Extensions
{
    /// <summary>
    /// Register services.
    /// </summary>
    /// <param name="builder">Builder.</param>
    public static void RegisterWatcher(this Autofac.ContainerBuilder builder)
    {
        // SystemWatcher is exposed only through its interfaces, unlike the four registrations
        // below, which also add AsSelf.
        builder.RegisterType<SystemWatcher>().AsImplementedInterfaces().InstancePerLifetimeScope();
        // AsSelf lets this be resolved by its concrete class as well, and both routes return the
        // same per-scope instance.
        builder.RegisterType<SystemWatcherDebounce>().AsImplementedInterfaces().AsSelf().InstancePerLifetimeScope();
        builder.RegisterType<SystemWatcherThrottler>().AsImplementedInterfaces().AsSelf().InstancePerLifetimeScope();
        builder.RegisterType<SystemWatcherEventManager>().AsImplementedInterfaces().AsSelf().InstancePerLifetimeScope();
        builder.RegisterType<SystemWatcherMessageBusManager>().AsImplementedInterfaces().AsSelf().InstancePerLifetimeScope();
    }
}
