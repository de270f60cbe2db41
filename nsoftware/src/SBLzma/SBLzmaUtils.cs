/*
 * Wraps the LZMA encoder and decoder behind caller-supplied read, write and progress callbacks,
 * keeping all state in a TLzmaContext passed by reference. Compression runs InitializeCompression,
 * then Compress, then FinalizeCompression. InitializeCompression builds adapter objects around the
 * callbacks and creates the encoder and a header, and Compress writes that header and encodes the
 * whole input. Decompression runs InitializeDecompression, then Decompress once per input chunk,
 * then FinalizeDecompression. The first chunk must begin with the header, because the decoder
 * state is built from it. Failures come back to the caller as exceptions that carry the numeric
 * code from the lower layer.
 */
using System;
using SBUtils;
using SBLzmaDec;
using SBLzmaEnc;
using SBLzmaCommon;
using SBThreading;
using static SBUtils.__Global;
using static SBLzmaCommon.__Global;
using static SBLzmaEnc.__Global;
using static SBLzmaDec.__Global;
using static SBThreading.__Global;

namespace SBLzma
{
	/// <summary>
	/// Input adapter: its inherited Read slot is pointed at FileSeqInStream_Read, which forwards
	/// each request to FileRead.
	/// </summary>
	public class TElFileSeqInStream : ISeqInStream
	{
		internal TSBLzmaInputFunc FileRead;
	}


	public class TElFileOutStream : ISeqOutStream
	{
		internal TSBLzmaOutputFunc FileWrite;
	}


	public class TElFileCompressProgress : ICompressProgress
	{
		internal TSBLzmaProgressFunc progress;
		/// <summary>
		/// Total input size passed to the progress callback alongside the count of bytes read so
		/// far.
		/// </summary>
		internal ulong unpackedSize;
	}
	
	public class __Global 
	{
		public static void InitializeCompression(ref TLzmaContext Context, int CompressionLevel, ulong FileSize, TSBLzmaOutputFunc OutputFunc, TSBLzmaInputFunc InputFunc, TSBLzmaProgressFunc DoProgressFunc)
		{
			if (Context.alloc == null)
				Context.alloc = g_Alloc;
			// Levels outside 1..9, including 0 and negative values, fall back to 5.
			if ((CompressionLevel <= 0) || (CompressionLevel > 9))
				CompressionLevel = 5;
			Context.level = CompressionLevel;
			Context.inStream = new TElFileSeqInStream();
			// The adapters are built here, before EncodeInit, and Compress later hands them to
			// LzmaEnc_Encode.
			Context.outStream = new TElFileOutStream();
			Context.progress = new TElFileCompressProgress();
			FileSeqInStream_CreateVTable(Context.inStream, InputFunc);
			FileOutStream_CreateVTable(Context.outStream, OutputFunc);
			FileProgress_CreateVTable(Context.progress, DoProgressFunc);
			Context.progress.unpackedSize = FileSize;
			EncodeInit(ref Context);
		}


		public static void Compress(ref TLzmaContext Context)
		{
			uint Ret;

			// The header built by EncodeInit goes out before any compressed data. A short write
			// gives code 9 and skips encoding, but FileOutStream_Write always reports the full
			// size.
			if (Context.outStream.Write(Context.outStream, Context.header, Context.headerSize) != Context.headerSize)
				Ret = 9;
			else
				Ret = (uint)LzmaEnc_Encode(Context.enc, Context.outStream, Context.inStream, Context.progress, Context.alloc, Context.alloc);
			if (Ret != 0)
				throw new Exception(string.Format("Compression failed, error returned {0}", Ret.ToString()));
		}


		public static void FinalizeCompression(ref TLzmaContext Context)
		{
			Sleep(100);
			LzmaEnc_Destroy(Context.enc, Context.alloc, Context.alloc);
		}


		public static void InitializeDecompression(ref TLzmaContext Context, ulong FileSize)
		{
			if (Context.alloc == null)
				Context.alloc = g_Alloc;
			Context.unpackedSize = FileSize;
		}


		public static void Decompress(ref TLzmaContext Context, byte[] InBuffer, uint InSize, TSBLzmaOutputFunc OutputFunc)
		{
			int Ret;

			Ret = Decode2(ref Context, InBuffer, InSize, OutputFunc);
			if (Ret != 0)
				throw new Exception(string.Format("Decompression failed, error returned {0}", Ret.ToString()));
		}


