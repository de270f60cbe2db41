using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Markup.Xaml;
using OBDEREX.Desk.ViewModels;
using QUADARIO.Module.Common.Interfaces;
using ReactiveUI;
using ReactiveUI.Avalonia;
using Splat;

namespace OBDEREX.Desk.Views.Windows;

/// <summary>
/// The main window: the menu of MainWindowViewModel and the router's current screen. Closing it
/// hides it (the tray keeps the program); the application's shutdown closes it.
/// </summary>
public partial class MainWindow : ReactiveWindow<MainWindowViewModel>, IMainWindow
{
    public MainWindow()
    {
        AvaloniaXamlLoader.Load(this);
        NotificationManager = this.FindControl<WindowNotificationManager>("Notifications");
        this.WhenActivated(_ => { });
        if (!QUADARIO.Module.Common.ObderexDeskVersion.IsProduction())
        {
            this.FindControl<ViewModelViewHost>("AppState")!.ViewModel = Locator.Current.GetService<AppStateViewerViewModel>();
        }
    }

    public WindowNotificationManager NotificationManager { get; }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        if (e.CloseReason != WindowCloseReason.ApplicationShutdown)
        {
            e.Cancel = true;
            Hide();
        }

        base.OnClosing(e);
    }
}
