/*
 * Wraps the bzip2 routines as ZIP processing units, one for each direction. Both units create the
 * bzip2 context in InitializeProcessing, feed it each non-empty block in ProcessBlock and flush it
 * in FinalizeProcessing, with the library calling back into DecomprOutput or ComprOutput, which
 * hand bytes on through DoOutputData. The CRC-32 always covers the uncompressed bytes: the
 * decompressor adds what it emits, the compressor adds what it receives. Each method chains to the
 * base first on initialisation and last on finalisation, so the CRC is started before data arrives
 * and closed after the final flush.
 */
using System;
using System.Security;
using SBUtils;
using SBBaseClasses;
using SBArcBase;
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
	public class TElZipBZip2DecompressingUnit : TElZipProcessingUnit
	{
		
		public TElZipBZip2DecompressingUnit()
		{
		}
		
		protected TBzip2Context FBZip2Ctx;
		
		/// <summary>
		/// Called by the bzip2 decoder with each run of decompressed bytes; the CRC is updated
		/// before forwarding so it matches exactly what the next stage receives, and the method
		/// always returns true.
		/// </summary>
		protected bool DecomprOutput(byte[] Buffer, int StartIndex, int Size, Object Param)
		{
			UpdateCRC32(Buffer, StartIndex, Size);
			DoOutputData(Buffer, StartIndex, Size);
			return true;
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
			SBBzip2.__Global.InitializeDecompression(ref FBZip2Ctx, 0, false);
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			if (Size > 0)
			{
				SBBzip2.__Global.Decompress(ref FBZip2Ctx, Buffer, Index, (uint)Size, DecomprOutput, null);
			}
		}
		
		public override void FinalizeProcessing()
		{
			// Flushing before the base call matters: the flush can still emit bytes through
			// DecomprOutput, and the base call is what closes the CRC.
			SBBzip2.__Global.FinalizeDecompression(ref FBZip2Ctx, DecomprOutput, null);
			base.FinalizeProcessing();
		}
	}
	
	public class TElZipBZip2CompressingUnit : TElZipProcessingUnit
	{
		
		public TElZipBZip2CompressingUnit()
		{
			// Level 9 stays in effect unless CompressionLevel is set before InitializeProcessing,
			// the only place the level is read.
			FCompressionLevel = 9;
		}
		
		protected TBzip2Context FBZip2Ctx;
		
		protected uint FCompressionLevel;
		
		public uint CompressionLevel
		{
			set { FCompressionLevel = value; }
		}
		
		protected bool ComprOutput(byte[] Buffer, int StartIndex, int Size, Object Param)
		{
			DoOutputData(Buffer, StartIndex, Size);
			return true;
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
			SBBzip2.__Global.InitializeCompression(ref FBZip2Ctx, (int)FCompressionLevel, 0, 30);
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			if (Size > 0)
			{
				// The CRC is taken over the raw input, because the compressed bytes sent onward
				// differ from the entry's content.
				UpdateCRC32(Buffer, Index, (int)(Size));
				SBBzip2.__Global.Compress(ref FBZip2Ctx, Buffer, Index, (uint)Size, ComprOutput, null);
			}
		}
		
		public override void FinalizeProcessing()
		{
			SBBzip2.__Global.FinalizeCompression(ref FBZip2Ctx, ComprOutput, null);
			base.FinalizeProcessing();
		}
	}
}
