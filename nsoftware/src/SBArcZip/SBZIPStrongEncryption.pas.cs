/*
 * Keeps the signature details decoded from a ZIP entry's strong-encryption signature extension:
 * issuer name, serial number, signature bytes, hash algorithm identifier, content hash and the
 * certificate matched to them. LoadFromExtension fills most fields from FSignatureExtension, which
 * this object creates and owns, so the extension must be populated before that call. ContentHash
 * and SigningCertificate are supplied from outside through their setters; Destroy frees the owned
 * issuer and extension but only drops the certificate reference.
 */
using System.Security;
using SBUtils;
using SBBaseClasses;
using SBArcBase;
using SBArcBase.__ClassHelpers;
using SBArcZip;
using SBArcZip.__ClassHelpers;
using SBArcUtils;
using SBStrUtils;
using SBConstants;
using SBCustomCertStorage;
using SBMD;
using SBSHA;
using SBRCKey;
using SBRSA;
using SBSymmetricCrypto;
using SBZipCommon;
using SBZipCommon.__ClassHelpers;
using SBZipEntities;
using SBCryptoProv;
using SBMDCore;
using SBSHACore;
using SBRandom;
using SBZlib;
using SBLzma;
using SBBlake2;
using SBZipUtils;
using SBBzip2;
using SBX509;
using SBASN1Tree;
using SBAlgorithmIdentifier;
using SBRDN;
using SBSignedCertificate;
using SBRSACommon;
using SBRCKeyStorage;
using SBZipCentralDirectory;
using SBZipEntry;
using SBZipEncryptionEntry;
using SBZipStrongEncryptionEntry;
using SBZipTraditionalEncryptionEntry;
using SBArchive;
using SBCRC;
using SBAES;
using SBTwofish;
using SBRC2;
using SBRC4;
using SBRC5;
using SBRC6;
using SBCast;
using SBBlowfish;
using SBDES;
using SBTripleDES;
using SBSEED;
using SBCamellia;
using SBPicnic;
using SBTypes;
using SBPublicKeyCrypto;
using SBSignatureAlgorithms;
using SBTypes;
using SBSymmetricCryptoCore;
using SBRSAJob;
using SBMAC;
using SBRSAViaCng;
using SBECDSA;
using SBEncryptedPrivateKeyInfo;
using SBPKCS5;
using SBUnknownCert;
using SBPasswordedKeyAttribute;
using SBPublicKeyReadWrite;
using SBECCore;
using SBSimpleBlockCipher;
using SBBlockCipher;
using SBPKCS8PrivateKey;
using SBOracleBDBKDF;
using SBWeierstrassCurves;
using SBECC;
using SBECN;
using SBECryptography;
using SBECEndomorphism;
using SBSockets;
using SBSocketCommon;
using SBSecureSocket;
using SBLDAPUtils;
using SBSecretSharing;
using SBUniCode;
using SBEdDSA;
using SBAllocationPool;

namespace SBArcZip
{
	public class TElZipStrongEncryptionSignatureInfo : TSBDisposableBase
	{
		
		protected internal TElZipEntitySignatureExtension FSignatureExtension;
		protected internal TElRelativeDistinguishedName FIssuer;
		protected internal byte[] FSerialNumber;
		protected internal byte[] FSignatureData;
		/// <summary>
		/// Copied as a raw number from the extension; no mapping to an algorithm happens in this
		/// class.
		/// </summary>
		protected internal uint FHashAlgorithm;
		protected internal byte[] FContentHash;
		protected internal TElX509Certificate FSigningCertificate;
		
		// LoadFromExtension
		protected internal void LoadFromExtension()
		{
			TElASN1ConstrainedTag RDNTag;
			object RDNTagObj;
			
			RDNTag = TElASN1ConstrainedTag.CreateInstance();
			try
			{
				// The issuer bytes must decode to exactly one top-level constructed ASN.1 element;
				// a null IssuerName is passed with length 0, and any other shape is rejected.
				if (!RDNTag.LoadFromBuffer(FSignatureExtension.IssuerName, 0, (FSignatureExtension.IssuerName != null) ? FSignatureExtension.IssuerName.Length : 0) || RDNTag.Count != 1 || !RDNTag.GetField(0).IsConstrained)
				{
					throw new EElZipError(124959, "Invalid signature data");
				}
				
				// Both failure paths raise the same error code and message, so callers cannot tell
				// a malformed tag from an unreadable name.
				if (!FIssuer.LoadFromTag(RDNTag.GetField(0), false))
				{
					throw new EElZipError(124959, "Invalid signature data");
				}
				
				// Serial number and signature are stored with their byte order reversed relative
				// to the extension; a serial of 01 02 03 is kept as 03 02 01.
				FSerialNumber = SBZipUtils.__Global.ReverseBuffer(FSignatureExtension.SerialNumber);
				FSignatureData = SBZipUtils.__Global.ReverseBuffer(FSignatureExtension.Signature);
				FHashAlgorithm = FSignatureExtension.HashAlgorithm;
				// A reload clears any certificate matched for earlier data.
				FSigningCertificate = null;
			}
			finally
			{
				// The tag is freed whether or not parsing threw.
				RDNTagObj = RDNTag;
				SBUtils.__Global.FreeAndNil(ref RDNTagObj);
				RDNTag = (TElASN1ConstrainedTag)(RDNTagObj);
			}
		}
		
		public TElZipStrongEncryptionSignatureInfo()
		{
			FIssuer = new TElRelativeDistinguishedName();
			FSignatureExtension = new TElZipEntitySignatureExtension();
			FSerialNumber = SBUtils.__Global.EmptyArray();
			// ContentHash is not set here and stays null until assigned.
			FSignatureData = SBUtils.__Global.EmptyArray();
			FHashAlgorithm = 0;
			FSigningCertificate = null;
		}
		
		public override void Destroy()
		{
			object Obj = null;
			Obj = FIssuer;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FIssuer = (TElRelativeDistinguishedName)(Obj);
			Obj = FSignatureExtension;
			SBUtils.__Global.FreeAndNil(ref Obj);
			FSignatureExtension = (TElZipEntitySignatureExtension)(Obj);
			SBUtils.__Global.ReleaseArray(ref FSerialNumber);
			SBUtils.__Global.ReleaseArray(ref FSignatureData);
			SBUtils.__Global.ReleaseArray(ref FContentHash);
			// The certificate is not owned, so it is not freed.
			FSigningCertificate = null;
			base.Destroy();
		}
		
		public TElRelativeDistinguishedName Issuer {
			get { return FIssuer; }
		}
		
		public byte[] SerialNumber {
			get { return FSerialNumber; }
		}
		
		public byte[] SignatureData {
			get { return FSignatureData; }
		}
		
		public uint HashAlgorithm {
			get { return FHashAlgorithm; }
		}
		
		public byte[] ContentHash {
			get { return FContentHash; }
			set { FContentHash = value; }
		}
		
		public TElX509Certificate SigningCertificate {
			get { return FSigningCertificate; }
			set { FSigningCertificate = value; }
		}
	}
}
