/*
 * Drives a small notification window fed by an IEventMessagesClient resolved on activation.
 * Message events set the title, text, size and colour and show the window, while progress events
 * show a progress bar for values from 1 to 99. Showing the window sets a closing time two seconds
 * ahead, and a half-second timer hides the window once that time passes, so each new message or
 * progress event pushes the close back. Showing and hiding go through two interactions the view
 * handles; their subscriptions are kept in a list and disposed on deactivation together with the
 * event subscriptions.
 */
namespace OBDEREX.Desk.ViewModels;

using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Media;
using Common.Providers;
using Models.Enums;
using Models.Reactive;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Reactive;

public partial class PowiadomieniaWindowViewModel : ReactiveObject, IActivatableViewModel {
    private IEventMessagesClient? EventClient { get; set; }

    public PowiadomieniaWindowViewModel() {
        HideWindow = new Interaction<Unit, Unit>();
        UnhideWindow = new Interaction<Unit, Unit>();
        this.WhenActivated(HandleActivation);
    }

    /// <summary>
    /// The attribute makes the source generator expose this method as a command whose results are
    /// delivered on the main thread scheduler; the timer calls the method directly instead.
    /// </summary>
    [ReactiveCommand(OutputScheduler = "RxApp.MainThreadScheduler")]
    private void CloseWindow() {
        Opacity = 0;
        MainBorderVisible = false;
        Title = string.Empty;
        Messages = string.Empty;
        HideWindowInteraction();
    }

    private void OpenWindow() {
        ShowWindowInteraction();
        Opacity = 1;
        MainBorderVisible = true;
        ClosingTime = DateTime.Now.AddSeconds(2);
    }

    private void HideWindowInteraction() {
        if (Design.IsDesignMode) {
            return;
        }

        try {
            // If no view has registered a handler, the unhandled interaction exception is caught
            // and ignored so the view model keeps working without a window; otherwise the
            // subscription is kept until deactivation.
            var subscription = HideWindow?.Handle(Unit.Default).Subscribe();

            if (subscription is not null) {
                _subscriptions.Add(subscription);
            }
        } catch (UnhandledInteractionException<Unit, Unit>) {
        }
    }

    private void ShowWindowInteraction() {
        if (Design.IsDesignMode) {
            return;
        }

        try {
            var subscription = UnhideWindow?.Handle(Unit.Default).Subscribe();

            if (subscription is not null) {
                _subscriptions.Add(subscription);
            }
        } catch (UnhandledInteractionException<Unit, Unit>) {
        }
    }

    /// <summary>
    /// Updates and shows the bar but, unlike SetProgress, neither opens the window nor moves the
    /// closing time.
    /// </summary>
    private void EventClientOnProgressEvent(object? sender, long e) {
        ProgressValue = e;

        if (!ProgressVisible) {
            ProgressVisible = true;
        }
    }

