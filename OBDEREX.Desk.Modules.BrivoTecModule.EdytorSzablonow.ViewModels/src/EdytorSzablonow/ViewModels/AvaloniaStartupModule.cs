using Autofac;
using OBDEREX.Desk.Abstraction;

namespace OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

/// <summary>
/// The wizard's view-model module that 009's ModulesContainer and 027's module name; the base
/// class's assembly scan registers this assembly's view models.
/// </summary>
public class AvaloniaStartupModule : AvaloniaStartupModuleBase<AvaloniaStartupModule>
{
    public override void ConfigureAutofac(ContainerBuilder builder)
    {
    }
}
