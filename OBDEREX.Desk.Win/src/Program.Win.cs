using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Avalonia;
using CommunityToolkit.WinUI.Notifications;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Core;
using OBDEREX.Desk.Core.Containers;

namespace OBDEREX.Desk.Win;

[ExcludeFromCodeCoverage(Justification = "Avalonia Startup")]
internal sealed class Program: DeskAppInit
{
    // Initialization code. Don't use any Avalonia, third-party APIs or any
    // SynchronizationContext-reliant code before AppMain is called: things aren't initialized
    // yet and stuff might break.
    [STAThread]
    public static int Main(string[] args)
    {
        // Runs before the notification registration and app start so the needed directories exist
        // before any other step uses them.
        PathsProvider.Instance.CreateDirectories();
        // register an AUMID and COM server for unpackaged desktop apps
        DesktopNotificationManagerCompat.RegisterAumidAndComServer<ObderexDeskNotificationActivator>("Obderex.Desk");
        // register a notification activator for unpackaged desktop apps
        DesktopNotificationManagerCompat.RegisterActivator<ObderexDeskNotificationActivator>();
        return DeskAppInit.Start<WinStartup>(args);
    }
    
    // Avalonia configuration, don't remove; also used by visual designer.
    private static AppBuilder BuildAvaloniaApp()
    {
        // Used by the visual designer path: runs the startup steps Main would run, with no
        // arguments, and starts the pipe server.
        WinStartup winStartup = new WinStartup();
        StartupModuleContainer.Modules = winStartup.RegisterModules();
        ArgumentsContainer.StartupArguments = [];
        winStartup.BeforeStartSingleInstance();
        AvaloniaStartupModule.System = winStartup.System;
        return DeskAppInit.BuildAvaloniaAppStatic();
    }
    
    /// <summary>
    /// Unregisters the toast registration made at startup when this object is finalized.
    /// </summary>
    ~Program()
    {
        ToastNotificationManagerCompat.Uninstall();
    }
}
