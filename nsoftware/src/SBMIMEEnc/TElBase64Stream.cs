/*
 * Decodes Base64 from the inner stream on Read and encodes into it on WriteEx, each through its
 * own SBEncoding context. Read pulls encoded text into fReadBuf and decodes it into fOutBuffer. It
 * then hands decoded bytes to the caller and shifts the rest to the front, with fInOutBuf counting
 * what is pending. WriteEx emits encoded text as the encoder produces it, and Flush must be called
 * to emit the final partial group, after which encoding restarts. fWriteMode records whether the
 * last call was a write, so Flush finalises only after writing.
 */
using System;
using System.IO;

using SBMIMEStream;
using SBStreams;
using SBUtils;
using SBEncoding;

namespace SBMIMEEnc
{
	public class TElBase64Stream : TElMimeEncodingStream
	{
        
		/// <summary>
		/// Decoded bytes not yet returned by Read; only the first fInOutBuf entries are valid.
		/// </summary>
		protected internal byte[] fOutBuffer;

		/// <summary>
		/// Encoded input read from the inner stream, allocated at 4096 bytes by the constructor.
		/// </summary>
		protected internal byte[] fReadBuf;

		protected internal int fInOutBuf;

		/// <summary>
		/// Count of bytes at the start of fReadBuf passed to the next decode; Read resets it to 0
		/// after each move of output.
		/// </summary>
		protected internal int fInReadBuf;

		protected internal SBEncoding.TSBBase64Context fBase64Encode;

		protected internal SBEncoding.TSBBase64Context fBase64Decode;

		/// <summary>
		/// Set by WriteEx and cleared by Read and ReInit; Flush finalises encoding only while it is
		/// true.
		/// </summary>
		protected internal bool fWriteMode;


		public TElBase64Stream(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0) : base(Stream, StreamLen, SplitOnLen)
		{
			// The base constructor has already run ReInit by this point, so the contexts and
			// fOutBuffer exist before fReadBuf is allocated.
			SBUtils.__Global.SetLength(ref fReadBuf, 4096);
		}

		public override void Destroy()
		{
			SBUtils.__Global.ReleaseArray(ref fReadBuf);
			SBUtils.__Global.ReleaseArray(ref fOutBuffer);
			base.Destroy();
		}


		public override void ReInit(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0)
		{
			fInReadBuf = 0;
			fInOutBuf = 0;
			fWriteMode = false;
			// Both codec contexts are reset here, the decoder in liberal mode; fOutBuffer starts
			// at 3 bytes and grows when a decode needs more room.
			SBEncoding.__Global.B64InitializeDecoding(ref fBase64Decode);
			fBase64Decode.LiberalMode = true;
			SBEncoding.__Global.B64InitializeEncoding(ref fBase64Encode, 64, SBTypes.TSBEOLMarker.emCRLF, false);
			SBUtils.__Global.SetLength(ref fOutBuffer, 3);
			// fWriteMode was cleared above, so the Flush inside base.ReInit writes no pending
			// encoded tail.
			base.ReInit(Stream, StreamLen, SplitOnLen);
		}


