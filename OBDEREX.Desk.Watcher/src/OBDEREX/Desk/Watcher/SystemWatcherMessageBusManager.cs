using System.IO;
using OBDEREX.Desk.Watcher.Interfaces;
using ReactiveUI;
using Serilog;

namespace OBDEREX.Desk.Watcher;
#pragma warning restore CA1001

/// <summary>
/// Operations with events of changes file into Message Bus.
/// </summary>
public class SystemWatcherMessageBusManager : ISystemWatcherMessageBusManager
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
        WatcherChangeTypes changeType)
    {
        // Goes to the application-wide bus, so any listener for this type in the process receives
        // it, not only this scope.
        var e = new SystemWatcherEventArgs(id, pathFull, changeType);
        MessageBus.Current.SendMessage(e);
        return e;
    }
}
