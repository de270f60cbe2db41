/*
 * Exercises the desktop shell on one headless Avalonia session for the whole assembly. The static
 * constructor redirects the data folder, creates the program's directories, routes Serilog into
 * the log repository and sets ReactiveUI's main scheduler on the UI thread. UI tests dispatch onto
 * that thread, call BuildContainer, which registers the modules and the Autofac container at most
 * once, and advance the dispatcher with Pump. The other tests run off the UI: a second launch
 * handing its arguments over the named pipe, settings saved to and reloaded from JSON and the
 * global ini file, the message group client and the notification popup's view model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Threading;
using Avalonia.VisualTree;
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Communication;
using OBDEREX.Desk.Core;
using OBDEREX.Desk.Core.Containers;
using OBDEREX.Desk.Core.MessageClients;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.BrivoTecModule;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Enums;
using OBDEREX.Desk.Modules.EzdGarvatra.Core.ViewModels;
using OBDEREX.Desk.Modules.LogModule.Views;
using OBDEREX.Desk.Modules.MessageModule.Clients;
using OBDEREX.Desk.Modules.MessageModule.Views;
using OBDEREX.Desk.Persistence.SqlLite.Sinks;
using OBDEREX.Desk.ViewModels;
using OBDEREX.Desk.Views;
using OBDEREX.Desk.Win;
using OsSystemApi.Common;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using Serilog;
using Splat;

namespace Shell.Tests;

public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new Avalonia.Themes.Fluent.FluentTheme());

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

/// <summary>
/// The shell: the start, the single instance hand-over, settings and user messages.
/// </summary>
public class ShellTests
{
    /// <summary>
    /// Assigned once in the static constructor and used by every UI test in the class.
    /// </summary>
    private static readonly HeadlessUnitTestSession Session;

    static ShellTests()
    {
        // The program's folders (database, settings, logs) go to a fresh data folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("shell-tests").FullName);
        PathsProvider.Instance.CreateDirectories(); // as Main does before the start
        // Logs reach the program's database as the start sets it up.
        Log.Logger = new LoggerConfiguration().Enrich.FromLogContext().WriteTo.LogRepository().CreateLogger();
        // One application and UI thread for the run, as in the program (a session per test resets the UI
        // thread after each test, and a screen's timer, e.g. the memory chart's, then ticks on its own thread).
        Session = HeadlessUnitTestSession.StartNew(typeof(TestApp), AvaloniaTestIsolationLevel.PerAssembly);
        // As the program's container sets it, on the UI thread (a test runner keeps it per thread).
        Session.Dispatch(() => RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance, CancellationToken.None).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Runs UI jobs and sleeps 20 ms up to 250 times, about five seconds, and stops as soon as
    /// until returns true. Unlike the editor tests' Pump, it does no final RunJobs after the loop.
    /// </summary>
    private static void Pump(Func<bool> until)
    {
        for (var i = 0; i < 250 && !until(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Static and set only inside BuildContainer. Every caller runs it inside Session.Dispatch, on
    /// the single UI thread.
    /// </summary>
    private static bool _built;

    /// <summary>Once a run, as the program builds it once: a second build would reload the settings under the first one's screens.</summary>
    private static void BuildContainer()
    {
        if (_built) return;
        _built = true;
        var startup = new WinStartup();
        StartupModuleContainer.Modules = startup.RegisterModules();
        OBDEREX.Desk.Core.AvaloniaStartupModule.System = startup.System;
        SettingsContainer.Instance.LoadSettingsFromJsonFileIfFileExists(PathsProvider.Instance.SettingsJsonPath(), false, startup.System);
        AutofacAvaloniaContainerModule.ConfigureAutofacAsync();
        AutofacAvaloniaContainerModule.ConfigureAutofac();
    }

    [Fact]
    public void Start_builds_the_container_from_the_modules_and_shows_the_main_window_with_its_menu()
    {
        Session.Dispatch(() =>
        {
            BuildContainer();

            // The main window comes from Splat as IMainWindow. Its view model is assigned by hand
            // through IViewFor before the window is shown.
            var window = (Window)Locator.Current.GetService<IMainWindow>()!;
            ((IViewFor)window).ViewModel = Locator.Current.GetService<MainWindowViewModel>();
            window.Show();
            var vm = (MainWindowViewModel)((IViewFor)window).ViewModel!;
            // Pumps until the router has navigated to its first screen.
            Pump(() => vm.Router.GetCurrentViewModel() != null);

            Assert.Contains(vm.MenuItems, x => x.Name == "Logi");
            Assert.Contains(vm.MenuItems, x => x.Name == "Ustawienia");
            Assert.Equal("MessagesViewModel", vm.Router.GetCurrentViewModel()!.GetType().Name);
            // Powiadomienia pages with the main window's pager alone.
            Pump(() => window.GetVisualDescendants().OfType<MessagesView>().Any());
            Assert.Single(window.GetVisualDescendants().OfType<Button>(), x => x.Content is ">");

            // Choosing a menu entry navigates to its screen and shows its view.
            vm.SelectedTabItem = vm.MenuItems.First(x => x.Name == "Ustawienia");
            Pump(() => window.GetVisualDescendants().OfType<UstawieniaWindowView>().Any());
            // The router's current view model and the visual tree must both show the settings
            // screen.
            Assert.IsType<UstawieniaWindowViewModel>(vm.Router.GetCurrentViewModel());
            Assert.NotEmpty(window.GetVisualDescendants().OfType<UstawieniaWindowView>());
        }, CancellationToken.None).GetAwaiter().GetResult();
    }

    [Fact]
    public void A_pin_request_opens_one_pin_screen_that_keeps_what_is_typed_until_it_is_confirmed()
    {
        Session.Dispatch(() =>
        {
            BuildContainer();
            // A new MainWindowViewModel is used here. Its activation lasts only for the using
            // block, so its subscriptions run only for this test.
            var vm = new MainWindowViewModel();
            var window = new OBDEREX.Desk.Views.Windows.MainWindow { ViewModel = vm };
            window.Show();
            using (vm.Activator.Activate())
            {
                Pump(() => vm.Router.GetCurrentViewModel() != null);

                // A signing session's wait for the PIN (SessionBase.SetSyncState).
                var wait = Task.Run(() => Locator.Current.GetService<IUiMessaging>()!.SetState(SyncState.WYBOR_PIN));
                Pump(() => vm.Router.GetCurrentViewModel() is PinViewModel);
                var screen = Assert.IsType<PinViewModel>(vm.Router.GetCurrentViewModel());
                screen.Pin = "12";

                // A click on a locked menu entry chooses nothing.
                var logi = window.GetVisualDescendants().OfType<ListBoxItem>().First(x => x.Content is DeskMenuItem { Name: "Logi" });
                // The point (20, 10) inside the menu item is translated to window coordinates, so
                // the headless mouse events land on the item.
                var at = logi.TranslatePoint(new Point(20, 10), window)!.Value;
                window.MouseDown(at, Avalonia.Input.MouseButton.Left);
                window.MouseUp(at, Avalonia.Input.MouseButton.Left);
                Assert.NotSame(logi.Content, vm.SelectedTabItem);

                // The wait resends its state every second: the menu stays locked, the screen and
                // what was typed on it stay.
                var until = DateTime.UtcNow.AddSeconds(2.5);
                // 2.5 seconds covers at least two of the once-a-second resends.
                Pump(() => DateTime.UtcNow > until);
                Assert.Same(screen, vm.Router.GetCurrentViewModel());
                // A single PinViewModel on the stack shows the resends do not push a new screen.
                Assert.Single(vm.Router.NavigationStack.OfType<PinViewModel>());
                Assert.All(vm.MenuItems, x => Assert.True(x.Locked));

                screen.Pin += "34";
                // Pin is now "1234", the text typed before the resends plus the rest.
                screen.Zatwierdz.Execute().Subscribe();
                Pump(() => wait.IsCompleted);
                Assert.True(wait.IsCompletedSuccessfully);
            }

            window.ViewModel = null;
        }, CancellationToken.None).GetAwaiter().GetResult();
    }

    [Fact]
    public void The_Logi_screen_goes_to_page_2_with_the_main_window_pager_and_EZD_RP_lists_a_BrivoTec_line()
    {
        Session.Dispatch(() =>
        {
            BuildContainer();
            var resources = Application.Current!.Resources;
            // TestApp loads only the Fluent theme, so these brush and font resources are put in by
            // hand before the log screen is shown.
            resources["FioletCiemny"] = Avalonia.Media.Brushes.Purple;
            foreach (var font in new[] { "CodeFontFamilyNunitoSans", "CodeFontFamilyNunitoSansBold", "CodeFontFamilyNunitoSansRegular" })
                resources[font] = Avalonia.Media.FontFamily.Default;

            // A link the BrivoTec module cannot read (its consumer logs the error), then more than a page.
            Locator.Current.GetService<IArgumentsService>()!.Args("brivotec://TOKEN/nie-base64!/Pobieranie");
            // 25 entries on top of the earlier logs give more rows than the 20 shown on one page.
            for (var i = 0; i < 25; i++) Log.Information("wpis {Nr}", i);

            var window = (Window)Locator.Current.GetService<IMainWindow>()!;
            var vm = Locator.Current.GetService<MainWindowViewModel>()!;
            ((IViewFor)window).ViewModel = vm;
            window.Show();
            Pump(() => vm.MenuItems.Any(x => x.Name == "Logi"));
            vm.SelectedTabItem = vm.MenuItems.First(x => x.Name == "Logi");
            LogView view = null!;
            Pump(() => (view = window.GetVisualDescendants().OfType<LogView>().FirstOrDefault()!) != null);
            var grid = view.FindControl<DataGrid>("Logs")!;
            // Re-reads the grid's ItemsSource on every pump round until the condition holds, and
            // returns the last list read. A null ItemsSource reads as an empty list.
            List<LogMessage> Rows(Func<List<LogMessage>, bool> until)
            {
                var rows = new List<LogMessage>();
                Pump(() => until(rows = ((IEnumerable<LogMessage>?)grid.ItemsSource ?? []).ToList()));
                return rows;
            }

            var first = Rows(x => x.Count == 20).Select(x => x.Id).ToList();
            var pager = window.GetVisualDescendants().OfType<Button>().Where(x => x.Content is "<" or ">").ToList();
            pager.Single(x => x.Content is ">").Command!.Execute(null);
            // The rows arrive after the command runs, so the wait is for the first row's Id to
            // change.
            var second = Rows(x => x.Count > 0 && x[0].Id != first[0]).Select(x => x.Id).ToList();
            Assert.Equal(2, vm.Paginator.Page);
            Assert.NotEmpty(second);
            Assert.Empty(second.Intersect(first));
            pager.Single(x => x.Content is "<").Command!.Execute(null);
            // Going back must give page 1's Ids again, in the same order.
            Assert.Equal(first, Rows(x => x.Count > 0 && x[0].Id == first[0]).Select(x => x.Id));

            view.FindControl<RadioButton>("SearchBrivoTec")!.IsChecked = true;
            var brivoTec = Rows(x => x.Count > 0 && x.All(l => l.Tag == "BrivoTec"));
            Assert.All(brivoTec, x => Assert.Equal("BrivoTec", x.Tag));
            // The entry logged by the argument consumer for the unreadable link carries this tag.
            Assert.Contains(brivoTec, x => x.Name == typeof(EzdArgumentConsumer).FullName && x.Data.StartsWith("Error while parsing arguments"));
        }, CancellationToken.None).GetAwaiter().GetResult();
    }

    private sealed class RecordingConsumer : IArgumentConsumer
    {
        public List<string> Received { get; } = new();

        public void Args(string[] arguments) => Received.AddRange(arguments);
    }

    [Fact]
    public async Task A_second_launch_hands_its_arguments_over_the_pipe_to_every_consumer()
    {
        var first = new RecordingConsumer();
        var second = new RecordingConsumer();
        var resolver = new ModernDependencyResolver();
        // Two consumers, so the hand-over is shown to reach each one, not only the first.
        resolver.RegisterConstant<IArgumentsService>(new ArgumentsService([first, second], Log.Logger));
        var server = new PipeServer(Log.Logger);
        // The resolver is current only inside this block. The pipe exchange happens while the
        // ArgumentsService registered here can be resolved.
        using (resolver.WithResolver())
        {
            // The pipe is keyed on the user name, so the second launch below finds this server.
            server.Start(PathsProvider.Instance.Username());
            ArgumentsContainer.StartupArguments = ["ezd:\\\\TOKEN\\http://localhost/x", "a12"];
            // Plays a second launch while a server is listening, passing StartupArguments over the
            // pipe.
            new WinStartup().BeforeStartMultiInstance();
            // Polls up to 100 × 50 ms, about five seconds, until the second consumer has received
            // something.
            for (var i = 0; i < 100 && second.Received.Count == 0; i++)
            {
                await Task.Delay(50);
            }
        }

        server.Stop();
        // The two startup arguments arrive as one string joined by a space.
        Assert.Equal(["ezd:\\\\TOKEN\\http://localhost/x a12"], first.Received);
        Assert.Equal(first.Received, second.Received);
    }

    /// <summary>
    /// Loads the settings with the startup's System, sets OpisPinTab to "Moj PIN" and saves it to
    /// the JSON file. It returns the shared instance, the path and the System so callers can reload
    /// from the file.
    /// </summary>
    private static (SettingsContainer settings, string path, ISystem system) SaveOpisPin()
    {
        var settings = SettingsContainer.Instance;
        var path = PathsProvider.Instance.SettingsJsonPath();
        var system = new WinStartup().System;
        settings.LoadSettingsFromJsonFileIfFileExists(path, false, system);
        settings.AddOrUpdateSetting(SettingsKeys.OpisPinTab, "Moj PIN");
        settings.SaveSettingsToJsonFile(path);
        return (settings, path, system);
    }

    [Fact]
    public void A_saved_setting_comes_back_on_reload_and_a_number_setting_refuses_text()
    {
        var (settings, path, system) = SaveOpisPin();
        // Changed only in memory, so the reload below must bring back the saved value.
        settings.AddOrUpdateSetting(SettingsKeys.OpisPinTab, "not saved");

        Assert.True(settings.LoadSettingsFromJsonFileIfFileExists(path, false, system));
        Assert.True(settings.GetSetting(SettingsKeys.OpisPinTab, out string value));
        Assert.Equal("Moj PIN", value);

        Assert.True(settings.GetSetting(SettingsKeys.HttpRequestTimeoutBrivoTec, out Setting setting));
        // HttpRequestTimeoutBrivoTec holds a number, so SetValue with text returns false.
        Assert.False(setting.SetValue("abc"));
    }

    [Fact]
    public void A_load_that_fails_for_want_of_the_printer_list_keeps_the_saved_settings()
    {
        var (settings, path, system) = SaveOpisPin();

        // no printer list to fill the empty default printer from
        using (new ModernDependencyResolver().WithResolver())
        {
            // Record.Exception catches whatever the load throws with no System and an empty
            // resolver. Only the saved file surviving that load matters here.
            Record.Exception(() => settings.LoadSettingsFromJsonFileIfFileExists(path, false));
        }

        Assert.True(settings.LoadSettingsFromJsonFileIfFileExists(path, false, system));
        Assert.True(settings.GetSetting(SettingsKeys.OpisPinTab, out string value));
        Assert.Equal("Moj PIN", value);

        // a broken entry in the file itself still drops the file, and the start goes on
        var file = Path.Combine(Directory.GetCurrentDirectory(), "settings.json");
        // Blanks the OpisPinTab key in the working folder's settings.json. The load then deletes
        // that file instead of failing.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"Key\": \"Opis.Pin.Tab\"", "\"Key\": \"\""));
        settings.LoadSettingsFromJsonFileIfFileExists(path, false, system);
        Assert.False(File.Exists(file));
        // Saves again, so the settings file exists once more after the broken one was deleted.
        settings.SaveSettingsToJsonFile(path);
    }

    [Fact]
    public void A_saved_main_path_comes_back_from_the_global_file_and_its_other_keys_stay()
    {
        var global = Path.Combine(Directory.CreateTempSubdirectory("global").FullName, "global.ini");
        // A Path section plus an unrelated section, whose key must survive the save.
        File.WriteAllText(global, "[Path]\nInstallPath=AppDataFolder\n[Inne]\nKlucz=Wartosc\n");
        var root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var (settings, path, _) = SaveOpisPin();
        try
        {
            // The first load comes before the main path is set and saved. The second load reads
            // back what the save wrote into the global file.
            SettingsContainer.LoadGlobalSettings(global, () => { });
            settings.AddOrUpdateSetting(SettingsKeys.GlownaSciezkaAplikacji, root);
            settings.SaveSettingsToJsonFile(path);

            SettingsContainer.LoadGlobalSettings(global, () => { });
            Assert.Equal(root, SettingsContainer.GlobalSettings!.RootPath);
            Assert.Equal("Wartosc", new Salaros.Configuration.ConfigParser(File.ReadAllText(global)).GetValue("Inne", "Klucz"));
        }
        finally
        {
            // The main path and GlobalPath are shared static state, so they are reset even when an
            // assert fails.
            settings.AddOrUpdateSetting(SettingsKeys.GlownaSciezkaAplikacji, string.Empty);
            SettingsContainer.GlobalPath = string.Empty;
        }
    }

    /// <summary>
    /// SendMessageAsync waits 100 ms before recording. A group send that returned without awaiting
    /// each client would therefore leave Received empty at the asserts.
    /// </summary>
    private sealed class RecordingClient : MessageClientBase
    {
        public List<ClientMessage> Received { get; } = new();

        public override async Task SendMessageAsync(params ClientMessage[] clientMessage)
        {
            await Task.Delay(100);
            Received.AddRange(clientMessage);
        }

        public override void SendMessage(params ClientMessage[] clientMessage) => Received.AddRange(clientMessage);
    }

    [Fact]
    public async Task A_message_reaches_every_client_before_the_send_completes()
    {
        var clients = new[] { new RecordingClient(), new RecordingClient() };
        IMessageGroupClient group = new MessageGroupClient(Log.Logger, clients);

        await group.SendErrorAsync("Tytuł", "Treść");

        Assert.All(clients, c => Assert.Equal("Treść", Assert.Single(c.Received).Message));
        // Both clients got a message with the same Id, so one message was sent to both rather than
        // one built per client.
        Assert.Equal(clients[0].Received[0].Id, clients[1].Received[0].Id);
    }

    [Fact]
    public void The_popup_shows_a_message_and_its_progress_and_hides_a_finished_bar()
    {
        var client = new EventMessagesClient();
        var resolver = new ModernDependencyResolver();
        // A fresh resolver with Splat and ReactiveUI set up, plus this client, from which the
        // popup resolves its IEventMessagesClient.
        resolver.InitializeSplat();
        resolver.InitializeReactiveUI();
        resolver.RegisterConstant<IEventMessagesClient>(client);
        Session.Dispatch(() =>
        {
            // Set again inside the dispatch, on the UI thread, before the popup is built.
            RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance;
            using (resolver.WithResolver())
            {
                var popup = new PowiadomieniaWindowViewModel();
                using (popup.Activator.Activate())
                {
                    client.SendInformation("Drukowanie", "Etykieta wysłana", EzdSystemType.BrivoTec);
                    Pump(() => popup.Title == "Drukowanie");
                    // An opacity of 1 shows the popup is visible once a message arrives.
                    Assert.Equal(1, popup.Opacity);

                    client.UpdateProgress(40);
                    Pump(() => popup.ProgressVisible);
                    Assert.Equal(40, popup.ProgressValue);

                    client.Complete();
                    // Complete hides the progress bar, so the popup no longer shows a finished
                    // bar.
                    Pump(() => !popup.ProgressVisible);
                    Assert.False(popup.ProgressVisible);
                }
            }
        }, CancellationToken.None).GetAwaiter().GetResult();
    }
}
