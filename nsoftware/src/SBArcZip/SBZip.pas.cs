/*
 * Shared base for ZIP units that handle strong encryption: it turns an algorithm identifier from
 * the archive into a symmetric cipher object and resolves the passphrase to use. ZipCipherInstance
 * builds the cipher through a short-lived factory tied to the unit's crypto provider manager, so
 * CryptoProviderManager should be set first. DoPasswordNeeded prefers a stored password, then the
 * OnPasswordNeeded handler, and otherwise cancels with an empty passphrase.
 */
using System;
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

namespace SBArcZip
{
	public class TElZipStrongEncryptionBaseUnit : TElZipProcessingUnit
	{
		protected String FPassword;
		/// <summary>
		/// Consulted only when no stored password is present.
		/// </summary>
		protected TSBZipPasswordNeededEvent FOnPasswordNeeded;
		
		/// <summary>
		/// Maps each supported archive identifier to a factory algorithm constant and chaining
		/// mode; unknown identifiers yield null, which callers must handle. For example 0x6601
		/// produces algorithm 0x7002 in CBC mode, while 0x6602 and 0x6702 both produce 0x7004 in
		/// the default mode.
		/// </summary>
		protected TElSymmetricCrypto ZipCipherInstance(uint Algorithm)
		{
			TElSymmetricCrypto result = default(TElSymmetricCrypto);
			TElSymmetricCryptoFactory Factory;
			object FactoryObj;
			
			Factory = new TElSymmetricCryptoFactory();
			try
			{
				// The factory is freed in the finally block below, while the cipher it created is
				// returned to the caller, who then owns it.
				Factory.CryptoProviderManager = FCryptoProviderManager;
				switch (Algorithm)
				{
					case 0x00006601:
						{
							result = Factory.CreateInstance(0x00007002, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x00006602:
						{
							result = Factory.CreateInstance(0x00007004, TSBSymmetricCryptoMode.cmDefault);
							break;
						}
					case 0x00006603:
						{
							result = Factory.CreateInstance(0x00007003, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x0000660E:
						{
							result = Factory.CreateInstance(0x00007005, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x0000660F:
						{
							result = Factory.CreateInstance(0x00007006, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x00006610:
						{
							result = Factory.CreateInstance(0x00007007, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x00006702:
						{
							result = Factory.CreateInstance(0x00007004, TSBSymmetricCryptoMode.cmDefault);
							break;
						}
					case 0x00006720:
						{
							result = Factory.CreateInstance(0x00007010, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x00006721:
						{
							result = Factory.CreateInstance(0x00007011, TSBSymmetricCryptoMode.cmCBC);
							break;
						}
					case 0x00006801:
						{
							result = Factory.CreateInstance(0x00007001, TSBSymmetricCryptoMode.cmDefault);
							break;
						}
					default:
						{
							result = null;
							break;
						}
				}
			}
			finally
			{
				FactoryObj = Factory;
				SBUtils.__Global.FreeAndNil(ref FactoryObj);
				Factory = (TElSymmetricCryptoFactory)(FactoryObj);
			}
			return result;
		}
		
		protected void DoPasswordNeeded(object Param, ref String Passphrase, ref bool Cancel)
		{
			// Cancel is set to false here when a stored passphrase is supplied, so callers can
			// read Cancel as a plain abort flag.
			if (FPassword != null && FPassword.Length > 0)
			{
				// Any non-empty stored password wins and the handler is not consulted.
				Passphrase = FPassword;
				Cancel = false;
			}
			else
			{
				if (FOnPasswordNeeded != null)
				{
					// The handler sees Passphrase and Cancel as the caller passed them in and may
					// change either.
					FOnPasswordNeeded(this, Param, ref Passphrase, ref Cancel);
				}
				else
				{
					// With neither a password nor a handler the request is cancelled.
					Passphrase = "";
					Cancel = true;
				}
			}
		}
		
		public override void Destroy()
		{
			// The stored passphrase is released before base cleanup clears the entry and provider
			// manager references.
			SBUtils.__Global.ReleaseString(ref FPassword);
			base.Destroy();
		}
		
		public TSBZipPasswordNeededEvent OnPasswordNeeded {
			set { FOnPasswordNeeded = value; }
		}
	}
}
