/*
 * Supplies this module's startup hooks: the views and view-model assemblies to scan, and the
 * Autofac registrations.
 */
using System.Reflection;
using Autofac;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views;

public class AvaloniaStartupModule : Abstraction.AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override Assembly[] SetAssemblyScan()
    {
        return new[]
        {
            typeof(AvaloniaStartupModule).Assembly,
            typeof(ViewModels.AvaloniaStartupModule).Assembly
        };
    }

    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        // A single MetaTagDataBase is shared container-wide and resolved through every interface
        // it implements.
        builder.RegisterType<MetaTagDataBase>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }
}
