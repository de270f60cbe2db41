/*
 * Routable, activatable view-model base. It lazily creates its activator, resolves its IScreen
 * host from Splat, generates a short random URL segment, and offers helpers for resolving
 * services.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia.Controls;
using OBDEREX.Desk.Common.Providers;
using QUADARIO.Module.Common.Base;
using ReactiveUI;
using Serilog;
using Splat;

namespace QUADARIO.Module.Common.Base;

public abstract class ViewModelBaseRoutableActivatable<TType> : ReactiveObject, IRoutableViewModel, IReactiveObject, INotifyPropertyChanged, INotifyPropertyChanging, IEnableLogger, IActivatableViewModel
{
    private ILogger? _logger;
    protected ILogger Logger => _logger ?? (_logger = LoggerProvider.Instance.ForContext<TType>());
    
    private string? _urlPathSegment;
    private IScreen? _hostScreen;
    private ViewModelActivator? _activator;

    public ViewModelActivator Activator => _activator ?? (_activator = new ViewModelActivator());
    /// <summary>
    /// If no IScreen is registered, this returns null and repeats the lookup on every read.
    /// </summary>
    public IScreen? HostScreen => _hostScreen ?? (_hostScreen = Locator.Current.GetService<IScreen>());
    /// <summary>
    /// Keeps the first five characters of a new GUID string; for example "1b4e28ba-…" gives
    /// "1b4e2". It is computed once and cached per instance.
    /// </summary>
    public string? UrlPathSegment => _urlPathSegment ?? (_urlPathSegment = Guid.NewGuid().ToString().AsSpan(0, 5).ToString());

    /// <summary>
    /// The null-forgiving operator hides an unregistered service, so callers get null without any
    /// warning.
    /// </summary>
    protected TTypeResolved Resolve<TTypeResolved>() => Locator.Current.GetService<TTypeResolved>()!;
    protected IEnumerable<TTypeResolved> ResolveAll<TTypeResolved>() => Locator.Current.GetServices<TTypeResolved>();
}
