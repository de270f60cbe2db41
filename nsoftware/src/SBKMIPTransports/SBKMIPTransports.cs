/*
 * Declares the event through which a transport hands a received response Stream to a handler,
 * together with the Sender.
 */
using System;
using System.IO;
using System.Net.Sockets;
using SBUtils;

using SBUtils;
using SBSocket;
using SBWinsock;
using SBStrUtils;
using SBTypes;
using SBTransportTunnel;
using SBConstants;
using SBKMIPCommon;
using SBKMIPServerTransports;
using SBKMIP;

namespace SBKMIPTransports
{
	public delegate void TSBKMIPGetResponseEvent(System.Object Sender, System.IO.Stream Response);
}
