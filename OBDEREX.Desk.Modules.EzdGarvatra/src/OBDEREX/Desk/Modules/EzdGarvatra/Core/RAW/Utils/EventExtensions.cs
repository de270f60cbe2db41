namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

public static class EventExtensions
{
    /// <summary>
    /// Wraps a handler so that a burst of raises calls it once, with the last arguments, after no
    /// raise has come for the given time.
    /// </summary>
    public static EventHandler Debounce(TimeSpan delay, EventHandler handler)
    {
        CancellationTokenSource last = null;
        var sync = new object();

        return (sender, args) =>
        {
            CancellationTokenSource current;
            lock (sync)
            {
                last?.Cancel();
                last = current = new CancellationTokenSource();
            }

            Task.Delay(delay, current.Token).ContinueWith(t =>
            {
                if (!t.IsCanceled)
                {
                    handler(sender, args);
                }
            }, TaskScheduler.Default);
        };
    }
}
