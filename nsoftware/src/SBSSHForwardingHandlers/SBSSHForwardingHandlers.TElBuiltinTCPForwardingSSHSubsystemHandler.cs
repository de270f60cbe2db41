/*
 * Socket-backed forwarding handler that maps the base class's hooks for read, write, readiness,
 * connection state and disconnect onto the TElSocket held in FSocket. FSocket is not created here,
 * so a subclass must assign it before any of these hooks run.
 */
namespace SBSSHForwardingHandlers
{
	using System;

	using SBSSHHandlers;
	using SBSocket;	
	using SBSSHCommon;

	public class TElBuiltinTCPForwardingSSHSubsystemHandler : TElCustomSocketForwardingSSHSubsystemHandler
	{
		protected TElSocket FSocket;

		protected override void SocketDisconnect()
		{
			FSocket.Close(false);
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
		/// Keeps sending what remains from the advanced offset until Size reaches zero. A send that
		/// reports zero bytes ends the loop early, so delivery can be partial.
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
		
		public TElBuiltinTCPForwardingSSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed) : base(Connection, Delayed)
		{
		}
	}
}
