/*
 * Runs EdytorSzablonowMainViewModel without a window, using a per-test home folder. The
 * constructor points XDG_DATA_HOME and the templates-path setting at a fresh temp folder, then
 * registers the mapper, languages provider and metatag store in the locator. Activated builds and
 * activates an editor, selects ZPL, and waits for template types and element groups. Add creates
 * an element from a group. Because results arrive on other schedulers and after throttles, tests
 * poll with WaitFor or Settled instead of asserting at once. Dispose deactivates every editor the
 * test made and deletes the home folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using EdytorSzablonow.ViewModels;
using EdytorSzablonow.ViewModels.PrintComponents;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using ReactiveUI;
using Serilog;
using Splat;

namespace TemplateEditor.Tests;

/// <summary>
/// 001's EdytorSzablonowMainViewModel activated without a window, with the services the program
/// registers: 030's languages, 024's template types, a temporary templates folder.
/// </summary>
[Collection("app data")]
public class EditorViewModelTests : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per test, so each test gets an empty home with its own languages
    /// file and templates folder.
    /// </summary>
    private readonly string _home = Directory.CreateTempSubdirectory("template-editor").FullName;
    private readonly string _szablony;

    public EditorViewModelTests()
    {
        // Environment variables are process-wide, so each test's constructor overwrites the value
        // the previous test set.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
        Directory.CreateDirectory(PathsProvider.Instance.AppConfigurationPath());
        _szablony = Directory.CreateDirectory(Path.Combine(_home, "Szablony")).FullName;
        // The editor saves templates to _szablony and lists them from there; the first test checks
        // that folder for files.
        SettingsContainer.Instance.AddOrUpdateSetting(SettingsKeys.Szablon_PATH_LOCAL, _szablony);
        // Only warnings and above, printed with a LOG prefix, so errors from background work show
        // in the test output.
        LoggerProvider.Instance = new LoggerConfiguration().MinimumLevel.Warning().WriteTo.Sink(new ConsoleSink()).CreateLogger();
        var mapper = new MapperConfiguration(cfg => cfg.AddProfile<LanguagesMappingProfile>()).CreateMapper();
        Locator.CurrentMutable.RegisterConstant<IMapper>(mapper);
        // The languages file lives in the temp home, so every test starts from its own file.
        Locator.CurrentMutable.RegisterConstant<ILanguagesProvider>(new LanguagesProvider(
            LoggerProvider.Instance, null, mapper, new LanguageInitializer())
        {
            PathToLanguageFile = Path.Combine(_home, "languages.json")
        });
        Locator.CurrentMutable.RegisterConstant<IMetaTagDataBase>(new MetaTagDataBase());
    }

    private class ConsoleSink : Serilog.Core.ILogEventSink
    {
        public void Emit(Serilog.Events.LogEvent e) => Console.WriteLine("LOG " + e.RenderMessage() + " " + e.Exception);
    }

    /// <summary>
    /// Every editor that Activated creates, kept so Dispose can deactivate them.
    /// </summary>
    private readonly System.Collections.Generic.List<EdytorSzablonowMainViewModel> _editors = new();

    /// <summary>Closes the editors, so their message-bus listeners end with the test.</summary>
    public void Dispose()
    {
        // Deactivation comes first, so the editors' subscriptions end before the folder they use
        // is deleted.
        _editors.ForEach(x => x.Activator.Deactivate());
        Directory.Delete(_home, true);
    }

    /// <summary>
    /// Polls every 20 ms for up to ten seconds, then throws a TimeoutException carrying the given
    /// label, so a hang fails with a message.
    /// </summary>
    private static void WaitFor(Func<bool> condition, string what)
    {
        var until = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > until) throw new TimeoutException(what);
            Thread.Sleep(20);
        }
    }

    /// <summary>The value once it has stayed the same for half a second (the code is rebuilt after throttles).</summary>
    private static string Settled(Func<string> value)
    {
        // For example, the values A, B, B return B after two half-second waits. Fifty rounds cap
        // the wait at about 25 seconds, after which the last value is returned even if it is still
        // changing.
        var last = value();
        for (var i = 0; i < 50; i++)
        {
            Thread.Sleep(500);
            var now = value();
            if (now == last) return now;
            last = now;
        }

        return last;
    }

    private EdytorSzablonowMainViewModel Activated()
    {
        var vm = new EdytorSzablonowMainViewModel();
        _editors.Add(vm);
        vm.Activator.Activate();
        // Ready once languages are listed or ZPL is already selected; Single then needs exactly
        // one language named ZPL.
        WaitFor(() => vm.SelectedLanguage?.Nazwa == "ZPL" || vm.Languages.Any(), "languages");
        vm.SelectedLanguage = vm.Languages.Single(x => x.Nazwa == "ZPL");
        WaitFor(() => vm.TypySzablonow.Any() && vm.LanguageContainer?.GrupaContainer.Any() == true, "types and groups");
        return vm;
    }

    /// <summary>Adds an element from a language group as the "Dodaj" menu does, and activates it as its view would.</summary>
    private static BarCodeViewModel Add(EdytorSzablonowMainViewModel vm, int group)
    {
        // The count is taken before the command, because the element arrives asynchronously and
        // the wait compares against it.
        var count = vm.Elementy.Count;
        var container = vm.LanguageContainer.GrupaContainer[group];
        container.UtworzObiekt.Execute(container).Subscribe();
        WaitFor(() => vm.Elementy.Count == count + 1, "element");
        var element = vm.Elementy.Last();
        element.Activator.Activate();
        return element;
    }

    [Fact]
    public void New_template_is_saved_as_json_and_txt_and_loads_again()
    {
        var vm = Activated();
        vm.NowySzablon.Execute().Subscribe();
        vm.NazwaZaznaczonegoSzablonu = "Moja etykieta";
        Add(vm, 0);
        Add(vm, 1);
        // Waits for generated ZPL, which starts with ^XA, and for the name to reach
        // UpdatedSzablon, then takes the code once it stops changing.
        WaitFor(() => vm.Code?.StartsWith("^XA") == true && vm.UpdatedSzablon?.NazwaSzablonu == "Moja etykieta", "code and name");
        var code = Settled(() => vm.Code);

        vm.ZapiszSzablon.Execute().Subscribe();

        var typ = vm.WybranyTypSzablonu.Key;
        // File names join language, type key and template name with @; the .txt holds the code,
        // compared trimmed.
        var json = Path.Combine(_szablony, $"ZPL@{typ}@Moja etykieta.json");
        var txt = Path.Combine(_szablony, $"ZPL@{typ}@Moja etykieta.txt");
        Assert.True(File.Exists(json));
        Assert.Equal(code.Trim(), File.ReadAllText(txt));

        // A new editor finds the saved template in the folder and reads its elements back.
        var again = Activated();
        // The second editor has to find the saved template by listing the folder, not from the
        // first editor's state.
        WaitFor(() => again.SzablonyNaDysku.Any(x => x.NazwaSzablonu == "Moja etykieta"), "listed template");
        again.SelectedSzablonZDysku = again.SzablonyNaDysku.Single(x => x.NazwaSzablonu == "Moja etykieta");
        again.WczytajSzablon.Execute().Subscribe();
        Assert.Equal(2, again.Elementy.Count);
        // The loaded label shows the type key in brackets before the name.
        Assert.Equal($"[{typ}] Moja etykieta", again.WczytanySzablon);
        WaitFor(() => again.Code == code.Trim(), "loaded code");
    }

    [Fact]
    public void Editing_a_parameter_rebuilds_the_element_and_template_code()
    {
        var vm = Activated();
        vm.NowySzablon.Execute().Subscribe();
        var element = Add(vm, 0);
        // The ?? "?" keeps Contains from receiving null before the element has produced code.
        WaitFor(() => vm.Code?.Contains(element.Code ?? "?") == true, "code");

        // The first parameter whose value is "100"; the new value must appear in the element's
        // code and then in the template's.
        var parameter = element.SourceOfTypes.First(x => x.Wartosc == "100");
        parameter.Wartosc = "321";

        WaitFor(() => element.Code.Contains("321") && vm.Code.Contains("321"), "edited code");
    }

    [Fact]
    public void Template_name_needs_two_words()
    {
        var vm = Activated();
        vm.NowySzablon.Execute().Subscribe();

        // Validation text follows each name change: one word, an empty name and two words each
        // give a different message set.
        vm.NazwaZaznaczonegoSzablonu = "Jedno";
        Assert.Contains("Nazwa musi posiadać minimum dwa słowa", vm.ValidationContext.Text);
        vm.NazwaZaznaczonegoSzablonu = "";
        Assert.Contains("Szablon musi posiadać nazwę i musi zostać wybrany. ", vm.ValidationContext.Text);
        vm.NazwaZaznaczonegoSzablonu = "Dwa slowa";
        Assert.DoesNotContain(vm.ValidationContext.Text, x => x.Contains("nazw", StringComparison.OrdinalIgnoreCase));
    }

    [Fact]
    public void Elements_move_up_and_down_and_stay_at_the_ends()
    {
        var vm = Activated();
        vm.NowySzablon.Execute().Subscribe();
        var first = Add(vm, 0);
        var second = Add(vm, 1);
        // The view scrolls to a copied element; here the request is only answered.
        vm.ScrollToBottom.RegisterHandler(x => x.SetOutput(Unit.Default));

        // Moves are sent through MessageBus, with the contract naming the action. Moving the first
        // element up or the last one down leaves the order unchanged.
        MessageBus.Current.SendMessage(first, "UpBarCodeViewModel");
        MessageBus.Current.SendMessage(second, "DownBarCodeViewModel");
        Assert.Equal(new[] { first, second }, vm.Elementy);

        MessageBus.Current.SendMessage(second, "UpBarCodeViewModel");
        Assert.Equal(new[] { second, first }, vm.Elementy);
        MessageBus.Current.SendMessage(second, "DownBarCodeViewModel");
        Assert.Equal(new[] { first, second }, vm.Elementy);

        MessageBus.Current.SendMessage(first, "CopyBarCodeViewModel");
        Assert.Equal(3, vm.Elementy.Count);
        // Copying grew the list to three; deleting first leaves two elements, and first is not
        // among them.
        MessageBus.Current.SendMessage(first, "DeleteBarCodeViewModel");
        Assert.Equal(2, vm.Elementy.Count);
        Assert.DoesNotContain(first, vm.Elementy);
    }
}
