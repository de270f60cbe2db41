/*
 * Streams data through deflate compression or decompression, optionally adding or stripping a gzip
 * header and trailer around the raw deflate stream. Initialize chooses the direction and builds
 * the zlib state, and Reset tears it down again. The encoder then takes chunks through EncodeData,
 * and a final call with Size 0 flushes the compressor and writes the gzip trailer. The decoder
 * takes chunks through DecodeData. There, SkipHeader first removes gzip header bytes, which may be
 * split across calls, and input that inflate has not yet consumed is carried in FZLibBuffer until
 * the next call.
 */
using System;
using System.Runtime.CompilerServices;
using SBBaseClasses;
using SBXMLSAMLCore;
using SBAsn1;
using SBX509;
using System.IO.Compression;

namespace SBXMLSAMLBind
{
	public partial class TElSAMLCompressedProcessor : TSBDisposableBase
	{
		protected bool FIsEncoder;
		protected SBZCommonUnit.TZStreamRec FZLibStream;
		/// <summary>
		/// Compressed input that inflate has not consumed yet, kept between DecodeData calls and
		/// placed in front of the next chunk.
		/// </summary>
		protected byte[] FZLibBuffer;
		protected byte FGZipFlags;
		/// <summary>
		/// Progress through the gzip header across DecodeData calls, as reported by SkipGZHeader;
		/// gzAll means the header is finished and later input is pure deflate data.
		/// </summary>
		protected TSAMLGZHeaderSkipped FGZHeaderSkipped;
		/// <summary>
		/// Number of header bytes still to drop from the start of the following input, set by
		/// SkipGZHeader when the header goes past the bytes it was given.
		/// </summary>
		protected int FGZSkipBytes;
		/// <summary>
		/// Header bytes gathered so far, kept until SkipGZHeader can consume them.
		/// </summary>
		protected byte[] FGZBuffer;
		protected bool FGZipped;
		protected bool FDeflated;
		protected int FCompLevel;
		protected bool FInitialized;
		protected bool FFinalized;
		/// <summary>
		/// True until the first EncodeData call finishes, so the gzip header is emitted once and a
		/// Size 0 call knows whether a compressor stream was started.
		/// </summary>
		protected bool FFirstCall;
		/// <summary>
		/// Running CRC-32 of the uncompressed input, preset to all ones and inverted only when the
		/// trailer is written.
		/// </summary>
		protected uint FCRC32Res;
		protected uint FSize;
		protected SBZlib.TZlibContext FCtx;

