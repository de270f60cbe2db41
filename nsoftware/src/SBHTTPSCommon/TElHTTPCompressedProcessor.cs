/*
 * Compresses outgoing HTTP body data and decompresses incoming data, as raw deflate or wrapped in
 * a gzip header and trailer. Initialize picks the direction and sets up the zlib context;
 * EncodeData and DecodeData are then called once per chunk, and their state carries across calls
 * in the protected fields. When decoding, incoming bytes first go through SkipHeader while Gzipped
 * is set, then into an inflate stream. An EncodeData call with Size 0 finishes the stream. Reset
 * and Destroy end the zlib state if Initialize started it and it has not been finished yet.
 */
using System;
using System.Text;

using SBUtils;
using SBX509;
using SBConstants;


namespace SBHTTPSCommon
{
	public partial class TElHTTPCompressedProcessor : SBHTTPSCommon.TElHTTPEncodingProcessor
	{
		public TElHTTPCompressedProcessor()
			: base()
		{
			// Starting as finalized with nothing initialized means that Reset or Destroy called
			// before Initialize does not try to end a zlib context that was never created.
			FInitialized = false;
			FFinalized = true;
		}

		/// <summary>
		/// Returns true once the gzip header has been fully consumed, and leaves in Buffer only the
		/// bytes that follow it. Partial header bytes stay in FGZBuffer between calls, and a skip
		/// count that runs past the chunk is kept in FGZSkipBytes.
		/// </summary>
		protected bool SkipHeader(ref byte[] Buffer)
		{
			int sz = 0, l, sp, rl;
			if (Buffer != null)
				rl = Buffer.Length;
			else
				rl = 0;

			// l counts the bytes of Buffer not yet accounted for, and rl is the offset where they
			// start.
			l = rl;
			rl = 0;
			do
			{
				if (FGZHeaderSkipped == TGZHeaderSkipped.gzAll)
					break;

				if (FGZSkipBytes > 0)
				{
					if (l >= FGZSkipBytes)
					{
						rl += FGZSkipBytes;
						l -= FGZSkipBytes;
						FGZSkipBytes = 0;
					}
					else
					{
						// The whole chunk is skipped, and the rest of the skip count carries over
						// to the next call.
						FGZSkipBytes = (int)(FGZSkipBytes - l);
						rl = 0;
						l = 0;
						sz = 0;
					}
				}

				if (FGZSkipBytes == 0)
				{
					if (sz == 0)
					{
						if (FGZBuffer != null)
							sp = FGZBuffer.Length;
						else
							sp = 0;
						// The unconsumed part of Buffer is appended to FGZBuffer, so a header
						// split across chunks is parsed as one run.
						SBUtils.__Global.SetLength(ref FGZBuffer, sp + (int)l);
						SBUtils.__Global.SBMove(Buffer, rl, FGZBuffer, sp, l);
					}

					{
						if (FGZBuffer != null)
							sp = FGZBuffer.Length;
						else
							sp = 0;
						

						if (sp > 0)
							FGZHeaderSkipped = SkipGZHeader(FGZBuffer, ref sz, ref FGZSkipBytes, FGZHeaderSkipped);
						else
							sz = 0;
					}
					
					// With nothing consumed and the header still incomplete, no bytes are passed
					// on and the loop ends, because sz is 0.
					if ((sz == 0) && (FGZHeaderSkipped != TGZHeaderSkipped.gzAll))
					{
						rl = 0;
						l = 0;
					}
					else
					{
						int sb = sz;
						if (FGZBuffer != null)
							sp = FGZBuffer.Length;
						else
							sp = 0;
						
						// skip is how many of the sz consumed bytes came from this call's Buffer
						// rather than from earlier calls. For example, with 4 bytes held from
						// earlier and l = 20 appended, sp is 24, and sz = 10 gives skip = 10 - (24
						// - 20) = 6.
						int skip = sb - (sp - (int)l);
						SBUtils.__Global.SBMove(FGZBuffer, sz, FGZBuffer, 0, FGZBuffer.Length - sz);
						{
							if (FGZBuffer != null)
								sp = FGZBuffer.Length;
							else
								sp = 0;
							
							SBUtils.__Global.SetLength(ref FGZBuffer, sp - sz);
						}

						if (skip > 0)
						{
							l -= skip;
							rl += skip;
						}
					}
				}
			}
			while (sz != 0);
			bool ret = FGZHeaderSkipped == TGZHeaderSkipped.gzAll;
			if (Buffer != null)
				sp = Buffer.Length;
			else
				sp = 0;
			
			// The last l bytes of Buffer are the data after the header, and they are shifted to
			// the front.
			SBUtils.__Global.SBMove(Buffer, (int)sp - (int)l, Buffer, 0, l);
			SBUtils.__Global.SetLength(ref Buffer, (int)l);
			return ret;
		}

