/*
 * Declares the assembly's startup module, which registers nothing in the Autofac container
 * builder.
 */
using Autofac;
using OBDEREX.Desk.Abstraction;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components;

public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
    }
}
