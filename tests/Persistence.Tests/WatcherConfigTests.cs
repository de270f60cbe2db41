/*
 * Drives SystemWatcherDebounce against a temporary database, with a stub IOfficeVersion in place
 * of the installed office suites. Each test registers in Splat a factory for the internal config
 * repository on that database. When the table has no IgnorujPierwszaZmiane entry, a Debounce call
 * stores isMicrosoftOffice or isLibreOffice under that key and sets the matching bool in
 * SettingsContainer. The theory cases show a Microsoft Office version wins even with LibreOffice
 * present, and with neither present the LibreOffice choice is stored. The other tests check that a
 * stored choice is kept, that two watchers' changes in one window are both reported, and that
 * SystemWatcher maps a watch id back to its path.
 */
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Persistence.SqlLite.Repositories;
using OBDEREX.Desk.Watcher;
using QUADARIO.Module.Common.Interfaces;
using Serilog;
using Splat;

namespace Persistence.Tests;

/// <summary>
/// The watcher's "ignore the first change" default, chosen from the installed office suite and
/// kept in the internal config table.
/// </summary>
public class WatcherConfigTests
{
    /// <summary>
    /// Returns the fixed versions given to it, so each case picks what counts as installed.
    /// </summary>
    private sealed class Office(double? msOffice, string libreOffice) : IOfficeVersion
    {
        public double? GetOfficeVersion() => msOffice;
        public string GetLibreOfficeVersion() => libreOffice;
    }

    [Theory]
    [InlineData(null, null, "isLibreOffice", false)]
    [InlineData(16.0, null, "isMicrosoftOffice", true)]
    [InlineData(16.0, "7.6", "isMicrosoftOffice", true)]
    public void Debounce_stores_the_default_for_the_installed_office(double? msOffice, string libreOffice, string stored, bool ignoreFirstChange)
    {
        using var db = new TempDatabase();
        // The debounce's constructor takes no repository, so the factory registered here is how it
        // reaches the temporary database.
        Locator.CurrentMutable.Register<IInternalConfigRepository>(() => new InternalConfigRepository(db.Bootstrap));
        using var watcher = new FileSystemWatcher(db.Directory);
        using var debounce = new SystemWatcherDebounce(new LoggerConfiguration().CreateLogger(), new Office(msOffice, libreOffice));

        // The watcher is never enabled, so no events arrive and only the default-choosing step of
        // Debounce runs.
        debounce.Debounce<FileSystemWatcher, FileSystemEventArgs>(watcher, _ => { }, nameof(FileSystemWatcher.Changed));

        // A separate repository reads what the debounce stored.
        using var repository = new InternalConfigRepository(db.Bootstrap);
        Assert.Equal(stored, repository.GetValueByKey(SettingsKeys.IgnorujPierwszaZmiane));
        Assert.True(SettingsContainer.Instance.GetSettingBool(SettingsKeys.IgnorujPierwszaZmiane, out var value));
        Assert.Equal(ignoreFirstChange, value);
    }

    [Fact]
    public void Debounce_keeps_a_stored_choice()
    {
        using var db = new TempDatabase();
        Locator.CurrentMutable.Register<IInternalConfigRepository>(() => new InternalConfigRepository(db.Bootstrap));
        using (var repository = new InternalConfigRepository(db.Bootstrap))
            repository.SetValueByKey(SettingsKeys.IgnorujPierwszaZmiane, "isLibreOffice");
        using var watcher = new FileSystemWatcher(db.Directory);
        // A Microsoft Office version is given, which on an empty table would store
        // isMicrosoftOffice.
        using var debounce = new SystemWatcherDebounce(new LoggerConfiguration().CreateLogger(), new Office(16.0, null));

        debounce.Debounce<FileSystemWatcher, FileSystemEventArgs>(watcher, _ => { }, nameof(FileSystemWatcher.Changed));

        using var reread = new InternalConfigRepository(db.Bootstrap);
        Assert.Equal("isLibreOffice", reread.GetValueByKey(SettingsKeys.IgnorujPierwszaZmiane));
        // A single row shows the debounce neither overwrote the stored choice nor added a second
        // entry.
        Assert.Equal(1, reread.Count());
    }

    [Fact]
    public void Changes_of_two_watched_files_in_one_window_are_both_reported()
    {
        using var db = new TempDatabase();
        Locator.CurrentMutable.Register<IInternalConfigRepository>(() => new InternalConfigRepository(db.Bootstrap));
        // Set to false so the first change of each file is reported rather than skipped.
        SettingsContainer.Instance.AddOrUpdateSettingBool(SettingsKeys.IgnorujPierwszaZmiane, false);
        // Both files exist before the watchers start, so the writes below raise Changed.
        File.WriteAllText(Path.Combine(db.Directory, "a.txt"), "1");
        File.WriteAllText(Path.Combine(db.Directory, "b.txt"), "1");
        var reported = new System.Collections.Concurrent.ConcurrentQueue<string>();
        using var debounce = new SystemWatcherDebounce(new LoggerConfiguration().CreateLogger(), new Office(null, null));
        using var first = new FileSystemWatcher(db.Directory, "a.txt");
        using var second = new FileSystemWatcher(db.Directory, "b.txt");
        foreach (var watcher in new[] { first, second })
        {
            // The 30 s window is longer than the 10 s wait below. Both names must therefore come
            // through inside one window, so one watcher's change must not hide the other's.
            debounce.Debounce<FileSystemWatcher, FileSystemEventArgs>(watcher, TimeSpan.FromSeconds(30), x => reported.Enqueue(x.EventArgs.Name), nameof(FileSystemWatcher.Changed));
            watcher.EnableRaisingEvents = true;
        }

        File.WriteAllText(Path.Combine(db.Directory, "a.txt"), "2");
        File.WriteAllText(Path.Combine(db.Directory, "b.txt"), "2");

        Assert.True(SpinWait.SpinUntil(() => reported.Contains("a.txt") && reported.Contains("b.txt"), TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public async Task Watch_gives_the_id_while_the_file_is_watched()
    {
        using var db = new TempDatabase();
        Locator.CurrentMutable.Register<IInternalConfigRepository>(() => new InternalConfigRepository(db.Bootstrap));
        var file = Path.Combine(db.Directory, "pismo.txt");
        File.WriteAllText(file, "tekst");
        using var debounce = new SystemWatcherDebounce(new LoggerConfiguration().CreateLogger(), new Office(16.0, null));
        using var watcher = new SystemWatcher(new SystemWatcherEventManager(), new SystemWatcherMessageBusManager(), debounce);

        // WaitAsync bounds the wait to 5 s. The returned id must then map back to the watched path
        // through DictionaryGet.
        var id = await watcher.Watch(file).WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(file, watcher.DictionaryGet(id));
    }
}
