/*
 * Declares the access-level and binding-mode enums and the callback signatures for SAML
 * processing. These cover hooks that receive an HTTPS client, an HTTPS server or a binding before
 * use, notifications for sessions, logout, metadata, requests and responses, and a resource group
 * of open, read and close. Several callbacks return the handler's choice through ref parameters
 * such as Accept, StatusCode or Handle.
 */
using SBUtils;
using SBConstants;
using SBHTTPTypes;
using SBHTTPConnectionClient;
using SBStrUtils;
using SBXMLUtils;
using SBXMLDefs;
using SBXMLCore;
using SBCertValidator;
using SBSimpleServer;
using SBCRLCommon;
using SBCustomCertStorage;
using SBWinCertStorage;
using SBStrUtil;
using SBTrustedCerts;
using SBWinCertStore;
using SBWinCertStorage3;
using SBCertStorage;
using SBHTTPCommon;
using SBPDFCore;
using SBCryptoProv;
using SBCMSEnvelopedData;
using SBASN1;
using SBWBXML;
using SBSOAPStructures;
using SBX509;
using SBHTTPUtils;
using SBSAMLStructures;
using SBHTTPServer;
using SBHTTPSCommon;
using SBHTTPSServer;
using SBHTTPRecordClient;
using SBURLManipulator;
using SBCompression;
using SBInetUtil;
using SBInetCommon;
using SBHTTPTunnelClientSocketChannel;
using SBHTTPTypesEx;
using SBXMLSAMLQuery;
using SBXMLSAMLProtocol;
using SBXMLSOAPCore;
using SBXMLSOAPProtocol;
using SBXMLTrustServices;
using SBASN1Tree;
using SBXMLSOAP;

namespace SBXMLSAMLCommon
{
	public enum TSBSAMLAccessLevel
	{
		salDomain = 0,
		salExactURL = 1
	}

	/// <summary>
	/// The client arrives typed as object, and so does the server in the next delegate, so a
	/// handler must cast it.
	/// </summary>
	public delegate void TSBSAMLBeforeHTTPSClientUseEvent(object Sender, object HTTPSClient);

	public delegate void TSBSAMLBeforeHTTPSServerUseEvent(object Sender, object HTTPSServer);

	public delegate void TSBSAMLBeforeBindingUseEvent(object Sender, SBXMLSAMLBind.TElSAMLBinding Binding, TSBSAMLBindingMode BindingMode);

	/// <summary>
	/// No explicit values: sbmIncomingRequest is 0 and sbmIncomingResponse is 3, so reordering the
	/// members changes their integers.
	/// </summary>
	public enum TSBSAMLBindingMode
	{
		sbmIncomingRequest,
		sbmOutgoingResponse,
		sbmOutgoingRequest,
		sbmIncomingResponse
	}

	public delegate void TSBSAMLLogoutEvent(object Sender, TElSAMLSession Session, SBHTTPSServer.TElHTTPServerResponseParams ResponseParams);

	public delegate void TSBSAMLMetadataPreparedEvent(object Sender, SBXMLSAMLMetadata.TElSAMLMetadata Metadata);

	public delegate void TSBSAMLRequestPreparedEvent(object Sender, TElSAMLRequestAbstractType Request);

	/// <summary>
	/// Accept is ref, so the handler's decision on the request returns to the caller.
	/// </summary>
	public delegate void TSBSAMLRequestReceivedEvent(object Sender, TElSAMLRequestAbstractType Request, ref bool Accept);

	public delegate void TSBSAMLResourceCloseEvent(object Sender, object Handle);

	/// <summary>
	/// The handle set through ref has the object type that the Read and Close delegates take; Read
	/// returns data by replacing Buf and setting Size through ref.
	/// </summary>
	public delegate void TSBSAMLResourceOpenEvent(object Sender, string URL, ref object Handle);

	public delegate void TSBSAMLResourceReadEvent(object Sender, object Handle, ref byte[] Buf, ref int Size);

	/// <summary>
	/// Given the status element, the handler can change both StatusCode and RedirectLocation
	/// through ref.
	/// </summary>
	public delegate void TSBSAMLResponderErrorEvent(object Sender, TElSAMLStatusElement Status, ref int StatusCode, ref string RedirectLocation);

	public delegate void TSBSAMLResponsePreparedEvent(object Sender, TElSAMLStatusResponseType Request);

	public delegate void TSBSAMLResponseReceivedEvent(object Sender, TElSAMLStatusResponseType Response, ref bool Accept);

	/// <summary>
	/// One call returns three values through ref: the status code, the error message and whether to
	/// destroy the session.
	/// </summary>
	public delegate void TSBSAMLResponseStatusCodeEvent(object Sender, ref int StatusCode, ref string ErrorMessage, ref bool DestroySession);

	public delegate void TSBSAMLSessionEvent(object Sender, TElSAMLSession Session);
}
