/*
 * Client-side forwarding handler that owns its own socket: Initialize creates it and shares it
 * through the base FSocket, SocketConnect dials Host and Port, and NFinalize frees it.
 */
namespace SBSSHForwardingHandlers
{
    using SBSocket;
	using SBTypes;
	using SBSSHCommon;
	internal class TElClientTCPForwardingSSHSubsystemHandler : TElTCPForwardingSSHSubsystemHandler
	{
		private TElSocket FClientSocket;

		protected override void SocketConnect()
		{
			FClientSocket.Address = Host;
			FClientSocket.Port = Port;
			FClientSocket.Connect(FTimeout);
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			FClientSocket = new TElSocket();
			// Without this assignment the inherited read and write methods would use an unset
			// socket.
			FSocket = FClientSocket;
		}
		
		protected override void NFinalize()
		{
			base.NFinalize();
			object tmpRef_0 = FClientSocket;
			SBUtils.__Global.FreeAndNil(ref tmpRef_0);
			FClientSocket = (TElSocket)tmpRef_0;
		}

		public TElClientTCPForwardingSSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed) : base(Connection, Delayed)
		{
		}
	}
}