		public override int Read(byte[] Buffer, int Offset, int Count)
		{

			int BytesRead, BufAdded, BytesToMove;
			int Total = 0;
			fWriteMode = false;
			BufAdded = 0;
			while (true)
			{
				// New input is decoded only when the pending output does not already exceed the
				// request.
				if (fInOutBuf <= Count)
				{
					BytesRead = fInReadBuf;
					if (fStreamLen != 0)
					{
						// Reads at most 4088 bytes, leaving part of the 4096-byte buffer unused.
						// The unlimited case (-1) also reads from the inner stream here.
						BytesRead = fInReadBuf + ReadFromInnerStream(ref fReadBuf, fInReadBuf, 4088 - fInReadBuf);
					}
					if (BytesRead > 0)
					{
						BufAdded = 0;
						// When the first decode fails, the code grows fOutBuffer to fInOutBuf +
						// BufAdded and decodes the same input again.
						if (!SBEncoding.__Global.B64Decode(ref fBase64Decode, fReadBuf, 0, BytesRead, ref fOutBuffer, fInOutBuf, ref BufAdded))
						{
							/* we should expand the buffer */
							if (SBUtils.__Global.GetLength(fOutBuffer) < fInOutBuf + BufAdded)
							{
								SBUtils.__Global.SetLength(ref fOutBuffer, fInOutBuf + BufAdded);
							}
							if (!SBEncoding.__Global.B64Decode(ref fBase64Decode, fReadBuf, 0, BytesRead, ref fOutBuffer, fInOutBuf, ref BufAdded))
							{
								// A second failure ends the call, returning only the bytes already
								// delivered.
								return Total;
							}
							fInOutBuf = fInOutBuf + BufAdded;
						}
					}
					// At end of input or once the length limit is used up, the decoder is
					// finalised with the same size-then-fill pattern. It is then reinitialised so
					// later Reads start fresh.
					if (BytesRead == 0 || fStreamLen == 0)
					{
						/* finalize */
						BufAdded = 0;
						SBEncoding.__Global.B64FinalizeDecoding(ref fBase64Decode, ref fOutBuffer, 0, ref BufAdded);
						if (SBUtils.__Global.GetLength(fOutBuffer) < fInOutBuf + BufAdded)
						{
							SBUtils.__Global.SetLength(ref fOutBuffer, fInOutBuf + BufAdded);
						}
						SBEncoding.__Global.B64FinalizeDecoding(ref fBase64Decode, ref fOutBuffer, fInOutBuf, ref BufAdded);
						SBEncoding.__Global.B64InitializeDecoding(ref fBase64Decode);
						fBase64Decode.LiberalMode = true;
						fInOutBuf = fInOutBuf + BufAdded;
					}
				}
				// The amount moved is the smallest of Count, fInOutBuf and Count - Total; with
				// Count 10, fInOutBuf 25 and Total 0, ten bytes move and 15 are shifted to the
				// front.
				if (fInOutBuf >= Count)
				{
					BytesToMove = Count;
				}
				else
				{
					BytesToMove = fInOutBuf;
				}
				if (BytesToMove > fInOutBuf)
				{
					BytesToMove = fInOutBuf;
				}
				if (Total + BytesToMove > Count)
				{
					BytesToMove = Count - Total;
				}
				// With nothing pending, the data is exhausted and whatever was gathered is
				// returned.
				if (BytesToMove == 0)
				{
					return Total;
				}
				SBUtils.__Global.SBMove(fOutBuffer, 0, Buffer, Offset + Total, BytesToMove);
				SBUtils.__Global.SBMove(fOutBuffer, BytesToMove, fOutBuffer, 0, fInOutBuf - BytesToMove);
				Total = Total + BytesToMove;
				fInOutBuf = fInOutBuf - BytesToMove;
				fInReadBuf = 0;
				if (Total == Count)
				{
					return Total;
				}
			}
		}


		public override int WriteEx(byte[] Buffer, int Offset, int Count)
		{
			byte[] Temp;
			int TempSize = 0;
			Temp = null;
			// The first call, with a null Temp, leaves the needed output size in TempSize; the
			// array is then allocated and encoding repeated. Input not yet emitted stays in the
			// context's tail until a later write or Flush.
			SBEncoding.__Global.B64Encode(ref fBase64Encode, Buffer, Offset, Count, ref Temp, 0, ref TempSize);
			if (TempSize > 0)
			{
				SBUtils.__Global.SetLength(ref Temp, TempSize);
				SBEncoding.__Global.B64Encode(ref fBase64Encode, Buffer, Offset, Count, ref Temp, 0, ref TempSize);
				SBStreams.__Global.StreamWrite(fStream, Temp);
				SBUtils.__Global.ReleaseArray(ref Temp);
			}
			// Always reports all Count input bytes as consumed, whatever number of encoded bytes
			// reached the inner stream.
			int result = Count;
			fWriteMode = true;
			return result;
		}


		public override void Flush()
		{
            byte[] Temp = null;
			// The encoder is finalised only after writing with tail bytes outstanding, then reset
			// for the next message. The read counters are cleared either way, dropping any
			// undelivered decoded bytes.
			if (fStream != null && fWriteMode && fBase64Encode.TailBytes != 0)
			{
                int TempSize = 0;
				SBEncoding.__Global.B64FinalizeEncoding(ref fBase64Encode, ref Temp, 0, ref TempSize);
				SBUtils.__Global.SetLength(ref Temp, TempSize);
				SBEncoding.__Global.B64FinalizeEncoding(ref fBase64Encode, ref Temp, 0, ref TempSize);
				SBEncoding.__Global.B64InitializeEncoding(ref fBase64Encode, 64, SBTypes.TSBEOLMarker.emCRLF, false);
				fStream.Write(Temp, 0, TempSize - 0);
				SBUtils.__Global.ReleaseArray(ref Temp);
			}
			fInReadBuf = 0;
			fInOutBuf = 0;
		}

		public class MetaClass : TElMimeEncodingStream.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}

			protected internal override int GetSplitOutLenDefault()
			{
				return Base64SplitOutLenDefault(this);
			}

            public override Object @new(Stream Stream, int StreamLen, int SplitOnLen)
			{
				return new TElBase64Stream(Stream, StreamLen, SplitOnLen);
			}

			public override string GetEncodingName()
			{
				return Base64EncodingName(this);
			}

		}

		protected internal static int Base64SplitOutLenDefault(TElMimeEncodingStream.MetaClass Meta)
		{
            // Base64 takes entry 2 of the per-encoding split table, quoted-printable entry 1 and
            // the base class entry 0.
            int result = SBMIMEEnc.__Global.cSplitOutLenDefByEnc[2];


			return result;
		}

		public static string Base64EncodingName(TElMimeEncodingStream.MetaClass Meta)
		{
			string result = "Base64";
			return result;
		}

	}
}
