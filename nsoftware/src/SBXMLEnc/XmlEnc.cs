/*
 * Models XML Encryption elements and drives encryption setup: a processor maps numeric method
 * codes to symmetric cipher engines and resolves an RSA key from key-encryption key data, while
 * element classes hold the parsed or to-be-written structure. TElXMLEncryptedType is the shared
 * base: string attributes plus four child objects (EncryptionMethod, CipherData, KeyInfo,
 * EncryptionProperties), each created lazily on first property access and freed again by Clear or
 * Destroy. TElXMLEncryptedData adds an EncryptedKey: on load it is lifted out of KeyInfo or found
 * as a direct child, and on save it is written back inside KeyInfo. The processor owns one lazily
 * created TElXMLEncryptedData. It hands its crypto provider manager to objects only when it
 * creates them.
 */
using System;
using System.Runtime;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.ComponentModel;

using SBUtils;
using SBConstants;
using SBMath;
using SBBaseClasses;
using SBPEUtils;
using SBAsn1;
using SBRDN;
using SBAttributes;
using SBRevocationInfo;
using SBPublicKeyCrypto;
using SBCertificateGeneration;
using SBCertificateValidation;
using SBPublicKeyStorage;
using SBAttributeCertificate;
using SBSMIMEDefs;
using SBMIME;
using SBSymmetricCrypto;
using SBPGPUtils;
using SBEncoding;
using SBX509;
using SBTSPCommon;
using SBTSPClient;
using SBTSPServer;
using SBSP;
using SBCertificateRequest;
using SBX509Extensions;
using SBPDF;
using SBPDFStorage;
using SBPGPKeys;
using SBPGPStorageCommon;
using SBPGPStorage;
using SBPFX;
using SBTar;
using SBZip;
using SBGZip;
using SBInflate;
using SBDiffieHellman;
using SBECEGCommon;
using SBECPrivateKeyStructure;
using SBDSAUtils;
using SBMessages;
using SBWhois;
using SBURI;
using SBXMLUtils;
using SBVCardDefs;
using SBVCardCommon;
using SBViewUtil;
using SBClientServer;
using SBWinCertStorage;
using SBTLSConnection;
using SBTLSClient;
using SBTLSServer;
using SBCryptoProv;
using SBCustomCertStorage;
using SBTimestamping;
using SBDataCoding;
using SBCMSCommon;
using SBCMSAttributes;
using SBCMSStructures;
using SBCMSUtils;
using SBHTTPClient;
using SBUtilityProviders;
using SBCRLStorage;
using SBSimpleServer;
using SBHTTPServer;
using SBWinHTTPServer;
using SBMIMEUtils;
using SBCMS;
using SBSSH;
using SBSSHKeyStorage;
using SBSSHClient;
using SBSSHServer;
using SBVCard;
using SBHTTPConstants;
using SBAbnfUtils;
using SBVCalendarCommon;
using SBVCalendar;
using SBLog;
using SBLDAP;
using SBLDAPStorage;
using SBPKCS10;
using SBPKCS11;
using SBSCP10;
using SBPKCS12;
using SBPKCS5;
using SBPKCS7;
using SBESSCertIdDefs;
using SBESSCertID;
using SBESSReceiptDefs;
using SBOCSPCommon;
using SBOCSPBasicSingleResponseDefs;
using SBOCSPBasicResponseDefs;
using SBOCSPBasicResponse;
using SBOCSPBasicSingleResponse;
using SBOCSPBasicRequestDefs;
using SBOCSPBasicRequest;
using SBOCSPClient;
using SBCRLEntryExtensionDefs;
using SBCRLEntryExtension;
using SBCRLEntry;
using SBCRLDefs;
using SBCRL;
using SBX509CRLExtensionsDefs;
using SBX509CRLExtensions;
using SBX509CRL;
using SBX509ExtensionsDefs;
using SBX509AttrCertificate;
using SBTBSCertList;
using SBTBSCertificateDefs;
using SBTBSCertificate;
using SBAlgorithmIdentifier;
using SBAttributeCertificateInfo;
using SBAttributeCertificateInfoDefs;
using SBAuthenticatedSafe;
using SBAuthenticatedSafeDefs;
using SBCertBag;
using SBCertBagDefs;
using SBCryptoBag;
using SBCryptoBagDefs;
using SBCRLBag;
using SBCertificate;
using SBCRLBagDefs;
using SBDigestInfo;
using SBEncryptedPrivateKeyInfo;
using SBEncryptedPrivateKeyInfoDefs;
using SBHelperTypes;
using SBKeyBagDefs;
using SBPKCS15Defs;
using SBPKCS7Attributes;
using SBPKCS7AttributesDefs;
using SBPKCS7Defs;
using SBPrivateKeyInfo;
using SBPrivateKeyInfoDefs;
using SBPrivateKeyUsagePeriod;
using SBPrivateKeyUsagePeriodDefs;
using SBRC4Cryptography;
using SBRTFConst;
using SBRelativeDistinguishedName;
using SBSafeBag;
using SBSafeBagDefs;
using SBSecretBag;
using SBSecretBagDefs;
using SBSymmetricEncryptedData;
using SBSymmetricEncryptedDataDefs;
using SBWTLSCertificate;
using SBX509Certificate;
using SBCMSAttributesDefs;
using SBCMSPGPCertificate;
using SBCMSKeyTransRecipientInfo;
using SBCMSOtherKeyAttribute;
using SBCMSKEKIdentifier;
using SBCMSOriginatorInfo;
using SBCMSRC2CBCParameter;
using SBCMSIssuerAndSerialNumber;
using SBCMSKEKRecipientInfo;
using SBCMSOriginatorPublicKey;
using SBCMSEncryptedContentInfo;
using SBCMSKeyAgreeRecipientInfo;
using SBCMSOriginatorIdentifierOrKey;
using SBCMSRecipientEncryptedKey;
using SBCMSContentInfo;
using SBCMSSignerData;
using SBCMSSignerInfo;
using SBCMSSigOpts;
using SBCMSAttributeStore;
using SBCMSAttribute;
using SBCMSRecipientIdentifier;
using SBCMSCertificateRequestInfo;
using SBPasswordFinder;
using SBX509Name;
using SBX509Attribute;
using SBX509Utils;
using SBCMSEncryptedData;
using SBCMSKeyTransRecipients;
using SBCMSOriginatorCertsAndCRLs;
using SBCMSKeyAgreeRecipients;
using SBCMSRecipientKeyIdentifier;
using SBCMSEnvelopedData;
using SBCMSSecureData;
using SBCMSEnvelopedData40;
using SBCMSSignedData40;
using SBCMSCertStore;
using SBCMSDigestedData;
using SBCMSEncryptedKeyPackage;
using SBCMSKeyAgreeRecipients2;
using SBCMSOtherRecipientInfo;
using SBCMSSignedAndEnvelopedData;
using SBCMSSignedData;
using SBPGPCertificate;
using SBPGPCertificateDefs;
using SBPGPFingerprint;
using SBPGPKey;
using SBPGPKeyRing;
using SBPGPKeyRingIO;
using SBPGPMessage;
using SBPGPSig;
using SBPGPSubkey;
using SBPGPUserAttributes;
using SBPGPUserID;
using SBSCP10Utils;
using SBDHPrivateKey;
using SBDHPublicKey;
using SBDWPrivateKey;
using SBDWPublicKey;
using SBECPrivateKey;
using SBECPublicKey;
using SBECPrivateKeyStructureDefs;
using SBDSAPrivateKey;
using SBECCrypto;
using SBDSAPublicKey;
using SBECDSASigUtil;
using SBECDSASignatureDefs;
using SBECGDSASignature;
using SBECNRSignature;
using SBPKCS1Signature;
using SBECDSASignature;
using SBDSASignature;
using SBRSASignature;
using SBAlgorithmIdentifierDefs;
using SBLDAPAttribute;
using SBLDAPAttributeValues;
using SBLDAPAttributeValuesHelper;
using SBLDAPAttributes;
using SBLDAPAttributesHelper;
using SBLDAPBindRequest;
using SBLDAPAttributeTypeDefs;
using SBLDAPClient;
using SBLDAPExtendedRequest;
using SBLDAPExtendedResponse;
using SBLDAPFilter;
using SBLDAPFilterHelper;
using SBLDAPFilterHelper1;
using SBLDAPFilterHelperDefs;
using SBLDAPMessage;
using SBLDAPMessageHelper;
using SBLDAPModifyRequest;
using SBLDAPOID;
using SBLDAPOIDHelper;
using SBLDAPOIDHelper1;
using SBLDAPOIDHelperDefs;
using SBLDAPPartialAttribute;
using SBLDAPPartialAttributeHelper;
using SBLDAPPartialAttributes;
using SBLDAPPartialAttributesHelper;
using SBLDAPPersistentSearch;
using SBLDAPPersistentSearchHelper;
using SBLDAPPersistentSearchHelperDefs;
using SBLDAPRelativeDistinguishedName;
using SBLDAPSaslCredentials;
using SBLDAPSaslCredentialsHelper;
using SBLDAPSearchResultEntry;
using SBLDAPSearchResultEntryHelper;
using SBLDAPSearchResultReference;
using SBLDAPSearchResultReferenceHelper;
using SBPKCS9;
using SBPKCS9Defs;
using SBPKIDefinitions;
using SBSSHCertificateStorage;
using SBSSHConstantsDefs;
using SBTimestampRequestDefs;
using SBTimestampResponseDefs;
using SBX509Certificates;
using SBX509StoreEnumerator;
using SBSSHCommon;
using SBSSHKeyStorageBase;
using SBTimestampingTSTInfoDefs;
using SBInternalFTPClient;
using SBPGPParsingBase;
using SBPGPStorageParser;
using SBSSHAlgorithmParser;
using SBSSHKeyStorageCustomStorage;
using SBSSHKeyStorageParser;
using SBSSHKeyStorageSimpleStorage;
using SBSSHKeyStorageX509Storage;
using SBSSHPackets;
using SBSSHSFTPPackets;