		public static void FinalizeDecompression(ref TLzmaContext Context)
		{
			// Resetting decodeInitialized makes the next Decode2 call parse a header again.
			LzmaDec_Free(Context.state, Context.alloc);
			ReleaseArray(ref Context.OutBuffer);
			Context.decodeInitialized = false;
		}


		/// <summary>
		/// Copies the first 12 input bytes as the header and passes the property bytes that follow
		/// its 4-byte prefix to LzmaDec_Allocate, declaring 5 of them. InBuffer must hold at least
		/// 12 bytes, which Decode2 checks before calling.
		/// </summary>
		internal static int DecodeInit(ref TLzmaContext Context, byte[] InBuffer)
		{
			byte[] Buf;
			int Ret;

			Buf = null;
			Ret = 0;
			SetLength(ref Context.header, 12);
			Context.state = new TElLzmaDec();
			LzmaDec_Construct(Context.state);
			SetLength(ref Buf, 12);
			SBMove(InBuffer, 0, Context.header, 0, 12);
			SBMove(InBuffer, 4, Buf, 0, 8);
			Ret = LzmaDec_Allocate(Context.state, Buf, 5, Context.alloc);
			ReleaseArray(ref Buf);
			if (Ret != 0)
				return Ret;
			return Ret;
		}


		/// <summary>
		/// Decodes one input chunk and emits output through OutputFunc in pieces of at most 262144
		/// bytes. Only the first call after initialization reads the header; later calls treat the
		/// whole chunk as compressed data. Returns 0 when the chunk is used up or the known size is
		/// reached. Returns 1 for a short header or a stalled stream, and otherwise the decoder's
		/// own code.
		/// </summary>
		internal static int Decode2(ref TLzmaContext Context, byte[] InBuffer, uint InSize, TSBLzmaOutputFunc OutputFunc)
		{
			int Ret;
			uint Offset;
			uint OutPos;
			uint SrcLen;
			uint DestLen;
			TSBLzmaStatus Status;
			TSBLzmaFinishMode Finish;

			Status = new TSBLzmaStatus();
			Ret = 0;
			Offset = 0;
			OutPos = 0;

			if (!Context.decodeInitialized)
			{
				if ((InBuffer == null) || (InSize < 12) || (InBuffer.Length < 12))
					return 1;
				Ret = DecodeInit(ref Context, InBuffer);
				if (Ret != 0)
					return Ret;
				// ulong.MaxValue marks an unknown size. Any other value is counted down and
				// decides both the finish mode and when the loop exits.
				if (Context.unpackedSize != ulong.MaxValue)
					Context.thereIsSize = true;
				else
					Context.thereIsSize = false;
				LzmaDec_Init(Context.state);
				// Compressed data starts after the 4-byte prefix and the properties, whose length
				// is stored in header[2]; with 5 property bytes the offset is 9.
				Offset = (uint)(4 + Context.header[2]);
				if (Offset > InSize)
					return 1;
                SetLength(ref Context.OutBuffer, 262144);
				Context.decodeInitialized = true;
			}

			for (;;)
			{
				if (Offset == InSize)
					return Ret;
				SrcLen = InSize - Offset;
				DestLen = 262144 - OutPos;
				Finish = TSBLzmaFinishMode.LZMA_FINISH_ANY;
				// When fewer bytes remain than the buffer holds, output is capped to exactly that
				// count and the decoder is told to finish. For example, 1000 bytes left gives
				// DestLen 1000 with LZMA_FINISH_END.
				if (Context.thereIsSize && (DestLen > Context.unpackedSize))
				{
					DestLen = (uint)Context.unpackedSize;
					Finish = TSBLzmaFinishMode.LZMA_FINISH_END;
				}
				Ret = (int)LzmaDec_DecodeToBuf(Context.state, Context.OutBuffer, OutPos, ref DestLen, InBuffer, Offset, ref SrcLen, Finish, ref Status);
				Offset = Offset + SrcLen;
				OutPos = OutPos + DestLen;
				Context.unpackedSize = Context.unpackedSize - DestLen;
				// Each pass hands its output to OutputFunc, so the next pass writes from the start
				// of the buffer again.
				OutPos = 0; 
				if (Ret != 0)
					break;
				// No input consumed and no output produced means the decoder cannot move on. That
				// counts as an error unless the size is unknown and the stream ended with its end
				// mark.
				if ((SrcLen == 0) && (DestLen == 0))
				{
					if (Context.thereIsSize || (Status != TSBLzmaStatus.LZMA_STATUS_FINISHED_WITH_MARK))
						Ret = 1;
					break;
				}
				OutputFunc(Context.OutBuffer, 0, (int)DestLen);
				// With a known size, reaching zero stops decoding even if input bytes remain.
				if (Context.thereIsSize && (Context.unpackedSize == 0))
					break;
			}
			return Ret;
		}


