using System;
using System.Reactive.Disposables;
using EdytorSzablonow.ViewModels.Interfaces;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using Splat;

namespace EdytorSzablonow.Views.PrintComponents.Base;

public abstract class PrintComponentBase<TViewModel> : ReactiveUserControlBase<TViewModel>, IPrintComponent
    where TViewModel : ReactiveObject, IPrintComponentViewModel, new()
{
    /// <summary>
    /// Derived blocks must call this, typically from their constructor, or HandleActivation never
    /// runs.
    /// </summary>
    protected void InitializeActivation()
    {
        this.WhenActivated(HandleActivationStart);
    }

    private void HandleActivationStart(CompositeDisposable disposables)
    {
        try
        {
            Logger.Verbose("HandleActivationStart {FullName} ViewModelIsNull:{ViewModelIsNull}", typeof(TViewModel).FullName,
                ViewModel == null);
            // A view model assigned before activation is kept; the container is asked only when
            // none is set, so the result may still be null if TViewModel is not registered.
            if (ViewModel == null) ViewModel = Locator.Current.GetService<TViewModel>();

            HandleActivation(disposables);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Error in HandleActivationStart");
            // Rethrowing after logging keeps the activation failure visible to the caller instead
            // of silently leaving the block half-initialized.
            throw;
        }
    }

    protected abstract void HandleActivation(CompositeDisposable disposables);
}
