/*
 * Registers the core services in an Autofac builder: the platform's system services if the start
 * set them, the settings container, one shared message group client and one shared arguments
 * service. Then each startup module type is created, core modules first, and adds its own
 * registrations to the same builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Core.Containers;
using OBDEREX.Desk.Core.MessageClients;
using OsSystemApi.Common;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Core;

/// <summary>
/// The core registrations and every module of <see cref="StartupModuleContainer.Modules"/>.
/// </summary>
public static class AvaloniaStartupModule
{
    /// <summary>The platform's system services, set by the start.</summary>
    public static ISystem System { get; set; }

    /// <summary>Modules of the core parts, loaded before the listed ones.</summary>
    private static readonly Type[] CoreModules =
    [
        typeof(OBDEREX.Desk.Models.AvaloniaStartupModule),
        typeof(OBDEREX.Desk.ViewModels.AvaloniaStartupModule),
    ];

    public static void Configure(ContainerBuilder builder)
    {
        if (System != null)
        {
            builder.RegisterInstance(System).As<ISystem>();
        }

        builder.RegisterInstance(SettingsContainer.Instance).As<ISettingsContainer>().AsSelf();
        builder.RegisterType<MessageGroupClient>().As<IMessageGroupClient>().SingleInstance();
        builder.RegisterType<ArgumentsService>().As<IArgumentsService>().SingleInstance();

        // Core modules come first and Distinct keeps only the first occurrence, so a listed type
        // that repeats a core module is configured once. A null list counts as empty.
        foreach (var type in CoreModules.Concat(StartupModuleContainer.Modules ?? new List<Type>()).Distinct())
        {
            // Each type needs a parameterless constructor and must implement
            // IAvaloniaStartupModule, or the creation or the cast throws.
            var module = (IAvaloniaStartupModule)Activator.CreateInstance(type)!;
            (module as AvaloniaStartupModuleImplBase)?.PreConfigure(builder);
            module.ConfigureAutofac(builder);
        }
    }
}
