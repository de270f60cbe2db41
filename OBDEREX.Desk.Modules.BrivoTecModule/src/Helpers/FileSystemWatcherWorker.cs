/*
 * Watches one existing file through a FileSystemWatcher on its parent directory and passes each
 * create, change, rename or delete event for that name to a caller-supplied action. Watch keeps
 * the path, token and action in fields, starts the watcher, then polls every 100 ms until the
 * token is cancelled or StopWatch clears the watching flag. The returned task therefore stays
 * pending for the whole watch. Because a call's state lives in fields, a second Watch call on the
 * same instance overwrites the first.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Watcher;
using Serilog;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Helpers;

public class FileSystemWatcherWorker : IFileSystemWatcherWorker, IDisposable
{
    private readonly ILogger? _logger;
    private string? _pathToFile;
    private CancellationToken _cancellationToken;
    private FileSystemWatcher? _watcher;
    private bool _isWatching;
    private Action<(object sender, FileSystemEventArgs e)> _action;
    public FileSystemWatcherWorker(ILogger? logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    } 
    /// <summary>
    /// Watch the file and call action when change detected.
    /// </summary>
    public async Task Watch(string pathToFile, CancellationToken cancellationToken, Action<(object sender, FileSystemEventArgs e)> action)
    {
        if (!File.Exists(pathToFile))
        {
            throw new FileNotFoundException(pathToFile);
        }

        _pathToFile = pathToFile;
        _cancellationToken = cancellationToken;
        _action = action;

        var fileInfo = new FileInfo(_pathToFile);
        
        _watcher = new FileSystemWatcher();
        // The filter is the bare file name, so only an entry with exactly that name in this
        // directory raises events.
        _watcher.Path = fileInfo?.Directory?.FullName ?? throw new Exception("Directory not found");
        _watcher.Filter = fileInfo!.Name;
        // FileName reports creation, deletion and renames; Size and LastWrite make content writes
        // raise Changed.
        _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite;

        // Add event handlers.
        _watcher.Created += FileChange;
        _watcher.Changed += FileChange;
        _watcher.Renamed += FileChange;
        _watcher.Deleted += FileChange;
        _watcher.EnableRaisingEvents = true;
        _watcher.InternalBufferSize = 65536;
        _isWatching = true;
        // Begin watching.

        // Keep the thread running until cancellation is requested.
        do
        {
            // This exit disposes the watcher; an exit through the while condition after a delay
            // skips Dispose and only switches events off below.
            if (_cancellationToken.IsCancellationRequested || _isWatching == false)
            {
                _watcher.EnableRaisingEvents = false;
                Dispose();
                break;
            }

            // The delay takes no token, so a stop or a cancellation is noticed within about 100
            // ms.
            await Task.Delay(100);
        } while (!_cancellationToken.IsCancellationRequested);


        // Stop watching when cancellation is requested.
        _watcher.EnableRaisingEvents = false;
        _logger?.Information("FileSystemWatcher disposed for file {File}", _pathToFile);
    }

    public void StopWatch()
    {
        _logger?.Information("Stopping FileSystemWatcher for file {File}", _pathToFile);
        _isWatching = false;
    }

    private void FileChange(object sender, FileSystemEventArgs e)
    {
        _logger?.Debug("File change detected {ChangeType} for file {File}", e.ChangeType, e.FullPath);
        // Runs on the watcher's event thread, not on the Watch polling loop.
        _action.Invoke((sender, e));
    }

    public void Dispose()
    {
        _logger?.Information("Disposing FileSystemWatcher for file {File}", _pathToFile);
        _watcher?.Dispose();
    }
}
