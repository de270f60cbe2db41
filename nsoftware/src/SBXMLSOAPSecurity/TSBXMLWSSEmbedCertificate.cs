/*
 * Lists where a certificate is placed in a WS-Security message.
 */
using System.Text;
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
using SBCertificateGeneration;
using SBPGPKeys;
using SBPGPKeysCommon;
using SBPGPKeysStorage;
using SBKDFCommon;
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
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Encoding = System.Text.Encoding;
using SBXMLSOAPSecurity;
using SBBase64;
using SBXMLSec;
using SBXMLSig;
using SBXMLWSSCore;
using SBXMLEnc;
using System.Xml.Schema;
using SBCMSAttributeCertificate;
using SBXMLWSSCommon;
using SBPDF;
using SBDictionary;
using SBDocGraphics;
using SBCMS;
using SBPKCS11;

namespace SBXMLSOAPSecurity
{
	/// <summary>
	/// Values are implicit, 0 to 4, with None last. As a result, default(TSBXMLWSSEmbedCertificate)
	/// is InSignature, and an unassigned field reads as InSignature, not None.
	/// </summary>
	public enum TSBXMLWSSEmbedCertificate
	{
		InSignature,
		InBinarySecurityToken,
		InSignedBinarySecurityToken,
		/// <summary>
		/// This is a separate value, 3, not InSignature 0 combined with InBinarySecurityToken 1;
		/// the enum is not a bit mask.
		/// </summary>
		InBinarySecurityTokenAndSignature,
		None
	}
}
