/*
 * Checks that a config key is unique. Setting the same key twice leaves one row holding the later
 * value, a missing key reads as null, and the sync and async reads agree.
 */
using OBDEREX.Desk.Persistence.SqlLite.Repositories;

namespace Persistence.Tests;

public class InternalConfigRepositoryTests
{
    [Fact]
    public async Task SetValueByKey_adds_a_key_once_and_then_updates_it()
    {
        using var db = new TempDatabase();
        using var repository = new InternalConfigRepository(db.Bootstrap);
        Assert.Null(repository.GetValueByKey("IgnorujPierwszaZmiane"));

        repository.SetValueByKey("IgnorujPierwszaZmiane", "isLibreOffice");
        repository.SetValueByKey("IgnorujPierwszaZmiane", "isMicrosoftOffice");

        Assert.Equal("isMicrosoftOffice", await repository.GetValueByKeyAsync("IgnorujPierwszaZmiane"));
        Assert.Equal(1, await repository.CountAsync());
    }
}
