/*
 * Wraps the zlib routines as ZIP processing units that inflate or deflate an entry, with a
 * Deflate64 switch that is read only when InitializeProcessing sets up the context. The zlib calls
 * used here take a buffer without an offset, so a block that starts past index 0 is first copied
 * into a temporary array. The decompressor receives output through the DecomprOutput callback and
 * adds it to the CRC-32; the compressor adds its input to the CRC, compresses into a buffer it
 * allocates per block, then emits the byte count zlib reports.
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
	public class TElZipDeflateDecompressingUnit : TElZipProcessingUnit
	{
		
		public TElZipDeflateDecompressingUnit()
		{
			FDeflate64 = false;
		}
		
		protected TZlibContext FZLibCtx;
		
		protected bool FDeflate64;
		
		public bool Deflate64
		{
			set { FDeflate64 = value; }
		}
		
		/// <summary>
		/// The zlib callback passes no offset, so the decoded bytes are taken from index 0 of its
		/// buffer.
		/// </summary>
		protected bool DecomprOutput(byte[] Buffer, int Size, Object Param)
		{
			UpdateCRC32(Buffer, 0, Size);
			DoOutputData(Buffer, 0, Size);
			return true;
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
			if (!FDeflate64)
			{
				SBZlib.__Global.InitializeDecompressionEx(ref FZLibCtx, false);
			}
			else
			{
				SBZlib.__Global.InitializeDecompressionEx64(ref FZLibCtx, false);
			}
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			byte[] TmpBuffer;
			
			if (Size > 0)
			{
				// Index 0 lets the caller's array pass straight through; any other offset needs a
				// copy of exactly Size bytes because DecompressEx reads from the start of the
				// array.
				if (Index > 0)
				{
					TmpBuffer = SBStrUtils.__Global.Copy(Buffer, Index, Size);
					SBZlib.__Global.DecompressEx(ref FZLibCtx, TmpBuffer, (uint)(Size), DecomprOutput, null);
					SBUtils.__Global.ReleaseArray(ref TmpBuffer);
				}
				else
				{
					SBZlib.__Global.DecompressEx(ref FZLibCtx, Buffer, (uint)(Size), DecomprOutput, null);
				}
			}
		}
		
		public override void FinalizeProcessing()
		{
			// This call is given no output callback, and the CRC is closed by the base call that
			// follows it.
			SBZlib.__Global.FinalizeDecompressionEx(ref FZLibCtx);
			base.FinalizeProcessing();
		}
	}
	
	public class TElZipDeflateCompressingUnit : TElZipProcessingUnit
	{
		
		protected TZlibContext FZLibCtx;
		
		protected uint FCompressionLevel;
		
		protected bool FDeflate64;
		
		public TElZipDeflateCompressingUnit()
		{
			// Level 6 and plain deflate are the defaults; both are read only in
			// InitializeProcessing, so changing them later takes effect only at the next
			// initialisation.
			FCompressionLevel = 6;
			FDeflate64 = false;
		}
		
		public uint CompressionLevel
		{
			set { FCompressionLevel = value; }
		}
		
		public bool Deflate64
		{
			set { FDeflate64 = value; }
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
			if (!FDeflate64)
			{
				// The third argument is 15 for plain deflate and 16 for Deflate64; nothing else
				// differs between the two branches.
				SBZlib.__Global.InitializeCompressionEx(ref FZLibCtx, (int)FCompressionLevel, 15);
			}
			else
			{
				SBZlib.__Global.InitializeCompressionEx(ref FZLibCtx, (int)FCompressionLevel, 16);
			}
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			byte[] TmpBuffer;
			byte[] OutBuffer = null;
			uint MaxChunkLength;
			uint OutLength;
			
			if (Size > 0)
			{
				UpdateCRC32(Buffer, Index, (int)(Size));
				// Output capacity is the input size plus 33280 bytes of margin; a 1000-byte block
				// gets a 34280-byte buffer.
				MaxChunkLength = (uint)Size + 32768 + 512;
				SBUtils.__Global.SetLength(ref OutBuffer, (int)MaxChunkLength);
				if (Index > 0)
				{
					TmpBuffer = SBStrUtils.__Global.Copy(Buffer, Index, Size);
					// OutLength goes in as the buffer capacity and comes back as the count of
					// compressed bytes to emit.
					OutLength = MaxChunkLength;
					SBZlib.__Global.CompressEx(ref FZLibCtx, TmpBuffer, (uint)Size, ref OutBuffer, ref OutLength, false);
					SBUtils.__Global.ReleaseArray(ref TmpBuffer);
					DoOutputData(OutBuffer, 0, (int)OutLength);
					SBUtils.__Global.ReleaseArray(ref OutBuffer);
				}
				else
				{
					OutLength = MaxChunkLength;
					SBZlib.__Global.CompressEx(ref FZLibCtx, Buffer, (uint)Size, ref OutBuffer, ref OutLength, false);
					DoOutputData(OutBuffer, 0, (int)OutLength);
					SBUtils.__Global.ReleaseArray(ref OutBuffer);
				}
			}
		}
		
		public override void FinalizeProcessing()
		{
			byte[] OutBuffer = null;
			// A fixed 65536-byte buffer receives whatever the compressor still holds, and
			// OutLength is updated to the bytes actually produced before they are emitted.
			uint OutLength = 65536;
			
			SBUtils.__Global.SetLength(ref OutBuffer, (int)OutLength);
			SBZlib.__Global.FinalizeCompressionEx(ref FZLibCtx, ref OutBuffer, ref OutLength);
			DoOutputData(OutBuffer, 0, (int)OutLength);
			SBUtils.__Global.ReleaseArray(ref OutBuffer);
			base.FinalizeProcessing();
		}
	}
}
