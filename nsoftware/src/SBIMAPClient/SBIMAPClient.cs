/*
 * Declares the IMAP client's enums and event signatures: session state, flag store operation, log
 * direction, when capabilities are queried automatically, and the token kinds a server response is
 * classified into.
 */
using System;
using System.Net.Sockets;
using SBUtils;

using SBTypes;
using SBStrUtils;
using SBConstants;
using SBUtilConstants;
using SBStringList;
using SBSocket;
using SBWinsock;
using SBTransportTunnel;
using SBMIMEStream;
using SBMIME;
using SBCryptoProv;
using SBSecureTransport;
using SBTransportClient;
using SBUtils;
using SBUtils;
using SBUtils;
using SBSimpleURI;
using SBSimpleSymmetricCrypto;
using SBMessages;
using SBPKCS7;
using SBCustomCertStorage;
using SBIMAPClient;
using SBIMAPCommon;

namespace SBIMAPClient
{
	/// <summary>
	/// capaBoth covers both moments named by capaOnConnect and capaOnLogin; capaNone is 0 and the
	/// default.
	/// </summary>
	public enum TSBIMAPAutoCAPAMode
	{
		capaNone,
		capaOnConnect,
		capaOnLogin,
		capaBoth
	}
	public delegate void TSBIMAPIdleEvent(System.Object Sender, TElIMAPIdleUpdate Update);
	public enum TSBIMAPLogDirection
	{
		imapSent,
		imapReceived
	}
	/// <summary>
	/// Direction tells whether Info was sent or received.
	/// </summary>
	public delegate void TSBIMAPLogEvent(System.Object Sender, TSBIMAPLogDirection Direction, string Info);
	/// <summary>
	/// imapNotAuthenticated is 0, so a default value means not authenticated.
	/// </summary>
	public enum TSBIMAPState
	{
		imapNotAuthenticated,
		imapAuthenticated,
		imapSelected
	}
	/// <summary>
	/// imapReplaceFlags is 0 and therefore the default operation.
	/// </summary>
	public enum TSBIMAPStoreFlagsOperation
	{
		imapReplaceFlags,
		imapAddFlags,
		imapRemoveFlags
	}
	public delegate void TSBIMAPTextLineEvent(System.Object Sender, string Info);
	/// <summary>
	/// imapUnknownToken is 0, the default for an unclassified response. Ok, Bad and No each come as
	/// a plain and a Final member.
	/// </summary>
	public enum TSBIMAPToken
	{
		imapUnknownToken,
		imapOkToken,
		imapOkFinalToken,
		imapBadToken,
		imapBadFinalToken,
		imapNoToken,
		imapNoFinalToken,
		imapPreAuthToken,
		imapByeToken,
		imapContinueToken,
		imapCapabilityToken,
		imapListToken,
		imapLSubToken,
		imapStatusToken,
		imapSearchToken,
		imapFlagsToken,
		imapExistsToken,
		imapRecentToken,
		imapExpungeToken,
		imapFetchToken,
		imapUidNextToken,
		imapUidNotSticky,
		imapUidValidToken,
		imapUnseenToken,
		imapReadOnlyToken,
		imapReadWriteToken,
		imapPermanentFlagsToken,
		imapTrycreateToken,
		imapAppendUidToken,
		imapCopyUidToken,
		imapAlertToken,
		imapBadcharsetToken,
		imapParseToken
	}
}
