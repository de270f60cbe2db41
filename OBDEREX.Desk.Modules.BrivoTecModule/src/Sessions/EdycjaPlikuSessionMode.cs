/*
 * Runs one file-editing session: Run downloads a file through ApiFileProvider, writes it to local
 * storage, opens it with an external process and watches it, and each reported change uploads a
 * copy of the file back through the same provider. Run stores the start arguments, the
 * cancellation token and the local path in fields, and the change handler reads them later, so
 * those fields must be set before watching starts. Each upload runs as a background task that
 * copies the file to a temporary snapshot and sends that snapshot, not the file the editor holds
 * open. Progress and errors are reported as messages to the group client.
 */
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.IO;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Desktop.Models;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Providers;
using OBDEREX.Desk.Modules.BrivoTecModule.Common.Session;
using OBDEREX.Desk.Modules.BrivoTecModule.Extensions;
using OBDEREX.Desk.Modules.BrivoTecModule.Managers;
using OBDEREX.Desk.Watcher;
using Serilog;
using Serilog.Context;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Sessions;

public sealed class EdycjaPlikuSessionMode : ISessionMode
{
    private readonly IProcessesManager _processesManager;
    private readonly IRecentDocs _recentDocs;
    private readonly IStorageProvider _storageProvider;
    private readonly ISystemWatcherManager _systemWatcherManager;
    /// <summary>
    /// Null until Run assigns it; the cancellation callback and the upload handler both read its
    /// Token, Url and Proxy.
    /// </summary>
    private ArgumentyStartuResponse? _argumenty;
    /// <summary>
    /// Kept so background uploads and the delay helper observe the same cancellation as the
    /// session.
    /// </summary>
    private CancellationToken _cancellationToken;

