using System.IO;

namespace OBDEREX.Desk.Watcher.Interfaces;

/// <summary>
/// Operations with events of changes file into Message Bus.
/// </summary>
public interface ISystemWatcherMessageBusManager
{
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
