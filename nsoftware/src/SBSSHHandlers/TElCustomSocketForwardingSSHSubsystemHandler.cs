/*
 * Forwards bytes between the SSH channel and a socket from a single synchronous loop. Execute
 * connects the socket, then repeatedly sends socket data to the channel when the channel is
 * writable and writes spooled channel data out to the socket, sleeping longer as idle rounds
 * accumulate. The socket operations are virtual hooks that do nothing or return false or zero
 * here, so a derived class supplies the actual socket; with the default SocketConnected, the loop
 * never runs. The loop ends when the handler is terminated, the channel disconnects or the socket
 * closes, and both sides are then closed.
 */
using System;
using System.Threading;
using System.Net.Sockets;

using SBConstants;
using SBUtils;
using SBSSHCommon;
using SBThreading;

namespace SBSSHHandlers
{
	/// <include file='SBSSHHandlers.xml' path='doc/class[@name="TElCustomSocketForwardingSSHSubsystemHandler"]/*'/>
	public class TElCustomSocketForwardingSSHSubsystemHandler : TElCustomSSHSubsystemHandler
	{
		private string FHost;
		private int FPort;
		protected int FTimeout; 
		

		protected override void Execute()
		{
			byte[] buffer = null;
			int i, sleepTime, n, len;

			// Idle backoff table: each idle round sleeps 10 ms, and once the idle count n passes a
			// threshold in cnt, the matching extra sleep from sleep is added. The scan starts from
			// the largest threshold, so n = 65800 passes 65768 but not 65968 and adds 200 ms.
			int[] cnt = new int[4] { 65536, 65768, 65968, 66018 };
			int[] sleep = new int[4] { 50, 200, 400, 512 };
			try
			{
				try
				{
					SocketConnect();
					n = 0;
					SBUtils.__Global.SetLength(ref buffer, 32768);

					while ((!Terminated()) && (Connected) && SocketConnected())
					{
						sleepTime = 0;
						// A zero timeout makes the readability check a non-blocking poll.
						if (ConnectionWritable() && SocketReadable(0))
						{
							len = SocketRead(ref buffer, 32768);
							SendData(buffer, 0, len);
							// Any transfer sets sleepTime, which resets the idle count n to 0
							// below.
							if (len > 0)
								sleepTime = 25;
						}
						if (ReceiveLength() > 0)
						{
							// These conditions are rechecked right before writing, so spooled data
							// is not drained into a closed socket or after termination.
							if (((Terminated()) || !SocketConnected()) || !Connected)
								break;
							buffer = new byte[32768];
							len = ReceiveData(ref buffer, 0, 32768);
							SocketWrite(buffer, 0, len);
							sleepTime = 25;
						}
						if (sleepTime != 0)
							n = 0;
						else
						{
							SBThreading.__Global.Sleep(10);
							n = n + 1;
							for (i = 3; i >= 0; i--)
							{
								if (n > cnt[i]) 
								{
									SBThreading.__Global.Sleep(sleep[i]);
									break;
								}
							}
						}
					}
				}
				finally
				{
					// Both sides are closed in finally, whatever ends the loop, including an
					// exception from the hooks.
					if (Connected)
						Disconnect();
					if (SocketConnected())
						SocketDisconnect();
					SBUtils.__Global.ReleaseArray(ref buffer);
				}
			}
			catch (Exception E)
			{
				// Exceptions go to the default exception handler and are rethrown only when it
				// returns true.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.SocketConnect"]/*'/>
		protected virtual void SocketConnect()
		{
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.SocketDisconnect"]/*'/>
		protected virtual void SocketDisconnect()
		{
		}

		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.SocketReadable(System.Int32)"]/*'/>
		protected virtual bool SocketReadable(int Timeout = 0)
		{
			return false;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.SocketConnected"]/*'/>
		protected virtual bool SocketConnected()
		{
			return false;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.SocketWrite(Byte[],Integer,Integer)"]/*'/>
		protected virtual void SocketWrite(byte[] Buffer, int Offset, int Size)
		{
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.SocketRead(Byte[],Integer)"]/*'/>
		protected virtual int SocketRead(ref byte[] Buffer, int Size)
		{
			return 0;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.Initialize"]/*'/>
		protected override void Initialize()
		{
			FTimeout = 0;
		}

		public override TSBSSHSubsystemHandlerType HandlerType()
		{
			// Synchronous, so Run calls Execute, and incoming channel data is spooled for
			// ReceiveData instead of being passed to Read.
			return TSBSSHSubsystemHandlerType.shtSynchronous;
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/property[@name="TElCustomSocketForwardingSSHSubsystemHandler.Host"]/*'/>
		public string Host
		{
			get
			{
				return FHost;
			}
			set
			{
				FHost = value;
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/property[@name="TElCustomSocketForwardingSSHSubsystemHandler.Port"]/*'/>
		public int Port
		{
			get
			{
				return FPort;
			}
			set
			{
				FPort = value;
			}
		}
		
		/// <include file='SBSSHHandlers.xml' path='doc/property[@name="TElCustomSocketForwardingSSHSubsystemHandler.Timeout"]/*'/>
		public int Timeout
		{
			get
			{
				return FTimeout;
			}
		}


		/// <include file='SBSSHHandlers.xml' path='doc/method[@name="TElCustomSocketForwardingSSHSubsystemHandler.Create(TElSSHChannel,Boolean)"]/*'/>
		public TElCustomSocketForwardingSSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed) : base (Connection, Delayed)
		{
		}
	}
}
