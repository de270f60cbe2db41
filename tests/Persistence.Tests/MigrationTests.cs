/*
 * Checks the SQLite bootstrap. A fresh start creates the file with every expected table, and
 * running the bootstrap again on an existing file keeps the rows already written.
 */
using Dapper;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;

namespace Persistence.Tests;

public class MigrationTests
{
    [Fact]
    public void Initjalize_creates_the_database_file_with_every_table()
    {
        using var db = new TempDatabase();

        Assert.True(File.Exists(db.Bootstrap.DatabasePath));
        using var connection = db.Bootstrap.CreateConnection();
        // sqlite_master lists each table in the file by name.
        var tables = connection.Query<string>("SELECT name FROM sqlite_master WHERE type = 'table'").ToList();
        Assert.Contains(Tables.Log, tables);
        Assert.Contains(Tables.Messages, tables);
        Assert.Contains(Tables.InternalConfig, tables);
        Assert.Contains(Tables.Wiazania, tables);
        Assert.Contains(Tables.GrupaJezykowa, tables);
        Assert.Contains(Tables.GrupaJezykowaInput, tables);
        Assert.Contains(Tables.GrupaJezykowaInputValues, tables);
    }

    [Fact]
    public void A_later_start_on_the_same_file_keeps_the_data()
    {
        using var db = new TempDatabase();
        // The first repository is disposed before a second bootstrap opens the same file.
        using (var repository = new InternalConfigRepository(db.Bootstrap))
            repository.SetValueByKey("klucz", "wartosc");

        // A new bootstrap on the same path runs Initjalize again, as a later start would. The
        // value written through the first bootstrap must still be readable.
        var again = new DatabaseBootstrap(db.Bootstrap.DatabasePath);
        again.Initjalize();

        using var reopened = new InternalConfigRepository(again);
        Assert.Equal("wartosc", reopened.GetValueByKey("klucz"));
    }
}
