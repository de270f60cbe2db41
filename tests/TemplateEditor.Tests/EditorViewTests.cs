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
    }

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
    private static readonly HeadlessUnitTestSession Session = HeadlessUnitTestSession.StartNew(typeof(TestApp));

    private static void Pump(Func<bool> until)
    {
        for (var i = 0; i < 200 && !until(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            System.Threading.Thread.Sleep(20);
        }
        Dispatcher.UIThread.RunJobs();
    }

    [Fact]
    public void Editor_screen_shows_code_and_preview_of_a_new_template()
    {
        using var services = new EditorViewModelTests();
        Session.Dispatch(() =>
        {
            RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance;
            Locator.CurrentMutable.RegisterConstant<IActivationForViewFetcher>(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher());
            Locator.CurrentMutable.RegisterConstant<IPropertyBindingHook>(new ReactiveUI.Avalonia.AutoDataTemplateBindingHook());
            Locator.CurrentMutable.RegisterViewsForViewModels(typeof(EdytorSzablonowMainView).Assembly);
            var parser = new ZplEplParser();
            Locator.CurrentMutable.RegisterConstant(parser);
            Locator.CurrentMutable.RegisterConstant<IZplEplParser>(parser);
            Locator.CurrentMutable.RegisterConstant<IDensityProvider>(new DensityProvider());
            Locator.CurrentMutable.RegisterConstant<IZplProvider>(new BinarKitsProvider());

            var vm = new EdytorSzablonowMainViewModel();
            var view = new EdytorSzablonowMainView { ViewModel = vm };
            var window = new Window { Content = view, Width = 1400, Height = 1000 };
            window.Show();
            Pump(() => vm.NowySzablon?.CanExecute.FirstAsync().Wait() == true && vm.LanguageContainer?.GrupaContainer.Any() == true);

            vm.NowySzablon.Execute().Subscribe();
            var group = vm.LanguageContainer.GrupaContainer[0];
            group.UtworzObiekt.Execute(group).Subscribe();
            Pump(() => vm.Code?.StartsWith("^XA") == true);
            var editor = view.FindControl<QUADARIO.CP.CodeEditor.CodeEditor>("Code");
            var preview = view.FindControl<QUADARIO.CP.PrinterPreview.CodePreview>("Preview");
            Assert.Equal(vm.Code, editor.ViewModel.Code);
            // The preview is on the second tab.
            view.GetVisualDescendants().OfType<TabControl>().First().SelectedIndex = 1;
            Pump(() => preview.ViewModel.ImageFromBinding != null);
            window.CaptureRenderedFrame()?.Save(Path.Combine(Path.GetTempPath(), "template-editor.png"));

            Assert.False(editor.FindControl<AvaloniaEdit.TextEditor>("TextEditor").IsReadOnly);
            Assert.NotNull(preview.ViewModel.ImageFromBinding);
            // Every rule holds, so the design area stays enabled.
            Assert.True(vm.IsValid);
            Assert.True(view.FindControl<Grid>("ProjektowanieSzablonu").IsEnabled);
            window.Close();
        }, default).GetAwaiter().GetResult();
    }
}
