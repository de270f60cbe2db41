/*
 * Forwarding handler that does its channel I/O through a TElSocket kept in FSocket, which this
 * class never creates, so a derived class must assign it. Sends and reads pass the inherited
 * Timeout to the socket.
 */
namespace SBSSHForwardingHandlers
{
	using System;

	using SBSSHHandlers;
	using SBSocket;
	using SBTypes;
	using SBSSHCommon;

	internal class TElTCPForwardingSSHSubsystemHandler : TElCustomSocketForwardingSSHSubsystemHandler
	{
		protected TElSocket FSocket;

		protected override void SocketDisconnect()
		{
			try
			{
				FSocket.Close(true);
			}
			catch (Exception E)
			{
				// Errors from closing are swallowed unless the default handler asks for them to be
				// rethrown.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
				{
					throw;
				}
			}
		}

		protected override bool SocketReadable(int Timeout)
		{
			bool Result = false;
			Result = FSocket.CanReceive(Timeout);
			return Result;
		}	

		protected override bool SocketConnected()
		{
			bool Result = false;
			Result = FSocket.State == TElSocketState.ssConnected;
			return Result;
		}

		/// <summary>
		/// Writes in a loop and advances by the count each send reports. A send of zero bytes stops
		/// the loop early.
		/// </summary>
		protected override void SocketWrite(byte[] Buffer, int Offset, int Size)
		{
			int Written = 0;
			int offsetLocal = Offset;
			while (Size > 0)
			{
				FSocket.Send(Buffer, offsetLocal, Size, Timeout, ref Written);
				offsetLocal += Written;
				Size -= Written;
				if (Written == 0)
				{
					break;
				}
			}
		}

		protected override int SocketRead(ref byte[] Buffer, int Size)
		{
			int Result = 0;
			FSocket.Receive(ref Buffer, Size, Timeout, ref Result);
			return Result;
		}
		
		public TElTCPForwardingSSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed) : base(Connection, Delayed)
		{
		}
	}
}
