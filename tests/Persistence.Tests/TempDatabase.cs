/*
 * Gives each test its own migrated database file in a uniquely named folder. Tests here also
 * change process-wide state such as environment variables and the Splat locator, so parallel runs
 * are off for the assembly.
 */
using Microsoft.Data.Sqlite;
using OBDEREX.Desk.Persistence.SqlLite;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Persistence.Tests;

/// <summary>A migrated database in a temporary folder, removed on dispose.</summary>
public sealed class TempDatabase : IDisposable
{
    public TempDatabase()
    {
        Directory = Path.Combine(Path.GetTempPath(), "persistence-tests-" + Guid.NewGuid().ToString("N"));
        Bootstrap = new DatabaseBootstrap(Path.Combine(Directory, DatabaseBootstrap.DatabaseFileName));
        Bootstrap.Initjalize();
    }

    public string Directory { get; }

    public DatabaseBootstrap Bootstrap { get; }

    public void Dispose()
    {
        // Pooled connections can hold the file open, so the pools are cleared before the folder is
        // deleted.
        SqliteConnection.ClearAllPools();
        System.IO.Directory.Delete(Directory, true);
    }
}
