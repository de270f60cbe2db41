/*
 * Periodic timer built on a background task. TElTimer holds the settings and guards its
 * TTimerThread reference with FTimerThreadCS. Enabling creates and starts the thread on first use,
 * and disabling tears it down when RecreateThreads is set, which is the default. TTimerThread
 * loops in Execute, waits on an event for Interval milliseconds and raises OnTimer when the wait
 * times out. TElTimer forwards that event to its own OnTimer. The event is signaled to cut a wait
 * short when the timer is disabled.
 */
namespace SBTimer
{
    using SBTypes;

    using System;
    public class TElTimer : SBBaseClasses.TSBControlBase
	{
		protected internal SBTypes.TNotifyEvent FOnTimer;
		
		protected internal int FInterval;
		
		protected internal TTimerThread FTimerThread;
		
		protected internal bool FRecreateThreads;
		
		protected internal SBSharedResource.TElSharedResource FTimerThreadCS;

		/// <summary>
		/// The value is stored even when no thread exists yet, and CreateTimerIfNeeded copies it
		/// into the thread later.
		/// </summary>
		protected internal void SetInterval(int Value)
		{
			if (Value != FInterval)
			{
				FInterval = Value;   
				FTimerThreadCS.WaitToWrite();
				try
				{
					if (FTimerThread != null)
					{
						FTimerThread.Interval = Value;
					}
				}
				finally
				{
					FTimerThreadCS.Done();
				}
			}
		}

		protected internal bool GetEnabled()
		{
			bool Result = false;
			FTimerThreadCS.WaitToRead();
			try
			{
				if (FTimerThread != null)
				{
					Result = FTimerThread.Enabled;
				}
				else
				{
					Result = false;
				}
			}
			finally
			{
				FTimerThreadCS.Done();
			}
			return Result;
		}

		protected internal void SetEnabled(bool Value)
		{
			if (Value)
			{
				// CreateTimerIfNeeded takes and releases the write lock itself, so it runs before
				// this method takes the lock.
				CreateTimerIfNeeded();
				FTimerThreadCS.WaitToWrite();
				try
				{
					FTimerThread.Enabled = true;
				}
				finally
				{
					FTimerThreadCS.Done();
				}
			}
			else
			{
				FTimerThreadCS.WaitToWrite();
				try
				{
					if (FTimerThread != null)
					{
						FTimerThread.Enabled = false;
						if (FRecreateThreads)
						{
							KillTimer();
						}
					}
				}
				finally
				{
					FTimerThreadCS.Done();
				}
			}
		}

		/// <summary>
		/// Runs on the timer task, not the caller's thread, and raises OnTimer with the TElTimer as
		/// sender instead of the thread.
		/// </summary>
		protected internal void HandleTimerEvent(object Sender)
		{
			if (FOnTimer != null)
			{
				FOnTimer(this);
			}
		}

		protected internal void CreateTimerIfNeeded()
		{
			FTimerThreadCS.WaitToWrite();
			try
			{
				if (FTimerThread == null)
				{
					FTimerThread = new TTimerThread();
					FTimerThread.Enabled = false;
					FTimerThread.FThread = new System.Threading.Tasks.Task(FTimerThread.Execute); 
					// A zero interval is not copied, so the thread keeps its own default of 1000
					// ms. For example, setting Interval = 0 and then Enabled = true still fires
					// about once a second.
					if (FInterval != 0)
					{
						FTimerThread.Interval = FInterval;
					}
					FTimerThread.OnTimer += HandleTimerEvent;   
					FTimerThread.FThread.Start();
				}
			}
			finally
			{
				FTimerThreadCS.Done();
			}
		}

		protected internal void KillTimer()
		{
			FTimerThreadCS.WaitToWrite();
			try
			{
				if (FTimerThread != null)
				{
					// The callback is cleared first, so a wait that ends after this point raises
					// nothing. The task is not awaited and exits the next time its loop checks
					// TerminateNow.
					FTimerThread.FOnTimer = null;
					FTimerThread.TerminateNow = true;
					FTimerThread = null;
				}
			}
			finally
			{
				FTimerThreadCS.Done();
			}
		}

