/*
 * Declares callbacks raised around certificate validation and around XML signer, verifier,
 * encryptor and decryptor objects. The five Prepared delegates pass their object by ref, so a
 * handler can replace the instance outright. The finished callback only receives the validator,
 * the certificate, the validity and an int reason.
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
using SBSAML;
using SBOCSPCommon;
using SBOCSPClient;
using SBSAMLStructures;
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
using Encoding = SBConstants.Encoding;
using SBXMLSAMLCommon;
using SBXMLSAMLProtocol;
using SBXMLSOAPProtocol;
using SBXMLSOAP;

namespace SBXMLSAMLCore
{
	public delegate void TSBSAMLCertValidatorFinishedEvent(object Sender, TElX509CertificateValidator CertValidator,
		TElX509Certificate Cert, TSBCertificateValidity Validity, int Reason);

	/// <summary>
	/// Cert is passed by value next to the ref validator, so only the validator can be swapped.
	/// </summary>
	public delegate void TSBSAMLCertValidatorPreparedEvent(object Sender, ref TElX509CertificateValidator CertValidator,
		TElX509Certificate Cert);

	public delegate void TSBSAMLXMLDecryptorPreparedEvent(object Sender, ref TElXMLDecryptor Decryptor);

	public delegate void TSBSAMLXMLEncryptorPreparedEvent(object Sender, ref TElXMLEncryptor Encryptor);

	public delegate void TSBSAMLXMLSignerPreparedEvent(object Sender, ref TElXMLSigner Signer);

	public delegate void TSBSAMLXMLVerifierPreparedEvent(object Sender, ref TElXMLVerifier Verifier);
}
