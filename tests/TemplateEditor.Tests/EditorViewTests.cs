/*
 * Drives the template editor's Avalonia screens headlessly. TestApp supplies the themes, and one
 * static session runs each UI test body on its own UI thread. Register wires ReactiveUI and the
 * preview services into Splat's locator before any view model is created. Pump then runs
 * dispatcher jobs until an asynchronous load shows up. The two screen tests build a window around
 * a view model inside a using scope of EditorViewModelTests, wait for state, compare view and view
 * model and save screenshots to the temp folder. The last two check an image converter and the
 * save-dialog helpers.
 */
using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Reactive.Linq;
using EdytorSzablonow.ViewModels;
using EdytorSzablonow.Views;
using QUADARIO.CP.PrinterPreview.Abstraction;
using QUADARIO.CP.PrinterPreview.Parsers;
using QUADARIO.CP.PrinterPreview.Providers;
using QUADARIO.CP.Abstraction;
using ReactiveUI;
using Splat;

namespace TemplateEditor.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new Avalonia.Themes.Fluent.FluentTheme());
        Styles.Add(new Material.Icons.Avalonia.MaterialIconStyles(null));
        // The code editor's look, as the program's App includes it.
        Styles.Add(new Avalonia.Markup.Xaml.Styling.StyleInclude(new Uri("avares://TemplateEditor.Tests"))
        {
            Source = new Uri("avares://AvaloniaEdit/Themes/Fluent/AvaloniaEdit.xaml")
        });
    }

    /// <summary>
    /// Skia with UseHeadlessDrawing off renders real frames, which CaptureRenderedFrame needs to
    /// produce the saved screenshots.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}

/// <summary>
/// The editor screen under Avalonia.Headless with the services the template editor's module
/// registers: the code editor shows the template's code and the preview draws it.
/// </summary>
[Collection("app data")]
public class EditorViewTests
{
    /// <summary>
    /// Static, so it is started once and shared by every test in the class; each test hands its
    /// body to Session.Dispatch so controls are made on the session's UI thread.
    /// </summary>
    private static readonly HeadlessUnitTestSession Session = HeadlessUnitTestSession.StartNew(typeof(TestApp));

