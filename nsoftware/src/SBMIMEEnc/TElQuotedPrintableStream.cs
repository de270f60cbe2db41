/*
 * Implements quoted-printable. WriteEx emits printable ASCII, tab, CR and LF as they are and every
 * other byte, including "=", as "=" plus two characters from ToHex2A. AddToInnerStream inserts "="
 * CRLF soft breaks so lines stay within the split length. Read reverses this one byte at a time
 * through the base class's limited reader. It removes soft breaks, decodes escapes and sets
 * fErrorOccured on malformed input instead of failing. The line counter it relies on is kept in
 * the base class and reset by ReInit.
 */
using System;
using System.IO;

using SBMIMEStream;
using SBUtils;

namespace SBMIMEEnc
{
	public class TElQuotedPrintableStream : TElMimeEncodingStream
	{
		protected internal void AddToInnerStream(byte[] Buf, int Count)
		{
            byte[] TempBuffer;

            TempBuffer = new byte[]{61, 13, 10};
            byte[] Data = Buf;
            // The break goes before a chunk that would overflow, so an escape's three bytes are
            // never split. With split 76, a count of 75 and a 3-byte escape, 78 exceeds 76, so "="
            // CRLF is written and the line restarts at 3.
            if ((fCharInLineCount + Count) > fSplitOnLen) {
                fStream.Write(TempBuffer, 0, 3 - 0);
                fCharInLineCount = 0;
            }
            fStream.Write(Data, 0, Count - 0);
            Data = null;
            fCharInLineCount = fCharInLineCount + Count;
		}

		public override int Read(byte[] Buffer, int Offset, int Count)
		{
			// Set after "=" is followed by a blank; while set, blanks and CR are dropped until an
			// LF, another "=" or other text clears it.
			bool LastWasWSP;
			byte B = 0;
			int I;
			byte[] Buf = null;
			int Result;
			try
			{
				Result = 0;
				LastWasWSP = false;
				SBUtils.__Global.SetLength(ref Buf, 2);
				// Stops once Count bytes are decoded or the inner read returns nothing; one escape
				// may consume up to four input bytes.
				while (!((Result >= Count) || (ReadFromInnerStream(ref B) == 0)))
				{
					switch (B)
					{
						case 10:
						case 13:
							if (LastWasWSP)
							{
								/* soft break with trailing whitespace */
								if (B == 10)
									LastWasWSP = false;
								break;
							}
							Buffer[Offset + Result] = B;
							Result++;
							break;
						case 61:
							if (LastWasWSP)
							{
								/* improper soft break */
								fErrorOccured = true;
							}
							LastWasWSP = false;
							for (I = 0; I <= 1; I++)
							{
								if (ReadFromInnerStream(ref B) == 0)
								{
									fErrorOccured = true;
									/* improper escape sequence */
									return Result;
								}
								// Only 0-9 and uppercase A-F count as hex; any other byte is
								// flagged but still stored in Buf.
								if ((!(B >= 48 && B <= 57) && (!(B >= 65 && B <= 70))))
								{
									if (B == 9 || B == 32)
									{
										LastWasWSP = true;
										break;
									}
									if (B == 13)
									{
										/* soft break */
										if (ReadFromInnerStream(ref B) != 0 && B == 10)
										{
											LastWasWSP = false;
											break;
										}
										fErrorOccured = true;
									}
									else
									{
										/* bad byte - report */
										fErrorOccured = true;
										/* recover by assuming the byte is a valid hex byte */
										Buf[I] = B;
									}
								}
								else
								{
									Buf[I] = B;
								}
							}
							// A sequence that ended on LF or a blank was a soft break and produces
							// no byte; otherwise the two bytes in Buf are passed to StrToAnsiChar
							// for one output byte.
							if (B != 32 && B != 9 && B != 10)
							{
								B = __Global.StrToAnsiChar(Buf);
								Buffer[Offset + Result] = B;
								Result++;
							}
							break;
						default:
							switch (B) {
								case 9:
								case 32:
									// Once a soft break with trailing whitespace has been seen,
									// later blanks are dropped until a line end, other text or the
									// next "=" clears the flag.
									if (LastWasWSP)
									{
										/* skip WSP at eol */
										break;
									}
									Buffer[Offset + Result] = B;
									Result++;
									break;
								default:
									// Bytes outside printable ASCII are flagged but still copied
									// to the output.
									if (!((B == 9 || B == 32) || (B >= 33 && B <= 60) || (B >= 62 && B <= 126)))
									{
										fErrorOccured = true;
									}
									LastWasWSP = false;
									Buffer[Offset + Result] = B;
									Result++;
									break;
							}
							break;
					}
				}
			}
			finally
			{
				Buf = null;
			}
			return Result;
		}


		public override int WriteEx(byte[] Buffer, int Offset, int Count)
		{
			byte[] Temp = null;
			byte[] Hex;
			int I;
			SBUtils.__Global.SetLength(ref Temp, 3);
			for (I = 0; I < Count; I++)
			{
				Temp[0] = Buffer[Offset + I];
				// "=" (61) never goes out literally; only CR resets the line counter, LF does not.
				if (Temp[0] != 61 && ((Temp[0] == 9 || Temp[0] == 10 || Temp[0] == 13) || (Temp[0] >= 32 && Temp[0] <= 126)))
				{
					AddToInnerStream(Temp, 1);
					if (Temp[0] == 13)
					{
						/* CR, LF are literal break and break the current line... */
						/* so remote counter of chars in the current line */
						fCharInLineCount = 0;
					}
				}
				else
				{
					// Any other byte, such as 0xFF, becomes "=" followed by the two characters
					// ToHex2A returns.
					Hex = __Global.ToHex2A(Temp[0]);
					Temp[0] = 61; /* '=' */

					Temp[1] = Hex[0];
					Temp[2] = Hex[1];
					SBUtils.__Global.ReleaseArray(ref Hex);
					AddToInnerStream(Temp, 3);
				}
			}
			Temp = null;
			// Returns the number of input bytes consumed, equal to Count, not the number of
			// encoded bytes written.
			return I;
		}

		public TElQuotedPrintableStream(System.IO.Stream Stream, int StreamLen = -1, int SplitOnLen = 0) : base(Stream, StreamLen, SplitOnLen)
		{
            
            
		}

		public class MetaClass : TElMimeEncodingStream.MetaClass
		{
			public static readonly MetaClass Instance = new MetaClass();

			protected MetaClass()
			{
			}

			protected internal override int GetSplitOutLenDefault()
			{
				return QuotedPrintableSplitOutLenDefault(this);
			}

			public override string GetEncodingName()
			{
				return QuotedPrintableEncodingName(this);
			}

			public override Object @new(Stream Stream, int StreamLen, int SplitOnLen)
			{
				return new TElQuotedPrintableStream(Stream, StreamLen, SplitOnLen);
			}

		}
		protected internal static int QuotedPrintableSplitOutLenDefault(TElMimeEncodingStream.MetaClass Meta)
		{
            int result = SBMIMEEnc.__Global.cSplitOutLenDefByEnc[1];


			return result;
		}

		public static string QuotedPrintableEncodingName(TElMimeEncodingStream.MetaClass Meta)
		{
			string result = "quoted-printable";
			return result;
		}

	}
}
