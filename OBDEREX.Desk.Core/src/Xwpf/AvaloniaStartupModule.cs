using Autofac;
using OBDEREX.Desk.Abstraction;

namespace OBDEREX.Desk.Xwpf;

/// <summary>
/// The module of the core views (main window, settings, notification and message windows): the
/// scan of this assembly registers them.
/// </summary>
public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
    }
}