    /// <summary>
    /// Waits at most 200 rounds of about 20 ms each, roughly four seconds, and returns without
    /// failing if the condition never holds, leaving the following asserts to fail.
    /// </summary>
    private static void Pump(Func<bool> until)
    {
        for (var i = 0; i < 200 && !until(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            System.Threading.Thread.Sleep(20);
        }
        // One last run flushes jobs queued by the final round, and also runs pending work when the
        // condition was already true on the first check.
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Must be called inside Session.Dispatch, since SynchronizationContext.Current is only the UI
    /// thread's context there.
    /// </summary>
    private static void Register()
    {
            // Main-thread observers go to this test's UI thread; a throttled value sent after the test is dropped (the
            // session resets the UI thread then, and the AvaloniaScheduler would run it on the timer's thread).
            RxApp.MainThreadScheduler = new System.Reactive.Concurrency.SynchronizationContextScheduler(System.Threading.SynchronizationContext.Current!, false);
            Locator.CurrentMutable.RegisterConstant<IActivationForViewFetcher>(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher());
            Locator.CurrentMutable.RegisterConstant<IPropertyBindingHook>(new ReactiveUI.Avalonia.AutoDataTemplateBindingHook());
            Locator.CurrentMutable.RegisterViewsForViewModels(typeof(EdytorSzablonowMainView).Assembly);
            var parser = new ZplEplParser();
            // The same parser object is registered under its concrete type and its interface, so
            // both lookups get one instance.
            Locator.CurrentMutable.RegisterConstant(parser);
            Locator.CurrentMutable.RegisterConstant<IZplEplParser>(parser);
            Locator.CurrentMutable.RegisterConstant<IDensityProvider>(new DensityProvider());
            Locator.CurrentMutable.RegisterConstant<IZplProvider>(new BinarKitsProvider());
    }

    [Fact]
    public void Editor_screen_shows_code_and_preview_of_a_new_template()
    {
        using var services = new EditorViewModelTests();
        Session.Dispatch(() =>
        {
            Register();

            var vm = new EdytorSzablonowMainViewModel();
            var view = new EdytorSzablonowMainView { ViewModel = vm };
            var window = new Window { Content = view, Width = 1400, Height = 1000 };
            window.Show();
            // Waits until the new-template command can run and the language container has at least
            // one group; FirstAsync().Wait() reads the command's current CanExecute value.
            Pump(() => vm.NowySzablon?.CanExecute.FirstAsync().Wait() == true && vm.LanguageContainer?.GrupaContainer.Any() == true);

            vm.NowySzablon.Execute().Subscribe();
            var group = vm.LanguageContainer.GrupaContainer[0];
            // Creating an object in the first group is what makes the view model produce code; the
            // next wait expects it to begin with ^XA.
            group.UtworzObiekt.Execute(group).Subscribe();
            Pump(() => vm.Code?.StartsWith("^XA") == true);
            var editor = view.FindControl<QUADARIO.CP.CodeEditor.CodeEditor>("Code");
            var preview = view.FindControl<QUADARIO.CP.PrinterPreview.CodePreview>("Preview");
            Assert.Equal(vm.Code, editor.ViewModel.Code);
            // The preview is on the second tab.
            view.GetVisualDescendants().OfType<TabControl>().First().SelectedIndex = 1;
            // The preview only draws once its tab is selected, so the wait comes after the tab
            // switch.
            Pump(() => preview.ViewModel.ImageFromBinding != null);
            // CaptureRenderedFrame can return null, so the save is skipped then.
            window.CaptureRenderedFrame()?.Save(Path.Combine(Path.GetTempPath(), "template-editor.png"));

            Assert.False(editor.FindControl<AvaloniaEdit.TextEditor>("TextEditor").IsReadOnly);
            Assert.NotNull(preview.ViewModel.ImageFromBinding);
            // Every rule holds, so the design area stays enabled.
            Assert.True(vm.IsValid);
            Assert.True(view.FindControl<Grid>("ProjektowanieSzablonu").IsEnabled);

            // The element's settings button opens the side pane with its parameters' editors.
            var element = vm.Elementy.Single();
            element.Ustawienia.Execute(element).Subscribe();
            // Waits for both the pane flag and a ListComponent in the visual tree, since the
            // pane's content appears after the flag.
            Pump(() => vm.IsOpenPane && view.GetVisualDescendants().OfType<EdytorSzablonow.Views.EditorComponents.ListComponent>().Any());
            // The selected-elements list shows one item per entry in the element's SourceOfTypes.
            Assert.Equal(element.SourceOfTypes.Count, view.FindControl<ListBox>("WybraneElemenyKomponentu").ItemCount);
            window.CaptureRenderedFrame()?.Save(Path.Combine(Path.GetTempPath(), "template-editor-pane.png"));
            window.Close();
        }, default).GetAwaiter().GetResult();
    }

    [Fact]
    public void Tree_browser_lists_the_example_templates_and_shows_the_chosen_one()
    {
        using var services = new EditorViewModelTests();
        Session.Dispatch(() =>
        {
            Register();
            var vm = new NewEdytorSzablonowViewModel();
            var view = new NewEdytorSzablonowView { ViewModel = vm };
            var window = new Window { Content = view, Width = 1400, Height = 900 };
            window.Show();
            // Two root nodes are expected, one for each language listed below.
            Pump(() => vm.Tree?.Nodes.Count == 2);

            // An empty templates folder gets the examples; they sit under their language and type.
            var zpl = vm.Tree.Nodes.Single(x => x.DisplayName == "ZPL [ZPL]");
            var rpw = zpl.Children.Single(x => x.Key == "RPW").Children.Single();
            Assert.Equal("ZPL@RPW@Przykladowa etykieta", rpw.DisplayName);
            Assert.Single(vm.Tree.Nodes.Single(x => x.DisplayName == "EPL [EPL]").Children.Single(x => x.Key == "RPW").Children);

            // Toggling the tree makes the preview draw something first, kept in sample to detect
            // the later change.
            vm.TreeOpenCloseButton.Execute().Subscribe();
            Pump(() => vm.CodePreview.ImageFromBinding != null);
            var sample = vm.CodePreview.ImageFromBinding;
            vm.Tree.SelectedNode = rpw;
            // Waiting on both conditions ensures the code switched to the chosen template and the
            // preview was redrawn as a new image object.
            Pump(() => vm.CodeEditor.Code.Contains("@NumerRPW@") && vm.CodePreview.ImageFromBinding != sample);
            window.CaptureRenderedFrame()?.Save(Path.Combine(Path.GetTempPath(), "template-tree.png"));

            // The node's Key is the template file's path, so the editor must show that file's
            // exact text.
            Assert.Equal(File.ReadAllText(rpw.Key), vm.CodeEditor.Code);
            Assert.NotSame(sample, vm.CodePreview.ImageFromBinding);
            window.Close();
        }, default).GetAwaiter().GetResult();
    }

    [Fact]
    public void Asset_found_only_as_svg_is_drawn_as_a_bitmap()
    {
        Session.Dispatch(() =>
        {
            var image = new QUADARIO.Module.Common.BitmapAssetValueConverter().Convert("012-Wyszukiwanie", typeof(Avalonia.Media.IImage), null, System.Globalization.CultureInfo.InvariantCulture);

            // The converter must return a Bitmap, here 24 by 24 pixels, rather than another IImage
            // kind.
            Assert.Equal(new PixelSize(24, 24), Assert.IsType<Avalonia.Media.Imaging.Bitmap>(image).PixelSize);
        }, default).GetAwaiter().GetResult();
    }

    [Fact]
    public void Save_dialog_options_take_the_suggested_file_name()
    {
        var options = Assert.IsType<Avalonia.Platform.Storage.FilePickerSaveOptions>(QUADARIO.Module.Common.Helpers.FileDialogHelper.CreateSaveFileDialog());

        // SetInitialFileName returns options whose SuggestedFileName is the given name.
        Assert.Equal("szablon.xml", QUADARIO.Module.Common.Helpers.FileDialogHelper.SetInitialFileName(options, "szablon.xml").SuggestedFileName);
    }
}