    private void HandleActivation(CompositeDisposable disposables) {
        EventClient = Locator.Current.GetService<IEventMessagesClient>();

        if (EventClient is not null) {
            Observable
                .FromEventPattern<ClientMessage[]>(EventClient, nameof(IEventMessagesClient.MessageEvent))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => SetMessage(x.EventArgs))
                .DisposeWith(disposables);

            Observable
                .FromEventPattern<long>(EventClient, nameof(IEventMessagesClient.ProgressEvent))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => SetProgress(x.EventArgs))
                .DisposeWith(disposables);
        }

        if (Design.IsDesignMode) {
            Title = "Powiadomienia";
            Messages = "Message E6A68305 8F0B 40F6 86A2 13FE8AC1CC53E6A68305 8F0B 40F 686A2 13FE8AC1CC53E6A68305 8F0B 40F6 86A2 13FE8AC1CC53Message E6A68305 8F0B 40F6 86A2 13FE8AC1CC53E6A68305 8F0B 40F 686A2 13FE8AC1CC53E6A68305 8F0B 40F6 86A2 13FE8AC1CC53Message E6A68305 8F0B 40F6 86A2 13FE8AC1CC53E6A68305 8F0B 40F 686A2 13FE8AC1CC53E6A68305 8F0B 40F6 86A2 13FE8AC1CC53Message E6A68305 8F0B 40F6 86A2 13FE8AC1CC53E6A68305 8F0B 40F 686A2 13FE8AC1CC53E6A68305 8F0B 40F6 86A2 13FE8AC1CC53Message E6A68305 8F0B 40F6 86A2 13FE8AC1CC53E6A68305 8F0B 40F 686A2 13FE8AC1CC53E6A68305 8F0B 40F6 86A2 13FE8AC1CC53";
            OpenWindow();
        }

        // Checks twice a second; clearing ClosingTime after closing stops repeated CloseWindow
        // calls until something opens the window again.
        Observable
            .Interval(TimeSpan.FromMilliseconds(500))
            .Where(_ => ClosingTime is not null && ClosingTime <= DateTime.Now)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => {
                CloseWindow();
                ClosingTime = null;
            })
            .DisposeWith(disposables);

        _ = Disposable
            .Create(HandleDeactivation)
            .DisposeWith(disposables);
    }

    private void SetProgress(long progressValue) {
        // Every progress event extends the close by two seconds. A value of 0 or 100 hides the bar
        // and lets the window close when that time passes, while 50 shows the bar and reopens the
        // window.
        ClosingTime = DateTime.Now.AddSeconds(2);

        if(progressValue is > 0 and <= 99) {
            ProgressValue = progressValue;
            ProgressVisible = true;
            OpenWindow();
        } else {
            ProgressValue = 0;
            ProgressVisible = false;
        }
    }

    private void HandleDeactivation() {
        foreach (var subscription in _subscriptions) {
            subscription?.Dispose();
        }

        _subscriptions.Clear();

        if (EventClient is not null) {
            EventClient = null;
        }
    }

    private void SetMessage(params ClientMessage[] messages) {
        // Each message overwrites the previous one, so with several messages only the last one's
        // text, size and colour remain when the window opens.
        foreach (var message in messages) {
            Title = message.Title;
            Messages = message.Message;
            Messages += string.Join(Environment.NewLine, message.Messages);
            var lines = Messages.Split(Environment.NewLine, StringSplitOptions.None).Length;
            // The line count is clamped to 1 through 3 at 25 units each, and the window grows by
            // the same amount from a base of 100. Two lines give MessagesHeight 50 and
            // WindowHeight 150 - (75 - 50) = 125, while three or more give 75 and 150.
            lines = lines <= 3 ? lines == 0 ? 1 : lines : 3;
            MessagesHeight = lines * 25;
            WindowHeight = 150 - (75 - MessagesHeight);
            // Diagnostic errors share the error brush, diagnostic warnings use the info brush, and
            // any unlisted icon gets the success brush.
            MainColor = message.Ico switch {
                IcoType.Error => _error,
                IcoType.Warning => _warning,
                IcoType.Info => _info,
                IcoType.DiagnosticError => _error,
                IcoType.DiagnosticWarning => _info,
                _ => _success
            };
        }
        OpenWindow();
    }

    public readonly Interaction<Unit, Unit> HideWindow;
    public readonly Interaction<Unit, Unit> UnhideWindow;

    /// <summary>
    /// Each attributed field backs a generated notifying property, such as Title or Messages, that
    /// the view binds to.
    /// </summary>
    [Reactive] private string _title = string.Empty;
    [Reactive] private string _messages = string.Empty;
    [Reactive] private IBrush? _mainColor = Brushes.ForestGreen;
    [Reactive] private long _progressMax = 100;
    [Reactive] private long _opacity;
    [Reactive] private long _progressValue;
    [Reactive] private bool _progressVisible;
    [Reactive] private long _messagesHeight = 75;
    [Reactive] private long _windowHeight = 150;
    [Reactive] private bool _mainBorderVisible;
    [Reactive] private DateTime? _closingTime;
    /// <summary>
    /// Interaction subscriptions created by showing and hiding the window; disposed and emptied in
    /// HandleDeactivation.
    /// </summary>
    private List<IDisposable?> _subscriptions = [];
    public ViewModelActivator Activator { get; set; } = new();
    private static IBrush _error = Brushes.Red;
    private static IBrush _warning = Brushes.Yellow;
    private static IBrush _info = Brushes.ForestGreen;
    private static IBrush _success = Brushes.SlateBlue;
}
