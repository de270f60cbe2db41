/*
 * Declares the HTTP protocol version enum; values are implicit, so hvHTTP10 is 0 and is the
 * default.
 */
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBTypes;
using SBConstants;
using SBSocket;
using SBTransportTunnel;
using SBASN1;
using SBWinsock;
using SBStrUtils;
using SBJSON;
using SBX509;
using SBEncoding;
using SBSecureTransport;
using SBTransportClient;
using SBUtilConstants;
using SBURI;
using SBHTTPTSPClient;

namespace SBHTTPSConstants
{
	public enum TSBHTTPVersion
	{
		hvHTTP10,
		hvHTTP11
	}
}
