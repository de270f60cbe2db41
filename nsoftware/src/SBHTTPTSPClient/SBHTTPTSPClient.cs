/*
 * Declares the error event of the HTTPTSP client; the handler receives only the integer
 * ResponseCode and returns nothing.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBStrUtils;
using SBHTTPTSPClient;
using SBConstants;
using SBUtilConstants;
using SBSecureTransport;
using SBTransportClient;

namespace SBHTTPTSPClient
{
	public delegate void TSBHTTPTSPErrorEvent(System.Object Sender, int ResponseCode);
}
