/*
 * Startup module whose Autofac hook is empty, so it adds no registrations to the container
 * builder.
 */
using Autofac;
using OBDEREX.Desk.Abstraction;

namespace OBDEREX.Desk.Models;

public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
    }
}
