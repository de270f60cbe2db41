/*
 * Declares the HTTP server's event signatures and enums. Most handlers receive the current
 * TElHTTPServerRequestParams and answer through ref flags such as Accept, Accepted, Allow or
 * Handled. The simple-server events instead identify the client by a long ConnectionId. WebSocket
 * data events deliver payload pieces with a Last flag.
 */
using System;
using System.Net;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBTypes;
using SBStrUtils;
using SBX509;
using SBPKCS10;
using SBSocket;
using SBWinsock;
using SBTransportTunnel;
using SBASN1;
using SBConstants;
using SBNLMProv;
using SBCryptoProv;
using SBCustomCrypto;
using SBX509Ex;
using SBASN1Tree;
using SBEncoding;
using SBPublicKeyCrypto;
using SBHashFunction;
using SBUtilConstants;
using SBChannel;
using SBHTTPSServer;
using SBHTTPSCommon;
using SBHMAC;
using SBHTTPCmn;
using SBJSON;
using SBSecureTransport;
using SBURI;
using SBHTTPSClient;
using SBSimpleSymmetricCrypto;
using SBJWCrypto;
using SBJOSE;

namespace SBHTTPSServer
{
	/// <summary>
	/// AuthInfo and Accept are ref outputs the handler fills in for Username; PasswordExpected is
	/// input only.
	/// </summary>
	public delegate void TSBGetUserDigestAuthInfoEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams ReqParams, string Username, bool PasswordExpected, ref string AuthInfo, ref bool Accept);
	public delegate void TSBHTTPAfterAuthorizationEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo, ref bool Accepted);
	public delegate void TSBHTTPBeforeWebSocketServerUsedEvent(System.Object Sender, SBWebSocketServer.TElWebSocketServer WSServer);
	public delegate void TSBHTTPRequestBodyEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo);
	/// <summary>
	/// Accepted is ref, so a handler can turn the request down once its headers are known.
	/// </summary>
	public delegate void TSBHTTPRequestHeadersEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo, ref bool Accepted);
	/// <summary>
	/// Values are implicit from 0, so csHeader is the default stage.
	/// </summary>
	public enum TSBHTTPServerConnStage
	{
		csHeader,
		csBody,
		csTunnel
	}
	/// <summary>
	/// Matches TSBHTTPSessionEvent except for the extra Cookie string.
	/// </summary>
	public delegate void TSBHTTPSessionCreateEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo, SBHTTPSServer.TElHTTPSession Session, string Cookie);
	public delegate void TSBHTTPSessionEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams RequestInfo, SBHTTPSServer.TElHTTPSession Session);
	/// <summary>
	/// Shares its name with the client-side delegate in SBHTTPSClient but takes a
	/// TElWebSocketServer; inside this namespace the name binds to this one first.
	/// </summary>
	public delegate void TSBHTTPWebSocketConnectionEstablishedEvent(System.Object Sender, SBWebSocketServer.TElWebSocketServer WSServer);
	/// <summary>
	/// oerNone is 0 and so is the default.
	/// </summary>
	public enum TSBOAUTH2ErrorReportType
	{
		oerNone,
		oerParam,
		oerFragment
	}
	public delegate void TSBOAuth2GrantTypeRequestedEvent(System.Object Sender, string ID, string Scope, ref bool Allow);
	public delegate void TSBSimpleHTTPSServerAuthAttemptEvent(System.Object Sender, long ConnectionId, string Username, string Password, ref bool Allow);
	public delegate void TSBSimpleHTTPSServerFileErrorEvent(System.Object Sender, long ConnectionId, string FileName, int ErrorCode);
	/// <summary>
	/// Handled is ref, so a handler can signal that it has dealt with Request and filled Response.
	/// </summary>
	public delegate void TSBSimpleHTTPSServerRequestEvent(System.Object Sender, long ConnectionId, SBHTTPSServer.TElHTTPServerRequestParams Request, SBHTTPSServer.TElHTTPServerResponseParams Response, ref bool Handled);
	/// <summary>
	/// Last marks whether Buffer ends the message, so one message may arrive over several calls;
	/// the text event below uses the same pattern.
	/// </summary>
	public delegate void TSBSimpleHTTPSWSBinaryDataEvent(System.Object Sender, long ConnectionId, byte[] Buffer, bool Last);
	public delegate void TSBSimpleHTTPSWSCloseConnectionEvent(System.Object Sender, long ConnectionId, bool Remote, int CloseDescription);
	public delegate void TSBSimpleHTTPSWSPongEvent(System.Object Sender, long ConnectionId);
	public delegate void TSBSimpleHTTPSWSTextDataEvent(System.Object Sender, long ConnectionId, string Text, bool Last);
	/// <summary>
	/// Unlike the digest-info event, this one also passes the TSBHTTPAuthMechanism from
	/// SBHTTPSCommon, with the AuthInfo to check.
	/// </summary>
	public delegate void TSBVerifyUserAuthInfoEvent(System.Object Sender, SBHTTPSServer.TElHTTPServerRequestParams ReqParams, SBHTTPSCommon.TSBHTTPAuthMechanism AuthMechanism, string Username, string AuthInfo, ref bool Accept);
}