		/// <summary>
		/// Returns true once the whole gzip header has been consumed, and trims Buffer so it holds
		/// only the bytes after the header; returns false while more header bytes are needed.
		/// </summary>
		protected bool SkipHeader(ref byte[] Buffer)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", 
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "SkipHeader", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "SkipHeader", Buffer, 0, 
					Buffer != null ? Buffer.Length : 0);
			}
			
			int i = 0;

			int Len = Buffer != null ? Buffer.Length : 0;
			int SrcIndex = 0;
			do
			{
				if (FGZHeaderSkipped == TSAMLGZHeaderSkipped.gzAll)
					break;

				// A pending skip is applied first; if this chunk is shorter than the skip, the
				// whole chunk is dropped and the rest of the skip carries over to the next call.
				if (FGZSkipBytes > 0)
				{
					if (Len >= FGZSkipBytes)
					{
						SrcIndex += FGZSkipBytes;
						Len -= FGZSkipBytes;
						FGZSkipBytes = 0;
					}
					else 
					{
						FGZSkipBytes -= Len;
						SrcIndex = 0;
						Len = 0;
						i = 0;
					}
				}

				if (FGZSkipBytes == 0)
				{
					// New input is appended to FGZBuffer only on the first pass (i is 0), because
					// later passes rescan what is already buffered.
					if (i == 0)
					{
						int OldGzLen = (FGZBuffer != null ? FGZBuffer.Length : 0); 
						SBUtils.__Global.SetLength(ref FGZBuffer, OldGzLen + Len);
						SBUtils.__Global.SBMove(Buffer, SrcIndex, FGZBuffer, OldGzLen, Len);
					}				
					if ((FGZBuffer != null ? FGZBuffer.Length : 0) > 0)
						FGZHeaderSkipped = SkipGZHeader(FGZBuffer, ref i, ref FGZSkipBytes, FGZHeaderSkipped);
					else
						i = 0;

					// SkipGZHeader made no progress, so every input byte now lives in FGZBuffer
					// and none is left for the caller.
					if (i == 0 && FGZHeaderSkipped != TSAMLGZHeaderSkipped.gzAll)
					{
						SrcIndex = 0;
						Len = 0;
					}
					else
					{
						// Res is how many of the consumed i bytes came from this call's input and
						// not from older buffered bytes; e.g. with FGZBuffer empty before the
						// call, 20 input bytes and i = 10, Res = 10 - (20 - 20) = 10, so Len drops
						// to 10.
						int Res = i - ((FGZBuffer != null ? FGZBuffer.Length : 0) - Len);
						SBUtils.__Global.SBMove(FGZBuffer, i, FGZBuffer, 0, (FGZBuffer != null ? FGZBuffer.Length : 0) - i);
						SBUtils.__Global.SetLength(ref FGZBuffer, (FGZBuffer != null ? FGZBuffer.Length : 0) - i);
						if (Res > 0)
						{
							Len -= Res;
							SrcIndex += Res;
						}
					}
				}
			}
			while (i != 0);

			bool Result = FGZHeaderSkipped == TSAMLGZHeaderSkipped.gzAll; 
			
			// The surviving bytes are the last Len of Buffer, moved to the front before the array
			// is shortened.
			SBUtils.__Global.SBMove(Buffer, (Buffer != null ? Buffer.Length : 0) - Len, Buffer, 0, Len);
			SBUtils.__Global.SetLength(ref Buffer, Len);

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", 
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "SkipHeader", 
					"Result: " + SBUtils.__Global.SBBoolToStr(Result));

				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", 
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "SkipHeader", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "SkipHeader", Buffer, 0, 
					Buffer != null ? Buffer.Length : 0);
			}

			return Result;

		}
	
		/// <summary>
		/// Until Initialize runs there is no zlib state, so FInitialized starts false and
		/// FFinalized true.
		/// </summary>
		public TElSAMLCompressedProcessor() : base()
		{
			FInitialized = false;
			FFinalized = true;
		}

		public override void Destroy()
		{
			// Reset runs first and ends any open zlib stream. The catch block rethrows only when
			// DefaultExceptionHandler returns true.
			Reset();
			try
			{
				if (FInitialized)
				{
					FInitialized = false;
					if (!FFinalized)
					{
						if (FIsEncoder)
						{
							uint i = 65535;
							byte[] Buf = null;
							SBUtils.__Global.SetLength(ref Buf, (int)i);
							SBZlib.__Global.FinalizeCompressionEx(ref FCtx, ref Buf, ref i);
						}
						else
							SBZUncompressUnit.__Global.inflateEnd(ref FZLibStream);
					}
				}
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}
			SBUtils.__Global.ReleaseArray(ref FGZBuffer);
			SBUtils.__Global.ReleaseArray(ref FZLibBuffer);
			base.Destroy();
		}
		
		/// <summary>
		/// CompressionLevel must be set before this call, because FCompLevel is read only here.
		/// Calling it again on an initialized instance first ends the old stream through Reset.
		/// </summary>
		public void Initialize(bool AsEncoder)
		{
			if (FInitialized)
				Reset();

			FIsEncoder = AsEncoder;
			FGZHeaderSkipped = TSAMLGZHeaderSkipped.gzNone;
			SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
			SBUtils.__Global.SetLength(ref FGZBuffer, 0);
			if (AsEncoder)
			{
				SBZlib.__Global.InitializeCompressionEx(ref FCtx, FCompLevel, 15);
                FFirstCall = true;
				// The CRC preset must match the one Reset uses, so that the trailer's inversion
				// yields a standard CRC-32.
				FCRC32Res = uint.MaxValue;
				FSize = 0;
			}
			else
			{
				FZLibStream = new SBZCommonUnit.TZStreamRec();
				// initialize zlib
				// NOTE:
				// Formally, 15 means maximum window width, -15 means the same but without ZLIB-specific header 
				// (indicates CM=8 (deflate) and CINFO=7 (32k window length)) 
				SBZUncompressUnit.__Global.inflateInit2_(ref FZLibStream, -15, SBZCommonUnit.__Global.zlibVersion());
			}
			FInitialized = true;
			FFinalized = false;
		}

		/// <summary>
		/// Clears all per-stream state and ends the zlib stream if one is open. An encoder is
		/// finalized into a 65535-byte scratch buffer whose output is thrown away.
		/// </summary>
		public void Reset()
		{
			SBUtils.__Global.SetLength(ref FGZBuffer, 0);
			SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
			FGZipped = false;
			FDeflated = false;
			FGZHeaderSkipped = TSAMLGZHeaderSkipped.gzNone;
			FGZSkipBytes = 0;
			FFirstCall = true;
			FCRC32Res = uint.MaxValue;
			FSize = 0;
			if (FInitialized)
			{
				FInitialized = false;
				if (!FFinalized)
				{
					if (FIsEncoder)
					{
						uint i = 65535;
						byte[] Buf = null;
						SBUtils.__Global.SetLength(ref Buf, (int)i);
						SBZlib.__Global.FinalizeCompressionEx(ref FCtx, ref Buf, ref i);                        
					}
					else
						SBZUncompressUnit.__Global.inflateEnd(ref FZLibStream);
					FFinalized = true;
				}
			}
		}
			
		/// <summary>
		/// Processed is set to the total decompressed byte count since Initialize, not to this
		/// call's count. EndReached stays true once set. Returns null when the gzip header is still
		/// incomplete or no deflate bytes remain after it.
		/// </summary>
		public byte[] DecodeData(byte[] Buffer, int Position, int Size, ref int Processed, ref bool EndReached)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", 
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "DecodeData", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "DecodeData", 
					Buffer, Position, Size);
			}
			
			int Index, Res;
			byte[] Result = null, Tmp = null;
			byte[] Buf = null;

			if (!EndReached)
    			EndReached = false;
			
			Processed = 0;
			Buf = SBStrUtils.__Global.SBCopy(Buffer, Position, Size);
			if (FGZipped && !SkipHeader(ref Buf))
				return Result;
					
			if ((Buf != null ? Buf.Length : 0) == 0)
				return Result;
			SBUtils.__Global.SetLength(ref Result, 0);
				
			Index = (FZLibBuffer != null ? FZLibBuffer.Length : 0);

			SBUtils.__Global.SetLength(ref FZLibBuffer, (FZLibBuffer != null ? FZLibBuffer.Length : 0) + (Buf != null ? Buf.Length : 0));
			SBUtils.__Global.SBMove(Buf, 0, FZLibBuffer, Index, Buf != null ? Buf.Length : 0);

			// Output is produced in windows of 131072 bytes, and each window's filled part is
			// added to Result.
			SBUtils.__Global.SetLength(ref Tmp, 131072);
			FZLibStream.next_in = FZLibBuffer;
			FZLibStream.next_in_index = 0;
			FZLibStream.avail_in = (FZLibBuffer != null ? FZLibBuffer.Length : 0);
			FZLibStream.next_out = Tmp;
			FZLibStream.next_out_index = 0;
			FZLibStream.avail_out = 131072;
			do
			{
				//try to decompress data
				Res = SBZUncompressUnit.__Global.inflate(ref FZLibStream, SBZCommonUnit.__Global.Z_SYNC_FLUSH);

				if ((Res == SBZCommonUnit.__Global.Z_OK || Res == SBZCommonUnit.__Global.Z_STREAM_END) && FZLibStream.avail_out < (Tmp != null ? Tmp.Length : 0))
				{
					Index = (Result != null ? Result.Length : 0);
					SBUtils.__Global.SetLength(ref Result, Index + (Tmp != null ? Tmp.Length : 0) - FZLibStream.avail_out);
					SBUtils.__Global.SBMove(Tmp, 0, Result, Index, (Tmp != null ? Tmp.Length : 0) - FZLibStream.avail_out);
				}
				// Unconsumed input is moved to the front of FZLibBuffer so the next pass, or the
				// next call, resumes exactly where inflate stopped.
				if (FZLibStream.avail_in > 0)
				{
					SBUtils.__Global.SBMove(FZLibBuffer, (FZLibBuffer != null ? FZLibBuffer.Length : 0) - FZLibStream.avail_in, FZLibBuffer, 0, FZLibStream.avail_in);
					SBUtils.__Global.SetLength(ref FZLibBuffer, FZLibStream.avail_in);
				}
				else SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
				// When inflate returns Z_OK with input left, the output window is reset and
				// another pass runs. For example, data expanding to 200000 bytes gives one full
				// 131072-byte window, then a second pass.
				if (Res == SBZCommonUnit.__Global.Z_OK)
				{
					if (FZLibStream.avail_in > 0)
					{
						FZLibStream.next_out = Tmp;
						FZLibStream.avail_out = 131072;
						FZLibStream.next_out_index = 0;
						FZLibStream.next_in = FZLibBuffer;
						FZLibStream.next_in_index = 0;
					}
					else SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
				}
			}
			while (Res == SBZCommonUnit.__Global.Z_OK && FZLibStream.avail_in != 0);
		    SBUtils.__Global.ReleaseArray(ref Tmp);
			SBUtils.__Global.ReleaseArray(ref Buf);

			// Any other inflate result, such as a data or buffer error, is turned into
			// EElSAMLError.
			if (Res != SBZCommonUnit.__Global.Z_OK && Res != SBZCommonUnit.__Global.Z_STREAM_END)
				throw new EElSAMLError("Cannot inflate compressed data.");
			
			if (!EndReached)
				EndReached = Res == SBZCommonUnit.__Global.Z_STREAM_END;

			Processed = FZLibStream.total_out;
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "DecodeData", 
					"Processed: " + SBStrUtils.__Global.IntToStr(Processed));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "DecodeData", 
					"EndReached: " + SBUtils.__Global.SBBoolToStr(EndReached));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", 
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "DecodeData", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "DecodeData",
					Result, 0, Result != null ? Result.Length : 0);
			}

			return Result;
		}

		/// <summary>
		/// A call with Size 0 ends the stream and returns the final compressed bytes, plus the gzip
		/// trailer when gzip framing is on. Other calls return the compressed bytes for this chunk,
		/// with the gzip header in front on the first call.
		/// </summary>
		public byte[] EncodeData(byte[] Buffer, int Position, int Size)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				if (Size == 0)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "SAMLCommon", 
						"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "EncodeData", "Size: 0");
				}
				else
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", 
						"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "EncodeData", "Buffer:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
						"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "EncodeData", Buffer, Position, Size);
				}
			}
			
			byte[] Buf = SBUtils.__Global.EmptyArray(), 
				Tmp = null, 
				Result = SBUtils.__Global.EmptyArray();

			uint CmpLen, I, CrcOrg;

			try 
			{
				if (Size == 0)
				{
					if (!FFirstCall)
					{
						I = 65535;
						SBUtils.__Global.SetLength(ref Result, (int)I);
						SBZlib.__Global.FinalizeCompressionEx(ref FCtx, ref Result, ref I);
						FFinalized = true;
						SBUtils.__Global.SetLength(ref Result, (int)I);
						if (FGZipped)
						{
							// The 8-byte gzip trailer is the inverted CRC-32 followed by the input
							// size; FSize is a uint, so the size is kept modulo 2^32.
							SBUtils.__Global.SetLength(ref Result, (int)(I + 8));
							FCRC32Res ^= uint.MaxValue;
							SBUtils.__Global.SBMove(BitConverter.GetBytes(FCRC32Res), 0, Result, (int)I, 4);
							SBUtils.__Global.SBMove(BitConverter.GetBytes(FSize), 0, Result, (int)(I + 4), 4);
						}
					}
					else if (FGZipped)
    				{
						// Gzip header: magic 1F 8B, method 8 (deflate), no flags, zero
						// modification time, no extra flags, and OS byte FF (unknown).
						SBUtils.__Global.SetLength(ref Result, 10);
						Result[0] = 0x1F;
						Result[1] = 0x8B;
						Result[2] = 0x08;
						Result[3] = 0x00;
						Result[4] = 0x00;
						Result[5] = 0x00;
						Result[6] = 0x00;
						Result[7] = 0x00;
						Result[8] = 0x00;
						Result[9] = 0xFF;
					}
				}
				else
				{
					Buf = SBStrUtils.__Global.SBCopy(Buffer, Position, Size);
					if ((Buf != null ? Buf.Length : 0) == 0)
						return Result;
					SBUtils.__Global.SetLength(ref Result, 0);

					if (FGZipped)
					{
						FCRC32Res = SBCRC.__Global.CRC32(Buf, 0, Buf != null ? Buf.Length : 0, FCRC32Res);
						FSize += (uint)(Buf != null ? Buf.Length : 0);
				        if (FFirstCall)
						{
							SBUtils.__Global.SetLength(ref Result, 10);
							Result[0] = 0x1F;
							Result[1] = 0x8B;
							Result[2] = 0x08;
							Result[3] = 0x00;
							Result[4] = 0x00;
							Result[5] = 0x00;
							Result[6] = 0x00;
							Result[7] = 0x00;
							Result[8] = 0x00;
							Result[9] = 0xFF;
						}
					}

					I = (uint)EstimateCompressedSize(Buf != null ? Buf.Length : 0);
					SBUtils.__Global.SetLength(ref Tmp, (int)I);
					SBZlib.__Global.Compress(ref FCtx, Buf, (uint) (Buf != null ? Buf.Length : 0), ref Tmp, ref I);
					// The compressed bytes go after whatever is already in Result, which is the
					// 10-byte header on a first gzip call and nothing otherwise.
					CrcOrg = (uint)(Result != null ? Result.Length : 0);
					SBUtils.__Global.SetLength(ref Result, (int)(CrcOrg + I));
					SBUtils.__Global.SBMove(Tmp, 0, Result, (int)CrcOrg, (int)I);
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArrays(ref Buf, ref Tmp);
				// This runs for Size 0 calls too, so a gzip stream ended on its very first call
				// yields a header, and a second Size 0 call then finalizes the compressor.
				if (FFirstCall)
					FFirstCall = false;
			}
			
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon", 
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "EncodeData", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "SAMLCommon",
					"SBXMLSAMLBind", "TElSAMLCompressedProcessor", "EncodeData", 
					Result, 0, Result != null ? Result.Length : 0);
			}
			return Result;
		}
		
		public bool Deflated
		{	
			set { FDeflated = value; }        
		}

		public int CompressionLevel
		{
			set { FCompLevel = value; }       
		}
		
		/// <summary>
		/// Adds roughly 0.03% plus 11 bytes of headroom for data that compresses badly; e.g. Sz =
		/// 65536 gives 65536 + 16 + 4 + 11 = 65567.
		/// </summary>
		private static int EstimateCompressedSize(int Sz)
		{
			int Result = Sz + (Sz >> 12) + (Sz >> 14) + 11;
			return Result;
		}
	}
}
