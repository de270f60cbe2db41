/*
 * Turns raw change events for one file into debounced OnChange notifications tagged with a session
 * id. StartWatch creates the queue and starts QueueProcessor on the thread pool. It then waits for
 * the file to stop changing, hands FileChange to the watcher worker and awaits both tasks.
 * FileChange drops temporary and system files and enqueues the rest, while QueueProcessor drains
 * the queue and raises OnChange for the last event of each burst. StopWatch, Dispose and token
 * cancellation end the loops through the worker's stop flag, _isWatching and the token.
 */
using System.Collections.Concurrent;
using OBDEREX.Desk.Modules.BrivoTecModule.Helpers;
using OBDEREX.Desk.Watcher;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Managers;

internal class SystemWatcherManager : ISystemWatcherManager, IDisposable
{
    private readonly ILogger _logger;

    private readonly ITemporaryAndSystemFileDetector _temporaryAndSystemFileDetector;

    private readonly IFileSystemWatcherWorker _fileSystemWatcherWorker;

    public SystemWatcherManager(ILogger logger, ITemporaryAndSystemFileDetector temporaryAndSystemFileDetector,
        IFileSystemWatcherWorker fileSystemWatcherWorker)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _temporaryAndSystemFileDetector = temporaryAndSystemFileDetector ?? throw new ArgumentNullException(nameof(temporaryAndSystemFileDetector));
        _fileSystemWatcherWorker = fileSystemWatcherWorker ?? throw new ArgumentNullException(nameof(fileSystemWatcherWorker));
    }

    private bool _isWatching;
    
    /// <summary>
    /// Created in StartWatch before the worker starts, so FileChange never enqueues into a null
    /// queue; watcher threads enqueue while QueueProcessor dequeues.
    /// </summary>
    private ConcurrentQueue<(string id, string pathFull, WatcherChangeTypes changeType)> _eventQueue;

    public event EventHandler<SystemWatcherEventArgs>? OnChange;

    private void SendToQue(string id, string pathFull, WatcherChangeTypes changeType)
    {
        _logger.Debug("SystemWatcherManager Enqueue {File} session {ID}", pathFull, id);
        _eventQueue.Enqueue((id, pathFull, changeType));
    }

    public SystemWatcherEventArgs? Send(string id, string pathFull, WatcherChangeTypes changeType)
    {
        // With no subscribers, no event args are built and null is returned.
        if (OnChange == null)
        {
            return null;
        }

        // The local copy keeps a concurrent unsubscribe from nulling the handler between the check
        // and the call.
        EventHandler<SystemWatcherEventArgs>? onChange = OnChange;
        SystemWatcherEventArgs e = new SystemWatcherEventArgs(id, pathFull, changeType);
        onChange?.Invoke(this, e);
        return e;
    }

    private string? Id { get; set; }

    public async Task StartWatch(string path, string id, CancellationToken cancellationToken)
    {
        _logger.Information("SystemWatcherManager rozpoczęto watch dla {File} session {ID}", path, id);
        // Shutdown depends on this token, so a token that can never be cancelled is rejected at
        // once.
        if (!cancellationToken.CanBeCanceled)
        {
            throw new ArgumentException("CancellationToken must be cancellable", "cancellationToken");
        }

        Id = id;
        _isWatching = true;
        // Cancellation calls Dispose, which calls StopWatch, stopping the worker's loop and
        // clearing _isWatching for QueueProcessor.
        cancellationToken.Register(() =>
        {
            _logger.Information("SystemWatcherManager zakończono {File} session {ID}", path, Id);
            Dispose();
        });
        _eventQueue = new ConcurrentQueue<(string id, string pathFull, WatcherChangeTypes changeType)>();
        //Uruchomienie procesora kolejki
        var kolejkaTask = Task.Run(() => QueueProcessor(cancellationToken), cancellationToken);

        //Uruchomienie watcha
        var fileInfo = new FileInfo(path);

        // With these values watching starts after about 1 s if the file stays unchanged, or after
        // about 2 s if it keeps changing; either way the worker then starts.
        await FirstStabilizationWait(fileInfo, cancellationToken, window: TimeSpan.FromMilliseconds(1000),
            checkInterval: TimeSpan.FromMilliseconds(200), maxWait: TimeSpan.FromMilliseconds(2000));
        var watchTask = _fileSystemWatcherWorker.Watch(path, cancellationToken, FileChange);
        await Task.WhenAll(kolejkaTask, watchTask);
    }

    private void FileChange((object sender, FileSystemEventArgs e) change)
    {
        if (_temporaryAndSystemFileDetector.IsTempOrSystem(change.e.FullPath))
        {
            return;
        }

        // Events carry the Id set by the latest StartWatch call.
        SendToQue(Id, change.e.FullPath, change.e.ChangeType);
    }

    private async Task QueueProcessor(CancellationToken cancellationToken)
    {
        _logger.Information("SystemWatcherManager QueueProcessor rozpoczęto session {ID}", Id);
        var toProcess = new List<(string id, string pathFull, WatcherChangeTypes changeType)>();
        // Its Task.Delay calls take the token, so cancellation can end this task as cancelled and
        // skip the closing log; otherwise the loop ends when StopWatch clears _isWatching.
        while (!cancellationToken.IsCancellationRequested && _isWatching)
        {
            // Debounce: each dequeued event is held and followed by a 100 ms pause. Once the queue
            // is found empty, only the last held event is raised. For example, Changed events at
            // 0, 40 and 80 ms are dequeued at about 0, 100 and 200 ms, and a single OnChange for
            // the third follows.
            if (_eventQueue.TryDequeue(out var change))
            {
                _logger.Debug("SystemWatcherManager {File} session {ID}", change.pathFull, Id);
                toProcess.Add(change);
                //czekamy 100 ms
                await Task.Delay(100, cancellationToken);
            }
            else if (toProcess.Count > 0)
            {
                var last = toProcess[^1];
                Send(last.id, last.pathFull, last.changeType);
                toProcess.Clear();
            }
            else
            {
                // Wait before checking again
                await Task.Delay(100, cancellationToken);
            }
        }

        _logger.Information("SystemWatcherManager QueueProcessor zakończono session {ID}", Id);
    }

    public void StopWatch()
    {
        _fileSystemWatcherWorker.StopWatch();
        _isWatching = false;
    }

    /// <summary>
    /// Poczekaj aż plik przestanie się zmieniać przez określony czas.
    /// </summary>
    /// <param name="window">Czas bez zmian</param>
    /// <param name="checkInterval">Jak często sprawdzać</param>
    /// <param name="maxWait">max czas</param>
    private async Task FirstStabilizationWait(
        FileInfo fileInfo,
        CancellationToken cancellationToken,
        TimeSpan window,
        TimeSpan checkInterval,
        TimeSpan maxWait)
    {
        // Reading Length throws FileNotFoundException for a missing file, so StartWatch fails here
        // before the worker's own existence check.
        long lastSize = fileInfo.Length;
        DateTime lastWriteTime = fileInfo.LastWriteTimeUtc;
        DateTime stableSince = DateTime.UtcNow;
        DateTime start = DateTime.UtcNow;

        while (true)
        {
            await Task.Delay(checkInterval, cancellationToken);
            fileInfo.Refresh();

            // The file is stable once its size and write time have matched since stableSince for
            // the whole window, which each observed change resets.
            if (fileInfo.Length == lastSize && fileInfo.LastWriteTimeUtc == lastWriteTime)
            {
                if ((DateTime.UtcNow - stableSince) >= window)
                {
                    // Plik ustabilizowany
                    _logger.Information("File {File} stabilized for session {ID}", fileInfo.FullName, Id);
                    return;
                }
            }
            else
            {
                // Plik ciągle się zmienia
                lastSize = fileInfo.Length;
                lastWriteTime = fileInfo.LastWriteTimeUtc;
                stableSince = DateTime.UtcNow;
            }

            // This is checked after the stability test, so a file still changing at maxWait is
            // logged as a timeout and watching starts anyway.
            if ((DateTime.UtcNow - start) >= maxWait)
            {
                _logger.Warning("File {File} stabilization timed out for session {ID}", fileInfo.FullName, Id);
                return;
            }

            if (cancellationToken.IsCancellationRequested)
                break;
        }
    }

    public void Dispose()
    {
        StopWatch();
        GC.SuppressFinalize(this);
    }
}
