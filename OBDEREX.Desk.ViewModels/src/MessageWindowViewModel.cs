/*
 * Shows client messages as notifications. While activated, it listens on the shared message bus
 * for ClientMessage items, asks the view to open the window, maps the message icon to a
 * notification type and passes the notification through an interaction the view handles. A counter
 * of open notifications goes up for each message and down in each notification's close callback.
 * When it reaches zero, the view is asked to close the window after a short delay. Deactivation
 * disposes the bus subscription and empties the message list.
 */
namespace OBDEREX.Desk.ViewModels;

using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls.Notifications;
using Notification = Avalonia.Controls.Notifications.Notification;
using Common.Providers;
using Models.Enums;
using Models.Reactive;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Reactive;

[Obsolete("Use PowiadomieniaWindowViewModel instead")]
public class MessageWindowViewModel : ReactiveObject, IActivatableViewModel {
    private static ILogger _logger = LoggerProvider.Instance.ForContext<MessageWindowViewModel>();
    public ObservableCollectionExtended<MessageViewModel>? Messages { get; set; }
    /// <summary>
    /// Number of notifications shown and not yet closed; AddMessageAction increments it and OnClose
    /// decrements it.
    /// </summary>
    private int OpenCount { get; set; }

    public readonly Interaction<Unit, Unit> CloseWindow;
    public readonly Interaction<Notification, bool> MessageInteraction;
    public readonly Interaction<Unit, Unit> OpenWindow;

    public MessageWindowViewModel() {
        MessageInteraction = new Interaction<Notification, bool>();
        CloseWindow = new Interaction<Unit, Unit>();
        OpenWindow = new Interaction<Unit, Unit>();
        Activator = new ViewModelActivator();

        if (!Design.IsDesignMode && _logger is null) {
            _logger = Locator.Current?.GetService<ILogger>() ?? throw new InvalidOperationException();
        }

        // The bus subscription and the deactivation hook both go into the activation's
        // disposables, so they last only while the view is active.
        this.WhenActivated(disposables => {
            Messages ??= [];

            try {
                _logger.Debug("WhenActivated");
                MessageBus.Current
                    .Listen<ClientMessage>()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(async x => await AddMessageAction(x))
                    .DisposeWith(disposables);

                Disposable
                    .Create(HandleDeactivation)
                    .DisposeWith(disposables);

                if (Design.IsDesignMode) {
                    SendDesignTimeMessage();
                }
            } catch (Exception e) {
                _logger?.Error(e, "WhenActivated error");
            }
        });
    }

    public ViewModelActivator Activator { get; }

    private void HandleDeactivation() {
        _logger?.Debug("HandleDeactivation");
        Messages?.Clear();
    }

    private async Task AddMessageAction(ClientMessage message) {
        if (!Design.IsDesignMode) {
            await OpenWindow.Handle(Unit.Default).ObserveOn(RxApp.MainThreadScheduler);
        }

        // Error and Warning map directly and every other icon starts as Information; Success and
        // Info are then raised to Success, so an Info message shows as a Success notification.
        var type = message.Ico switch {
            IcoType.Error => NotificationType.Error,
            IcoType.Warning => NotificationType.Warning,
            _ => NotificationType.Information
        };

        if (message.Ico is IcoType.Success or IcoType.Info) {
            type = NotificationType.Success;
        }

        OpenCount++;
        // The close callback passed here is what brings OpenCount back down; the awaited result is
        // only logged.
        var args = await MessageInteraction.Handle(new Notification(
            message.Title,
            $"{message.Message} {string.Join(Environment.NewLine, message.Messages)}",
            type,
            null,
            null,
            OnClose));
        _logger?.Debug("AddMessageAction {Output}", args);
    }

    private void OnClose() {
        OpenCount--;

        // With two notifications open, the first close leaves 1 and does nothing, while the second
        // leaves 0 and schedules the close; the 200 ms wait runs off the calling thread before the
        // interaction is observed on the main scheduler.
        if (OpenCount <= 0) {
            Task.Run(async () => {
                await Task.Delay(200);
                await CloseWindow.Handle(Unit.Default).ObserveOn(RxApp.MainThreadScheduler);
                _logger?.Debug("Message closed");
            });
        }
    }

    private void SendDesignTimeMessage() {
        try {
            _logger?.Debug("IsDesignMode");
            var message = new ClientMessage(EzdSystemType.Ezd, IcoType.Info) {
                Title = "Message title1",
                Message = "Message1",
                Messages = new[] { "System.IO.EndOfStreamException: Attempted to read past the end of the stream.\n   at Avalonia.Remote.Protocol.BsonStreamTransportConnection.ReadExact(Byte[] buffer) in /_/src/Avalonia.Remote.Protocol/BsonStreamTransport.cs:line 59\n   at Avalonia.Remote.Protocol.BsonStreamTransportConnection.Reader() in /_/src/Avalonia.Remote.Protocol/BsonStreamTransport.cs:line 71" }
            };

            MessageBus.Current.SendMessage(message);
        } catch (Exception e) {
            _logger?.Error(e, "WhenActivated error");
        }
    }
}
