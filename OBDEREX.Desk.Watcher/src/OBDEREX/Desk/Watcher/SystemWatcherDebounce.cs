using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Timers;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Watcher.Interfaces;
using QUADARIO.Module.Common.Interfaces;
using Serilog;
using Serilog.Context;
using Splat;
using Timer = System.Timers.Timer;

namespace OBDEREX.Desk.Watcher
{
	/// <seealso cref="System.IDisposable" />
	/// <seealso cref="OBDEREX.Desk.Watcher.Interfaces.ISystemWatcherDebounce" />
	public sealed class SystemWatcherDebounce : IDisposable, ISystemWatcherDebounce
	{
		private readonly ILogger _logger;
		private readonly IOfficeVersion _officeVersion;

		/// <summary>
		/// Gets or sets the observables.
		/// </summary>
		/// <value>
		/// The observables.
		/// </value>
		private IList<IDisposable> Observables { get; set; } = new List<IDisposable>();

		/// <summary>
		/// This guards the check and restart of each call's flag and timer in the event handlers,
		/// which run on thread-pool threads.
		/// </summary>
		private object Locker { get; set; } = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemWatcherDebounce"/> class.
		/// </summary>
		/// <param name="logger">The logger.</param>
		public SystemWatcherDebounce(ILogger logger, IOfficeVersion officeVersion)
		{
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_officeVersion = officeVersion ?? throw new ArgumentNullException(nameof(officeVersion));
		}

		/// <summary>
		/// Debounces the specified object to observe events.
		/// </summary>
		/// <typeparam name="TType">The type of the type.</typeparam>
		/// <typeparam name="TEventArgs">The type of the event arguments.</typeparam>
		/// <param name="objectToObserveEvents">The object to observe events.</param>
		/// <param name="executeAction">The execute action.</param>
		/// <param name="events">The events.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">objectToObserveEvents</exception>
		public TType Debounce<TType, TEventArgs>([DisallowNull] TType objectToObserveEvents,
			Action<System.Reactive.EventPattern<TEventArgs>> executeAction,
			params string[] events)
		{
			// The default window is one second.
			return Debounce<TType, TEventArgs>(objectToObserveEvents, TimeSpan.FromSeconds(1), executeAction, events);
		}

