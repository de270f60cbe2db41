/*
 * Lists the startup module types, drives the desktop window's show, hide and exit from reactive
 * commands, and charts this process's private memory. ApplicationViewModel creates its three
 * window commands and then subscribes to string messages on the "appcommand" bus, so a sender can
 * run a command by naming its property. Show and hide post window work to the Avalonia UI thread
 * and flip two paired flags, while exit shuts the desktop lifetime down and sets Exiting.
 * AppStateViewerViewModel, when activated, seeds a column chart and then samples memory every two
 * seconds, clearing its collections on deactivation.
 */
namespace Obderex.Desk.Generated
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
    public static class AvaloniaStartupModulesContainer
    {
        /// <summary>
        /// Builds a new list on each call, holding the single startup module type.
        /// </summary>
        public static System.Collections.Generic.List<System.Type> ReturnModules()
        {
            var list = new System.Collections.Generic.List<System.Type>();
            list.Add(typeof(OBDEREX.Desk.ViewModels.AvaloniaStartupModule));
            return list;
        }
    }
}
namespace OBDEREX.Desk.ViewModels
{
    using global::Avalonia.Controls.ApplicationLifetimes;
    using global::Avalonia.Threading;
    using global::QUADARIO.Module.Common;
    using global::QUADARIO.Module.Common.Interfaces;
    using global::OBDEREX.Desk.Common.Settings;
    using global::ReactiveUI;
    using global::Splat;
    using global::System;
    using global::System.Linq;
    using global::System.Reactive;
    using global::System.Reactive.Concurrency;
    using global::System.Reactive.Disposables;
    using global::System.Reactive.Linq;
    /// <summary>
    /// Exposes window-visibility and exit state for binding; UiStateShow and UiStateHide are always
    /// set as opposites by the show and hide commands.
    /// </summary>
    public class ApplicationViewModel : global::ReactiveUI.ReactiveObject, global::QUADARIO.Module.Common.Interfaces.IApplicationViewModel
    {
        /// <summary>
        /// Shared by all instances and set only once, by the first constructor call; a scheduler
        /// passed to any later instance is ignored.
        /// </summary>
        private static IScheduler Scheduler { get; set; } = default!;

        private bool _exiting;

        private bool _uiStateShow;

        private bool _uiStateHide = true;

        private string _toolTipName = "OBDEREX Desk " + ObderexDeskVersion.Version;

        public ApplicationViewModel(IScheduler? customMainThreadScheduler = null)
        {
            if (Scheduler is null)
            {
                Scheduler = customMainThreadScheduler ?? RxApp.MainThreadScheduler;
            }

            // The commands are assigned before the bus subscription, so any message it handles
            // finds them in place.
            InitializeExitCommand();
            InitializeShowUiCommand();
            InitializeHideUiCommand();
            InitializeMessageBusForCommandsExitShowHide();

            // Runs an empty action on the shared scheduler.
            AboutCommand = ReactiveCommand.Create(() => { }, null, Scheduler);
        }

        public bool Exiting { get => _exiting; set => this.RaiseAndSetIfChanged(ref _exiting, value); }

        public bool UiStateShow { get => _uiStateShow; set => this.RaiseAndSetIfChanged(ref _uiStateShow, value); }

        public bool UiStateHide { get => _uiStateHide; set => this.RaiseAndSetIfChanged(ref _uiStateHide, value); }

        public string ToolTipName { get => _toolTipName; set => this.RaiseAndSetIfChanged(ref _toolTipName, value); }

        /// <inheritdoc />
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> AboutCommand { get; set; }

        /// <inheritdoc />
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> HideUi { get; set; } = default!;
        /// <inheritdoc />
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ShowUi { get; set; } = default!;

        /// <inheritdoc />
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ExitCommand { get; set; } = default!;

        private void InitializeMessageBusForCommandsExitShowHide()
        {
            // Messages are matched against the property names "ShowUi", "ExitCommand" and
            // "HideUi"; any other string is ignored. The empty Subscribe calls are what make each
            // Execute actually run.
            MessageBus.Current.Listen<string>("appcommand").ObserveOn(Scheduler).Subscribe(c =>
            {
                if (c == nameof(ShowUi))
                {
                    ShowUi.Execute().Subscribe(_ => { });
                }

                if (c == nameof(ExitCommand))
                {
                    ExitCommand.Execute().Subscribe(_ => { });
                }

                if (c == nameof(HideUi))
                {
                    HideUi.Execute().Subscribe(_ => { });
                }
            });
        }

