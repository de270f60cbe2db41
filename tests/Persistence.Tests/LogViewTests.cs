/*
 * Renders the real log view in a headless Avalonia session over three stored entries. It reads the
 * grid's items once they appear, then types into the embedded search box and reads them again. The
 * view's shared resources and the Rx main-thread scheduler are set up inside the dispatched block.
 * The scheduler is put back before the block ends.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Media;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.LogModule.ViewModels;
using OBDEREX.Desk.Modules.LogModule.Views;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;
using ReactiveUI;
using Splat;

namespace Persistence.Tests;

public class LogViewTests
{
    [Fact]
    public async Task The_Logi_screen_shows_the_stored_logs_and_its_search_box_filters_them()
    {
        using var db = new TempDatabase();
        using (var repository = new LogRepository(db.Bootstrap))
            for (var i = 0; i < 3; i++) repository.Add(LogRepositoryTests.Log(i, "Desk", $"wpis {i}"));
        Locator.CurrentMutable.RegisterConstant(new PaginatorModel());
        Locator.CurrentMutable.Register<ILogRepository>(() => new LogRepository(db.Bootstrap));
        // Registers how ReactiveUI learns that an Avalonia view was activated. That activation is
        // what activates the view model and loads its list.
        Locator.CurrentMutable.RegisterConstant(new ReactiveUI.Avalonia.AvaloniaActivationForViewFetcher(), typeof(IActivationForViewFetcher));
        // All control work below runs inside session.Dispatch, on the headless UI thread.
        using var session = HeadlessUnitTestSession.StartNew(typeof(TestApp));

        List<string> filtered = null!;
        var shown = await session.Dispatch(async () =>
        {
            // Resources the program's App provides to every view.
            var resources = Avalonia.Application.Current!.Resources;
            resources["FioletCiemny"] = new SolidColorBrush(Color.Parse("#4A355E"));
            foreach (var font in new[] { "CodeFontFamilyNunitoSans", "CodeFontFamilyNunitoSansBold", "CodeFontFamilyNunitoSansRegular" })
                resources[font] = FontFamily.Default;

            // As the program's container sets it: observers marked for the main thread run on the UI thread.
            RxApp.MainThreadScheduler = ReactiveUI.Avalonia.AvaloniaScheduler.Instance;
            var view = new LogView { ViewModel = new LogViewModel() };
            var window = new Window { Content = view };
            window.Show();
            var grid = view.FindControl<DataGrid>("Logs")!;
            // Polls up to 100 times at 50 ms, about 5 seconds. If the count never reaches 3, the
            // assertions after the session report it.
            for (var i = 0; i < 100 && (grid.ItemsSource as System.Collections.ICollection)?.Count != 3; i++)
                await Task.Delay(50);
            var items = ((IEnumerable<QUADARIO.Module.Common.Models.LogMessage>)grid.ItemsSource!).Select(x => x.Data).ToList();

            // Typing in the search box (038) narrows the list.
            var search = view.FindControl<QUADARIO.CP.Wyszukiwarka.Wyszukiwarka>("Wyszukiwaraka")!.FindControl<TextBox>("Search")!;
            // The spaces around the phrase still leave "wpis 1" matching, while "wpis 0" and "wpis
            // 2" drop out.
            search.Text = " wpis 1 ";
            for (var i = 0; i < 100 && (grid.ItemsSource as System.Collections.ICollection)?.Count != 1; i++)
                await Task.Delay(50);
            filtered = ((IEnumerable<QUADARIO.Module.Common.Models.LogMessage>)grid.ItemsSource!).Select(x => x.Data).ToList();
            window.Close();
            // RxApp.MainThreadScheduler is static, so it is set back here rather than left
            // pointing at this session's UI thread.
            RxApp.MainThreadScheduler = System.Reactive.Concurrency.CurrentThreadScheduler.Instance;
            return items;
        }, CancellationToken.None);

        // Newest first: entry 0 was written 0 minutes ago.
        Assert.Equal(new[] { "wpis 0", "wpis 1", "wpis 2" }, shown);
        Assert.Equal(new[] { "wpis 1" }, filtered);
    }
}
