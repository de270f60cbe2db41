/*
 * Contract for a disposable worker that watches a path asynchronously, handing each sender and
 * event-args pair to a callback, with cancellation and an explicit stop.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Modules.BrivoTecModule.Helpers;

public interface IFileSystemWatcherWorker : IDisposable
{
    Task Watch(string pathToFile, CancellationToken cancellationToken, Action<(object sender, FileSystemEventArgs e)> action);
    void StopWatch();
}
