using System.IO;

namespace OBDEREX.Desk.Watcher.Interfaces;

/// <summary>
/// Operations with events of changes file.
/// </summary>
public interface ISystemWatcherEventManager
{
    /// <summary>
    /// Event changes.
    /// </summary>
    event EventHandler<SystemWatcherEventArgs> Change;

    /// <summary>
    /// Create and call Event Change.
    /// </summary>
    /// <param name="id">Id of monitatored file.</param>
    /// <param name="pathFull">Full path of monitatored file.</param>
    /// <param name="changeType">Change type.</param>
    /// <returns>Event generated data.</returns>
    public SystemWatcherEventArgs Send(
        string id,
        string pathFull,
        WatcherChangeTypes changeType);
}
