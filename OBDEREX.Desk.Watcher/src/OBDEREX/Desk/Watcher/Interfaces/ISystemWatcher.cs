namespace OBDEREX.Desk.Watcher.Interfaces;

/// <summary>
/// System watcher.
/// </summary>
public interface ISystemWatcher : IDisposable
{
    /// <summary>
    /// Gets watcher.
    /// </summary>
    ISystemWatcherEventManager Watcher { get; set; }

    /// <summary>
    /// Watch directory or file.
    /// </summary>
    /// <param name="filePath">File path.</param>
    /// <returns>File id.</returns>
    Task<string> Watch(string filePath);

    /// <summary>
    /// Add changed file to dictionary.
    /// </summary>
    /// <param name="fi">File info.</param>
    /// <param name="id">Id.</param>
    void AddToDictionary(FileInfo fi, string id);

    /// <summary>
    /// Get data by Id or PathFull from dictionary.
    /// </summary>
    /// <param name="data">Id or PathFull.</param>
    /// <returns>If finded - Id, if not finded - empty string.</returns>
    string DictionaryGet(string data);

    /// <summary>
    /// Stop watch.
    /// </summary>
    void Stop();

    /// <summary>
    /// Stop watch.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    void Stop(CancellationToken cancellationToken);
}
