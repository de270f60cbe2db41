using System.Reactive;

namespace OBDEREX.Desk.Watcher.Interfaces;

/// <summary>
/// Interface SystemWatcherDebounce.
/// </summary>
public interface ISystemWatcherDebounce
{
    /// <summary>
    /// Apply debounce to event.
    /// </summary>
    /// <param name="objectToObserveEvents">System watcher.</param>
    /// <param name="executeAction">Execute event.</param>
    /// <param name="events">Create, Change, Delete event names.</param>
    /// <typeparam name="TType">Type.</typeparam>
    /// <typeparam name="TEventArgs">Type of EventArgs.</typeparam>
    /// <returns>Type.</returns>
    TType Debounce<TType, TEventArgs>(
        [System.Diagnostics.CodeAnalysis.DisallowNull] TType objectToObserveEvents,
        Action<EventPattern<TEventArgs>> executeAction,
        params string[] events);

    /// <summary>
    /// Apply debounce to event.
    /// </summary>
    /// <param name="objectToObserveEvents">System watcher.</param>
    /// <param name="throttle">Debounce time.</param>
    /// <param name="executeAction">Execute event.</param>
    /// <param name="events">Create, Change, Delete event names.</param>
    /// <typeparam name="TType">Type.</typeparam>
    /// <typeparam name="TEventArgs">Type of EventArgs.</typeparam>
    /// <returns>Type.</returns>
    TType Debounce<TType, TEventArgs>(
        [System.Diagnostics.CodeAnalysis.DisallowNull] TType objectToObserveEvents,
        TimeSpan throttle,
        Action<EventPattern<TEventArgs>> executeAction,
        params string[] events);

    /// <summary>
    /// Dispose.
    /// </summary>
    void Dispose();
}
