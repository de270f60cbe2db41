/*
 * Declares callback signatures for the SAML bindings: hooks that receive the SOAP message or the
 * prepared XML, an HTML form parser for POST, and hooks that sign or verify redirect URLs.
 */
using System.Text;
using SBUtils;
using SBConstants;
using SBStrUtils;
using SBSimpleServer;
using SBHTTPSServer;
using SBHTTPSCommon;
using SBX509;
using SBXMLDefs;
using SBURLManipulator;
using SBCompression;
using SBXMLCore;
using SBCustomCertStorage;
using SBHTTPConnectionClient;
using SBInetUtil;
using SBInetCommon;
using SBHTTPTypes;
using SBHTTPServer;
using SBHTTPRecordClient;
using SBXMLSAMLProtocol;
using SBXMLSOAPProtocol;
using Encoding = SBConstants.Encoding;
using SBXMLSOAPCore;
using SBXMLSAMLCommon;
using SBXMLSAMLQuery;
using SBXMLSOAP;

namespace SBXMLSAMLBind
{
	public delegate void TSBSAMLBeforeSOAPEnvelope(object Sender, TElXMLSOAPMessage Msg);

	public delegate void TSBSAMLBindingXMLPreparedEvent(object Sender, string XML);

	/// <summary>
	/// The handler reads the HTML and the body name, then hands URL, Body and RelayState back to
	/// the caller through ref.
	/// </summary>
	public delegate void TSBSAMLPOSTBindingParseForm(object Sender, string Html, string BodyName, ref string URL,
		ref string Body, ref string RelayState);

	public delegate byte[] TSBSAMLRedirectBinderSign(object Sender, string URL, string SignatureAlg);

	/// <summary>
	/// Takes the signature bytes along with the URL and algorithm name, and returns the verdict as
	/// a bool.
	/// </summary>
	public delegate bool TSBSAMLRedirectBinderVerify(object Sender, string URL, string SignatureAlg, byte[] Signature);
}
