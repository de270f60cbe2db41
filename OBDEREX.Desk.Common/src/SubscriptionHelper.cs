/*
 * Extension methods that keep a list of subscriptions: they add new ones, optionally also tying
 * them to a CompositeDisposable, and dispose them all at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;

namespace OBDEREX.Desk.Common;

public static class SubscriptionHelper
{
    public static void ClearSubscriptions(this List<IDisposable> disposables)
    {
        if (disposables != null && disposables.Any())
        {
            // Disposes in list order; if one Dispose throws, later items stay undisposed and the
            // list is not cleared.
            foreach (var d in disposables)
            {
                d.Dispose();
            }

            // Emptied so the same list can collect new subscriptions afterwards.
            disposables.Clear();
        }
    }

    /// <summary>
    /// A null disposable is ignored. When compositeDisposable is given, the disposable is also tied to that
    /// CompositeDisposable.
    /// </summary>
    public static void RegisterSubscription(this List<IDisposable> disposables, IDisposable disposable,
        CompositeDisposable compositeDisposable = null)
    {
        if (compositeDisposable != null && disposable != null)
        {
            disposable.DisposeWith(compositeDisposable);
        }

        if (disposable != null)
        {
            if (disposables == null)
                disposables = new List<IDisposable>();

            disposables.Add(disposable);
        }
    }
}
