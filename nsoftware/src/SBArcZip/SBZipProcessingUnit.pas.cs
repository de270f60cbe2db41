/*
 * Adds ZIP-specific state to the generic processing unit: the directory entry being processed, a
 * crypto provider manager, and a running CRC-32 over the entry's content. InitializeProcessing
 * starts the CRC before the base resets its counters, subclasses feed bytes through UpdateCRC32
 * while processing, and FinalizeProcessing closes the CRC before the base clears the in-progress
 * flag. The CRC32 property holds the finished checksum only after FinalizeProcessing; before that
 * it exposes the running register.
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
using SBEdDSA;
using SBAllocationPool;

namespace SBArcZip
{
	public class TElZipProcessingUnit : TElArcProcessingUnit
	{
		
		public TElZipProcessingUnit()
		{
			FProcessingEntry = null;
			FCryptoProviderManager = null;
		}
		
		protected TElZipArchiveDirectoryEntry FProcessingEntry;
		
		public TElZipArchiveDirectoryEntry ProcessingEntry
		{
			get { return FProcessingEntry; }
			set { FProcessingEntry = value; }
		}

		protected uint FCRC32;
		
		public override void InitializeProcessing()
		{
			InitializeCRC32();
			base.InitializeProcessing();
		}
		
		public override void FinalizeProcessing()
		{
			FinalizeCRC32();
			base.FinalizeProcessing();
		}
		
		public override void Destroy()
		{
			// Both references are cleared without being freed; the entry and manager belong to
			// whoever assigned them.
			FProcessingEntry = null;
			FCryptoProviderManager = null;
			base.Destroy();
		}
		
		// InitializeCRC32
		protected virtual void InitializeCRC32()
		{
			// CRC-32 starts from all ones; this preset together with the final inversion gives the
			// standard checksum for the data.
			FCRC32 = 0xFFFFFFFF;
		}
		
		// UpdateCRC32
		protected virtual void UpdateCRC32(byte[] Buffer, int Index, int Size)
		{
			// Each call continues from the current register value, so chunks must be fed in data
			// order.
			FCRC32 = SBCRC.__Global.CRC32(Buffer, Index, Size, FCRC32);
		}
		
		// FinalizeCRC32
		protected virtual void FinalizeCRC32()
		{
			// XOR with 0xFFFFFFFF inverts every bit; a second call would undo it, so it belongs
			// only in FinalizeProcessing.
			FCRC32 = FCRC32 ^ 0xFFFFFFFF;
		}
		
		protected SBCryptoProv.TElCustomCryptoProviderManager FCryptoProviderManager;
		
		public SBCryptoProv.TElCustomCryptoProviderManager CryptoProviderManager
		{
			set { FCryptoProviderManager = value; }
		}
		
		public uint CRC32
		{
			get { return FCRC32; }
		}
	}
}
