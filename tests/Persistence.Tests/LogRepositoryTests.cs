/*
 * Exercises the log repository on a fresh database. It covers storing and reading back by id,
 * counting, newest-first paging, and filtering by system and by a text phrase, singly and
 * together. Each test builds its entries with the Log helper, whose age in minutes decides their
 * order.
 */
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;

namespace Persistence.Tests;

public class LogRepositoryTests
{
    /// <summary>
    /// Dates the entry minutesAgo before now, so a smaller number is a newer entry. The other tests
    /// predict the newest-first order from that.
    /// </summary>
    internal static LogModel Log(int minutesAgo, string tag, string data, string lvl = "Information") => new()
    {
        Created = DateTime.Now.AddMinutes(-minutesAgo),
        Name = "Test",
        Lvl = lvl,
        Data = data,
        Tag = tag
    };

    [Fact]
    public async Task Add_stores_an_entry_that_GetById_reads_back()
    {
        using var db = new TempDatabase();
        using var repository = new LogRepository(db.Bootstrap);
        var log = Log(1, "Desk", "wpis");

        var id = await repository.AddAsync(log);

        var read = await repository.GetByIdAsync(id);
        Assert.Equal("wpis", read!.Data);
        // Assert.Equal on DateTime compares ticks, so the timestamp has to survive storage
        // exactly, not just to the second.
        Assert.Equal(log.Created, read.Created);
        // An id that was never added gives null rather than an exception.
        Assert.Null(repository.GetById("brak"));
        Assert.Equal(1, repository.Count());
    }

    [Fact]
    public async Task GetLogs_pages_newest_first()
    {
        using var db = new TempDatabase();
        using var repository = new LogRepository(db.Bootstrap);
        for (var i = 0; i < 25; i++) repository.Add(Log(i, "Desk", $"wpis {i}"));

        // Pages count from 1. With entry i written i minutes ago, newest first puts entries 0 to 9
        // on page 1, 10 to 19 on page 2 and the last 5 on page 3.
        var second = await repository.GetLogs(page: 2, take: 10);
        var third = await repository.GetLogs(page: 3, take: 10);

        Assert.Equal(Enumerable.Range(10, 10).Select(i => $"wpis {i}"), second.Select(x => x.Data));
        Assert.Equal(5, third.Count);
    }

    [Fact]
    public async Task GetLogs_and_CountAsync_filter_by_system_and_text()
    {
        using var db = new TempDatabase();
        using var repository = new LogRepository(db.Bootstrap);
        repository.Add(Log(1, "GARVATRA", "pobieranie dokumentu"));
        repository.Add(Log(2, "GARVATRA", "podpis"));
        repository.Add(Log(3, "BrivoTec", "pobieranie pliku"));
        repository.Add(Log(4, "Desk", "start"));

        // Both the system and the phrase must match: of the two GARVATRA entries only one contains
        // the phrase.
        var garvatra = await repository.GetLogs(EzdSystemType.EzdGarvatra, 1, 10, "pobieranie");
        var brivoTec = await repository.GetLogs(EzdSystemType.BrivoTecFm);

        Assert.Equal("pobieranie dokumentu", Assert.Single(garvatra).Data);
        Assert.Equal("BrivoTec", Assert.Single(brivoTec).Tag);
        // With All, the phrase alone filters, and it matches one GARVATRA entry and one BrivoTec
        // entry.
        Assert.Equal(2, await repository.CountAsync(EzdSystemType.All, "pobieranie"));
        // The GARVATRA member selects the same two tagged entries as EzdGarvatra does above.
        Assert.Equal(2, await repository.CountAsync(EzdSystemType.GARVATRA));
        Assert.Equal(4, await repository.CountAsync(EzdSystemType.All));
    }
}