		/// <summary>
		/// Debounces the specified object to observe events.
		/// </summary>
		/// <typeparam name="TType">The type of the type.</typeparam>
		/// <typeparam name="TEventArgs">The type of the event arguments.</typeparam>
		/// <param name="objectToObserveEvents">The object to observe events.</param>
		/// <param name="throttle">The throttle.</param>
		/// <param name="executeAction">The execute action.</param>
		/// <param name="events">The events.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">objectToObserveEvents</exception>
		public TType Debounce<TType, TEventArgs>([DisallowNull] TType objectToObserveEvents, TimeSpan throttle, Action<System.Reactive.EventPattern<TEventArgs>> executeAction, params string[] events)
		{
			var libreVersion = _officeVersion.GetLibreOfficeVersion();
			var msOfficeVersion = _officeVersion.GetOfficeVersion();
			using (LogContext.PushProperty("events", events))
			using (LogContext.PushProperty("libreOffice", libreVersion))
			using (LogContext.PushProperty("microsoftOffice", msOfficeVersion))
			{
				// Each call (one watched file) gets its own timer and flag, shared by its event
				// names only, so one file's events neither use up nor hold back another file's
				// window. AutoReset false makes it fire once per start, after which Enabled is false.
				var timer = new Timer(throttle.TotalMilliseconds);
				timer.AutoReset = false;
				var timerElapsed = false;
				timer.Elapsed += delegate(object? sender, ElapsedEventArgs args)
				{
					_logger.Verbose("Timer Elapsed");
					timerElapsed = true;
				};

				// The setting is read before the defaults below are written, so a default chosen
				// on this call only affects the flag on later calls. With the setting on, the flag
				// starts false and the first burst is swallowed.
				if (SettingsContainer.Instance.GetSettingBool(SettingsKeys.IgnorujPierwszaZmiane, out bool isEnabled))
				{
					timerElapsed = !isEnabled;
				}
				using(var repository = Locator.Current.GetService<IInternalConfigRepository>())
				{
					// Defaults are chosen only while the repository holds no value. The stored
					// marker string is only checked for emptiness and never parsed.
					if (string.IsNullOrEmpty(repository.GetValueByKey(SettingsKeys.IgnorujPierwszaZmiane)))
					{
						var isLibreOffice = !string.IsNullOrEmpty(libreVersion);
						// A major version of 16 or more counts as Microsoft Office. When neither
						// suite is found, the LibreOffice rules apply.
						var isMicrosoftOffice = msOfficeVersion >= 16;
						if (!isLibreOffice && !isMicrosoftOffice)
						{
							isLibreOffice = true;
						}
						if (isLibreOffice)
						{
							_logger.Verbose("Ignoruj PierwszaZmiane is false");
							SettingsContainer.Instance.AddOrUpdateSettingBool(SettingsKeys.IgnorujPierwszaZmiane, false);
							repository.SetValueByKey(SettingsKeys.IgnorujPierwszaZmiane, "isLibreOffice");
						}

						// This is checked after the LibreOffice branch, so with both suites
						// installed the Microsoft Office value wins.
						if (isMicrosoftOffice)
						{
							_logger.Verbose("Ignoruj PierwszaZmiane is true");
							SettingsContainer.Instance.AddOrUpdateSettingBool(SettingsKeys.IgnorujPierwszaZmiane, true);
							repository.SetValueByKey(SettingsKeys.IgnorujPierwszaZmiane, "isMicrosoftOffice");
						}
					}				

					if (objectToObserveEvents == null)
					{
						throw new ArgumentNullException(nameof(objectToObserveEvents));
					}

					foreach (var ev in events)
					{
						// This subscribes by event name through reflection, so the name must be a
						// public event of TType.
						var observable = Observable.FromEventPattern<TEventArgs>(objectToObserveEvents, ev);
						var subscription = observable.Subscribe((x) =>
						{
							lock (Locker)
							{
								_logger.Verbose("Lunch Event EventArgs:{EventArgs} TimerElapsed:{TimerElapsed} Timer.Enabled:{TimerEnabled}", x.EventArgs, timerElapsed, timer.Enabled);
								// The action runs when an event arrives while the elapsed flag
								// is set. Example with a 500 ms window and the flag set: the
								// event runs the action and restarts the window, and further
								// events in that window are dropped.
								if (timerElapsed)
								{
									_logger.Verbose("Invoke Event EventArgs:{EventArgs} TimerElapsed:{TimerElapsed} Timer.Enabled:{TimerEnabled}", x.EventArgs, timerElapsed, timer.Enabled);
									timerElapsed = false;
									// Stop followed by Start restarts the interval from now, which
									// Start alone on a running timer would not do.
									timer.Stop();
									timer.Start();
									executeAction?.Invoke(x);
									return;
								}

								if (!timer.Enabled)
								{
									_logger.Verbose("Debounce Event EventArgs:{EventArgs} TimerElapsed:{TimerElapsed} Timer.Enabled:{TimerEnabled}", x.EventArgs, timerElapsed, timer.Enabled);
									timer.Start(); // starts for first time
								}
							}
						});
						Observables.Add(subscription);
					}
					// The timer is added once per call, so disposing the subscriptions also
					// disposes it.
					Observables.Add(timer);
					return objectToObserveEvents;
				}
			}
		}

		/// <summary>
		/// Dispose managed resources.
		/// </summary>
		/// <param name="disposing">It is executed anytime - the object is disposed using the Dispose method.</param>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// 👇 Dispose managed resources here.
				foreach (var observable in Observables)
				{
					observable.Dispose();
				}
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="SystemWatcherDebounce"/> class.
		/// </summary>
		~SystemWatcherDebounce()
		{
			// With false nothing is released, so subscriptions are freed only through Dispose().
			Dispose(false);
		}
	}
}
