/*
 * Implements the 7bit MIME transfer encoding as a wrapper around an inner stream. Reads and writes
 * clear the high bit of each byte, so only values 0 to 127 pass, unless the passthrough flag is
 * set; then bytes are copied unchanged. ReInit clears that flag, so passthrough has to be set
 * again after each reinitialisation. The nested MetaClass singleton reports the name "7bit" and
 * builds new instances.
 */
using System;
using System.IO;

using SBMIMEStream;
using SBUtils;

namespace SBMIMEEnc
{
	public class TEl7BitStream : TElMimeEncodingStream
	{
        /// <summary>
        /// When true, Read and WriteEx copy bytes as they are instead of masking them with 127.
        /// </summary>
        protected internal bool FPassthrough;
        


        public override int Read(byte[] Buffer, int Offset, int Count)
		{
			int Result;
			int i;
			Result = ReadFromInnerStream(ref Buffer, Offset, Count);
			if (!FPassthrough)
			{
				// Only the Result bytes actually read are masked; for example 0xC3 & 127 gives
				// 0x43.
				for (i = 0; i < Result; i++)
				{
					Buffer[Offset + i] = (byte)(Buffer[Offset + i] & 127);
				}
			}
			return Result;
		}

		public override int WriteEx(byte[] Buffer, int Offset, int Count)
		{
			int result;
			byte[] Data = null;

			int Consumed, Left, Plan, i;
			try
			{
				// Input over 65536 bytes is written by recursion in 65536-byte chunks, then the
				// remainder; Count 150000 gives two full chunks and Plan 18928. A short chunk
				// stops the loop and returns the total counted so far.
				if (Count > 65536)
				{
					result = 0;
					Left = Count / 65536;
					Plan = Count % 65536;
					for (i = 0; i < Left; i++)
					{
						Consumed = WriteEx(Buffer, Offset, 65536);
						result = result + Consumed;
						if (Consumed < 65536)
						{
							/* Write error, probable disk overflow */
							return result;
						}
						Offset = Offset + 65536;
					}
					if (Plan > 0)
					{
						result = result + WriteEx(Buffer, Offset, Plan);
					}
					return result;
				}
				// Bytes are masked into a separate array, so the caller's Buffer is left
				// unaltered.
				SBUtils.__Global.SetLength(ref Data, Count);
				if (FPassthrough)
				{
					for (i = 0; i < Count; i++)
					{
						Data[i] = Buffer[Offset + i];
					}
				}
				else
				{
					for (i = 0; i < Count; i++)
					{
						Data[i] = (byte)(Buffer[Offset + i] & 127);
					}
				}
				// The returned count is the change in the inner stream's Position, not Count, so
				// it depends on that stream advancing its position.
				result = (int)fStream.Position;
				fStream.Write(Data, 0, Count - 0);
				result = (int)(fStream.Position - result);
			}
			finally
			{
				Data = null;
			}
			return result;
		}

		public override void ReInit(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0)
		{
			base.ReInit(Stream, StreamLen, SplitOnLen);
			// Runs on every ReInit, including the one the base constructor performs.
			FPassthrough = false;
		}

		/// <summary>
		/// Write-only; there is no getter for the flag.
		/// </summary>
		public bool Passthrough
		{
			set
			{
				FPassthrough = value;
			}
		}

		public TEl7BitStream(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0) : base(Stream, StreamLen, SplitOnLen)
		{
		}

		public class MetaClass : TElMimeEncodingStream.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}

			public override string GetEncodingName()
			{
				return SevenBitEncodingName(this);
			}

            public override Object @new(Stream Stream, int StreamLen, int SplitOnLen)
			{
				return new TEl7BitStream(Stream, StreamLen, SplitOnLen);
			}

		}

		public static string SevenBitEncodingName(TElMimeEncodingStream.MetaClass Meta)
		{
			string result = "7bit";
			return result;
		}

	}
}
