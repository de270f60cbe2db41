/*
 * Connects one SSH tunnel connection to a subsystem handler and moves data between them in either
 * of two modes. The constructor subscribes to the connection's data, close, error and EOF events.
 * An asynchronous handler gets each incoming block passed straight to Read. A synchronous handler
 * has each block appended to an input spool under a shared-resource lock and signalled through an
 * activity flag, and drains it later with ReceiveData. Sending, writability checks and closing go
 * through the connection, wrapped in the unsafe-operation start and end events; a close or error
 * on the connection unbinds it and raises the disconnect event.
 */
using System;
using System.IO;
using System.Threading;

using SBConstants;
using SBUtils;
using SBTypes;
using SBSSHCommon;
using SBSharedResource;


namespace SBSSHHandlers
{

	/// <include file='SBSSHHandlers.xml' path='doc/class[@name="TElCustomSSHSubsystemHandler"]/*'/>
	public class TElCustomSSHSubsystemHandler : SBBaseClasses.TSBDisposableBase
	{
		private TElSSHTunnelConnection FConnection;
		/// <summary>
		/// Bytes received but not yet consumed by a synchronous handler. ConnData grows it at the
		/// end and ReceiveData shrinks it from the front, both under FSharedResource.
		/// </summary>
		private byte[] FInputSpool;
		private bool FTerminated;
		private TSBSSHSubsystemHandlerTerminateRequest FOnTerminateRequest;
		private TNotifyEvent FOnDisconnect;
		private TNotifyEvent FOnUnsafeOperationStart;
		private TNotifyEvent FOnUnsafeOperationEnd;
		private bool FConnected;
		private TElSharedResource FSharedResource;
		/// <summary>
		/// Set when ConnData appends to the spool and reset by WaitForInputData after a successful
		/// wait, so a waiter wakes on new data.
		/// </summary>
		private ManualResetEvent FActivityFlag;
		private TSSHEOFEvent FOnEOF;
		/// <summary>
		/// When FReturnExitCode is true, Disconnect closes the connection with FExitCode and
		/// FFlushCachedData; otherwise it closes with false.
		/// </summary>
		protected bool FReturnExitCode;
		protected uint FExitCode;
		protected bool FFlushCachedData;


		private void ConnData(Object Sender, byte[] Buffer)
		{
			int BufLen;
			int PrevLength;

			// A null block counts as zero length, so the spool grows by nothing and Read receives
			// Size 0.
			BufLen = (Buffer != null) ? Buffer.Length : 0;
			if ((int)HandlerType() == (int)TSBSSHSubsystemHandlerType.shtAsynchronous)
				Read(Buffer, BufLen);
			else
			{
				FSharedResource.WaitToWrite();
				try
				{
					PrevLength = (FInputSpool != null) ? FInputSpool.Length : 0;
					// The spool grows first and the block is then copied at the old end. With 5
					// spooled bytes and a 3-byte block, the spool becomes 8 bytes and the block
					// lands at index 5.
					SBUtils.__Global.SetLength(ref FInputSpool, PrevLength + BufLen);
					SBUtils.__Global.SBMove(Buffer, 0, FInputSpool, PrevLength, BufLen); 
					FActivityFlag.Set();
				}
				finally
				{
					FSharedResource.Done();
				}
			}
		}
		
		private void ConnClose(Object Sender, TSSHCloseType CloseType)
		{
			// Close and error take the same path: mark the handler disconnected, detach all four
			// event handlers so no further events reach this object, then notify.
			FConnected = false;
			UnbindConnection();
			DoDisconnect();
		}
		
		private void ConnError(Object Sender, int ErrorCode)
		{
			FConnected = false;
			UnbindConnection();
			DoDisconnect();
		}
		
		private void ConnEOF(Object Sender, ref bool CloseChannel)
		{
			// The channel is closed on EOF by default; an OnEOF handler can set this back to
			// false.
			CloseChannel = true;
			if (FOnEOF != null)
				FOnEOF(Sender, ref CloseChannel);
		}
		