		public override void Destroy()
		{
			uint toread;
			byte[] finalbuf = null;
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
							toread = 65535;
							SBUtils.__Global.SetLength(ref finalbuf, (int)toread);
							SBZlib.__Global.FinalizeCompressionEx(ref FCtx, ref finalbuf, ref toread);
						}
						else
							SBZUncompressUnit.__Global.inflateEnd(ref FZLibStream);
					}
				}
			}
			catch (Exception e2)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(e2))
					throw;
			}
			
			{
				// The copy into a local and back lets ReleaseArray take the field by reference.
				byte[] stackrefvar_1 = FGZBuffer;
				SBUtils.__Global.ReleaseArray(ref stackrefvar_1);
				FGZBuffer = stackrefvar_1;
			}
			{
				byte[] stackrefvar_6 = FZLibBuffer;
				SBUtils.__Global.ReleaseArray(ref stackrefvar_6);
				FZLibBuffer = stackrefvar_6;
			}
			// Buffers are released before base.Destroy runs.
			base.Destroy();
		}

		public override void Initialize(bool AsEncoder)
		{
			if (FInitialized)
				Reset();

			FIsEncoder = AsEncoder;
			FGZHeaderSkipped = TGZHeaderSkipped.gzNone;
			SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
			SBUtils.__Global.SetLength(ref FGZBuffer, 0);
			if (FIsEncoder)
			{
				// Window bits 15 with the stored compression level. CompressionLevel therefore
				// takes effect only at the next Initialize.
				SBZlib.__Global.InitializeCompressionEx(ref FCtx, FCompLevel, 15);
				FFirstCall = true;
				// The CRC-32 starts from all ones, and EncodeData inverts it before writing the
				// trailer.
				FCRC32Res = 4294967295;
				FSize = 0;
			}
			else {
				FZLibStream = new SBZCommonUnit.TZStreamRec();
				// Negative window bits make inflate expect raw deflate data with no zlib wrapper.
				// Gzip headers are removed separately by SkipHeader.
				SBZUncompressUnit.__Global.inflateInit2_(ref FZLibStream, -15, SBZCommonUnit.__Global.zlibVersion());
			}
			FInitialized = true;
			FFinalized = false;
		}

		/// <summary>
		/// Clears all per-stream state, so the processor must be initialized again before reuse.
		/// </summary>
		public void Reset()
		{
			uint toread;
			byte[] finalbuf = null;
			SBUtils.__Global.SetLength(ref FGZBuffer, 0);
			SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
			SBUtils.__Global.SetLength(ref FHeader, 0);
			FGZipped = false;
			FDeflated = false;
			FGZHeaderSkipped = TGZHeaderSkipped.gzNone;
			FGZSkipBytes = 0;
			FFirstCall = true;
			FCRC32Res = 4294967295;
			FSize = 0;
			if (FInitialized)
			{
				FInitialized = false;
				if (!FFinalized)
				{
					if (FIsEncoder)
					{
						toread = 65535;
						SBUtils.__Global.SetLength(ref finalbuf, (int)toread);
						SBZlib.__Global.FinalizeCompressionEx(ref FCtx, ref finalbuf, ref toread);
					}
					else
						SBZUncompressUnit.__Global.inflateEnd(ref FZLibStream);
					// Marking the stream finalized keeps a later Reset or Destroy from ending it a
					// second time.
					FFinalized = true;
				}
			}
		}

		public override byte[] DecodeData(byte[] Buffer, int Position, int Size, ref int Processed, ref bool EndReached)
		{
			byte[] buf2;
			int bufsize, res, initlen;
			byte[] buf = null;
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "DecodeData", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "DecodeData", Buffer, Position, Size);
			}
			byte[] ret = new byte[0];
			Processed = 0;
			if (!EndReached)
				EndReached = false;

			buf2 = SBStrUtils.__Global.SBCopy(Buffer, Position, Size);
			
			{
				// Until at least 10 bytes (the fixed gzip header size) are available, input is
				// only collected in FHeader and an empty result is returned.
				if (Gzipped && (Size + ((FHeader != null) ? FHeader.Length : 0) < 10) && (FGZHeaderSkipped == TGZHeaderSkipped.gzNone))
				{
					FHeader = SBUtils.__Global.SBConcatArrays(FHeader, buf2);

					return ret;
				}
			} 

			{
				if (Gzipped)
				if (((FHeader != null) ? FHeader.Length : 0) > 0)
				{
					buf2 = SBUtils.__Global.SBConcatArrays(FHeader, buf2);
					SBUtils.__Global.SetLength(ref FHeader, 0);
				}
			} 
			
			{
				// While the gzip header is incomplete, the data is held inside SkipHeader and
				// nothing is inflated yet.
				if (Gzipped)
				if (SkipHeader(ref buf2) == false)
				{
					return ret;
				}
			} 
			if (((buf2 != null) ? buf2.Length : 0) == 0) 
				return ret;
			SBUtils.__Global.SetLength(ref ret, 0);
			{
				if (FZLibBuffer != null)
					initlen = FZLibBuffer.Length;
				else
					initlen = 0;
			}
			// New input is appended after any bytes inflate left unconsumed on the previous call.
			SBUtils.__Global.SetLength(ref FZLibBuffer, ((FZLibBuffer != null) ? FZLibBuffer.Length : 0) + ((buf2 != null) ? buf2.Length : 0));
			SBUtils.__Global.SBMove(buf2, 0, FZLibBuffer, initlen, (buf2 != null) ? buf2.Length : 0);
			bufsize = 128 * 1024;
			SBUtils.__Global.SetLength(ref buf, bufsize);
			FZLibStream.next_in = FZLibBuffer;
			FZLibStream.next_in_index = 0;
			FZLibStream.avail_in = (FZLibBuffer != null) ? FZLibBuffer.Length : 0;
			FZLibStream.next_out = buf;
			FZLibStream.next_out_index = 0;
			FZLibStream.avail_out = bufsize;
			do
			{
				// Flush mode 2 is zlib's sync flush, so all output that can be produced is
				// returned now. A result of 0 means progress and 1 means the end of the stream.
				res = SBZUncompressUnit.__Global.inflate(ref FZLibStream, 2);
				if ((res == 0) || (res == 1))
				{
					if (FZLibStream.avail_out < ((buf != null) ? buf.Length : 0))
					{
						{
							if (ret != null)
								initlen = ret.Length;
							else
								initlen = 0;
						}
						// Output is collected in 128 KiB rounds and appended to ret.
						SBUtils.__Global.SetLength(ref ret, (int)initlen + (int)((buf != null) ? buf.Length : 0) - FZLibStream.avail_out);
						SBUtils.__Global.SBMove(buf, 0, ret, initlen, ((buf != null) ? buf.Length : 0) - FZLibStream.avail_out);
					}
				}
				
				{
					if (FZLibStream.avail_in > 0)
					{
						// Unconsumed input is shifted to the front of FZLibBuffer. This includes
						// bytes after the end of the stream, such as a gzip trailer.
						SBUtils.__Global.SBMove(FZLibBuffer, ((FZLibBuffer != null) ? FZLibBuffer.Length : 0) - FZLibStream.avail_in, FZLibBuffer, 0, FZLibStream.avail_in);
						SBUtils.__Global.SetLength(ref FZLibBuffer, FZLibStream.avail_in);
					}
					else
						SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
				} 
				
				{
					if (res == 0)
					{
						if (FZLibStream.avail_in > 0)
						{
							FZLibStream.next_out = buf;
							FZLibStream.avail_out = bufsize;
							FZLibStream.next_out_index = 0;
							FZLibStream.next_in = FZLibBuffer;
							FZLibStream.next_in_index = 0;
						}
						else
							SBUtils.__Global.SetLength(ref FZLibBuffer, 0);
					}
				} 
			}
			while (!((res != 0) || (FZLibStream.avail_in == 0)));
			SBUtils.__Global.ReleaseArray(ref buf);
			SBUtils.__Global.ReleaseArray(ref buf2);
			{
				if (res != 0)
				if (res != 1)
				{
					// Any other inflate result, including errors, raises an exception, and the
					// output decoded so far is discarded.
					throw new EElHTTPSCompressionError(100357, "Cannot inflate compressed data.");
				}
			} 
			// EndReached can be set to true here but is never cleared, so a caller's true stays
			// true.
			if (EndReached == false )
				EndReached = res == 1;

			// All input counts as processed, since any unconsumed part is kept internally.
			Processed = Size;
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "DecodeData", "Processed: " + SBStrUtils.__Global.IntToStr(Processed));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "DecodeData", "EndReached: " + SBUtils.__Global.SBBoolToStr(EndReached));
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "DecodeData", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "DecodeData", ret, 0, (ret != null) ? ret.Length : 0);
			}
			return ret;
		}

		public override byte[] EncodeData(byte[] Buffer, int Position, int Size)
		{
			uint fromwrite, towrite;
			byte[] finalbuf = null;
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "EncodeData", "Buffer:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "EncodeData", Buffer, Position, Size);
			}
			byte[] ret = null;
			byte[] buf2 = new byte[0];
			{
				// Size 0 is the end signal. After data has been written it finishes the stream; on
				// a first call with Gzipped set it emits only the header.
				if (Size == 0)
				{
					if (FFirstCall == false)
					{
						towrite = 65535;
						SBUtils.__Global.SetLength(ref ret, (int)towrite);
						SBZlib.__Global.FinalizeCompressionEx(ref FCtx, ref ret, ref towrite);
						FFinalized = true;
						SBUtils.__Global.SetLength(ref ret, (int)towrite);
						if (Gzipped)
						{
							// The gzip trailer follows: the inverted CRC-32 and then the input
							// length modulo 2^32, each as the first 4 bytes of BitConverter's
							// encoding.
							SBUtils.__Global.SetLength(ref ret, (int)towrite + 8);
							FCRC32Res ^= 4294967295;
							SBUtils.__Global.SBMove(BitConverter.GetBytes(FCRC32Res), 0, ret, (int)towrite, 4);
							SBUtils.__Global.SBMove(BitConverter.GetBytes(FSize), 0, ret, (int)towrite + 4, 4);
						}
					}
					else if (Gzipped)
					{
						// Gzip header: magic bytes 31 and 139, method 8 (deflate), no flags, zero
						// timestamp, no extra flags, and OS byte 255.
						SBUtils.__Global.SetLength(ref ret, 10);
						ret[0] = 31;
						ret[1] = (byte)139;
						ret[2] = 8;
						ret[3] = 0;
						ret[4] = 0;
						ret[5] = 0;
						ret[6] = 0;
						ret[7] = 0;
						ret[8] = 0;
						ret[9] = 255;
						// Clearing FFirstCall means a second Size 0 call will finish the stream.
						FFirstCall = false;
					}
				}
				else
				{
					buf2 = SBStrUtils.__Global.SBCopy(Buffer, Position, Size);
					{
						if (buf2 != null)
							fromwrite = (uint)buf2.Length;
						else
							fromwrite = 0;
						
						if (fromwrite == 0)
							return ret;
					}
					
					SBUtils.__Global.SetLength(ref ret, 0);
					if (Gzipped)
					{
						// The CRC and length cover the uncompressed input, as the gzip trailer
						// needs.
						FCRC32Res = SBCRC.__Global.CRC32(buf2, 0, ((buf2 != null) ? buf2.Length : 0), FCRC32Res);
						FSize += ((buf2 != null) ? ((uint)buf2.Length) : 0);
						if (FFirstCall)
						{
							SBUtils.__Global.SetLength(ref ret, 10);
							ret[0] = 31;
							ret[1] = (byte)139;
							ret[2] = 8;
							ret[3] = 0;
							ret[4] = 0;
							ret[5] = 0;
							ret[6] = 0;
							ret[7] = 0;
							ret[8] = 0;
							ret[9] = 255;
							FFirstCall = false;
						}
					}
					{
						if (buf2 != null)
							towrite = (uint)cvy(buf2.Length);
						else
							towrite = (uint)cvy(0);
					}
					// The output buffer is sized by cvy; Compress then sets towrite to the real
					// compressed length.
					SBUtils.__Global.SetLength(ref finalbuf, (int)towrite);
					SBZlib.__Global.Compress(ref FCtx, buf2, ((buf2 != null) ? ((uint)buf2.Length) : 0), ref finalbuf, ref towrite);
					{
						if (ret != null)
							fromwrite = (uint)ret.Length;
						else
							fromwrite = 0;
					}
					SBUtils.__Global.SetLength(ref ret, (int)fromwrite + (int)towrite);
					// The compressed bytes go after the 10-byte header when it was emitted on this
					// call.
					SBUtils.__Global.SBMove(finalbuf, 0, ret, (int)fromwrite, (int)towrite);
					FFirstCall = false;
				}
			} 
			SBUtils.__Global.ReleaseArrays(ref buf2, ref finalbuf);
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "EncodeData", "Result:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "HTTPCommon", "SBHTTPSCommon", "TElHTTPCompressedProcessor", "EncodeData", ret, 0, (ret != null) ? ret.Length : 0);
			}
			return ret;
		}

		protected SBZCommonUnit.TZStreamRec FZLibStream;
		/// <summary>
		/// Input that inflate has not consumed yet, kept between DecodeData calls.
		/// </summary>
		protected byte[] FZLibBuffer;
		protected byte FGZipFlags;
		protected TGZHeaderSkipped FGZHeaderSkipped;
		/// <summary>
		/// Header bytes still to be skipped, carried across chunks.
		/// </summary>
		protected int FGZSkipBytes;
		/// <summary>
		/// Header bytes held until the gzip header can be parsed.
		/// </summary>
		protected byte[] FGZBuffer;
		protected bool FGZipped;
		protected bool FDeflated;
		protected int FCompLevel;
		protected bool FInitialized;
		protected bool FFinalized;
		/// <summary>
		/// True until the first output is produced. It decides when the gzip header is written and
		/// whether Size 0 finishes the stream.
		/// </summary>
		protected bool FFirstCall;
		protected uint FCRC32Res;
		protected uint FSize;
		protected SBZlib.TZlibContext FCtx;
		/// <summary>
		/// Input collected until 10 bytes are available for the gzip header.
		/// </summary>
		protected byte[] FHeader;
		public bool Deflated
		{
			get => FDeflated;
			set => FDeflated = value;
		}

		public bool Gzipped
		{
			get => FGZipped;
			set => FGZipped = value;
		}

		public int CompressionLevel
		{
			set => FCompLevel = value;
		}

		/// <summary>
		/// Upper bound for compressed output: Sz + Sz/4096 + Sz/16384 + 11. For example, 65536
		/// gives 65536 + 16 + 4 + 11 = 65567.
		/// </summary>
		private static int cvy(int Sz)
		{
			int c, b, a;
			c = Sz;
			b = Sz >> 12;
			a = Sz >> 14;
			int ret = c + b + a + 11;
			return ret;
		}
	}
}
