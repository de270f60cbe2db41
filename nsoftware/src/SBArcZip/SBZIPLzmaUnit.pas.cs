/*
 * Wraps the LZMA routines as ZIP processing units. Both units size the LZMA context from
 * ProcessingEntry.GetFileSize(), so ProcessingEntry must be set before InitializeProcessing. The
 * decompressor is push-driven: each block goes to the decoder, whose output callback updates the
 * CRC-32 and forwards the bytes. The compressor is pull-driven: ProcessBlock ignores the block's
 * contents, rewinds InputStream and lets the encoder read the whole entry through DoInputData,
 * which adds each read to the CRC, while output leaves through DoOutputData.
 */
using System;
using System.IO;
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
	public class TElZipLzmaDecompressingUnit : TElZipProcessingUnit
	{
		
		public TElZipLzmaDecompressingUnit()
		{
		}
		
		protected TLzmaContext FLzmaCtx;
		
		protected void DecomprOutput(byte[] Buffer, int index, int Size)
		{
			UpdateCRC32(Buffer, 0, Size);
			DoOutputData(Buffer, 0, Size);
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
			SBLzma.__Global.InitializeDecompression(ref FLzmaCtx, ProcessingEntry.GetFileSize());
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			if (Size > 0)
			{
				SBLzma.__Global.Decompress(ref FLzmaCtx, Buffer, (uint)Size, DecomprOutput);
			}
		}
		
		public override void FinalizeProcessing()
		{
			SBLzma.__Global.FinalizeDecompression(ref FLzmaCtx);
			base.FinalizeProcessing();
		}
	}
	
	public class TElZipLzmaCompressingUnit : TElZipProcessingUnit
	{
		
		public TElZipLzmaCompressingUnit()
		{
			// Wires the encoder's input and output callbacks to this unit's own reader and
			// DoOutputData; callers may replace either through the DoInput or DoOutput setters
			// before InitializeProcessing, which is when they are handed to the encoder.
			DoInput = DoInputData;
			DoOutput = DoOutputData;
			FCompressionLevel = 5;
		}
		
		public override void Destroy()
		{
			// The stream reference is only dropped, not disposed; its owner stays responsible for
			// it.
			FInputStream = null;
			base.Destroy();
		}
		
		protected TLzmaContext FLzmaCtx;
		
		protected System.IO.Stream FInputStream;
		
		protected TSBLzmaOnProgressFunc DoProgressFunc;
		
		protected TSBLzmaInputFunc DoInputFunc;
		
		protected TSBLzmaOutputFunc DoOutputFunc;
		
		protected uint FCompressionLevel;
		
		public uint CompressionLevel
		{
			set { FCompressionLevel = value; }
		}
		
		/// <summary>
		/// Forwards progress to the optional DoProgress handler; with no handler, Cancel keeps
		/// whatever value the encoder passed in.
		/// </summary>
		protected void ComprProgress(ulong Processed, ulong Total, ref bool Cancel)
		{
			if (DoProgressFunc != null)
				DoProgressFunc(Processed, Total, ref Cancel);
		}
		
		public override void InitializeProcessing()
		{
			base.InitializeProcessing();
			// The encoder is set up with the level and the input, output and progress callbacks
			// before ProcessBlock compresses.
			SBLzma.__Global.InitializeCompression(ref FLzmaCtx, (int)FCompressionLevel, ProcessingEntry.GetFileSize(), DoOutputFunc, DoInputFunc, ComprProgress);
		}
		
		public override void ProcessBlock(byte[] Buffer, int Index, ref int Size)
		{
			// Any positive Size triggers a full pass over InputStream from position 0, so the
			// stream must be seekable and hold the entry's data.
			if (Size > 0)
			{
				InputStream.Position = 0;
				SBLzma.__Global.Compress(ref FLzmaCtx);
				// Size is reported back as the entry's full file size, so a caller counting
				// consumed bytes, or a previous unit's DoOutputData adding to WrittenData, sees
				// the whole entry as processed.
				Size = (int)(ProcessingEntry.GetFileSize());
			}
		}
		
		public override void FinalizeProcessing()
		{
			SBLzma.__Global.FinalizeCompression(ref FLzmaCtx);
			base.FinalizeProcessing();
		}
		
		public int DoInputData(byte[] Buffer, int index, int Size)
		{
			int result = 0;
			// Without an input stream the encoder is told that 0 bytes were read.
			if (InputStream != null)
			{
				// Read may return fewer bytes than asked, or 0 at end of stream; only the count it
				// returns goes into the CRC.
				result = InputStream.Read(Buffer, index, Size);
				UpdateCRC32(Buffer, index, result);
			}
			return result;
		}
		
		public System.IO.Stream InputStream
		{
			get { return FInputStream; }
			set { FInputStream = value; }
		}
		
		public TSBLzmaOnProgressFunc DoProgress
		{
			set { DoProgressFunc = value; }
		}
		
		public TSBLzmaInputFunc DoInput
		{
			set { DoInputFunc = value; }
		}
		
		public TSBLzmaOutputFunc DoOutput
		{
			set { DoOutputFunc = value; }
		}
	}
}
