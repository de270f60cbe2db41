/*
 * Drives the log screen's view model against 25 seeded entries: five tagged GARVATRA, the rest
 * Desk. The tests watch its Source list and the shared paginator. The view model works
 * asynchronously, so each check first polls with WaitFor until the expected count appears. The
 * tests cover page loading and moving, filtering by a phrase sent on the message bus and by the
 * system flags, reactivation, and export to an xlsx read back with NPOI.
 */
using NPOI.XSSF.UserModel;
using OBDEREX.Desk.Common.Providers;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.LogModule.Helper;
using OBDEREX.Desk.Modules.LogModule.ViewModels;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;
using QUADARIO.Module.Common.Interfaces;
using ReactiveUI;
using Splat;
using System.Reactive.Linq;

namespace Persistence.Tests;

/// <summary>
/// The "Logi" screen's view model on a temporary database, with the services it resolves from
/// Splat registered the way the modules register them.
/// </summary>
public sealed class LogViewModelTests : IDisposable
{
    private readonly TempDatabase _db = new();
    private readonly PaginatorModel _paginator = new();

    public LogViewModelTests()
    {
        // Reset to null in Dispose, before the temporary folder is deleted.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _db.Directory);
        // The view model has to resolve this very instance, since the tests read the totals from
        // _paginator.
        Locator.CurrentMutable.RegisterConstant(_paginator);
        // A factory, so each resolve gets a new repository on the same database file.
        Locator.CurrentMutable.Register<ILogRepository>(() => new LogRepository(_db.Bootstrap));
        Locator.CurrentMutable.RegisterConstant<IExcel>(new Excel());
        using var repository = new LogRepository(_db.Bootstrap);
        // Every fifth entry (i = 0, 5, 10, 15, 20) is tagged GARVATRA with text "garvatra i". That
        // leaves 20 Desk entries with text "wpis i".
        for (var i = 0; i < 25; i++)
            repository.Add(LogRepositoryTests.Log(i, i % 5 == 0 ? "GARVATRA" : "Desk", i % 5 == 0 ? $"garvatra {i}" : $"wpis {i}"));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        _db.Dispose();
    }

    /// <summary>
    /// Polls the condition every 20 ms and throws TimeoutException once 10 seconds pass without it
    /// holding.
    /// </summary>
    private static void WaitFor(Func<bool> condition)
    {
        var until = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > until) throw new TimeoutException();
            Thread.Sleep(20);
        }
        // The throttled search may fire once more for the same values; let it settle.
        Thread.Sleep(300);
    }

    [Fact]
    public void Activation_shows_the_first_page_and_the_paginator_moves_through_pages()
    {
        var vm = new LogViewModel();
        using var active = vm.Activator.Activate();

        // A page holds 20, so 25 entries give 2 pages. Newest first puts "garvatra 0" at index 0
        // and "wpis 1" at index 1.
        WaitFor(() => vm.Source.Count == 20);
        Assert.Equal(25, _paginator.TotalItems);
        Assert.Equal(2, _paginator.TotalPages);
        Assert.Equal("wpis 1", vm.Source[1].Data);

        _paginator.IncrementPage.Execute().Subscribe();
        // Page 2 holds the remaining 5, and the last of them is the oldest entry, 24.
        WaitFor(() => vm.Source.Count == 5);
        Assert.Equal("wpis 24", vm.Source[^1].Data);
    }

    [Fact]
    public void The_search_box_phrase_and_the_system_choice_filter_the_list_and_its_count()
    {
        var vm = new LogViewModel();
        using var active = vm.Activator.Activate();
        WaitFor(() => vm.Source.Count == 20);

        // "wpis 1" matches wpis 1 and wpis 11..19 except 15 (a GARVATRA entry).
        MessageBus.Current.SendMessage("wpis 1", "filter.view");
        WaitFor(() => vm.Source.Count == 9);
        Assert.Equal(9, _paginator.TotalItems);

        // The phrase is cleared before the system is chosen. Left in place, "wpis 1" would match
        // no GARVATRA entry, since their text is "garvatra i", and the count would never reach 5.
        MessageBus.Current.SendMessage("", "filter.view");
        vm.SearchAll = false;
        vm.SearchEzdGarvatra = true;
        WaitFor(() => vm.Source.Count == 5);
        Assert.All(vm.Source, x => Assert.Equal("GARVATRA", x.Tag));
        Assert.Equal(5, _paginator.TotalItems);
    }

    [Fact]
    public void A_second_visit_of_the_screen_lists_the_logs_again()
    {
        var vm = new LogViewModel();
        // The first activation is disposed at once, so the second one checks that the list loads
        // again on reactivation.
        vm.Activator.Activate().Dispose();

        using var active = vm.Activator.Activate();

        WaitFor(() => vm.Source.Count == 20);
        Assert.NotNull(vm.Paginator);
    }

    [Fact]
    public async Task Eksportuj_writes_the_shown_logs_to_an_xlsx_that_opens()
    {
        PathsProvider.Instance.CreateDirectories();
        var vm = new LogViewModel();
        using var active = vm.Activator.Activate();
        WaitFor(() => vm.Source.Count == 20);

        await vm.EksportujCommand.Execute();

        var file = Assert.Single(Directory.GetFiles(PathsProvider.Instance.AppConfigurationPath(), "*.xlsx"));
        using var workbook = new XSSFWorkbook(file);
        var sheet = workbook.GetSheetAt(0);
        // LastRowNum is zero-based: the header is row 0 and the 20 shown entries fill rows 1 to
        // 20. Row 2 is the second entry, "wpis 1", with its text in column 3.
        Assert.Equal(20, sheet.LastRowNum);
        Assert.Equal("IdLog", sheet.GetRow(0).GetCell(0).StringCellValue);
        Assert.Equal("wpis 1", sheet.GetRow(2).GetCell(3).StringCellValue);
    }
}
