/*
 * Main window contract: a ReactiveUI view that also exposes its notification manager.
 */
using Avalonia.Controls.Notifications;
using ReactiveUI;

namespace QUADARIO.Module.Common.Interfaces;

public interface IMainWindow : IViewFor, IActivatableView
{
    WindowNotificationManager NotificationManager { get; }
}
