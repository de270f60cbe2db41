/*
 * Window base that guarantees a view model at construction. It asks the Splat locator for TModel
 * and falls back to new TModel() when nothing is registered.
 */
using ReactiveUI.Avalonia;
using OBDEREX.Desk.Common.Providers;
using ReactiveUI;
using Serilog;
using Splat;

namespace QUADARIO.Module.Common.Base;

public abstract class ReactiveWindowBase<TModel> : ReactiveWindow<TModel> where TModel : ReactiveObject, IActivatableViewModel, new()
{
    public ReactiveWindowBase()
    {
        if (ViewModel == null!)
        {
            ViewModel = ResolveViewModel();
        }
    }

    public TModel ResolveViewModel()
    {
        // The null-forgiving operator only silences the compiler. The check below handles the case
        // where TModel is not registered.
        var resolved = Locator.Current.GetService<TModel>()!;
        if (resolved == null!)
        {
            resolved = new TModel();
        }

        return resolved;
    }
}
