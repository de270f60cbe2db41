/*
 * Disposable manager contract: start watching a path under an id and token, raise OnChange with
 * SystemWatcherEventArgs, turn id, path and change type into those args, and stop.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Watcher;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Managers;

public partial interface ISystemWatcherManager : IDisposable
{
    event EventHandler<SystemWatcherEventArgs> OnChange;
    SystemWatcherEventArgs Send(string id, string pathFull, WatcherChangeTypes changeType);
    Task StartWatch(string path, string id, CancellationToken cancellationToken);

    void StopWatch();
}
