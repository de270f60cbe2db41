/*
 * Defines the authentication context choice and the decision enum.
 */
using System.Text;
using SBConstants;
using SBHTTPTypes;
using SBHTTPConnectionClient;
using SBUtils;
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
using SBOCSPCommon;
using SBOCSPClient;
using SBHTTPCommon;
using SBTrustedCertificates;
using SBPDFCore;
using SBCryptoProv;
using SBCMSEnvelopedData;
using SBASN1;
using SBWBXML;
using SBSOAPStructures;
using SBX509;
using SBHTTPUtils;
using SBXMLSig;
using SBXMLEnc;
using SBLicensingCommon;
using SBDynamicJSONTemplateUnit;
using SBDefaults;
using SBDynamicJSONEx;
using SBJSONKeyStorage;
using SBJSONDefs;
using SBASN1PKI;
using SBKeyStorage;
using SBStrUtils;
using Encoding = SBConstants.Encoding;
using SBXMLSAMLCommon;
using SBXMLSAMLProtocol;

namespace SBXMLSAMLCore
{
	/// <summary>
	/// Implicit values give sacV1 0 and sacV2 1, so sacV1 is the default.
	/// </summary>
	public enum TSBSAMLAuthnContextChoice
	{
		sacV1,
		sacV2
	}

	/// <summary>
	/// sadnPermit is 0, so an unset decision reads as permit, not as sadnIndeterminate 2.
	/// </summary>
	public enum TSBSAMLDecision
	{
		sadnPermit = 0,
		sadnDeny = 1,
		sadnIndeterminate = 2
	}
}
