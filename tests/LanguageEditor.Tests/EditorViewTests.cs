/*
 * Runs the label template editor's views and view models on one headless Avalonia session with
 * Skia, shared by the class. Each UI test sends its work through Session.Dispatch and advances the
 * dispatcher with Pump. Register puts ReactiveUI's scheduler, view lookup and language services
 * into Splat before a view is built. The constructor points XDG_DATA_HOME at a fresh temporary
 * folder, so the saved language file lands there; Dispose deletes that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using AutoMapper;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Threading;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models.PrintTemplates.Abstractions.TemplateObjects;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.PrinterLanguageEditorViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.ViewModels.Properties;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.CustomControls.Views.TemplateElements;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.ViewModels;
using OBDEREX.Desk.Modules.BrivoTecModule.Printing.Template.Editor.Views;
using ReactiveUI;
using Serilog;
using Splat;

namespace LanguageEditor.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new Avalonia.Themes.Fluent.FluentTheme());
        Styles.Add(new Material.Icons.Avalonia.MaterialIconStyles(null));
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}

/// <summary>
/// The editor screen under Avalonia.Headless, its services in Splat as the 030 module registers
/// them in the program.
/// </summary>
[Collection("app data")]
public class EditorViewTests : IDisposable
{
    /// <summary>
    /// Static, so every test in the class dispatches onto the same headless application and UI
    /// thread.
    /// </summary>
    private static readonly HeadlessUnitTestSession Session = HeadlessUnitTestSession.StartNew(typeof(TestApp));
    private readonly string _home = Directory.CreateTempSubdirectory("lang-editor-ui").FullName;

    public EditorViewTests()
    {
        // Set before any path is asked for, so PathsProvider gives configuration paths under this
        // test's temporary folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
        Directory.CreateDirectory(PathsProvider.Instance.AppConfigurationPath());
    }

    /// <summary>
    /// The delete is recursive and removes the saved language file with the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(_home, true);

    /// <summary>
    /// Called again by each UI test that needs it. Splat returns the latest registration for a
    /// type, so the repeats replace the earlier instances.
    /// </summary>
    private static void Register()
    {
        RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance;
        Locator.CurrentMutable.RegisterConstant<IActivationForViewFetcher>(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher());
        Locator.CurrentMutable.RegisterConstant<IPropertyBindingHook>(new ReactiveUI.Avalonia.AutoDataTemplateBindingHook());
        Locator.CurrentMutable.RegisterViewsForViewModels(typeof(EditorView).Assembly);
        var initializer = new LanguageInitializer();
        Locator.CurrentMutable.RegisterConstant<ILanguageInitializer>(initializer);
        Locator.CurrentMutable.RegisterConstant<ILanguagesProvider>(new LanguagesProvider(new LoggerConfiguration().CreateLogger(), null,
            new MapperConfiguration(c => c.AddProfile<LanguagesMappingProfile>()).CreateMapper(), initializer));
        // Registered as a factory, so each resolve gives a new TabViewModel.
        Locator.CurrentMutable.Register(() => new TabViewModel());
    }

    /// <summary>
    /// Runs queued UI jobs and sleeps 20 ms up to 100 times, stopping early once until returns
    /// true. It then runs the jobs once more, so work queued by the last round is done. Pump(()
    /// =&gt; false) therefore lets about two seconds of UI work settle.
    /// </summary>
    private static void Pump(Func<bool> until)
    {
        for (var i = 0; i < 100 && !until(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            System.Threading.Thread.Sleep(20);
        }
        Dispatcher.UIThread.RunJobs();
    }

    [Fact]
    public void Editor_opens_with_the_default_palettes_and_saves_an_added_tab()
    {
        Session.Dispatch(() =>
        {
            Register();
            var vm = new EditorViewModel();
            var view = new EditorView { ViewModel = vm };
            var window = new Window { Content = view, Width = 1400, Height = 1000 };
            window.Show();
            Pump(() => vm.LanguagesTab.Count == 2);

            Assert.Equal(new[] { "ZPL", "EPL" }, vm.LanguagesTab.Select(x => x.Header));
            var tabs = view.FindControl<TabControl>("LanguagesTab");
            Assert.Equal(2, tabs.ItemCount);
            Pump(() => false);

            view.FindControl<TextBox>("TabName").Text = "Deutsch";
            // The typed name reaches the view model only through the binding on the UI thread, so
            // pumping continues until AddTabCommand can run.
            Pump(() => vm.AddTabCommand.CanExecute.FirstAsync().Wait());
            vm.AddTabCommand.Execute().Subscribe();
            // SaveAll follows the add, so the saved file holds the new tab. The file is read after
            // the dispatched block.
            vm.SaveAll.Execute().Subscribe();
            Pump(() => false);
            tabs.SelectedIndex = 2;
            Pump(() => false);
            // Switching tabs keeps each tab's elements.
            tabs.SelectedIndex = 0;
            Pump(() => false);
            // The first tab still holds its 18 elements after the selection went to the new tab
            // and back.
            Assert.Equal(18, vm.LanguagesTab[0].SourceOfControls.Count);
            window.Close();
        }, default).GetAwaiter().GetResult();

        var json = File.ReadAllText(PathsProvider.Instance.LanguageConfiguration());
        Assert.Contains("\"Nazwa\": \"Deutsch\"", json);
        Assert.Contains("Deutsch1", json);
    }

    [Fact]
    public void Dynamic_values_added_to_a_parameter_stay_after_it_is_shown_again()
    {
        var input = new InputPropertyViewModel();
        // The value is added while the view model is activated, and the activation is then
        // disposed.
        var shown = input.Activator.Activate();
        input.DynamicValues.Add("A4");
        shown.Dispose();

        // A second activation after the dispose must not reset DynamicValues.
        input.Activator.Activate();

        Assert.Contains("A4", input.DynamicValues);
    }

    [Fact]
    public void Tab_count_follows_elements_added_copied_and_deleted()
    {
        Session.Dispatch(() =>
        {
            var tab = new TabViewModel();
            // Activated so the commands and the Count tracking are live before elements are added.
            tab.Activator.Activate();
            var counts = new List<int>();

            tab.AddPanel.Execute(tab).Subscribe();
            Pump(() => tab.Count == 1);
            counts.Add(tab.Count);
            // Copy and Delete are run on the first element, and after each one the loop pumps
            // until Count reflects it.
            tab.SourceOfControls[0].Copy.Execute().Subscribe();
            Pump(() => tab.Count == 2);
            counts.Add(tab.Count);
            tab.SourceOfControls[0].Delete.Execute().Subscribe();
            Pump(() => tab.Count == 1);
            counts.Add(tab.Count);

            Assert.Equal(new[] { 1, 2, 1 }, counts);
        }, default).GetAwaiter().GetResult();
    }

    [Fact]
    public void Prefix_read_from_typed_language_code_is_set_on_the_UI_thread()
    {
        Session.Dispatch(() =>
        {
            Register();
            var element = new InputAggregateViewModel();
            element.Activator.Activate();
            bool? setOnUiThread = null;
            // Records, when PrefixStart becomes ^XA, whether that assignment ran on the UI thread.
            element.WhenAnyValue(x => x.PrefixStart).Where(x => x == "^XA")
                .Subscribe(_ => setOnUiThread = Dispatcher.UIThread.CheckAccess());

            element.LanguageInsert = true;
            element.Example = "${PR=^XA}${String=abc}${PF=^XZ}";
            // Waits until the typed code has been read into exactly one type entry.
            Pump(() => element.SourceOfTypes.Count == 1);

            Assert.Equal("^XA", element.PrefixStart);
            Assert.True(setOnUiThread);
        }, default).GetAwaiter().GetResult();
    }

    [Fact]
    public void Opening_a_QR_code_element_keeps_its_model()
    {
        Session.Dispatch(() =>
        {
            Register();
            // The model is chosen before the view is shown. Showing the view binds it, and the
            // assert checks the binding kept the chosen model.
            var vm = new QRCodeElementViewModel { Model = IQRCodeTemplateObject.QRModels[0] };
            var window = new Window { Content = new QRCodeElement { ViewModel = vm } };
            window.Show();
            Pump(() => false);

            Assert.Equal(IQRCodeTemplateObject.QRModels[0], vm.Model);
            window.Close();
        }, default).GetAwaiter().GetResult();
    }

    [Fact]
    public void Code_view_shows_the_element_code_drawn_by_the_renderer()
    {
        Session.Dispatch(() =>
        {
            Register();
            // The local renderer (BinaryKits) rather than the Labelary service.
            SettingsContainer.Instance.AddOrUpdateSettingBool(SettingsKeys.labelary_FORCE, false);
            var preview = new ZplViewModel();
            // The preview is registered as a constant, so the element's CodeView command draws
            // into this instance and the test can read it.
            Locator.CurrentMutable.RegisterConstant(preview);
            // The element comes from a freshly built first tab and is found by its Nazwa.
            var element = new LanguageInitializer().InitTabs()[0].SourceOfControls.Single(x => x.Nazwa == "Kwadrat ^GBw,h,t,c,r Graphic Box");
            element.Activator.Activate();

            element.CodeView.Execute().Subscribe();
            // Waits until an image exists and the progress flag has dropped, i.e. the render has
            // finished.
            Pump(() => preview.ImageFromBinding != null && !preview.ProgressEnabled);

            Assert.StartsWith("^XA", preview.ZplCode);
            Assert.Contains("^GB200,200,1,B,0", preview.ZplCode);
            Assert.EndsWith("^XZ", preview.ZplCode);
            Assert.NotNull(preview.ImageFromBinding);
            // A width over 100 pixels shows an image was actually drawn.
            Assert.True(preview.ImageFromBinding.PixelSize.Width > 100);
        }, default).GetAwaiter().GetResult();
    }
}
