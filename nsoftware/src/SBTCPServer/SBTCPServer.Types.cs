/*
 * Declares TCP server events. The accept event lets a handler refuse a socket through ref Accept,
 * and the connect event also passes a thread id.
 */
using System;
namespace SBTCPServer
{
	public delegate void TSBTCPServerAcceptEvent(Object Sender, SBSocket.TElSocket NewSocket, ref bool Accept);
	public delegate void TSBTCPServerConnectEvent(Object Sender, long ThreadId, SBSocket.TElSocket NewSocket);
	public delegate void TSBTCPServerDisconnectEvent(Object Sender);
	public delegate void TSBTCPServerInternalExceptionEvent(Object Sender, System.Exception Ex);
}
