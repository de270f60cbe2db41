/*
 * Pass-through ZIP processing unit for entries kept without compression. Each block is added to
 * the running CRC-32 and handed unchanged to DoOutputData, so the output bytes and the checksum
 * always cover the same data; initialisation and finalisation only chain to the base, which starts
 * and closes the CRC.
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
	public class TElZipStoredProcessingUnit : TElZipProcessingUnit
	{
		
		public TElZipStoredProcessingUnit()
		{
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			// Unlike the compressing units there is no Size > 0 check here, so an empty block
			// still reaches UpdateCRC32 and DoOutputData, which passes Size 0 to whatever sink is
			// attached.
			UpdateCRC32(Buffer, Index, Size);
			// The same array and offset are forwarded, so a downstream unit sees the caller's
			// buffer rather than a copy.
			DoOutputData(Buffer, Index, Size);
		}
		
		public override void FinalizeProcessing()
		{
			base.FinalizeProcessing();
		}
	}
}