    /// <summary>
    /// Konstruktor obiektu.
    /// </summary>
    public EdycjaPlikuSessionMode(IApiFileProvider apiFileProvider, IMessageGroupClient messageGroupClient,
        ILogger logger, IProcessesManager processesManager, IRecentDocs recentDocs,
        IStorageProvider storageProvider, ISystemWatcherManager systemWatcherManager)
    {
        _processesManager = processesManager ?? throw new ArgumentNullException(nameof(processesManager));
        _recentDocs = recentDocs ?? throw new ArgumentNullException(nameof(recentDocs));
        _storageProvider = storageProvider ?? throw new ArgumentNullException(nameof(storageProvider));
        _systemWatcherManager = systemWatcherManager ?? throw new ArgumentNullException(nameof(systemWatcherManager));
        ApiFileProvider = apiFileProvider ?? throw new ArgumentNullException(nameof(apiFileProvider));
        MessageGroupClient = messageGroupClient ?? throw new ArgumentNullException(nameof(messageGroupClient));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    private IApiFileProvider ApiFileProvider { get; }
    private IMessageGroupClient MessageGroupClient { get; }
    private ILogger Logger { get; }
    /// <summary>
    /// Static, so it is shared by every instance; Run replaces it with the local path string, and
    /// that object is then passed to every WyslijPlik call.
    /// </summary>
    private static object Locker { get; set; } = new object();
    private bool IsDisposed { get; set; }
    /// <summary>
    /// Empty until Run stores the path returned by WriteFileToPath; uploads read the file at this
    /// path.
    /// </summary>
    private string File { get; set; } = string.Empty;
    public string Name { get; set; } = "Edycja Pliku";

    /// <summary>
    /// Uruchomienie trybu.
    /// </summary>
    public async Task Run(ArgumentyStartuResponse startArgs, CancellationToken cancellationToken = default)
    {
        // Both fields are assigned before the callback is registered because the callback reads
        // _argumenty.
        _cancellationToken = cancellationToken;
        _argumenty = startArgs;
        // If the token is already cancelled, Register runs the callback at once on this thread;
        // Dispose only sets IsDisposed and does not stop the watcher or the process.
        _cancellationToken.Register(() =>
        {
            Logger.Information("EdycjaPlikuSessionMode zakończono {File} {Token}", File, _argumenty.Token);
            Dispose();
        });

        (var response, var streamContent) = await ApiFileProvider.PobierzPlikRp(startArgs.Token, startArgs.Url, startArgs.Proxy);
        // The property pattern is false for a null stream, so a null stream with a non-null
        // response passes this check.
        if ((streamContent is { Length: 0 }) || response is null)
        {
            Logger.Verbose("Run Wystąpił problem z pobraniem {Arguments} {Response}", _argumenty, (response, streamContent));
            await MessageGroupClient.SendError(Name, "Wystąpił problem", $"Wystąpił problem z pobraniem pliku {startArgs.Token} " +
                                                                         "HasFlagSystem BRIVOTEC zwrócił pusty plik");
            return;
        }

        // Repeats the empty-file check but reads Length only when the stream reports CanSeek.
        if ((streamContent is { CanSeek: true }) && (streamContent.Length == 0))
        {
            Logger.Verbose("Run Wystąpił problem z pobraniem {Arguments} {Response}", _argumenty, (response, streamContent));
            await MessageGroupClient.SendError(Name, "Wystąpił problem", $"Wystąpił problem z pobraniem pliku {startArgs.Token} " +
                                                                         "HasFlagSystem BRIVOTEC zwrócił pusty plik");
            return;
        }

        // WriteFileToPath returns the local path, which becomes the path that is launched, watched
        // and uploaded.
        File = await _storageProvider.WriteFileToPath(streamContent, startArgs.FileMonitorIdInstancji, response.Name);
        Locker = File;
        // The process handle is disposed by the using declaration when Run returns.
        using var process = _processesManager.LaunchFile(File);
        // The downloaded stream is no longer needed after it has been written to disk.
        await streamContent.DisposeAsync();

        using var watcher = _systemWatcherManager;
        // The handler is attached before StartWatch so changes reported as soon as watching begins
        // are not lost.
        watcher.OnChange += WatcherOnChange;

        // A missing process is only logged; Run does not return here, but the try block then has
        // nothing to wait on and the session ends right after StartWatch completes.
        if (process is null)
        {
            Logger.Error("Brak procesu aktywacji po wystartowaniu pliku {Process}", process);
        }

        await watcher.StartWatch(File, startArgs.FileMonitorIdInstancji, cancellationToken);

        try
        {
            if (process is not null)
            {
                // Cancelling the token makes this throw OperationCanceledException, which the
                // catch logs, so the end-of-observation message is skipped.
                await process.WaitForExitAsync(_cancellationToken);
            }

            await MessageGroupClient.SendInformationEdycjaPliku(Name, "Edycja Pliku", $"Koniec obserwacji {File}");
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Wystąpił problem z zamknięciem sesji pliku {File}", File);
        }
        finally
        {
            // Runs on both the normal and the failed path, so watching stops whenever Run leaves
            // the try block.
            watcher.StopWatch();
        }
    }

    /// <summary>
    ///     Zwalnia zasoby
    /// </summary>
    public void Dispose()
    {
        // Finalization is suppressed because Dispose(true) has already run.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    ///     Destruktor
    /// </summary>
    ~EdycjaPlikuSessionMode()
    {
        // Passes false, so Dispose(bool) returns without changing any state.
        Dispose(false);
    }

    /// <summary>
    /// OnChange
    /// </summary>
    private void WatcherOnChange(object? sender, SystemWatcherEventArgs e)
    {
        WysylajDoSystemu(e);
    }
    /// <summary>
    /// Tries to open the file for reading until it succeeds, the timeout elapses or the token is
    /// cancelled; the broad share flags let an editor keep the file open for writing or deletion.
    /// With a 1 s timeout and a 150 ms interval this makes roughly seven attempts.
    /// </summary>
    private static async Task<FileStream> OpenForReadWithRetryAsync(string path, TimeSpan timeout, TimeSpan pollInterval, CancellationToken ct)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Exception? last = null;

        // A token cancelled before the loop starts skips it, and the IOException below is thrown
        // with a null inner exception.
        while (sw.Elapsed < timeout && !ct.IsCancellationRequested)
        {
            try
            {
                return new FileStream(
                    path,
                    new FileStreamOptions
                    {
                        Mode = FileMode.Open,
                        Access = FileAccess.Read,
                        Share = FileShare.Read | FileShare.Write | FileShare.Delete,
                        Options = FileOptions.SequentialScan | FileOptions.Asynchronous
                    });
            }
            catch (IOException ex) { last = ex; }
            catch (UnauthorizedAccessException ex) { last = ex; }

            // A token cancelled during the wait makes Task.Delay throw TaskCanceledException
            // instead of the IOException below.
            await Task.Delay(pollInterval, ct);
        }

        // The last IOException or UnauthorizedAccessException is kept as the inner exception.
        throw new IOException($"Could not open file '{path}' for read within {timeout}.", last);
    }
    /// <summary>
    /// Copies the current content to a separate file so the upload reads a stable copy while the
    /// editor may still write to the original.
    /// </summary>
    private static async Task CreateFileSnapshotAsync(string sourcePath, string destPath, CancellationToken ct)
    {
        var src = await OpenForReadWithRetryAsync(sourcePath, TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(150), ct);
        await using (src)
        {
            // FileMode.Create truncates or replaces any existing file at destPath.
            var dst = new FileStream(
                destPath,
                new FileStreamOptions
                {
                    Mode = FileMode.Create,
                    Access = FileAccess.Write,
                    Share = FileShare.Read, // inni mogą sobie czytać temp
                    Options = FileOptions.Asynchronous
                });
            await using (dst)
            {
                // Copies in 81920-byte chunks and flushes before both streams are closed.
                await src.CopyToAsync(dst, 81920, ct);
                await dst.FlushAsync(ct);
            }
        }
    }
    /// <summary>
    /// Wysyłanie do systemu.
    /// </summary>
    private void WysylajDoSystemu(SystemWatcherEventArgs e)
    {
        Logger.Information("Zauważono zmianę w pliku {Path} {Token}",e.Path,_argumenty.Token);
    
        // The upload is started without being awaited so the watcher event returns at once; each
        // change starts its own task with its own temporary file. The continuation logs only when
        // the task faults.
        _ = Task.Run(async () =>
        {
            var fi = new FileInfo(File);

            // Cancellation is checked only once, before the upload starts.
            if (_cancellationToken.IsCancellationRequested)
            {
                await MessageGroupClient.SendInformationEdycjaPliku(Name, "Edycja Pliku",
                    "Anulowano wysyłanie pliku " + fi.Name + " do systemu EZD.");
                await Task.CompletedTask;
                return;
            }
            try
            {
                await MessageGroupClient.SendInformationEdycjaPliku(Name, "Edycja Pliku",
                    "Rozpoczynam wysyłanie pliku " + fi.Name + " do systemu EZD.");
                
                // A random GUID in N format keeps the name unique, and the original extension is
                // kept.
                var tempFile = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}{fi.Extension}");
                await CreateFileSnapshotAsync(File, tempFile, _cancellationToken);
                // Integer division gives whole kilobytes: a 1500-byte snapshot is reported as 1
                // KB.
                var rozmiar = new FileInfo(tempFile).Length / 1024;
                await using var src = await OpenForReadWithRetryAsync(tempFile, TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(150), _cancellationToken);
                // Both properties are attached to every log event written inside this scope.
                using (LogContext.PushProperty("RozmiarPlikuKB", rozmiar))
                using (LogContext.PushProperty("File", File))
                {
                    var status = await ApiFileProvider.WyslijPlik(_argumenty.Token, _argumenty.Url, _argumenty.Proxy, src, Locker);

                    // Only 200 OK counts as success; any other status is reported as an error
                    // message that includes the code and the size.
                    if (status != System.Net.HttpStatusCode.OK)
                    {
                        Logger?.Error("Wystąpił problem z wysłaniem {Name} {Token}", fi.Name, _argumenty.Token);
                        await MessageGroupClient.SendError(Name, "Wystąpił problem",
                            $"Wystąpił problem z wysłaniem pliku {fi.Name} kod odpowiedzi {status} {rozmiar} KB do systemu EZD.");
                    }
                    else
                    {
                        Logger?.Information("Pomyślnie wysłano plik {Name} do systemu EZD {Token}", fi.Name, _argumenty.Token);
                        await MessageGroupClient.SendInformationEdycjaPliku(Name, "Edycja Pliku",
                            $"Wysłano plik {fi.Name} o wielkości {rozmiar} KB do systemu EZD.");
                    }
                    // A failed delete is only logged as a warning and does not change the reported
                    // result.
                    try
                    {
                        System.IO.File.Delete(tempFile);
                    }
                    catch
                    {
                        Logger?.Warning("Nie udało się usunąć pliku tymczasowego {TempFile}", tempFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while copying, opening or sending ends here, and ex.Message is
                // included in the error sent to the group.
                Logger?.Error(ex, "Wystąpił problem z wysłaniem {Name} do systemu EZD {Token}", fi.Name, _argumenty.Token);
                await MessageGroupClient.SendError(Name, "Wystąpił problem do systemu EZD",
                    $"Wystąpił problem z wysłaniem pliku {fi.Name} do systemu EZD " +
                    $"{ex.Message}");
            }
        }).ContinueWith(t => Logger?.Error(t.Exception, "Wystąpił problem z wysłaniem {File} do systemu EZD", File),
            TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    ///     Logika opóźnienia.
    /// </summary>
    private async Task DelayLogicBasedOnExtension(FileInfo fi)
    {
        // The comparison ignores case: "Raport.XLSX" gives ".xlsx". If the setting for a matching
        // extension is missing, the chain falls through to the general setting; a ".xls" file with
        // no XlsWysylkaOpoznienie setting waits WszystkieWysylkaOpoznienie milliseconds.
        var extension = fi.Extension.ToLower();

        if (extension == ".xls" && OBDEREX.Desk.Common.Settings.SettingsContainer.Instance.GetSettingInt(
                OBDEREX.Desk.Common.Settings.SettingsKeys.XlsWysylkaOpoznienie, out var opoznienieXls))
        {
            await Task.Delay(opoznienieXls, _cancellationToken);
        }
        else if (extension == ".xlsx" && OBDEREX.Desk.Common.Settings.SettingsContainer.Instance.GetSettingInt(
                     OBDEREX.Desk.Common.Settings.SettingsKeys.XlsxWysylkaOpoznienie, out var opoznienieXlsx))
        {
            await Task.Delay(opoznienieXlsx, _cancellationToken);
        }
        else if (extension == ".doc" && OBDEREX.Desk.Common.Settings.SettingsContainer.Instance.GetSettingInt(
                     OBDEREX.Desk.Common.Settings.SettingsKeys.DocWysylkaOpoznienie, out var opoznienieDoc))
        {
            await Task.Delay(opoznienieDoc, _cancellationToken);
        }
        else if (extension == ".docx" && OBDEREX.Desk.Common.Settings.SettingsContainer.Instance.GetSettingInt(
                     OBDEREX.Desk.Common.Settings.SettingsKeys.DocxWysylkaOpoznienie, out var opoznienieDocx))
        {
            await Task.Delay(opoznienieDocx, _cancellationToken);
        }
        else
        {
            if (OBDEREX.Desk.Common.Settings.SettingsContainer.Instance.GetSettingInt(
                    OBDEREX.Desk.Common.Settings.SettingsKeys.WszystkieWysylkaOpoznienie, out var opoznienie))
            {
                await Task.Delay(opoznienie, _cancellationToken);
            }
        }
    }

    /// <summary>
    ///     Zwalnia zasoby
    /// </summary>
    /// <param name="disposing">Usuwanie zasobów</param>
    private void Dispose(bool disposing)
    {
        // Skips finalizer calls and repeated calls; disposal only sets IsDisposed.
        if (!disposing || IsDisposed)
        {
            return;
        }

        IsDisposed = true;
    }
}
