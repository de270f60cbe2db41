using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using OBDEREX.Desk.Watcher.Interfaces;

namespace OBDEREX.Desk.Watcher
{
	/// <seealso cref="System.IDisposable" />
	/// <seealso cref="OBDEREX.Desk.Watcher.Interfaces.ISystemWatcherThrottler" />
	[ExcludeFromCodeCoverage(Justification = "Not required for this project")]
	public class SystemWatcherThrottler : IDisposable, ISystemWatcherThrottler
	{
		/// <summary>
		/// Gets or sets the observables.
		/// </summary>
		/// <value>
		/// The observables.
		/// </value>
		private IList<IDisposable> Observables { get; } = new List<IDisposable>();

		/// <summary>
		/// Throttles the specified object which observe events.
		/// </summary>
		/// <typeparam name="TType">The type of the type.</typeparam>
		/// <typeparam name="TEventArgs">The type of the event arguments.</typeparam>
		/// <param name="objectToObserveEvents">The object to observe events.</param>
		/// <param name="executeAction">The execute action.</param>
		/// <param name="events">The events to observe.</param>
		public void Throttle<TType, TEventArgs>([DisallowNull] TType objectToObserveEvents, Action<System.Reactive.EventPattern<TEventArgs>> executeAction, params string[] events)
		{
			// The default quiet period is one second.
			Throttle<TType, TEventArgs>(objectToObserveEvents, TimeSpan.FromSeconds(1), executeAction, events);
		}

		/// <summary>
		/// Throttles the specified object which observe events.
		/// </summary>
		/// <typeparam name="TType">The type of the type.</typeparam>
		/// <typeparam name="TEventArgs">The type of the event arguments.</typeparam>
		/// <param name="objectToObserveEvents">The object to observe events.</param>
		/// <param name="throttle">The throttle.</param>
		/// <param name="executeAction">The execute action.</param>
		/// <param name="events">The events to observe.</param>
		/// <exception cref="ArgumentNullException">objectToObserveEvents</exception>
		public void Throttle<TType, TEventArgs>([DisallowNull] TType objectToObserveEvents, TimeSpan throttle, Action<System.Reactive.EventPattern<TEventArgs>> executeAction, params string[] events)
		{
			// This is checked before subscribing, so a null argument leaves no partial
			// subscriptions behind.
			if (objectToObserveEvents == null)
			{
				throw new ArgumentNullException(nameof(objectToObserveEvents));
			}

			foreach (var ev in events)
			{
				// Each event name gets its own subscription, so each event kind is throttled on
				// its own and a Changed burst does not hold back a Deleted event.
				var observable = Observable.FromEventPattern<TEventArgs>(objectToObserveEvents, ev);
				// Rx Throttle passes an event on only after the quiet period has passed without
				// another one. Each burst yields its last event, and a stream whose gaps are
				// always shorter than the window yields nothing. The action runs on a scheduler
				// thread, not the raising thread.
				var throttledSubscription = observable.Throttle(throttle).Subscribe(executeAction);
				Observables.Add(throttledSubscription);
			}
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">It is executed anytime - the object is disposed using the Dispose method.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// 👇 Dispose managed resources here.
				foreach (var observable in Observables)
				{
					// Disposing a subscription detaches its event handler from the observed
					// object.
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
	}
}