        private void InitializeHideUiCommand()
        {
            HideUi = ReactiveCommand.Create(() =>
            {
                // Posting queues the work on the UI thread, so the command completes before the
                // window is hidden.
                Dispatcher.UIThread.Post(() =>
                {
                    var lifetime = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                    // Without a classic desktop lifetime or a main window nothing is hidden, but
                    // the flags still change.
                    if (lifetime?.MainWindow != null)
                    {
                        lifetime.MainWindow.Hide();
                    }

                    UiStateShow = false;
                    UiStateHide = true;
                });
            }, null, Scheduler);
        }

        private void InitializeShowUiCommand()
        {
            ShowUi = ReactiveCommand.Create(() =>
            {
                Dispatcher.UIThread.Post(() =>
                {
                    var lifetime = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                    if (lifetime is not null)
                    {
                        // The main window is built lazily on first show from the Splat locator; if
                        // either the view or its view model is not registered, no window is
                        // created.
                        if (lifetime.MainWindow is null)
                        {
                            var model = Locator.Current.GetService<MainWindowViewModel>();
                            var view = Locator.Current.GetService<IMainWindow>();

                            if (view != null && model != null)
                            {
                                view.ViewModel = model;
                                // If the view is not an Avalonia Window, the cast yields null and
                                // MainWindow stays unset.
                                lifetime.MainWindow = view as Avalonia.Controls.Window;
                            }
                        }

                        lifetime?.MainWindow?.Show();
                    }

                    // The flags switch to shown even when no window could be shown.
                    UiStateHide = false;
                    UiStateShow = true;
                });
            }, null, Scheduler);
        }

        private void InitializeExitCommand()
        {
            ExitCommand = ReactiveCommand.Create(() =>
            {
                // Unlike show and hide, this runs directly on the command scheduler rather than
                // being posted; Exiting is set after Shutdown is requested.
                var lifetime = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
                lifetime?.Shutdown();
                Exiting = true;
            }, null, Scheduler);
        }
    }
    /// <summary>
    /// Shows a rolling column chart of private memory plus a one-row text readout.
    /// </summary>
    public class AppStateViewerViewModel : global::ReactiveUI.ReactiveObject, global::ReactiveUI.IActivatableViewModel
    {
        private static readonly Serilog.ILogger Logger = OBDEREX.Desk.Common.Providers.LoggerProvider.Instance.ForContext<AppStateViewerViewModel>();

        public DynamicData.Binding.ObservableCollectionExtended<StateOfModule> Modules { get; set; }

        public ViewModelActivator Activator { get; } = default!;

        public DynamicData.Binding.ObservableCollectionExtended<LiveChartsCore.ISeries> Series { get; set; }

        /// <summary>
        /// Upper bound on chart columns: with 20, the chart holds at most 20 columns.
        /// </summary>
        public int _fill = 20;

        public AppStateViewerViewModel()
        {
            Activator = new ViewModelActivator();
            Modules = new DynamicData.Binding.ObservableCollectionExtended<StateOfModule>();
            Series = new DynamicData.Binding.ObservableCollectionExtended<LiveChartsCore.ISeries>();

            this.WhenActivated(HandleActivation);
        }