using SBXMLDefs;
using SBXMLCore;
using SBXMLConsts;
using SBXMLSec;
using System.Runtime.CompilerServices;

namespace SBXMLEnc
{
	/// <summary>
	/// XML Encryption logic implementation.
	/// </summary>
	public class TElXMLEncProcessor : SBXMLSec.TElXMLProcessor
	{
		protected string FMIMEType;

		/// <summary>
		/// Key-encryption key data set through KeyEncryptionKeyData; the processor only holds a
		/// reference to it and never frees it.
		/// </summary>
		protected SBXMLSec.TElXMLKeyInfoData FKCKeyData;

		protected short FEncryptedDataType;

		protected short FEncryptionMethod;

		protected bool FEncryptKey;

		protected short FKeyEncryptionType;

		protected short FKeyTransportMethod;

		protected short FKeyWrapMethod;

		/// <summary>
		/// Created on first access through GetEncryptedData and freed in Destroy.
		/// </summary>
		protected TElXMLEncryptedData FEncryptedData;

		/// <summary>
		/// RSA key resolved by UpdateRSAKeyMaterial; may be borrowed from the key data or owned, as
		/// FOwnRSAKeyMaterial records.
		/// </summary>
		protected SBPublicKeyCrypto.TElRSAKeyMaterial FRSAKeyMaterial;

