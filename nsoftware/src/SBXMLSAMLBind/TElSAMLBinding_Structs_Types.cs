/*
 * Defines the SAML data kind, POST binding mode and gzip header progress enums, each member with
 * an explicit integer.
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
using SBXMLSOAP;
using SBXMLSOAPCore;
using SBXMLSOAPProtocol;
using SBXMLSAMLProtocol;
using SBXMLSAMLQuery;

namespace SBXMLSAMLBind
{
	/// <summary>
	/// sdtNone 0 is also default(TSBSAMLDataType), so a field that was never assigned reads as
	/// none.
	/// </summary>
	public enum TSBSAMLDataType
	{
		sdtNone = 0,
		sdtRequest = 1,
		sdtResponse = 2,
		sdtArtifact = 3
	}

	public enum TSBSAMLPOSTBindingMode
	{
		spmClient = 0,
		spmServer = 1
    }

	/// <summary>
	/// Members run from gzNone 0 to gzAll 9 in the order those fields appear in a gzip header. A
	/// later part therefore always has a larger value, and progress can be compared numerically.
	/// </summary>
	public enum TSAMLGZHeaderSkipped
	{
		gzNone = 0,
		gzMagic = 1,
		gzMethod = 2,
		gzFlags = 3,
		gzTimeXFlagsOSCode = 4,
		gzExtra = 5,
		gzFileName = 6,
		gzFileComment = 7,
		gzCRC = 8,
		gzAll = 9
	}
}
