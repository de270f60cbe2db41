/*
 * Registers the log module's zip, startup and Excel helper types with Autofac, each resolvable
 * only through the interfaces it implements and shared as one instance per container.
 */
using Autofac;
using OBDEREX.Desk.Abstraction;
using OBDEREX.Desk.Modules.LogModule.Helper;
using System.Diagnostics.CodeAnalysis;

namespace OBDEREX.Desk.Modules.LogModule;

[ExcludeFromCodeCoverage(Justification = "Stratup module")]
public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
        // SingleInstance means every resolve of these interfaces returns the same object, so any
        // state these helpers hold is shared across their users.
        builder.RegisterType<ZipLogHelper>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ZipLogStarter>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<Excel>().AsImplementedInterfaces().SingleInstance();
    }
}
