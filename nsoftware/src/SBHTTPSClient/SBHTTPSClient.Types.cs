/*
 * Declares the HTTP client's event signatures, plus enums for the connection stage and the
 * keep-alive policy. Handlers answer through ref parameters.
 */
using System;
using System.Text;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBTypes;
using SBConstants;
using SBStrUtils;
using SBSocket;
using SBTransportTunnel;
using SBASN1;
using SBNLMProv;
using SBCryptoProv;
using SBCustomCrypto;
using SBX509Ex;
using SBASN1Tree;
using SBEncoding;
using SBX509;
using SBPublicKeyCrypto;
using SBHashFunction;
using SBUtilConstants;
using SBUtils;
using SBURI;
using SBHTTPSClient;
using SBBase64;
using SBUtils;
using SBSecureTransport;
using SBTransportClient;
using SBHTTPSConstants;
using SBHTTPSCommon;
using SBHTTPCmn;
using SBCompression;
using SBJWCrypto;
using SBJOSE;

namespace SBHTTPSClient
{
	public delegate void TSBHTTPBeforeWebSocketClientUsedEvent(System.Object Sender, SBWebSocketClient.TElWebSocketClient WSClient, TElHTTPSClient HTTPClient);
	/// <summary>
	/// Values are implicit from 0, so csHandshake is the default.
	/// </summary>
	public enum TSBHTTPClientConnStage
	{
		csHandshake,
		csRequest,
		csResponse
	}
	public delegate void TSBHTTPCookieEvent(System.Object Sender, string CookieText);
	/// <summary>
	/// Read is ref; through it the handler reports how many bytes it placed in Buffer for the
	/// requested ToRead.
	/// </summary>
	public delegate void TSBHTTPDynamicDataNeededEvent(System.Object Sender, byte[] Buffer, int ToRead, ref int Read);
	public enum TSBHTTPKeepAlivePolicy
	{
		kapStandardDefined,
		kapPreferKeepAlive,
		kapRelyOnServer,
		kapKeepAlivesDisabled
	}
	/// <summary>
	/// A handler may rewrite NewURL and may clear AllowRedirection to refuse the move away from
	/// OldURL.
	/// </summary>
	public delegate void TSBHTTPRedirectionEvent(System.Object Sender, string OldURL, ref string NewURL, ref bool AllowRedirection);
	/// <summary>
	/// Processor and Success are both ref: a handler able to decode Encoding supplies a processor
	/// and sets Success.
	/// </summary>
	public delegate void TSBHTTPUnsupportedTransferEncoding(System.Object Sender, string Encoding, ref TElHTTPEncodingProcessor Processor, ref bool Success);
	public delegate void TSBHTTPWebSocketConnectionEstablishedEvent(System.Object Sender, SBWebSocketClient.TElWebSocketClient WSClient);
}