        private void HandleActivation(System.Reactive.Disposables.CompositeDisposable disposables)
        {
            Modules.Clear();
            var showNowMemory = false;
            // Charting depends on the third dot-separated version segment being odd: "1.4.7" gives
            // 7 and shows memory, "1.4.8" does not. A null version falls back to "1", which is
            // odd; an unparsable segment leaves charting off.
            if (int.TryParse(ObderexDeskVersion.Version?.Split(".")[2] ?? "1", out var versionLast))
            {
                showNowMemory = versionLast % 2 != 0;
            }

            if (!showNowMemory)
            {
                // With charting off, Modules stays empty and no timer is started.
                return;
            }

            var current = System.Diagnostics.Process.GetCurrentProcess();
            // Seeds the chart from one snapshot: the loop runs 21 times (0 to 20), and trimming
            // keeps 20 equal purple columns.
            for (int i = 0; i <= _fill; i++)
            {
                UpdateMemoryUsage(current.PrivateMemorySize64);
            }

            // Samples every two seconds off the UI thread, then hops to the main thread so the
            // bound collections change only there; the subscription ends with the activation.
            Observable
                .Interval(TimeSpan.FromSeconds(2))
                .Select(_ => System.Diagnostics.Process.GetCurrentProcess())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => UpdateMemoryUsage(x.PrivateMemorySize64))
                .DisposeWith(disposables);

            // Registered with the activation disposables so the chart and readout are cleared on
            // deactivation.
            System.Reactive.Disposables.Disposable
                .Create(() =>
                {
                    HandleDeactivation();
                })
                .DisposeWith(disposables);
        }

        private void HandleDeactivation()
        {
            this.Modules.Clear();
            this.Series.Clear();
        }

        /// <summary>
        /// Colours each new column by its growth over the previous column's single value. Example:
        /// previous 200,000,000 bytes, now 260,000,000, diff 60,000,000, so IndianRed; a rise over
        /// 100,000,000 gives Red and logs a warning. Drops and small rises stay MediumPurple.
        /// </summary>
        private void UpdateMemoryUsage(long memoryUsed)
        {
            var paint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColors.MediumPurple);
            long? diff = null;
            if (Series.LastOrDefault() is LiveChartsCore.SkiaSharpView.ColumnSeries<long> lastSeries)
            {
                var value = lastSeries.Values.FirstOrDefault();
                diff = memoryUsed - value;

                if (value < memoryUsed)
                {
                    if (diff > 10000000)
                    {
                        paint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColors.IndianRed);
                    }
                }

                // This check runs after the first, so a large rise overrides IndianRed with Red.
                if (value < memoryUsed)
                {
                    if (diff > 100000000)
                    {
                        Logger.Warning("Memory used : {MemoryUsed} MB", (ConvertBytesToMegabytes(memoryUsed)).ToString("0.00"));
                        paint = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColors.Red);
                    }
                }
            }

            Series.Add(new LiveChartsCore.SkiaSharpView.ColumnSeries<long>(new[] { memoryUsed }) { Name = "Memory used", Fill = paint });

            // Removing the oldest column after adding keeps the count at _fill.
            if (Series.Count > _fill)
            {
                this.Series.RemoveAt(0);
            }

            // Always uses the Id "MemoryUsed", so the readout stays a single row that is updated
            // in place.
            AppendOrUpdateById(new StateOfModule("Memory used :", ConvertBytesToMegabytes(memoryUsed).ToString("0.00") + " MB", "MemoryUsed"));
        }

        /// <summary>
        /// Updates the first item with a matching Id, assigning only the fields that differ, or
        /// appends the state when no item matches.
        /// </summary>
        private void AppendOrUpdateById(StateOfModule state)
        {
            var item = Modules.FirstOrDefault(x => x.Id == state.Id);
            if (item is not null)
            {
                if (item.Name != state.Name)
                {
                    item.Name = state.Name;
                }

                if (item.Value != state.Value)
                {
                    item.Value = state.Value;
                }
            }
            else
            {
                Modules.Add(state);
            }
        }

        /// <summary>
        /// Divides in single precision; 104,857,600 bytes gives 100.00 MB after formatting.
        /// </summary>
        private static double ConvertBytesToMegabytes(long bytes)
        {
            return bytes / 1024F / 1024F;
        }
    }
}
namespace OBDEREX.Desk.ViewModels
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage(Justification = "StartupModule")]
    public class AvaloniaStartupModule : global::OBDEREX.Desk.Abstraction.AvaloniaStartupModuleBase<OBDEREX.Desk.ViewModels.AvaloniaStartupModule>
    {
        /// <summary>
        /// Registers nothing in the container.
        /// </summary>
        public override void ConfigureAutofac(global::Autofac.ContainerBuilder builder)
        {
        }
    }
}
