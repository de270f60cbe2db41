/*
 * Runs TCP server threads: a base thread keeps the owner, a socket and a termination event, and
 * runs the subclass body so that the event fires however that body ends. The listening thread
 * creates its own socket and binds it to the owner's host, port and port range, IPv4 only. It then
 * accepts connections until terminated and passes each one to the owner, which may reject it
 * through Skip. Each exception goes to DefaultExceptionHandler, which either rethrows it or hands
 * it to the owner's HandleException. The listening socket is closed and freed on every exit path.
 */
using System;
using SBTypes;
using SBThreading;
using SBUtils;
using SBSocket;
using SBBufferedStream;
using SBPeerSocket;
using SBStringList;
using System.Threading;
using SBBaseClasses;

namespace SBTCPServer
{
	public abstract class TElCustomTCPServerThread : TElThread 
	{
		protected internal TElTCPServer FOwner;

		protected internal TElSocket FSocket;

		protected internal TNotifyEvent FOnSessionTerminate;

		protected internal abstract void InternalExecute();

		protected override void Execute() 
		{
			try
			{
	            InternalExecute();
			}
			finally
			{
				// Placed in finally so subscribers are notified whether InternalExecute returns or
				// throws.
				if (FOnSessionTerminate != null)
					FOnSessionTerminate(this);
			}
		}

		protected string GetAddress()
		{
	        // Needs FSocket to be set. The listening thread's socket is freed when InternalExecute
	        // ends, so reading this afterwards fails.
	        string result = FSocket.RemoteIPAddress;
			return result;
		}

		protected int GetPort() 
		{
	        int result = FSocket.Port;
			return result;
		}

		public TElTCPServer Owner
		{
	        get
	        {
	            return FOwner;
	        }
	        set
	        {
	            FOwner = value;
	        }
	    }

		public TElSocket Socket
		{
			set
			{
				FSocket = value;
			}
		}

		public string Address
		{
			get
			{
				return GetAddress();
			}
		}

		public int Port
		{
			get
			{
				return GetPort();
			}
		}

		public event TNotifyEvent OnSessionTerminate 
		{
		    add 
		    {
		    	FOnSessionTerminate = (TNotifyEvent)Delegate.Combine(FOnSessionTerminate, value); 
		    }
			remove 
			{ 
		    	FOnSessionTerminate = (TNotifyEvent)Delegate.Remove(FOnSessionTerminate, value);
		    }
		}

		protected TElCustomTCPServerThread(bool CreateSuspended):
			base(CreateSuspended)
		{
        }
	}

	public class EElTCPServerError : EZalreNoError 
	{
		public EElTCPServerError(string AMessage) : base(AMessage)
		{
		}
	}

	public class TElTCPListeningThread : TElCustomTCPServerThread 
	{
		protected internal void InitSocket() 
		{
			FSocket.ListenBinding.LocalIntfAddress = FOwner.Host;
			FSocket.ListenBinding.Port = FOwner.Port;
			FSocket.ListenBinding.PortRangeFrom = FOwner.PortRangeFrom;
			FSocket.ListenBinding.PortRangeTo = FOwner.PortRangeTo;
			// IPv6 is turned off whatever the owner's host setting is.
			FSocket.UseIPv6 = false;
			if (FSocket.Bind() != 0)
				throw new EElTCPServerError("Failed to bind server socket");
			if (FSocket.Listen() != 0)
				throw new EElTCPServerError("Failed to bind server socket");
		}

		protected internal override void InternalExecute()
		{
			TElSocket Child;
			bool Skip;
			object Obj;

			// Replaces any socket given through the Socket property; the outer finally frees this
			// instance.
			FSocket = new TElSocket();
			try
			{
				try
				{
					InitSocket();
					try
					{
						while (!Terminated)
						{
							Child = null;
							// Child stays null when no connection arrives, so the loop checks
							// Terminated again.
							FSocket.Accept(1, ref Child);
							if (Child != null)
							{
								Skip = false;
								// Setting Skip to true rejects the connection, which is then
								// closed and freed here; otherwise the owner keeps Child.
								FOwner.HandleNewConnection(Child, ref Skip);
								try
								{
									if (Skip)
									{
										Child.Close(true);
										Obj = Child;
										SBUtils.__Global.FreeAndNil(ref Obj);
										Child = (TElSocket)Obj;
									}
								}
								catch (Exception E)
								{
									// If the handler returns true the exception propagates and
									// ends the accept loop; otherwise the owner handles it and
									// accepting continues.
									if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
										throw;
									else
										FOwner.HandleException(E);
								}
							}
							// A short pause on each pass keeps the loop from spinning.
							Thread.Sleep(1);
						}
					}
					finally
					{
						FSocket.Close(true);
					}
				}
				catch (Exception E)
				{
					// Bind and listen failures from InitSocket arrive here as well and end the
					// thread after they are handled.
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					else
						FOwner.HandleException(E);
				}
			}
			finally
			{
				Obj = FSocket;
				SBUtils.__Global.FreeAndNil(ref Obj);
				FSocket = (TElSocket)Obj;
			}
		}

		protected internal int GetBoundPort() 
		{
			// Valid only while the thread is running, because FSocket is freed and set to null
			// when InternalExecute finishes.
			int result = FSocket.BoundPort;
			return result;
		}

		public int BoundPort
		{
			get
			{
				return GetBoundPort();
			}
		}

		public TElTCPListeningThread(bool CreateSuspended):
			base(CreateSuspended)
		{
        }
	}
}
