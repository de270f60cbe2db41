using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using OBDEREX.Desk.Watcher.Interfaces;

namespace OBDEREX.Desk.Watcher
{
    public class SystemWatcher : IDisposable, ISystemWatcher
	{
		/// <summary>
		/// Two mirrored maps between the generated id and the full path. AddToDictionary fills
		/// both, so DictionaryGet can resolve either one.
		/// </summary>
		private IDictionary<string, string> IdToFile { get; set; } = new Dictionary<string, string>();
		private IDictionary<string, string> FileToId { get; set; } = new Dictionary<string, string>();

		/// <summary>
		/// Every watcher created by WatchFile is kept here so Dispose can release it.
		/// </summary>
		private List<FileSystemWatcher> Watchers { get; set; } = new List<FileSystemWatcher>();

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemWatcher"/> class.
		/// </summary>
		/// <param name="systemWatcherEventManager">The system watcher event manager.</param>
		/// <param name="systemWatcherMessageBusManager">The system watcher message bus manager.</param>
		/// <param name="systemWatcherDebounce">The system watcher debounce.</param>
		/// <exception cref="ArgumentNullException">
		/// systemWatcherDebounce
		/// or
		/// systemWatcherMessageBusManager
		/// or
		/// systemWatcherEventManager
		/// </exception>
		public SystemWatcher(ISystemWatcherEventManager systemWatcherEventManager,
			ISystemWatcherMessageBusManager systemWatcherMessageBusManager,
			ISystemWatcherDebounce systemWatcherDebounce)
		{
			SystemWatcherDebounce =
				systemWatcherDebounce ?? throw new ArgumentNullException(nameof(systemWatcherDebounce));
			SystemWatcherMessageBusManager = systemWatcherMessageBusManager ??
			                                 throw new ArgumentNullException(nameof(systemWatcherMessageBusManager));
			Watcher = systemWatcherEventManager ??
			          throw new ArgumentNullException(nameof(systemWatcherEventManager));
		}

		/// <summary>
		/// Gets the system watcher debounce.
		/// </summary>
		/// <value>
		/// The system watcher debounce.
		/// </value>
		private ISystemWatcherDebounce SystemWatcherDebounce { get; }
		/// <summary>
		/// Gets the system watcher message bus manager.
		/// </summary>
		/// <value>
		/// The system watcher message bus manager.
		/// </value>
		private ISystemWatcherMessageBusManager SystemWatcherMessageBusManager { get; }
		/// <summary>
		/// One flag serves the whole instance, so Stop ends the polling loop of every watched file,
		/// not just one.
		/// </summary>
		private bool IsRunning { get; set; }
		private FileSystemWatcher? watcher { get; set; }

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets or sets the watcher.
		/// </summary>
		/// <value>
		/// The watcher.
		/// </value>
		public ISystemWatcherEventManager Watcher { get; set; }

		/// <summary>
		/// Watches the file.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <returns></returns>
		public async Task<string> Watch(string filePath)
		{
			// Keys are stored by FullName so they match FileSystemEventArgs.FullPath in the event
			// handler. Dictionary.Add throws on a repeated key, so one instance cannot watch the
			// same path twice.
			var fi = new FileInfo(filePath);
			var id = Guid.NewGuid().ToString();
			AddToDictionary(fi, id);
			// WatchFile polls until IsRunning is false, so its task is not awaited here and the id
			// is returned at once. A setup failure completes the task early and is rethrown.
			var watchTask = WatchFile(fi.FullName, id);
			if (watchTask.IsCompleted)
			{
				await watchTask;
			}
			return id;
		}

		/// <summary>
		/// Adds to dictionary.
		/// </summary>
		/// <param name="fi">The fi.</param>
		/// <param name="id">The identifier.</param>
		public void AddToDictionary(FileInfo fi, string id)
		{
			IdToFile.Add(id, fi.FullName);
			FileToId.Add(fi.FullName, id);
		}

		/// <summary>
		/// Gets FileOrId info.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public string? DictionaryGet(string data)
		{
			// The path lookup comes first, and an id and a path go through the same call. Null is
			// returned when neither map holds the string.
			if (FileToId.TryGetValue(data, out string id))
			{
				return id;
			}
			if (IdToFile.TryGetValue(data, out string filePath))
			{
				return filePath;
			}
			return null;
		}

		/// <summary>
		/// Stops this instance.
		/// </summary>
		public void Stop()
		{
			IsRunning = false;
		}

		/// <summary>
		/// Stops the specified cancellation token.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token.</param>
		public void Stop(CancellationToken cancellationToken)
		{
			// This only clears the flag, and each loop notices it at its next one-second poll. If
			// the token is already cancelled, Register runs the callback at once.
			cancellationToken.Register(()=> { IsRunning = false;});
		}

		/// <summary>
		/// Watches the file with the specified path.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		/// <param name="id"></param>
		/// <returns></returns>
		/// <exception cref="Exception">Directory not found</exception>
		private async Task WatchFile(string filePath, string id)
		{
			var fi = new FileInfo(filePath);

			watcher = new FileSystemWatcher();
			// Watching the containing directory with the file name as filter means only this
			// file's events arrive. A path with no parent directory throws here.
			watcher.Path = fi?.Directory?.FullName ?? throw new Exception("Directory not found");
			watcher.Filter = fi.Name;
			watcher.NotifyFilter = NotifyFilters.FileName
			                       | NotifyFilters.Attributes
			                       | NotifyFilters.Size
			                       | NotifyFilters.LastWrite
			                       | NotifyFilters.LastAccess
			                       | NotifyFilters.CreationTime
			                       | NotifyFilters.Security;
			watcher.Error += WatcherOnError;

			IsRunning = true;
			// Debounce returns the same watcher after subscribing, so the reassignment keeps this
			// instance. The event names must match FileSystemWatcher events, hence nameof.
			watcher = SystemWatcherDebounce?.Debounce<FileSystemWatcher, FileSystemEventArgs>(watcher, TimeSpan.FromMilliseconds(500),
				(args) =>
				{
					var eventArgs = args.EventArgs;
					// For Renamed, FullPath is the new name, so a rename away from the watched
					// path finds no id and is not reported.
					var fileId = DictionaryGet(eventArgs.FullPath);
					if (!string.IsNullOrEmpty(fileId))
					{
						Watcher?.Send(fileId, eventArgs.FullPath, eventArgs.ChangeType);
						SystemWatcherMessageBusManager?.Send(fileId, eventArgs.FullPath, eventArgs.ChangeType);
					}
				}, nameof(FileSystemWatcher.Changed),
				nameof(FileSystemWatcher.Created),
				nameof(FileSystemWatcher.Deleted),
				nameof(FileSystemWatcher.Renamed));

			if (watcher != null)
			{
				// Raising is enabled only after the handlers are attached, so the subscriptions
				// see every event from the start.
				watcher.EnableRaisingEvents = true;
				Watchers.Add(watcher);
				// This keeps the task pending while the instance runs, and a stop takes up to one
				// second to be noticed.
				do
				{
					await Task.Delay(1000);
				}
				while (IsRunning);
			}
		}

		/// <summary>
		/// Watchers the on error.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		/// <remarks>The error is traced, as this runs on a thread-pool callback.</remarks>
		private void WatcherOnError(object sender, ErrorEventArgs e)
		{
			Trace.TraceError(e.GetException()?.ToString() ?? string.Empty);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">It is executed anytime - the object is disposed using the Dispose method.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Stop runs first so pending Watch tasks end, and then each watcher is released.
				Stop();
				foreach (var watcher in Watchers)
				{
					watcher?.Dispose();
				}
			}
		}
	}
}
