/*
 * Runs a synchronous subsystem handler's Execute loop on a Task and ties its stop condition to the
 * task's lifetime. The constructor rejects other handler types, hooks the handler's terminate
 * request and optionally starts the task. Execute runs the handler and then raises
 * OnTerminateSubsystem, and Destroy signals termination, waits for the task and frees the handler.
 */
using System;
using System.Threading.Tasks;

using SBUtils;
using SBTypes;
using SBSSHCommon;
using SBConstants;
using SBSharedResource;

namespace SBSSHHandlers
{
	/// <include file='SBSSHHandlers.xml' path='doc/class[@name="EElSSHSubsystemHandlerError"]/*'/>
	public class EElSSHSubsystemHandlerError : EElSSHError
	{

		public EElSSHSubsystemHandlerError(string AMessage) : base(AMessage)
		{
		}
	}
	
	/// <include file='SBSSHHandlers.xml' path='doc/class[@name="TElSSHSubsystemThread"]/*'/>
	public class TElSSHSubsystemThread : SBBaseClasses.TSBDisposableBase
	{
		private TElCustomSSHSubsystemHandler FHandler;
		private Task FThread;
		private TNotifyEvent FOnTerminateSubsystem;
		private volatile bool FDestroying;

		private void TerminateRequest(Object Sender, ref bool Terminate)
		{
			// Reported through the handler's Terminated check: true once Destroy has begun or once
			// the task has finished in any way.
			Terminate = FDestroying || ((FThread.Status == TaskStatus.Canceled || FThread.Status == TaskStatus.Faulted) || FThread.Status == TaskStatus.RanToCompletion);
		}
		
		protected void Execute()
		{
			FHandler.Run();
			if (FOnTerminateSubsystem != null)
				FOnTerminateSubsystem(this);
		}


		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElSSHSubsystemThread.Create(TElCustomSSHSubsystemHandler,TElSSHChannel,Boolean)"]/*'/>
		public TElSSHSubsystemThread(TElCustomSSHSubsystemHandler Cls, TElSSHTunnelConnection Connection, bool CreateSuspended)
		{
			FHandler = Cls;
			// A handler of the wrong type is freed before the error is thrown, so the caller must
			// not use it afterwards.
			if (FHandler.HandlerType() != TSBSSHSubsystemHandlerType.shtSynchronous)
			{
				Object tmpFHandler = FHandler;
				SBUtils.__Global.FreeAndNil(ref tmpFHandler);
				FHandler = (TElCustomSSHSubsystemHandler)tmpFHandler;
				throw new EElSSHSubsystemHandlerError("Handler must be synchronous");
			}
			FHandler.OnTerminateRequest += TerminateRequest;
			FThread = new Task(Execute);

			if (!CreateSuspended)
				Resume();
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElSSHSubsystemThread.Destroy"]/*'/>
		public override void Destroy()
		{
			// Asks the handler to stop and waits for the task before freeing the handler.
			FDestroying = true;
			// There is no wait for a task that was never started, and none when Destroy runs on
			// the task itself, which would mean waiting on its own completion.
			if (FThread != null && FThread.Status != TaskStatus.Created && Task.CurrentId != FThread.Id)
			{
				try
				{
					// Faults raised from the task surface as AggregateException and are ignored,
					// so the handler is still freed.
					FThread.Wait();
				}
				catch (AggregateException)
				{
				}
			}
			Object tmpFHandler = FHandler;
			SBUtils.__Global.FreeAndNil(ref tmpFHandler);
			FHandler = (TElCustomSSHSubsystemHandler)tmpFHandler;
			base.Destroy();
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElSSHSubsystemThread.Resume"]/*'/>
		public void Resume()
		{
			// Only a task in the Created state is started, so calling Resume again after the start
			// does nothing.
			if (FThread.Status == TaskStatus.Created)
				FThread.Start();
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElSSHSubsystemThread.Abort"]/*'/>
		public void Abort()
		{
			// Intentionally left blank
		}

		public event TNotifyEvent OnTerminateSubsystem
		{
			add
			{
				FOnTerminateSubsystem = Delegate.Combine(FOnTerminateSubsystem, value) as TNotifyEvent;
			}
			remove
			{
				FOnTerminateSubsystem = Delegate.Remove(FOnTerminateSubsystem, value) as TNotifyEvent;
			}
		}

		public TElCustomSSHSubsystemHandler Handler
		{
			get
			{
				return FHandler;
			}
		}
	}
}
