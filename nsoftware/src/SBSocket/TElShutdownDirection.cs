/*
 * Enumerates the socket directions a shutdown can apply to: receive, send or both.
 */
namespace SBSocket
{
	public enum TElShutdownDirection : int
	{
		sdReceive = 0,
		sdSend = 1,
		sdSendAndReceive = 2
	}
}
