/*
 * Base user control for a ReactiveObject view model that supplies a Serilog logger scoped to
 * TModel, created on first use and then cached.
 */
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Common.Providers;
using ReactiveUI;
using Serilog;

namespace QUADARIO.Module.Common.Base;

public abstract class ReactiveUserControlBase<TModel> : ReactiveUserControl<TModel> where TModel : ReactiveObject, new()
{
    private ILogger? _logger;
    protected ILogger Logger => _logger ?? (_logger = LoggerProvider.Instance.ForContext<TModel>());

    protected ReactiveUserControlBase()
    {
    }
}
