/*
 * Starts the desktop program in a fixed order: the Serilog logger comes first so every later
 * failure is logged, then the shared static containers, the per-user single-instance check, the
 * settings, the Autofac container and last the Avalonia application. The exit code is 0 for a
 * second launch, 1 when startup throws, and otherwise whatever Avalonia's lifetime returns. The
 * finally block runs the startup's Finally and flushes the log on every path.
 */
using System;
using System.Threading;
using Autofac;
using Avalonia;
using Avalonia.Controls;
using OBDEREX.Desk.App.Common;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Core.AvaloniaExtensions;
using OBDEREX.Desk.Core.Containers;
using OBDEREX.Desk.Persistence.SqlLite.Sinks;
using Serilog;

namespace OBDEREX.Desk.Core;

/// <summary>
/// The program's start: logging, settings, the single-instance decision, the container and the
/// Avalonia application with the classic desktop lifetime.
/// </summary>
public class DeskAppInit
{
    public static int Start<T>(string[] args) where T : CommonStartup<T>, new()
    {
        // Debug and above go to the file and the console, but only Information and above go to
        // LogRepository; the file rolls over daily.
        LoggerProvider.Instance = Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .Enrich.FromLogContext()
            .WriteTo.LogRepository(restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information)
            .WriteTo.File(PathsProvider.Instance.AppConfigurationPathFileLogging(), rollingInterval: RollingInterval.Day)
            .WriteTo.Console()
            .CreateLogger();
        var logger = LoggerProvider.Instance.ForContext<DeskAppInit>();
        var startup = new T();
        try
        {
            QUADARIO.Module.Common.ObderexDeskVersion.Version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
            ArgumentsContainer.StartupArguments = args ?? [];
            StartupModuleContainer.Modules = startup.RegisterModules();
            AvaloniaStartupModule.System = startup.System;

            // One copy a user: a later launch hands its arguments to the running one and exits.
            using var instance = new Mutex(true, $"OBDEREX_Desk_{PathsProvider.Instance.Username()}", out var firstInstance);
            // The mutex is held until Start returns, so the first instance keeps it for its whole
            // run. The name includes the user name, so each user gets one copy.
            if (!firstInstance)
            {
                startup.BeforeStartMultiInstance();
                return 0;
            }

            SettingsContainer.Instance.LoadSettingsFromJsonFileIfFileExists(PathsProvider.Instance.SettingsJsonPath(), false, startup.System);
            AutofacAvaloniaContainerModule.ConfigureAutofacAsync();
            // The container must be ready before the Avalonia builder runs, because App is
            // resolved from it; without a container a plain new App is used.
            AutofacAvaloniaContainerModule.ConfigureAutofac();
            startup.BeforeStartSingleInstance();
            logger.Information("Start {Version} {Args}", QUADARIO.Module.Common.ObderexDeskVersion.Version, args);
            // OnExplicitShutdown keeps the program running after its last window closes, until
            // something calls shutdown.
            return BuildAvaloniaAppStatic().StartWithClassicDesktopLifetime(args, ShutdownMode.OnExplicitShutdown);
        }
        catch (Exception ex)
        {
            logger.Fatal(ex, "Start failed");
            return 1;
        }
        finally
        {
            startup.Finally();
            Log.CloseAndFlush();
        }
    }

    public static AppBuilder BuildAvaloniaAppStatic() =>
        AppBuilder.Configure(() => AutofacAvaloniaContainerModule.container?.ResolveOptional<App>() ?? new App())
            .UsePlatformDetect()
            .WithInterFont()
            .LogToSerilog(LoggerProvider.Instance);
}