		/// <summary>
		/// The callback returns a byte count or a negative number. A count becomes size and the
		/// method returns 0; a negative number sets size to 0 and returns code 8.
		/// </summary>
		internal static int FileSeqInStream_Read(object pp, byte[] buf, uint bufPos, ref uint size)
		{
			TElFileSeqInStream p;
			int result;
			int res;

			p = pp as TElFileSeqInStream;
			res = p.FileRead(buf, (int)bufPos, (int)size);
			size = 0;
			if (res >= 0)
			{
				size = (uint)res;
				result = 0;
			}
			else
				result = 8;
			return result;
		}


		internal static void FileSeqInStream_CreateVTable(TElFileSeqInStream p, TSBLzmaInputFunc InputFunc)
		{
			p.Read = new TRead(FileSeqInStream_Read);
			p.FileRead = InputFunc;
		}


		/// <summary>
		/// Always reports every byte as written, whatever the callback did.
		/// </summary>
		internal static uint FileOutStream_Write(object pp, byte[] data, uint size)
		{
			TElFileOutStream p;
			uint result;

			p = pp as TElFileOutStream;
			p.FileWrite(data, 0, (int)size);
			result = size;
			return result;
		}


		internal static void FileOutStream_CreateVTable(TElFileOutStream p, TSBLzmaOutputFunc OutputFunc)
		{
			p.Write = new TWrite(FileOutStream_Write);
			p.FileWrite = OutputFunc;
		}


		/// <summary>
		/// Reports bytes read against the total stored by InitializeCompression. If the callback
		/// sets cancel, code 10 is returned to the encoder.
		/// </summary>
		internal static int CompressionProgress(object pp, ulong inSize, ulong outSize)
		{
			bool cancel;
			TElFileCompressProgress p;
			int result;

			cancel = false;
			p = pp as TElFileCompressProgress;
			p.progress(inSize, p.unpackedSize, ref cancel);
			if (cancel)
				result = 10;
			else
				result = 0;
			return result;
		}


		internal static void FileProgress_CreateVTable(TElFileCompressProgress p, TSBLzmaProgressFunc DoProgressFunc)
		{
			p.Progress = new TProgress(CompressionProgress);
			p.progress = DoProgressFunc;
		}


		/// <summary>
		/// Creates the encoder and applies the level, then builds the header: two fixed bytes, the
		/// property length as a 16-bit little-endian value, then the encoded properties. headerSize
		/// ends as that length plus 4. Returns 2 when the encoder cannot be created.
		/// </summary>
		internal static int EncodeInit(ref TLzmaContext Context)
		{
			byte[] PropsEncoded;
			int Ret;

			Context.enc = LzmaEnc_Create(Context.alloc);
			if (Context.enc == null)
			{
				Ret = 2;
				return Ret;
			}
			PropsEncoded = null;
			SetLength(ref Context.header, 12);
			Context.props = new TElLzmaEncProps();
			LzmaEncProps_Init(Context.props);
			Context.props.level = Context.level;
			Ret = LzmaEnc_SetProps(Context.enc, Context.props);
			Context.headerSize = 12;
			// headerSize starts at 12 as the capacity given to LzmaEnc_WriteProperties, which
			// replaces it with the number of bytes written.
			SetLength(ref PropsEncoded, 12);
			Ret = LzmaEnc_WriteProperties(Context.enc, PropsEncoded, ref Context.headerSize);
			SBMove(PropsEncoded, 0, Context.header, 4, (int)Context.headerSize);
			ReleaseArray(ref PropsEncoded);
			if (Ret != 0)
				return Ret;
			Context.header[0] = 15;
			Context.header[1] = 10;
			Context.header[2] = (byte)Context.headerSize;
			Context.header[3] = (byte)(Context.headerSize >> 8);
			Context.headerSize = Context.headerSize + 4;
			return Ret;
		}
	}
}
