/*
 * Declares the event handler signatures for the FTPS server. Each ref parameter is how a handler
 * passes a value or decision back to the code that raised the event.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBConstants;
using SBTransportTunnel;
using SBFTPSCommon;
using SBCryptoProv;
using SBSocket;
using SBFTPSConstants;
using SBWinsock;
using SBStrUtils;
using SBChannel;
using SBUtilConstants;
using SBPlatform;
using SBPGPS;
using SBPGPSKeyring;
using SBASN1;
using SBKernel32;
using SBUtils;
using SBSecureTransport;
using SBTransportClient;
using SBSSHCommon;

namespace SBFTPSServer
{
	/// <summary>
	/// Address and Port are ref, so a handler can supply the passive endpoint, and Success reports
	/// whether it did.
	/// </summary>
	public delegate void TSBFTPSServerPassiveModeRequestEvent(System.Object Sender, ref string Address, ref int Port, ref bool Success);
	public delegate void TSBFTPSServerPasswordAuthEvent(System.Object Sender, string Login, string Password, ref bool Allow);
	public delegate void TSBFTPSServerRestartTransferRequestEvent(System.Object Sender, long Offset, ref bool Success);
	public delegate void TSBFTPSServerSiteCommandEvent(System.Object Sender, string Parameters, ref int ErrorCode, ref string Response);
	/// <summary>
	/// Progress and Total are given to the handler; setting Abort asks for the running transfer to
	/// stop.
	/// </summary>
	public delegate void TSBFTPSServerTransferProgressEvent(System.Object Sender, long Progress, long Total, ref bool Abort);
	/// <summary>
	/// Allow and NeedsPassword are both handler outputs for the received Login.
	/// </summary>
	public delegate void TSBFTPSServerUsernameReceivedEvent(System.Object Sender, string Login, ref bool Allow, ref bool NeedsPassword);
}
