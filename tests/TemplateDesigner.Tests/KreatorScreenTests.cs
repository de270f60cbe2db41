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
using Xunit;

namespace TemplateDesigner.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
        Styles.Add(new StyleInclude(new Uri("avares://TemplateDesigner.Tests/")) { Source = new Uri("avares://OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components/Styles/Components.axaml") });
    }
}

/// <summary>
/// The Kreator screen (027 EdytorSzablonowMainView over EdytorSzablonuMainViewModel) shown headless
/// with 023's styles and templates.
/// </summary>
public class KreatorScreenTests
{
    private static readonly HeadlessUnitTestSession Session = HeadlessUnitTestSession.StartNew(typeof(TestApp));

    [Fact]
    public async Task MainView_ShowsBothTabs_AndTheDesignTabsControlsAreTemplated()
    {
        await Session.Dispatch(() =>
        {
            Locator.CurrentMutable.RegisterConstant<IMetaTagDataBase>(new MetaTagDataBase());
            Locator.CurrentMutable.RegisterConstant<ReactiveUI.IActivationForViewFetcher>(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher());
            var view = new EdytorSzablonowMainView { ViewModel = new EdytorSzablonuMainViewModel() };
            var window = new Window { Content = view, Width = 1000, Height = 800 };
            window.Show();
            Avalonia.Threading.Dispatcher.UIThread.RunJobs();

            var vm = view.ViewModel;
            Assert.Equal(new[] { "Opis szablonu", "Projekt szablonu" }, vm.Tabs.Select(x => x.Header));
            var projekt = (ProjektowanieSzablonu)vm.Tabs[1].Content;
            var ramka = new EtykietaRamka { Etykieta = "x", Content = new TextBlock() };
            window.Content = new StackPanel { Children = { ramka, projekt } };
            window.UpdateLayout();
            Assert.NotNull(ramka.GetVisualDescendants().OfType<Label>().FirstOrDefault());
            return true;
        }, CancellationToken.None);
    }
}
