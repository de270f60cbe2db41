/*
 * Declares a descriptor selection callback and enums for contact types, key use and metadata root
 * kinds.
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
using SBStrUtils;
using SBTrustedCertificates;
using SBCryptoProv;
using SBCompression;
using SBCertificateGeneration;
using SBPGPKeys;
using SBPGPKeysCommon;
using SBPGPKeysStorage;
using SBPBKDF1;
using SBPBKDF2;
using SBScrypt;
using SBHKDF;
using SBTLSServer;
using SBTLSCommon;
using SBSessionPool;
using SBSSLLogger;
using SBMessageDigest;
using SBHMAC;
using Encoding = System.Text.Encoding;
using SBXMLSAMLMetadata;
using SBXMLSAMLCommon;
using SBXMLSAMLCore;
using SBXMLSig;
using SBXMLEnc;
using SBSAML;
using SBSAMLStructures;

namespace SBXMLSAMLMetadata
{
	/// <summary>
	/// Stop is ref, so the handler's decision returns to the caller each time a descriptor is
	/// passed in.
	/// </summary>
	public delegate void TSBSAMLChooseMetadataDescriptorEvent(object Sender,
		TElSAMLEntityDescriptorElement Descriptor, ref bool Stop);

	public enum TSBSAMLContactType
	{
		sctTechnical = 0,
		sctSupport = 1,
		sctAdministrative = 2,
		sctBilling = 3,
		sctOther = 4
	}

	/// <summary>
	/// Implicit values put skuNone at 0, so it is the default.
	/// </summary>
	public enum TSBSAMLKeyUse
	{
		skuNone,
		skuEncryption,
		skuSigning
	}

	/// <summary>
	/// mretUnknown 0 is the default, and a single entity is distinguished from several by values 1
	/// and 2.
	/// </summary>
	public enum TSBSAMLMetaRootElementType
	{
		mretUnknown = 0,
		mretSingleEntity = 1,
		mretMultipleEntities = 2
	}
}
