// Stand-in for the Avalonia glue of ReactiveUI (the Avalonia.ReactiveUI package is served only for
// Avalonia 11, and ReactiveUI.Avalonia 12 needs ReactiveUI 26, whose API the program does not use).
// Only the members the program calls: views bound to view models, activation, the UI scheduler
// and the routed view host.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using ReactiveUI;
using Splat;

namespace ReactiveUI.Avalonia;

/// <summary>Runs scheduled work on Avalonia's UI thread.</summary>
public sealed class AvaloniaScheduler : LocalScheduler
{
    public static AvaloniaScheduler Instance { get; } = new();

    public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
    {
        var inner = new SingleAssignmentDisposable();
        var cancel = new BooleanDisposable();
        void Run()
        {
            if (!cancel.IsDisposed) inner.Disposable = action(this, state);
        }
        if (dueTime <= TimeSpan.Zero)
        {
            if (Dispatcher.UIThread.CheckAccess()) Run(); else Dispatcher.UIThread.Post(Run);
            return new CompositeDisposable(cancel, inner);
        }
        var timer = DispatcherTimer.RunOnce(Run, dueTime);
        return new CompositeDisposable(cancel, inner, Disposable.Create(timer.Dispose));
    }
}

/// <summary>Activates a view (and its view model) while it is loaded in the visual tree.</summary>
public sealed class AvaloniaActivationForViewFetcher : IActivationForViewFetcher
{
    public int GetAffinityForView(Type view) => typeof(Control).IsAssignableFrom(view) ? 10 : 0;

    public IObservable<bool> GetActivationForView(IActivatableView view)
    {
        if (view is not Control control) return Observable.Return(false);
        var loaded = Observable.FromEventPattern<global::Avalonia.Interactivity.RoutedEventArgs>(h => control.Loaded += h, h => control.Loaded -= h).Select(_ => true);
        var unloaded = Observable.FromEventPattern<global::Avalonia.Interactivity.RoutedEventArgs>(h => control.Unloaded += h, h => control.Unloaded -= h).Select(_ => false);
        return Observable.Return(control.IsLoaded).Concat(loaded.Merge(unloaded)).DistinctUntilChanged();
    }
}

/// <summary>Gives item controls without a template one that shows each view model through its view.</summary>
public sealed class AutoDataTemplateBindingHook : IPropertyBindingHook
{
    public bool ExecuteHook(object source, object target, Func<IObservedChange<object, object>[]> getCurrentViewModelProperties,
        Func<IObservedChange<object, object>[]> getCurrentViewProperties, BindingDirection direction)
    {
        var view = getCurrentViewProperties().LastOrDefault();
        if (view?.Sender is ItemsControl items && view.GetPropertyName() == nameof(ItemsControl.ItemsSource)
            && items.ItemTemplate == null && items.DataTemplates.Count == 0)
        {
            items.ItemTemplate = new global::Avalonia.Controls.Templates.FuncDataTemplate<object>((vm, _) => new ViewModelViewHost { ViewModel = vm }, true);
        }
        return true;
    }
}

/// <summary>A user control that is the view of a <typeparamref name="TViewModel"/>.</summary>
public class ReactiveUserControl<TViewModel> : UserControl, IViewFor<TViewModel> where TViewModel : class
{
    public static readonly StyledProperty<TViewModel> ViewModelProperty =
        AvaloniaProperty.Register<ReactiveUserControl<TViewModel>, TViewModel>(nameof(ViewModel));

    public ReactiveUserControl()
    {
        // The view model follows the data context and the other way round.
        this.GetObservable(DataContextProperty).Subscribe(x => { if (x is TViewModel vm && !ReferenceEquals(ViewModel, vm)) ViewModel = vm; });
        this.GetObservable(ViewModelProperty).Subscribe(x => { if (!ReferenceEquals(DataContext, x)) DataContext = x; });
    }

    public TViewModel ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (TViewModel)value;
    }
}

/// <summary>A window that is the view of a <typeparamref name="TViewModel"/>.</summary>
public class ReactiveWindow<TViewModel> : Window, IViewFor<TViewModel> where TViewModel : class
{
    public static readonly StyledProperty<TViewModel> ViewModelProperty =
        AvaloniaProperty.Register<ReactiveWindow<TViewModel>, TViewModel>(nameof(ViewModel));

    public ReactiveWindow()
    {
        this.GetObservable(DataContextProperty).Subscribe(x => { if (x is TViewModel vm && !ReferenceEquals(ViewModel, vm)) ViewModel = vm; });
        this.GetObservable(ViewModelProperty).Subscribe(x => { if (!ReferenceEquals(DataContext, x)) DataContext = x; });
    }

    public TViewModel ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (TViewModel)value;
    }
}

/// <summary>Shows the view of a view model, found through the view locator.</summary>
public class ViewModelViewHost : ContentControl
{
    public static readonly StyledProperty<object> ViewModelProperty =
        AvaloniaProperty.Register<ViewModelViewHost, object>(nameof(ViewModel));

    public static readonly StyledProperty<IViewLocator> ViewLocatorProperty =
        AvaloniaProperty.Register<ViewModelViewHost, IViewLocator>(nameof(ViewLocator));

    public ViewModelViewHost()
    {
        this.GetObservable(ViewModelProperty).Subscribe(Show);
    }

    public object ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public IViewLocator ViewLocator
    {
        get => GetValue(ViewLocatorProperty);
        set => SetValue(ViewLocatorProperty, value);
    }

    protected void Show(object viewModel)
    {
        if (viewModel == null)
        {
            Content = null;
            return;
        }
        var locator = ViewLocator ?? Locator.Current.GetService<IViewLocator>() ?? global::ReactiveUI.ViewLocator.Current;
        var view = locator.ResolveView(viewModel);
        if (view == null)
        {
            Content = new TextBlock { Text = viewModel.GetType().Name };
            return;
        }
        view.ViewModel = viewModel;
        Content = view;
    }
}

/// <summary>Shows the view of the current view model of a routing state.</summary>
public class RoutedViewHost : ViewModelViewHost
{
    public static readonly StyledProperty<RoutingState> RouterProperty =
        AvaloniaProperty.Register<RoutedViewHost, RoutingState>(nameof(Router));

    private IDisposable _subscription;

    public RoutedViewHost()
    {
        this.GetObservable(RouterProperty).Subscribe(router =>
        {
            _subscription?.Dispose();
            _subscription = router?.CurrentViewModel.Subscribe(vm => ViewModel = vm);
        });
    }

    public RoutingState Router
    {
        get => GetValue(RouterProperty);
        set => SetValue(RouterProperty, value);
    }
}
