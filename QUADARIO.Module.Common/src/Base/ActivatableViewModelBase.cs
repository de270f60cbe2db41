/*
 * Base view model that runs a fixed sequence of overridable hooks around ReactiveUI activation,
 * with one path for the designer and one for runtime. The constructor first runs the "before
 * activated" hooks, then registers a WhenActivated block. On each activation that block runs the
 * activation hooks and adds a disposable that calls HandleDeactivation when that activation's
 * disposables are disposed. Each wrapper catches exceptions, logs them and reports them through
 * MessageClient, so a failing hook does not escape the constructor or the activation.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Controls;
using OBDEREX.Desk.Models.Enums;
using ReactiveUI;

namespace QUADARIO.Module.Common.Base;

public abstract class ActivatableViewModelBase<TVm> : ViewModelBase<TVm>, IActivatableViewModel
{
    private ViewModelActivator? _activator;
    /// <summary>
    /// Created lazily, but the WhenActivated calls in the constructor attach their blocks to this
    /// activator, so it always exists once construction ends.
    /// </summary>
    public ViewModelActivator Activator => _activator ?? (_activator = new ViewModelActivator());

    /// <summary>
    /// These hooks are virtual calls made from the base constructor. Overrides see derived field
    /// initializers, which run before the base constructor, but not values assigned in derived
    /// constructor bodies.
    /// </summary>
    protected ActivatableViewModelBase()
    {
        try
        {
            if (Design.IsDesignMode)
            {
                WrapperHandleBeforeActivatedInDebug();
                this.WhenActivated(WrapperHandleActivationInDebug);
            }
            else
            {
                WrapperHandleBeforeActivated();
                this.WhenActivated(WrapperStartHandleActivation);
            }
        }
        catch (Exception e)
        {
            // MessageClient is null in design mode (see ViewModelBase), so in the designer only
            // the log entry is written.
            Logger?.Error(e, "ActivatableViewModelBase {FullName}", typeof(TVm).FullName);
            MessageClient?.SendError($"ActivatableViewModelBase {typeof(TVm).FullName}", e.Message, EzdSystemType.ND_Desk);
        }
    }

    protected virtual void HandleActivation(CompositeDisposable disposables)
    {
        
    }

    protected virtual void HandleActivationCommon(CompositeDisposable disposables)
    {
        
    }

    /// <summary>
    /// Order matters here. If HandleActivation throws, HandleActivationCommon is skipped and no
    /// deactivation disposable is added, so HandleDeactivation will not run for that activation.
    /// </summary>
    private void WrapperStartHandleActivation(CompositeDisposable disposables)
    {
        try
        {
            HandleActivation(disposables);
            HandleActivationCommon(disposables);
            Disposable.Create(HandleDeactivation).DisposeWith(disposables);
        }
        catch (Exception e)
        {
            Logger?.Error(e, "HandleActivation {FullName}", typeof(TVm).FullName);
            MessageClient?.SendError($"HandleActivation {typeof(TVm).FullName}", e.Message, EzdSystemType.ND_Desk);
        }
    }
    
    
    protected virtual void HandleActivationInDebug(CompositeDisposable disposables)
    {
        
    }

    protected virtual void HandleDeactivation()
    {
        
    }
    
    /// <summary>
    /// The designer path runs Common before the design-specific hook, which is the reverse of the
    /// runtime order in WrapperStartHandleActivation.
    /// </summary>
    private void WrapperHandleActivationInDebug(CompositeDisposable disposables)
    {
        try
        {
            HandleActivationCommon(disposables);
            HandleActivationInDebug(disposables);
            Disposable.Create(HandleDeactivation).DisposeWith(disposables);
        }
        catch (Exception e)
        {
            Logger?.Error(e, "HandleActivationInDebug {FullName}", typeof(TVm).FullName);
            MessageClient?.SendError($"HandleActivationInDebug {typeof(TVm).FullName}", e.Message, EzdSystemType.ND_Desk);
        }
    }


    protected virtual void HandleBeforeActivated()
    {
        
    }

    protected virtual void HandleBeforeActivatedCommon()
    {
        
    }
    
    /// <summary>
    /// Runtime order is Common first, then the type-specific hook. If Common throws,
    /// HandleBeforeActivated is not called.
    /// </summary>
    private void WrapperHandleBeforeActivated()
    {
        try
        {
            HandleBeforeActivatedCommon();
            HandleBeforeActivated();
        }
        catch (Exception e)
        {
            Logger?.Error(e, "HandleBeforeActivated {FullName}", typeof(TVm).FullName);
            MessageClient?.SendError($"HandleBeforeActivated {typeof(TVm).FullName}", e.Message, EzdSystemType.ND_Desk);
        }
    }
    
    protected virtual void HandleBeforeActivatedInDebug()
    {
        
    }
    
    /// <summary>
    /// Runs the design-specific hook before Common, which is the opposite of the runtime wrapper.
    /// </summary>
    private void WrapperHandleBeforeActivatedInDebug()
    {
        try
        {
            HandleBeforeActivatedInDebug();
            HandleBeforeActivatedCommon();
        }
        catch (Exception e)
        {
            Logger?.Error(e, "HandleBeforeActivatedInDebug {FullName}", typeof(TVm).FullName);
            MessageClient?.SendError($"HandleBeforeActivated {typeof(TVm).FullName}", e.Message, EzdSystemType.ND_Desk);
            // The rethrow reaches the constructor's catch, so a designer failure here is logged
            // twice and then swallowed.
            throw;
        }
    }

}
