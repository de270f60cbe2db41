/*
 * Runs ClientMessageModelRepository against a fresh TempDatabase in each test. Messages are added
 * and then read back through paged, text-filtered and category-filtered queries and counts, and
 * through transactions that either commit or roll back.
 */
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;

namespace Persistence.Tests;

public class ClientMessageModelRepositoryTests
{
    /// <summary>
    /// Created is minutesAgo minutes before now, so higher values are older. The expected order
    /// below matches both the insertion order and newest-first by Created.
    /// </summary>
    private static ClientMessageModel Message(string title, EzdSystemType system, int minutesAgo) => new()
    {
        Title = title,
        Message = "tresc " + title,
        SystemCategory = system,
        Created = DateTime.Now.AddMinutes(-minutesAgo),
        Updated = DateTime.Now,
        Ico = IcoType.Error
    };

    [Fact]
    public async Task GetMessages_and_CountAsync_filter_by_text_and_system()
    {
        using var db = new TempDatabase();
        using var repository = new ClientMessageModelRepository(db.Bootstrap);
        await repository.AddAsync(Message("Podpis", EzdSystemType.GARVATRA, 1));
        await repository.AddAsync(Message("Pobieranie", EzdSystemType.GARVATRA, 2));
        await repository.AddAsync(Message("Podpis pliku", EzdSystemType.BrivoTec, 3));

        // The text "podpis" matches "Podpis" and "Podpis pliku", and the EzdGarvatra category
        // keeps only the GARVATRA one, so exactly one message comes back.
        var garvatra = await repository.GetMessages(1, 10, "podpis", EzdSystemType.EzdGarvatra);
        var all = await repository.GetMessages(1, 10, "", EzdSystemType.All);
        // Page 2 with a page size of 2 skips the first two of three, leaving only "Podpis pliku";
        // null for the category means no category filter.
        var secondPage = await repository.GetMessages(2, 2, "", null);

        var message = Assert.Single(garvatra);
        Assert.Equal(IcoType.Error, message.Ico);
        Assert.Equal(EzdSystemType.GARVATRA, message.SystemCategory);
        Assert.Equal(new[] { "Podpis", "Pobieranie", "Podpis pliku" }, all.Select(x => x.Title));
        Assert.Equal("Podpis pliku", Assert.Single(secondPage).Title);
        Assert.Equal(2, await repository.CountAsync("podpis", EzdSystemType.All));
        // BrivoTecFm with empty text counts 1, the single BrivoTec message.
        Assert.Equal(1, await repository.CountAsync("", EzdSystemType.BrivoTecFm));
    }

    [Fact]
    public async Task BeginTransaction_commits_its_work_and_rolls_back_when_it_throws()
    {
        using var db = new TempDatabase();
        using var repository = new ClientMessageModelRepository(db.Bootstrap);

        // The first transaction completes and keeps its row. The second throws after adding, so
        // its row is rolled back and the exception reaches the caller.
        await repository.BeginTransaction(async () => await repository.AddAsync(Message("zapisana", EzdSystemType.Desk, 1)));
        await Assert.ThrowsAsync<InvalidOperationException>(() => repository.BeginTransaction(async () =>
        {
            await repository.AddAsync(Message("wycofana", EzdSystemType.Desk, 1));
            throw new InvalidOperationException();
        }));

        Assert.Equal("zapisana", Assert.Single(await repository.GetMessages(1, 10, "", null)).Title);
    }
}
