using System.IO;
using OBDEREX.Desk.Watcher.Interfaces;
using Serilog;

namespace OBDEREX.Desk.Watcher;
#pragma warning restore CA1001
/// <summary>
/// Operations with events of changes file.
/// </summary>
public class SystemWatcherEventManager : ISystemWatcherEventManager
{
    /// <summary>
    /// Gets or sets event changes.
    /// </summary>
    public event EventHandler<SystemWatcherEventArgs>? Change;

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
        WatcherChangeTypes changeType)
    {
        // Handlers run synchronously on the caller's thread; an exception in one propagates and
        // skips later handlers.
        var e = new SystemWatcherEventArgs(id, pathFull, changeType);
        // With no subscribers the record is still built and returned but goes nowhere.
        Change?.Invoke(this, e);
        return e;
    }
}