		private void DoUnsafeOperationStart()
		{
			if (FOnUnsafeOperationStart != null)
				FOnUnsafeOperationStart(this);
		}
		
		private void DoUnsafeOperationEnd()
		{
			if (FOnUnsafeOperationEnd != null)
				FOnUnsafeOperationEnd(this);
		}
		
		private void UnbindConnection()
		{
			if (FConnection != null)
			{
				FConnection.OnData -= ConnData;
				FConnection.OnClose -= ConnClose;
				FConnection.OnError -= ConnError;
				FConnection.OnEOF -= ConnEOF;
				// Clearing the reference makes SendData, ConnectionWritable and Disconnect skip
				// the connection afterwards, and makes a repeated unbind do nothing.
				FConnection = null;
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Read(Byte[],Integer)"]/*'/>
		protected virtual void Read(byte[] Buffer, int Size)
		{
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.ReceiveData(Byte[],Integer,Integer)"]/*'/>
		protected int ReceiveData(ref byte[] Buffer, int StartIndex, int Size)
		{
			int InputSpoolLength, CopySize;

			// A write lock is taken because the spool is shortened here, not only read.
			FSharedResource.WaitToWrite();
			try
			{
				InputSpoolLength = (FInputSpool != null) ? FInputSpool.Length : 0;
				// At most Size bytes are copied and the count is returned. With 10 bytes spooled
				// and Size 4, bytes 0 to 3 go to Buffer at StartIndex, the remaining 6 move to the
				// front and the spool shrinks to 6. An empty spool returns 0.
				CopySize = (int)Math.Min(InputSpoolLength, Size);
				
				SBUtils.__Global.SBMove(FInputSpool, 0, Buffer, StartIndex, CopySize);
				SBUtils.__Global.SBMove(FInputSpool, CopySize, FInputSpool, 0, InputSpoolLength - CopySize);
				SBUtils.__Global.SetLength(ref FInputSpool, InputSpoolLength - CopySize);
			}
			finally
			{
				FSharedResource.Done();
			}
			return CopySize;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.SendData(Byte[],Integer,Integer)"]/*'/>
		protected void SendData(byte[] Buffer, int Offset, int Size)
		{
			// Sending is skipped silently once Connected is false, including after ConnClose,
			// ConnError or Disconnect.
			if (Connected)
			{
				DoUnsafeOperationStart();
				try
				{
					if (FConnection != null)
						FConnection.SendData(Buffer, Offset, Size);
				}
				finally
				{
					DoUnsafeOperationEnd();
				}
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.ReceiveLength"]/*'/>
		protected int ReceiveLength()
		{
			FSharedResource.WaitToRead();
			try
			{
				return (FInputSpool != null) ? FInputSpool.Length : 0;
			}
			finally
			{
				FSharedResource.Done();
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.ConnectionWritable"]/*'/>
		protected bool ConnectionWritable()
		{
			bool result;

			DoUnsafeOperationStart();
			try
			{
				// Without a bound connection, the channel reports itself as not writable.
				if (FConnection != null)
					result = FConnection.CanSend();
				else
					result = false;
			}
			finally
			{
				DoUnsafeOperationEnd();
			}
			return result;
		}
		
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Disconnect"]/*'/>
		protected void Disconnect()
		{
			if (Connected)
			{
				DoUnsafeOperationStart();
				try
				{
					if (FConnection != null)
					{
						if (FReturnExitCode)
							FConnection.Close((int)FExitCode, FFlushCachedData);
						else
							FConnection.Close(false);
					}
				}
				finally
				{
					// These steps run in finally, so the handler is marked disconnected and
					// OnDisconnect fires even if Close throws.
					DoUnsafeOperationEnd();
					FConnected = false;
					DoDisconnect();
				}
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Execute"]/*'/>
		protected virtual void Execute()
		{
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Terminated"]/*'/>
		protected virtual bool Terminated()
		{
			bool OldTerminated;

			OldTerminated = FTerminated;
			// Terminate sets the flag; otherwise the OnTerminateRequest handlers decide. With none
			// attached, DoTerminateRequest returns false.
			return (OldTerminated) || (DoTerminateRequest());
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.DoTerminateRequest*"]/*'/>
		protected bool DoTerminateRequest()
		{
			bool Result = false;

			if (FOnTerminateRequest != null)
				FOnTerminateRequest(this, ref Result);
			return Result;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.DoDisconnect"]/*'/>
		protected void DoDisconnect()
		{
			if (FOnDisconnect != null)
				FOnDisconnect(this);
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/property[@name="TElCustomSSHSubsystemHandler.Connected"]/*'/>
		protected bool Connected
		{
			get
			{
				return FConnected;
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Initialize"]/*'/>
		protected virtual void Initialize()
		{
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.NFinalize"]/*'/>
		protected virtual void NFinalize()
		{
			// Detaches from the connection events; Destroy calls this before freeing the flag and
			// the lock that ConnData uses.
			UnbindConnection();
		}


		public virtual TSBSSHSubsystemHandlerType HandlerType()
		{
			// Handlers are asynchronous by default, so ConnData hands data to Read and Run does
			// not call Execute.
			return TSBSSHSubsystemHandlerType.shtAsynchronous;
		}


		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Create(TElSSHChannel,Boolean)"]/*'/>
		public TElCustomSSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed)
		{
			FConnection = Connection;
			if (Connection != null)
			{
				FConnection.OnData += ConnData;
				FConnection.OnClose += ConnClose;
				FConnection.OnError += ConnError;
				FConnection.OnEOF += ConnEOF;
			}
			// The handler is marked connected even when Connection is null; Connected turns false
			// only through a close, an error or Disconnect.
			FConnected = true;

			FSharedResource = new TElSharedResource();

			FActivityFlag = new ManualResetEvent(false);
			FReturnExitCode = false;
			FExitCode = 0;
			FFlushCachedData = false;
			// Initialize is virtual and runs inside this base constructor, so an override runs
			// before any derived constructor body. If Delayed is false, Run is called here, and
			// for a synchronous handler Execute runs to its end before the constructor returns.
			Initialize();
			if (!Delayed)
				Run();
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Destroy"]/*'/>
		public override void Destroy()
		{
			NFinalize();
			Object tmpFActivityFlag = FActivityFlag;
			SBUtils.__Global.FreeAndNil(ref tmpFActivityFlag);
			FActivityFlag = (ManualResetEvent)tmpFActivityFlag;

			Object tmpFSharedResource = FSharedResource;
			SBUtils.__Global.FreeAndNil(ref tmpFSharedResource);
			FSharedResource = (TElSharedResource)tmpFSharedResource;
			base.Destroy();
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Run"]/*'/>
		public void Run()
		{
			// Clears an earlier Terminate so the handler can be run again.
			FTerminated = false;
			if ((int)HandlerType() == (int)TSBSSHSubsystemHandlerType.shtSynchronous)
				Execute();
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.Terminate"]/*'/>
		public void Terminate()
		{
			FTerminated = true;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSSHSubsystemHandler.WaitForInputData(Integer)"]/*'/>
		public bool WaitForInputData(int Time)
		{
			bool Result; 

			if (ReceiveLength() > 0)
				// there is avaialble data in spool, no need to wait;
				return true;
			// Waits up to Time milliseconds for ConnData to signal. The flag is reset only on
			// success, and a false result means the wait timed out.
			Result = FActivityFlag.WaitOne(Time);
			if (Result)
				FActivityFlag.Reset();

			return Result;
		}

		public event TSBSSHSubsystemHandlerTerminateRequest OnTerminateRequest
		{
			add
			{
				FOnTerminateRequest = Delegate.Combine(FOnTerminateRequest, value) as TSBSSHSubsystemHandlerTerminateRequest;
			}
			remove
			{
				FOnTerminateRequest = Delegate.Remove(FOnTerminateRequest, value) as TSBSSHSubsystemHandlerTerminateRequest;
			}
		}
	}
}
