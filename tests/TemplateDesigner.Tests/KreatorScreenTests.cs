/*
 * Drives the template designer's screens in a headless Avalonia session. TestApp loads the Fluent
 * theme and the components' style file, and the shared Session runs each test body on its UI
 * thread. Register fills the Splat locator and sets the ReactiveUI scheduler before any view is
 * built. Each test builds a view over a fresh view model and shows it in a Window. It then lets
 * queued dispatcher work run, through RunJobs or Pump, before asserting on the visual tree or the
 * view model. The tests cover the two main tabs, typing a name into the creation form with its
 * validation message, and a template XML file loaded through the file picker's command.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Themes.Fluent;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Abstractions.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components.Templates;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views;
using Splat;
using Avalonia.VisualTree;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using System.Reactive.Linq;
using OBDEREX.Desk.Core.MessageClients;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.Serializers;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.ElementySzablonu;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Views.MetaTagi;
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels.MetaTags;
using QUADARIO.Module.Common.Models;
using ReactiveUI;
using Xunit;

namespace TemplateDesigner.Tests;

/// <summary>
/// Application type the headless session starts; the styles it adds apply to every window the tests
/// show.
/// </summary>
public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        // The include's base URI names this test assembly, while Source names the components
        // assembly's style resource. That resource holds the templates the first test's Label
        // check relies on.
        Styles.Add(new StyleInclude(new Uri("avares://TemplateDesigner.Tests/")) { Source = new Uri("avares://OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components/Styles/Components.axaml") });
    }
}

/// <summary>
/// The Kreator screen (027 EdytorSzablonowMainView over EdytorSzablonuMainViewModel) shown headless
/// with 023's styles and templates.
/// </summary>
public class KreatorScreenTests
{
    /// <summary>
    /// One session for the whole class, started with the class's static state; each Dispatch call
    /// runs its body on this session's UI thread.
    /// </summary>
    private static readonly HeadlessUnitTestSession Session = HeadlessUnitTestSession.StartNew(typeof(TestApp));

    /// <summary>What the program's start and the 024/027 modules register, on the UI scheduler.</summary>
    private static void Register()
    {
        // Set first, so that reactive subscriptions made by views and view models post to the
        // Avalonia dispatcher, which RunJobs and Pump then drain.
        RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance;
        // Called at the start of every test body, so each test registers a fresh set of services
        // before building its views.
        Locator.CurrentMutable.RegisterConstant<IMetaTagDataBase>(new MetaTagDataBase());
        Locator.CurrentMutable.RegisterConstant<IActivationForViewFetcher>(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher());
        Locator.CurrentMutable.RegisterConstant<IPropertyBindingHook>(new ReactiveUI.Avalonia.AutoDataTemplateBindingHook());
        // The reader uses the same XML serializer that the third test writes its file with, so the
        // loaded file can be read back.
        Locator.CurrentMutable.RegisterConstant<IAsyncTemplateReaderProvider>(new PrintTemplateDataReaderProvider(new XmlPrintTemplateSerializer()));
        Locator.CurrentMutable.RegisterConstant<IMessageGroupClient>(new MessageGroupClient(Serilog.Log.Logger, []));
        // Scans the assembly holding TworzenieSzablonu for views, so view models placed as tab
        // contents are shown through their views.
        Locator.CurrentMutable.RegisterViewsForViewModels(typeof(TworzenieSzablonu).Assembly);
    }

    /// <summary>
    /// Runs dispatcher jobs until the condition holds, checking it before each round. It stops
    /// after at most 100 rounds with 20 ms sleeps, about two seconds, and returns silently on
    /// timeout, leaving the failure to the assertions that follow.
    /// </summary>
    private static void Pump(Func<bool> until)
    {
        for (var i = 0; i < 100 && !until(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Checks the main view's two tab headers, then places an EtykietaRamka beside the design tab's
    /// content to check that the components' template gives it a Label.
    /// </summary>
    [Fact]
    public async Task MainView_ShowsBothTabs_AndTheDesignTabsControlsAreTemplated()
    {
        await Session.Dispatch(() =>
        {
            Register();
            var view = new EdytorSzablonowMainView { ViewModel = new EdytorSzablonuMainViewModel() };
            var window = new Window { Content = view, Width = 1000, Height = 800 };
            window.Show();
            // Drains queued work so the view and view model are set up before Tabs is read.
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();

            var vm = view.ViewModel;
            Assert.Equal(new[] { "Opis szablonu", "Projekt szablonu" }, vm.Tabs.Select(x => x.Header));
            // The cast also checks that the second tab's content is a ProjektowanieSzablonu.
            var projekt = (ProjektowanieSzablonu)vm.Tabs[1].Content;
            var ramka = new EtykietaRamka { Etykieta = "x", Content = new TextBlock() };
            // Replacing the window's content puts both controls into the live visual tree, where
            // UpdateLayout applies their templates.
            window.Content = new StackPanel { Children = { ramka, projekt } };
            window.UpdateLayout();
            Assert.NotNull(ramka.GetVisualDescendants().OfType<Label>().FirstOrDefault());
            // Dispatch is given a function, so the body returns a value that nothing reads.
            return true;
        }, CancellationToken.None);
    }

    [Fact]
    public async Task Tworzenie_TakesTheNameTypedIntoItsBox_AndShowsTheRuleWhileItIsEmpty()
    {
        await Session.Dispatch(() =>
        {
            Register();
            var vm = new TworzenieSzablonuViewModel { Com = new ComContainer() };
            var view = new TworzenieSzablonu { ViewModel = vm };
            var window = new Window { Content = view, Width = 800, Height = 600 };
            window.Show();
            // Waits, for up to about two seconds, until a template type has been chosen, since the
            // first type is picked through queued work.
            Pump(() => vm.Com.WybranyTypSzablonu != null);

            Assert.True(vm.TypySzablonyObecne);
            Assert.Equal(vm.Com.WybranyTypSzablonu.Szerokosc, vm.Com.SzerokoscEtykiety);  // first type preselected, size taken from it
            // With the name still empty the form is invalid, and the view's error TextBlock shows
            // the naming rule.
            Assert.False(vm.IsValid);
            var error = view.FindControl<TextBlock>("NazwaSzablonuError");
            Assert.StartsWith("Nazwa Szablonu musi", error.Text);

            // A click into the name box, then typing, as a user does.
            var box = view.FindControl<TextBox>("NazwaSzablonu");
            // Centre of the box in window coordinates; for example, a 200 by 30 box gives (100,
            // 15) before translation. Clicking there focuses the box, so the typed text lands in
            // it.
            var point = box.TranslatePoint(new Point(box.Bounds.Width / 2, box.Bounds.Height / 2), window)!.Value;
            window.MouseDown(point, MouseButton.Left);
            window.MouseUp(point, MouseButton.Left);
            window.KeyTextInput("Moja etykieta");
            // Lets the binding carry the typed text to the view model before the checks.
            Dispatcher.UIThread.RunJobs();

            Assert.Equal("Moja etykieta", vm.Com.NazwaSzablonu);
            Assert.True(vm.IsValid);
            Assert.Empty(error.Text);
            vm.Com.WysokoscEtykiety = 0;                                     // a wrong size is refused
            Assert.False(vm.IsValid);
            return true;
        }, CancellationToken.None);
    }

    /// <summary>
    /// Writes the shared sample template to a temporary file before entering the UI thread. It then
    /// loads the file through the picker on the first tab and checks what the design tab shows.
    /// </summary>
    [Fact]
    public async Task LoadedXml_ShowsEachElementsOwnValueAndPosition()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "szablon.xml");
        await new PrintTemplateDataWriterProvider(new XmlPrintTemplateSerializer()).WriteFileAsync(path, XmlRoundTripTests.Sample());

        await Session.Dispatch(async () =>
        {
            Register();
            var view = new EdytorSzablonowMainView { ViewModel = new EdytorSzablonuMainViewModel() };
            var window = new Window { Content = view, Width = 1000, Height = 800 };
            window.Show();
            Dispatcher.UIThread.RunJobs();

            // The first tab's content is a KreowanieSzablonu view, and its view model owns the
            // file picker.
            var kreowanie = ((KreowanieSzablonu)view.ViewModel.Tabs[0].Content).ViewModel;
            kreowanie.WybieraczPlikuViewModel.SciezkaDoPliku = path;
            // The outer await takes the command's result, which is itself awaited, so the file is
            // fully read before the tab switch.
            await await kreowanie.WybieraczPlikuViewModel.WczytajPlik.Execute();
            view.FindControl<TabControl>("Tabs").SelectedIndex = 1;           // the design tab shows the elements
            // The design tab's element views appear through dispatcher work, so this waits for a
            // PoleTekstoweElement to show up.
            Pump(() => window.GetVisualDescendants().OfType<PoleTekstoweElement>().Any());

            // Single, because the sample has exactly one text element.
            var tekst = window.GetVisualDescendants().OfType<PoleTekstoweElement>().Single();
            Assert.Equal("@NumerRPW@ @NazwaInstytucji@ @DataWplywu@", tekst.FindControl<TextBox>("Content").Text);
            // Expected values come from the sample's first element: its name, position 10, 20 and
            // rotation "90".
            Assert.Equal(("Numer", 10, 20, "90"), (tekst.ViewModel.FragmentName, tekst.ViewModel.StartPositionX, tekst.ViewModel.StartPositionY, tekst.ViewModel.Rotation));
            // Picks the metatag view whose data context carries @NumerRPW@; its TextBlocks give
            // the tag's display name, then the tag itself.
            var metatag = window.GetVisualDescendants().OfType<WyborMetaTagu>().First(x => x.DataContext is MetaTagViewModel { ReplacementValue: "@NumerRPW@" });
            Assert.Equal(new[] { "Numer RPW", "@NumerRPW@" }, metatag.GetVisualDescendants().OfType<TextBlock>().Select(x => x.Text));
            Assert.Empty(metatag.GetVisualDescendants().OfType<CheckBox>());         // the type's metatags as text, nothing to tick
            return true;
        }, CancellationToken.None);
    }
}
