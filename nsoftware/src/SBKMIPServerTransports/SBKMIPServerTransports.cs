/*
 * Declares transport callbacks that take no Sender: one receives an error message string, the
 * other a received request stream with its ConnectionId and a TKMIPResponseData response.
 */
using System.IO;
using System.Net.Sockets;
using SBUtils;

using SBKMIPCommon;
using SBTypes;
using SBUtilConstants;
using SBWinsock;
using SBSocket;
using SBRandom;
using SBTransportTunnel;
using SBStrUtils;
using SBPassiveTransport;

namespace SBKMIPServerTransports
{
	public delegate void TSBKMIPErrorEvent(string Mes);
	public delegate void TSBRequestReceived(long ConnectionId, System.IO.Stream Request, TKMIPResponseData Response);
}