		/// <summary>
		/// True only when FRSAKeyMaterial was exported from PGP key data and so must be freed here;
		/// borrowed material is merely dropped.
		/// </summary>
		protected bool FOwnRSAKeyMaterial;

		/// <summary>
		/// The function returns the symmetric crypto engine for a given 
		/// encryption method.
		/// </summary>
		/// <param name="AMethod">The encryption method</param>
		/// <param name="KeySize">The size of the key. Is used for algorithms with
		/// variable key length.</param>
		/// <returns>Returns the created TElSymmetricCrypto instance. Raises and exception
		/// if has failed to create the instance.</returns>
		protected SBSymmetricCrypto.TElSymmetricCrypto GetSymmetricCrypto(short AMethod, int KeySize)
		{
			SBSymmetricCrypto.TElSymmetricCryptoFactory fact;
			SBSymmetricCrypto.TElSymmetricCrypto Result = null;
			// The factory lives only for this call and is freed in the finally block; the cipher
			// it creates is returned to the caller, who then owns it.
			fact = new SBSymmetricCrypto.TElSymmetricCryptoFactory();
			fact.CryptoProviderManager = FCryptoProviderManager;
			try
			{
				// Each supported method code picks a factory algorithm constant and mode; any code
				// without a case leaves Result null and is rejected below.
				switch (AMethod)
				{
					case 0:
					{
						Result = fact.CreateInstance(28675, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						break;
					}
					case 1:
					{
						// KeySize is in bytes: 16, 24 and 32 are the 128, 192 and 256 bit sizes
						// the message names, so a 20-byte key throws here instead of creating a
						// cipher.
						if (KeySize == 16)
						{
							Result = fact.CreateInstance(28677, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						}
						else if (KeySize == 24)
						{
							Result = fact.CreateInstance(28678, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						}
						else if (KeySize == 32)
						{
							Result = fact.CreateInstance(28679, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						}
						else
						{
							throw new SBXMLDefs.EElXMLEncryptionError(726017, "The length of AES key is either 128, 192 or 256 bits.");
						}
						break;
					}
					case 6:
					{
						// Same key size rule as case 1, but the cipher is created in GCM mode.
						if (KeySize == 16)
						{
							Result = fact.CreateInstance(28677, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM);
						}
						else if (KeySize == 24)
						{
							Result = fact.CreateInstance(28678, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM);
						}
						else if (KeySize == 32)
						{
							Result = fact.CreateInstance(28679, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmGCM);
						}
						else
						{
							throw new SBXMLDefs.EElXMLEncryptionError(726017, "The length of AES key is either 128, 192 or 256 bits.");
						}
						// GCM produces an authentication tag; 16 bytes is fixed here for every key
						// size.
						Result.TagSize = 16;
						break;
					}
					case 2:
					{
						// Three sizes are allowed, as for AES; any other length raises the
						// Camellia-specific error.
						if (KeySize == 16)
						{
							Result = fact.CreateInstance(28697, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						}
						else if (KeySize == 24)
						{
							Result = fact.CreateInstance(28698, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						}
						else if (KeySize == 32)
						{
							Result = fact.CreateInstance(28699, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						}
						else
						{
							throw new SBXMLDefs.EElXMLEncryptionError(726018, "The length of Camellia key is either 128, 192 or 256 bits.");
						}
						break;
					}
					case 3:
					{
						Result = fact.CreateInstance(28674, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmCBC);
						break;
					}
					case 4:
					{
						// Cases 4 and 5 take the factory default mode instead of CBC.
						Result = fact.CreateInstance(28673, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault);
						break;
					}
					case 5:
					{
						Result = fact.CreateInstance(28704, SBSymmetricCrypto.TSBSymmetricCryptoMode.cmDefault);
						break;
					}
				}
				// Reached with null for codes such as 7 that no case handles, turning an unknown
				// method into an encryption error.
				if (Result == null)
				{
					throw new SBXMLDefs.EElXMLEncryptionError(726029, "The encryption method is incorrect.");
				}
				// GCM output is not padded; every other method gets PKCS#5 padding.
				if (AMethod != 6)
				{
					Result.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpPKCS5;
				}
				else
				{
					Result.Padding = SBSymmetricCrypto.TSBSymmetricCipherPadding.cpNone;
				}
			}
			finally
			{
				// FreeAndNil takes a ref Object, and C# requires the exact type for ref arguments,
				// so the typed variable goes through a temporary and is cast back, ending as null.
				Object tempObject = fact;
				SBUtils.__Global.FreeAndNil(ref tempObject);
				fact = (SBSymmetricCrypto.TElSymmetricCryptoFactory)(tempObject);
			}
			return Result;
		}

		/// <summary>
		/// Sets FRSAKeyMaterial from FKCKeyData, requiring a private key when SecretKey is true;
		/// unsupported key data types or failed lookups leave it null.
		/// </summary>
		protected void UpdateRSAKeyMaterial(bool SecretKey)
		{
			SBX509.TElX509Certificate XCert;
			int I;
			SBPGPKeys.TElPGPCustomPublicKey PublicKey;
			SBPGPKeys.TElPGPCustomSecretKey SecretKeyO;
			SBPublicKeyCrypto.TElPublicKeyMaterial PKM;
			Object tempObject;
			// Any earlier material is released before the new lookup: freed if owned, otherwise
			// just dropped.
			if (FOwnRSAKeyMaterial)
			{
				tempObject = FRSAKeyMaterial;
				SBUtils.__Global.FreeAndNil(ref tempObject);
				FRSAKeyMaterial = (SBPublicKeyCrypto.TElRSAKeyMaterial)(tempObject);
			}
			else
			{
				FOwnRSAKeyMaterial = false;
				FRSAKeyMaterial = null;
			}
			// Without key data there is nothing to resolve, and FRSAKeyMaterial stays null.
			if (FKCKeyData == null)
			{
				return;
			}
			// RSA key data already holds material, so it is borrowed and not freed later.
			if ((object)FKCKeyData is SBXMLSec.TElXMLKeyInfoRSAData)
			{
				FOwnRSAKeyMaterial = false;
				FRSAKeyMaterial = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoRSAData).RSAKeyMaterial;
			}
			else if ((object)FKCKeyData is SBXMLSec.TElXMLKeyInfoX509Data)
			{
				XCert = null;
				// An explicit certificate wins over the storage; whether it carries a private key
				// is checked only by the final acceptance test.
				if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).Certificate != null)
				{
					XCert = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).Certificate;
				}
				else if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage != null && ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage.Count > 0)
				{
					// With chains present, the first chain's leading certificate is tried;
					// otherwise the storage's first entry.
					if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage.ChainCount > 0)
					{
						XCert = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage[((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage.get_Chains(0)];
					}
					else
					{
						XCert = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage[0];
					}
					// If a private key is needed and the first pick lacks one, the storage is
					// scanned in order. Example: three certificates, no chains, only index 2 has a
					// private key, so index 2 is chosen.
					if (XCert != null && SecretKey && !XCert.PrivateKeyExists)
					{
						XCert = null;
						for (I = 0; I <= ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage.Count - 1; I++)
						{
							if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage[I].PrivateKeyExists)
							{
								XCert = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoX509Data).CertStorage[I];
								break;
							}
						}
					}
				}
				// The chosen certificate is accepted only if its key is RSA and, when a secret key
				// is needed, it has a private key; otherwise nothing is set.
				if (XCert != null && (object)XCert.KeyMaterial is SBPublicKeyCrypto.TElRSAKeyMaterial && (!SecretKey || XCert.PrivateKeyExists))
				{
					FOwnRSAKeyMaterial = false;
					FRSAKeyMaterial = (SBPublicKeyCrypto.TElRSAKeyMaterial)(XCert.KeyMaterial);
				}
			}
			else if ((object)FKCKeyData is SBXMLSec.TElXMLKeyInfoPGPData)
			{
				// PGP keys export a new material object, so this branch owns whatever it ends up
				// keeping.
				FOwnRSAKeyMaterial = true;
				PKM = null;
				// For public use the public key is preferred, or the public part of a secret key
				// or secret subkey.
				if (!SecretKey)
				{
					if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey != null)
					{
						PublicKey = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey;
					}
					else if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey != null)
					{
						if ((object)((object)(FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey) is SBPGPKeys.TElPGPSecretKey)
						{
							PublicKey = ((SBPGPKeys.TElPGPSecretKey)((FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey)).PublicKey;
						}
						else if ((object)((object)(FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey) is SBPGPKeys.TElPGPSecretSubkey)
						{
							PublicKey = ((SBPGPKeys.TElPGPSecretSubkey)((FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey)).PublicKey;
						}
						else
						{
							PublicKey = null;
						}
					}
					else
					{
						PublicKey = null;
					}
					if (PublicKey != null)
					{
						PKM = PublicKey.ExportKeyMaterial();
					}
				}
				// Reached when a secret key is needed, or when the public path gave no material;
				// the secret key is then used directly or through the public key's SecretKey link.
				if (PKM == null)
				{
					if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey != null)
					{
						SecretKeyO = ((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).SecretKey;
					}
					else if (((object)FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey != null)
					{
						if ((object)((object)(FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey) is SBPGPKeys.TElPGPPublicKey)
						{
							SecretKeyO = ((SBPGPKeys.TElPGPPublicKey)((FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey)).SecretKey;
						}
						else if ((object)((object)(FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey) is SBPGPKeys.TElPGPPublicSubkey)
						{
							SecretKeyO = ((SBPGPKeys.TElPGPPublicSubkey)((FKCKeyData as SBXMLSec.TElXMLKeyInfoPGPData).PublicKey)).SecretKey;
						}
						else
						{
							SecretKeyO = null;
						}
					}
					else
					{
						SecretKeyO = null;
					}
					if (SecretKeyO != null)
					{
						PKM = SecretKeyO.ExportKeyMaterial(false);
					}
				}
				// Only RSA material is kept; a non-RSA export is freed at once, leaving
				// FRSAKeyMaterial null.
				if ((object)PKM is SBPublicKeyCrypto.TElRSAKeyMaterial)
				{
					FRSAKeyMaterial = (SBPublicKeyCrypto.TElRSAKeyMaterial)(PKM);
				}
				else
				{
					tempObject = PKM;
					SBUtils.__Global.FreeAndNil(ref tempObject);
					PKM = (SBPublicKeyCrypto.TElPublicKeyMaterial)(tempObject);
				}
			}
		}

		/// <summary>
		/// Lazily creates the owned encrypted-data object, passing the crypto provider manager set
		/// at that moment; later manager changes do not reach it.
		/// </summary>
		protected TElXMLEncryptedData GetEncryptedData()
		{
			if (FEncryptedData == null)
			{
				FEncryptedData = new TElXMLEncryptedData();
				FEncryptedData.CryptoProviderManager = FCryptoProviderManager;
			}
			TElXMLEncryptedData Result = FEncryptedData;
			return Result;
		}

		/// <summary>
		/// Creates an instance of the TElXMLEncProcessor class.
		/// </summary>
		/// <param name="AOwner">The component (usually a form) owning the instance.</param>
		public TElXMLEncProcessor(SBBaseClasses.Component AOwner) : base(AOwner)
		{
			// All method and type codes start at 0 and no key material is held.
			FMIMEType = SBXMLDefs.__Global.EmptyXMLString;
			FKCKeyData = null;
			FEncryptedDataType = 0;
			FEncryptionMethod = 0;
			FEncryptKey = false;
			FKeyEncryptionType = 0;
			FKeyTransportMethod = 0;
			FKeyWrapMethod = 0;
			FEncryptedData = null;
			FRSAKeyMaterial = null;
			FOwnRSAKeyMaterial = false;
		}

		/// <summary>
		/// Standard destructor.
		/// </summary>
		public override void Destroy()
		{
			Object tempObject;
			// The encrypted-data object is always owned and freed; RSA material is freed only when
			// owned.
			tempObject = FEncryptedData;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptedData = (TElXMLEncryptedData)(tempObject);
			if (FOwnRSAKeyMaterial)
			{
				tempObject = FRSAKeyMaterial;
				SBUtils.__Global.FreeAndNil(ref tempObject);
				FRSAKeyMaterial = (SBPublicKeyCrypto.TElRSAKeyMaterial)(tempObject);
			}
			else
			{
				FRSAKeyMaterial = null;
			}
			// The key data belongs to the caller, so only the reference is cleared.
			FKCKeyData = null;
			SBUtils.__Global.ReleaseString(ref FMIMEType);
			base.Destroy();
		}

		/// <summary>
		/// Only stores the reference; RSA material is derived later, when UpdateRSAKeyMaterial
		/// runs.
		/// </summary>
		public SBXMLSec.TElXMLKeyInfoData KeyEncryptionKeyData { set { FKCKeyData = value; } }

		/// <summary>
		/// The class dedicated to XML encryption besides the processor itself. 
		/// Supports direct access to individual elements and operation unification
		/// for different types of encrypted data. It also supports encrypted 
		/// information caching.
		/// </summary>
		public TElXMLEncryptedData EncryptedData { get { TElXMLEncProcessor _Self = this; return _Self.GetEncryptedData(); } }
	}

	/// <summary>
	/// The class supports the main type of encryption in XML world &lt;http://www.w3.org/2001/04/xmlenc#EncryptedData&gt;. 
	/// </summary>
	public class TElXMLEncryptedData : TElXMLEncryptedType
	{
		/// <summary>
		/// Embedded EncryptedKey, created lazily by GetEncryptedKey or while loading.
		/// </summary>
		protected internal TElXMLEncryptedKey FEncryptedKey;

		/// <summary>
		/// Prefix specification passed to AddPrefixes with the XML Encryption namespace when
		/// saving.
		/// </summary>
		protected internal string FEncryptionPrefix;

		protected internal string FSignaturePrefix;

		/// <summary>
		/// The help property to retrieve a cached instance of TElXMLEncryptedKey.
		/// </summary>
		/// <returns>The TElXMLEncryptedKey instance.</returns>
		protected internal TElXMLEncryptedKey GetEncryptedKey()
		{
			// Created on first use with the crypto provider manager set at that moment, so the
			// manager must be set before first access.
			if (FEncryptedKey == null)
			{
				FEncryptedKey = new TElXMLEncryptedKey();
				FEncryptedKey.CryptoProviderManager = FCryptoProviderManager;
			}
			TElXMLEncryptedKey Result = FEncryptedKey;
			return Result;
		}

		/// <summary>
		/// Creates an instance of the TElXMLEncryptedData class.
		/// </summary>
		public TElXMLEncryptedData() : base()
		{
			// Sets the element name for the base class and the default prefix specifications used
			// by SaveToXML.
			FName = "EncryptedData";
			FEncryptionPrefix = "#default xenc";
			FSignaturePrefix = "ds";
			FEncryptedKey = null;
		}

		/// <summary>
		/// Standard destructor.
		/// </summary>
		public override void Destroy()
		{
			Object tempObject;
			tempObject = FEncryptedKey;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptedKey = (TElXMLEncryptedKey)(tempObject);
			SBUtils.__Global.ReleaseString(ref FEncryptionPrefix);
			SBUtils.__Global.ReleaseString(ref FSignaturePrefix);
			base.Destroy();
		}

		/// <summary>
		/// Clears the object.
		/// </summary>
		public override void Clear()
		{
			Object tempObject;
			// The embedded key is freed before the base clears its children; EncryptedKey
			// recreates an empty one on next access.
			tempObject = FEncryptedKey;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptedKey = (TElXMLEncryptedKey)(tempObject);
			base.Clear();
		}

		/// <summary>
		/// Checks if the object is empty.
		/// </summary>
		/// <returns><strong>True</strong> if the object is empty, <strong>False</strong> otherwise.</returns>
		public override bool IsEmpty()
		{
			bool Result;
			Result = base.IsEmpty();
			// An absent embedded key counts as empty, so this adds a condition only when one has
			// been created.
			Result = Result && (FEncryptedKey != null ? FEncryptedKey.IsEmpty() : true);
			return Result;
		}

		/// <summary>
		/// Loads the structure from the specified XML element.
		/// </summary>
		/// <param name="Element">The XML element to load the structure from.</param>
		public override void LoadFromXML(SBXMLCore.TElXMLDOMElement Element)
		{
			TElXMLEncryptedData _Self1 = this;
			// The base parses the shared children first, so FKeyInfo is filled before it is
			// searched for an EncryptedKey.
			base.LoadFromXML(Element);
			SBXMLCore.TElXMLDOMElement WorkElement;
			if (FKeyInfo != null)
			{
				SBXMLCore.TElXMLDOMNode WorkNode;
				// Only raw KeyInfo nodes are examined; they hold unparsed DOM elements such as an
				// EncryptedKey.
				for (int I = 0; I <= FKeyInfo.Count - 1; I++)
				{
					if ((object)FKeyInfo[I] is SBXMLSec.TElXMLKeyInfoNode)
					{
						WorkNode = ((SBXMLSec.TElXMLKeyInfoNode)((FKeyInfo[I] as SBXMLSec.TElXMLKeyInfoNode))).Value;
						// An element named EncryptedKey matches if it is in the XML Encryption
						// namespace or just uses the xenc prefix.
						if (WorkNode.NodeType == 1 && WorkNode.LocalName == "EncryptedKey" && (WorkNode.NamespaceURI == "http://www.w3.org/2001/04/xmlenc#" || WorkNode.Prefix == "xenc"))
						{
							_Self1.EncryptedKey.LoadFromXML((object)WorkNode as SBXMLCore.TElXMLDOMElement);
							// The node is removed so the key is not kept twice, once in KeyInfo
							// and once as EncryptedKey; breaking right away avoids continuing with
							// shifted indexes.
							FKeyInfo.Delete(I);
							break;
						}
					}
				}
			}
			// This test depends on the EncryptedKey getter having created FEncryptedKey above; if
			// no KeyInfo entry matched, a direct child element is tried.
			if (FEncryptedKey == null)
			{
				WorkElement = SBXMLSec.__Global.FindChildElementEnc(Element, "EncryptedKey");
				if (WorkElement != null)
				{
					_Self1.EncryptedKey.LoadFromXML(WorkElement);
				}
			}
		}

		/// <summary>
		/// Saves the contents of the object to a new XML element.
		/// </summary>
		/// <param name="Document">The XML document to create the element in.</param>
		/// <param name="Formatter">The XML formatter object to use to format the XML output.</param>
		public override SBXMLCore.TElXMLDOMElement SaveToXML(SBXMLCore.TElXMLDOMDocument Document, SBXMLCore.TElXMLCustomFormatter Formatter)
		{
			TElXMLEncryptedData _Self = this;
			SBXMLCore.TElXMLDOMElement Result;
			SBXMLCore.TElXMLDOMElement Element2;
			SBXMLCore.TElXMLDOMElement cipherDataEl;
			Result = base.SaveToXML(Document, Formatter);
			// Namespace prefixes for XML Encryption and XML Signature are added to the saved
			// element.
			SBXMLUtils.__Global.AddPrefixes(Result, FEncryptionPrefix, "http://www.w3.org/2001/04/xmlenc#");
			SBXMLUtils.__Global.AddPrefixes(Result, FSignaturePrefix, "http://www.w3.org/2000/09/xmldsig#");
			if (FEncryptedKey != null)
			{
				try
				{
					// An existing KeyInfo child written by the base is reused, so the key joins
					// any other key information.
					Element2 = SBXMLSec.__Global.FindChildElementSig(Result, "KeyInfo");
					if (Element2 == null)
					{
						// A new KeyInfo is placed before CipherData, as XML Encryption orders
						// those children, and is appended only when no CipherData exists.
						cipherDataEl = SBXMLSec.__Global.FindChildElementEnc(Result, "CipherData");
						if (cipherDataEl != null)
						{
							Element2 = SBXMLCore.TElXMLCustomFormatter.InsertBefore(Formatter, Result, cipherDataEl, _Self.KeyInfo, Document);
						}
						else
						{
							Element2 = SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Result, _Self.KeyInfo, Document);
						}
					}
					// The formatter context is pushed to the outer element while the EncryptedKey
					// is appended inside KeyInfo, then restored.
					SBXMLCore.TElXMLCustomFormatter.Push(Formatter, Result);
					SBXMLCore.TElXMLCustomFormatter.AppendElement(Formatter, Element2, FEncryptedKey, Document);
					SBXMLCore.TElXMLCustomFormatter.Pop(Formatter);
				}
				catch (System.Exception)
				{
					// On failure the partly built element is freed and the exception is rethrown,
					// so the caller gets no half-written element.
					Object tempObject;
					tempObject = Result;
					SBUtils.__Global.FreeAndNil(ref tempObject);
					Result = (SBXMLCore.TElXMLDOMElement)(tempObject);
					throw;
				}
			}
			return Result;
		}

		/// <summary>
		/// Takes effect only on the next SaveToXML; loading ignores it.
		/// </summary>
		public string EncryptionPrefix { set { FEncryptionPrefix = value; } }

		/// <summary>
		/// The XML element for wrapped or agreed information. Sets the encrypted session key contents.
		/// </summary>
		public TElXMLEncryptedKey EncryptedKey { get { TElXMLEncryptedData _Self = this; return _Self.GetEncryptedKey(); } }
	}

	/// <summary>
	/// The base class for all XML encrytion descendants: EncryptedData, EncryptedKey and
	/// AgreementMethod.
	/// </summary>
	public class TElXMLEncryptedType : SBXMLCore.TElXMLCustomElement
	{
		/// <summary>
		/// Element name, set by subclasses such as TElXMLEncryptedData; Clear and IsEmpty leave it
		/// out.
		/// </summary>
		protected internal string FName;

		protected internal TElXMLEncryptionMethodType FEncryptionMethod;

		protected internal TElXMLCipherData FCipherData;

		protected internal SBXMLSec.TElXMLKeyInfo FKeyInfo;

		protected internal TElXMLEncryptionProperties FEncryptionProperties;

		protected internal string FID;

		protected internal string FMimeType;

		protected internal string FType;

		protected internal string FEncoding;

		/// <summary>
		/// Passed only to KeyInfo when it is created; the other child objects are created without
		/// it.
		/// </summary>
		protected internal SBCryptoProv.TElCustomCryptoProviderManager FCryptoProviderManager;

		/// <summary>
		/// The help property to work with the cipher data object.
		/// </summary>
		/// <returns>The TElXMLCipherData instance.</returns>
		protected internal TElXMLCipherData GetCipherData()
		{
			// Lazy getter: the first access after construction or Clear creates an empty object.
			if (FCipherData == null)
			{
				FCipherData = new TElXMLCipherData();
			}
			TElXMLCipherData Result = FCipherData;
			return Result;
		}

		/// <summary>
		/// The help method to work with EncryptionMethod child element
		/// </summary>
		/// <returns>The TElXMLEncryptionMethodType instance.</returns>
		protected internal TElXMLEncryptionMethodType GetEncryptionMethod()
		{
			if (FEncryptionMethod == null)
			{
				FEncryptionMethod = new TElXMLEncryptionMethodType();
			}
			TElXMLEncryptionMethodType Result = FEncryptionMethod;
			return Result;
		}

		/// <summary>
		/// The help method to work with EncryptionProperties child element
		/// </summary>
		/// <returns>The TElXMLEncryptionProperties instance.</returns>
		protected internal TElXMLEncryptionProperties GetEncryptionProperties()
		{
			if (FEncryptionProperties == null)
			{
				FEncryptionProperties = new TElXMLEncryptionProperties();
			}
			TElXMLEncryptionProperties Result = FEncryptionProperties;
			return Result;
		}

		/// <summary>
		/// The help method to work with KeyInfo child element
		/// </summary>
		/// <returns>The TElXMLKeyInfo instance.</returns>
		protected internal SBXMLSec.TElXMLKeyInfo GetKeyInfo()
		{
			// KeyInfo gets the crypto provider manager held at creation; setting the manager later
			// does not update an existing KeyInfo.
			if (FKeyInfo == null)
			{
				FKeyInfo = new SBXMLSec.TElXMLKeyInfo();
				FKeyInfo.CryptoProviderManager = FCryptoProviderManager;
			}
			SBXMLSec.TElXMLKeyInfo Result = FKeyInfo;
			return Result;
		}

		/// <summary>
		/// Creates an instance of the TElXMLEncryptedType class.
		/// </summary>
		public TElXMLEncryptedType() : base()
		{
			// All attributes start empty and all child objects are absent until first accessed.
			FName = SBXMLDefs.__Global.EmptyXMLString;
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FMimeType = SBXMLDefs.__Global.EmptyXMLString;
			FType = SBXMLDefs.__Global.EmptyXMLString;
			FEncoding = SBXMLDefs.__Global.EmptyXMLString;
			FEncryptionMethod = null;
			FCipherData = null;
			FKeyInfo = null;
			FEncryptionProperties = null;
			FCryptoProviderManager = null;
		}

		/// <summary>
		/// Standard destructor.
		/// </summary>
		public override void Destroy()
		{
			Object tempObject;
			// Each owned child is freed through FreeAndNil before the strings are released and the
			// base destroys itself.
			tempObject = FEncryptionMethod;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptionMethod = (TElXMLEncryptionMethodType)(tempObject);
			tempObject = FCipherData;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FCipherData = (TElXMLCipherData)(tempObject);
			tempObject = FKeyInfo;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FKeyInfo = (SBXMLSec.TElXMLKeyInfo)(tempObject);
			tempObject = FEncryptionProperties;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptionProperties = (TElXMLEncryptionProperties)(tempObject);
			SBUtils.__Global.ReleaseString(ref FName);
			SBUtils.__Global.ReleaseString(ref FID);
			SBUtils.__Global.ReleaseString(ref FMimeType);
			SBUtils.__Global.ReleaseString(ref FType);
			SBUtils.__Global.ReleaseString(ref FEncoding);
			base.Destroy();
		}

		/// <summary>
		/// Clears the object.
		/// </summary>
		public override void Clear()
		{
			Object tempObject;
			// Strings other than FName are reset and all children freed; the lazy getters give
			// fresh empty children afterwards.
			base.Clear();
			FID = SBXMLDefs.__Global.EmptyXMLString;
			FMimeType = SBXMLDefs.__Global.EmptyXMLString;
			FType = SBXMLDefs.__Global.EmptyXMLString;
			FEncoding = SBXMLDefs.__Global.EmptyXMLString;
			tempObject = FEncryptionMethod;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptionMethod = (TElXMLEncryptionMethodType)(tempObject);
			tempObject = FCipherData;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FCipherData = (TElXMLCipherData)(tempObject);
			tempObject = FKeyInfo;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FKeyInfo = (SBXMLSec.TElXMLKeyInfo)(tempObject);
			tempObject = FEncryptionProperties;
			SBUtils.__Global.FreeAndNil(ref tempObject);
			FEncryptionProperties = (TElXMLEncryptionProperties)(tempObject);
		}

		/// <summary>
		/// Checks if the object is empty.
		/// </summary>
		/// <returns><strong>True</strong> if the object is empty, <strong>False</strong> otherwise.</returns>
		public virtual bool IsEmpty()
		{
			bool Result;
			// Empty means all four string attributes have zero length (null counts as zero) and
			// each child is either absent or itself empty; FName is not considered.
			Result = ((FID != null ? FID.Length : 0) == 0 && (FType != null ? FType.Length : 0) == 0 && (FMimeType != null ? FMimeType.Length : 0) == 0 && (FEncoding != null ? FEncoding.Length : 0) == 0) && (FEncryptionMethod != null ? FEncryptionMethod.IsEmpty() : true) && (FCipherData != null ? FCipherData.IsEmpty() : true) && (FKeyInfo != null ? FKeyInfo.IsEmpty() : true) && (FEncryptionProperties != null ? FEncryptionProperties.IsEmpty() : true);
			return Result;
		}

		/// <summary>
		/// The data object related to a particular method, supported by the engine. Sets the EncryptionMethod contents.
		/// </summary>
		public TElXMLEncryptionMethodType EncryptionMethod { get { TElXMLEncryptedType _Self = this; return _Self.GetEncryptionMethod(); } }

		/// <summary>
		/// The cipher data object. Sets the CipherData contents.
		/// </summary>
		public TElXMLCipherData CipherData { get { TElXMLEncryptedType _Self = this; return _Self.GetCipherData(); } }

		/// <summary>
		/// Provides access to KeyInfo data needed for decryption. Sets the KeyInfo contents.
		/// </summary>
		public SBXMLSec.TElXMLKeyInfo KeyInfo { get { TElXMLEncryptedType _Self = this; return _Self.GetKeyInfo(); } }

		/// <summary>
		/// Used for data nesting via additional information provided for the encryption.
		/// </summary>
		public TElXMLEncryptionProperties EncryptionProperties { get { TElXMLEncryptedType _Self = this; return _Self.GetEncryptionProperties(); } }

		/// <summary>
		/// Exposes FType, the encrypted data's type attribute, under the name DataType.
		/// </summary>
		public string DataType { get { return FType; } set { FType = value; } }

		public string MimeType { get { return FMimeType; } set { FMimeType = value; } }

		/// <summary>
		/// Only affects KeyInfo objects created after this is set.
		/// </summary>
		public SBCryptoProv.TElCustomCryptoProviderManager CryptoProviderManager { set { FCryptoProviderManager = value; } }
	}
}
