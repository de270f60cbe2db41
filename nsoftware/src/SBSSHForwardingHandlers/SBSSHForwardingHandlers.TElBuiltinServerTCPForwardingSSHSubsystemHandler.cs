/*
 * Server-side forwarding handler that uses the inherited socket reads and writes, but is given an
 * already connected socket through Socket instead of dialing out.
 */
namespace SBSSHForwardingHandlers
{
	using SBSocket;
	using SBSSHCommon;

	public class TElBuiltinServerTCPForwardingSSHSubsystemHandler : TElBuiltinTCPForwardingSSHSubsystemHandler
	{
		
		protected override void SocketConnect()
		{
			//Socket are already assigned from the server
		}

		public TElSocket Socket 
		{
			set
			{
				FSocket = value;
			}
		}

		public TElBuiltinServerTCPForwardingSSHSubsystemHandler(TElSSHTunnelConnection Connection, bool Delayed) : base(Connection, Delayed)
		{
		}
	}
}