		public TElTimer()
		{
			FInterval = 1000;
			FRecreateThreads = true;
			FTimerThread = null;
			FTimerThreadCS = new SBSharedResource.TElSharedResource();
		}

		public override void Destroy()
		{
			if (FTimerThread != null)
			{
				KillTimer();
			}
			object tmpRef_0 = FTimerThreadCS;
			SBUtils.__Global.FreeAndNil(ref tmpRef_0);
			FTimerThreadCS = (SBSharedResource.TElSharedResource)tmpRef_0;
			base.Destroy();
		}

		public int Interval
		{
			get
			{
				return FInterval;
			}
			set
			{
				SetInterval(value);
			}
		}

		public bool Enabled
		{
			get
			{
				return GetEnabled();
			}
			set
			{
				SetEnabled(value);
			}
		}

		public bool RecreateThreads
		{
			set
			{
				FRecreateThreads = value;
			}
		}

		public event SBTypes.TNotifyEvent OnTimer
        {
            add => FOnTimer = System.Delegate.Combine(FOnTimer, value) as TNotifyEvent;
            remove => FOnTimer = System.Delegate.Remove(FOnTimer, value) as TNotifyEvent;
        }
	}

	public class TTimerThread : SBBaseClasses.TSBDisposableBase 
	{
		internal System.Threading.Tasks.Task FThread;
		
		internal System.Threading.AutoResetEvent FEvent;
		
		internal SBTypes.TNotifyEvent FOnTimer;
		
		internal SBTypes.TNotifyEvent FOnFinish;
		
		internal int FInterval;
		
		internal bool FTerminate;

		internal bool FEnabled;

		protected void DoTimer()
		{
			if (FOnTimer != null)
			{
				FOnTimer(this);
			}
		}

		protected void SetInterval(int Interval)
		{
			FInterval = Interval;
		}

		/// <summary>
		/// Disabling an enabled timer signals the event to end the current wait early. Enabling
		/// resets the event, because it starts signaled and would otherwise end the first wait at
		/// once.
		/// </summary>
		protected void SetEnabled(bool Value)
		{
			if (!Value && FEnabled)
			{
				FEvent.Set();
			}
			if (Value)
			{
				FEvent.Reset();
			}
			FEnabled = Value;
		}

		protected bool GetEnabled()
		{
			bool Result = false;
			Result = FEnabled;
			return Result;
		}

		public TTimerThread()
		{
			FEvent = new System.Threading.AutoResetEvent(true);
			FInterval = 1000;
			FTerminate = false;
			FEnabled = false;
		}

		public override void Destroy()
		{
			FEnabled = false;
			base.Destroy();
			object tmpRef_0 = FEvent;
			SBUtils.__Global.FreeAndNil(ref tmpRef_0);
			FEvent = (System.Threading.AutoResetEvent)tmpRef_0;
		}

		public void Execute()
		{
			while (!TerminateNow)
			{
				if (FEnabled)
				{
					if (!TerminateNow)
					{
						// WaitOne returns false after a full timeout, and the callback then fires
						// if the timer is still enabled. A return of true means disabling signaled
						// the event, so nothing fires.
						if (!FEvent.WaitOne(FInterval) && FEnabled)
						{
							DoTimer();
						}
					}
					else
					{
						break;
					} 
				}
				else
				{
					// While disabled, the loop only sleeps and checks again, so enabling takes
					// effect on the next check.
					SBThreading.__Global.Sleep(500);
				}
			}
			if (FOnFinish != null)
			{
				FOnFinish(this);
			}
		}

		public event SBTypes.TNotifyEvent OnTimer
        {
            add => FOnTimer = System.Delegate.Combine(FOnTimer, value) as TNotifyEvent;
            remove => FOnTimer = System.Delegate.Remove(FOnTimer, value) as TNotifyEvent;
        }

		public int Interval
		{
			set
			{
				SetInterval(value);
			}
		}

		public bool TerminateNow
		{
			set
			{
				FTerminate = value;
			}
			get
			{
				return FTerminate;
			}
		}

		public bool Enabled
		{
			get
			{
				return GetEnabled();
			}
			set
			{
				SetEnabled(value);
			}
		}
	}
}
