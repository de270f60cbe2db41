/*
 * Decodes and encodes the text of MIME header encoded words, and provides Base64 conversion of
 * byte arrays. DecodeHeader picks quoted-printable or Base64 decoding. Both paths first call
 * ParseHeader to take the charset and the encoded text out of the header bytes.
 * EncodeQuotedPrintableBodyForHeader escapes bytes up to an output limit and advances Offset so a
 * caller can continue in the next chunk. ToBase64 encodes 3-byte groups and then optionally splits
 * the text into CRLF-terminated lines. FromBase64 collects alphabet characters four at a time and
 * returns false on malformed input while still returning what it decoded.
 */
using System;
using System.Text;
using SBUtils;

namespace SBMIMEEnc
{
	public partial class __Global
	{
		internal static void ParseHeader(byte[] Encoded, out string Charset, out byte[] Parsed)
		{
			// The scan starts at index 2, skipping the first two bytes. It stops before the last
			// byte, so Encoded[i + 1] is always in range. For "=?utf-8?Q?abc?=", the charset is
			// bytes 2..6 ("utf-8"), the text starts after the '?' at index 9, and the '?' at index
			// 13 followed by '=' ends it, giving "abc".
			int i = 2;
			int  j = ((Encoded != null) ? ((System.Array)Encoded).Length : 0) - 1;
			Charset = SBStrUtils.__Global.EmptyString;
			Parsed = SBUtils.__Global.EmptyAnsiString();
			bool charsetExtracted = false;
			bool questionMarkEncountered = false;
			int start = i;
			for (; i < j; i++)
			{
				// Parsed only receives the text when a '?' followed by '=' appears after the first
				// two question marks. A null or short input leaves Charset empty.
				if (Encoded[i] == '?')
				{
					if (!charsetExtracted)
					{
						charsetExtracted = true;
						Parsed = SBStrUtils.__Global.SBCopy(Encoded, start, i - start);
						Charset = SBUtils.__Global.StringOfAnsiString(Parsed);
						SBUtils.__Global.ReleaseString(ref Parsed);
					}
					else if (!questionMarkEncountered)
					{
						questionMarkEncountered = true;
						start = i + 1;
					}
					else if (Encoded[i + 1] == '=')
					{
						Parsed = SBStrUtils.__Global.SBCopy(Encoded, start, i-start);
						break;
					}
				}
			}
		}

		internal static int ToHexDigit(byte ch)
		{
			if ((ch >= '0') && (ch <= '9'))
			{
				// Digits 0x30 to 0x39 keep their low nibble as the value, for example '7' = 0x37
				// gives 7.
				return ch & 0x0f;
			}
			else if ((ch >= 'A') && (ch <= 'F'))
			{
				return ch - 'A' + 10;
			}
			else if ((ch >= 'a') && (ch <= 'f'))
			{
				return ch - 'a' + 10;
			}
			else
			{
				// Returns -1 for any byte that is not a hex digit, so callers can detect it.
				return -1;
			}
		}

		internal static void DecodeQuotedPrintableBodyForHeader(byte[] EncodedStr, ref byte[] DecodedStr)
		{
			int  i;
			byte[] Hex = null;

			// The output is reset first, so the decoded bytes never carry over from an earlier
			// call.
			SBUtils.__Global.SetLength(ref DecodedStr, 0);
			SBUtils.__Global.SetLength(ref Hex, 2);
			i = 0;
			while (i <= ((EncodedStr != null) ? ((System.Array)EncodedStr).Length : 0) - 1)
			{
				// CR is dropped, and an LF directly after it is dropped too. An LF on its own
				// falls through and is copied as data.
				if (EncodedStr[i] == 0x0d)
				{
					i++;
					if (i <= ((EncodedStr != null) ? ((System.Array)EncodedStr).Length : 0) - 1)
					{
						if (EncodedStr[i] == 0x0a)
                            i++;
					}
				}
				else if (EncodedStr[i] == '=')
				{
					// At least two bytes must follow the '='. Otherwise the '=' is kept as a
					// literal and only one byte is consumed.
					if (i <= ((EncodedStr != null) ? ((System.Array)EncodedStr).Length : 0) - 2 - 1)
					{
						Hex[0] = (byte) EncodedStr[i + 1];
						Hex[1] = (byte) EncodedStr[i + 2];
						// The two following bytes go through StrToByte without being checked here.
						// Three input bytes are consumed.
						DecodedStr = SBStrUtils.__Global.SBConcatAnsiStrings(DecodedStr, SBMIMEEnc.__Global.StrToByte(Hex));
						i += 3;
					}
					else
					{
						DecodedStr = SBStrUtils.__Global.SBConcatAnsiStrings(DecodedStr, SBUtils.__Global.AnsiStringOfString("="));
						i++;
					}
                }
                else
                {
                    // In header text '_' stands for a space, so "a_b" decodes to "a b".
                    if (EncodedStr[i] == '_')
                    {
                        DecodedStr = SBStrUtils.__Global.SBConcatAnsiStrings(DecodedStr, SBUtils.__Global.AnsiStringOfString(" "));
                    }
                    else
                    {
                        DecodedStr = SBStrUtils.__Global.SBConcatAnsiStrings(DecodedStr, EncodedStr[i]);
                    }
                    i++;
				}
			}
		}

		internal static void DecodeQuotedPrintableHeader(byte[] Encoded, out string Charset, out byte[] Decoded)
		{
			byte[] Parsed;

			Decoded = null;
			ParseHeader(Encoded, out Charset, out Parsed);
			DecodeQuotedPrintableBodyForHeader(Parsed, ref Decoded);
			SBUtils.__Global.ReleaseString(ref Parsed);
		}

		internal static void DecodeBase64Header(byte[] Encoded, out string Charset, out byte[] Decoded)
		{
			byte[] Parsed;

			Decoded = null;
			ParseHeader(Encoded, out Charset, out Parsed);
			// The Base64 validity result is ignored, so Decoded holds whatever could be decoded.
			FromBase64(Parsed, ref Decoded);
			SBUtils.__Global.ReleaseString(ref Parsed);
		}

		public static void DecodeHeader(byte[] Encoded, TElEncodingType Encoding, out string Charset, out byte[] Decoded)
		{
			if (Encoding == TElEncodingType.etQuotedPrintable)
				DecodeQuotedPrintableHeader(Encoded, out Charset, out Decoded);
			else if (Encoding == TElEncodingType.etBase64)
				DecodeBase64Header(Encoded, out Charset, out Decoded);
			else
			{
				// Encodings other than quoted-printable and Base64 yield an empty charset and a
				// null result.
				Charset = SBStrUtils.__Global.EmptyString;
				Decoded = null;
			}
		}

		public static void EncodeQuotedPrintableBodyForHeader(byte[] Source, ref int Offset, int Max, ref byte[] Dest)
		{
			byte[] hex = null;
			byte symbol;

			int length = (Source != null) ? ((System.Array)Source).Length : 0;
			int written = 0;

			while (Offset <= length - 1)
			{
				symbol = Source[Offset];
				// Only bytes 33 to 126 are copied as is, minus '?', '_' and '='. Space, control
				// bytes, high bytes and those three characters become an '=' followed by two hex
				// bytes.
				if ((symbol != '?') &&
					(symbol != '_') &&
					(symbol != '=') &&
					(((symbol > 32) && (symbol < 61)) ||
					((symbol > 61) && (symbol < 127))))
				{
					SBUtils.__Global.SetLength(ref Dest, ((Dest != null) ? ((System.Array)Dest).Length : 0) + 1);
					Dest[((Dest != null) ? ((System.Array)Dest).Length : 0) - 1] = symbol;

					written++;
				}
				else
				{
					hex = ToHex2A(symbol);
					int oldlen = ((Dest != null) ? ((System.Array)Dest).Length : 0);
					SBUtils.__Global.SetLength(ref Dest, oldlen + 3);
					Dest[0 + oldlen] = (byte) '=';
					Dest[0 + oldlen + 1] = hex[0];
					Dest[0 + oldlen + 2] = hex[1];

					// Counts output bytes, so an escaped byte adds 3 to Dest and 3 to written.
					written += 3;
				}

				Offset = Offset + 1;
				// The check runs after each consumed byte, so at least one byte is always written.
				// The loop stops once another 3-byte escape might not fit. With Max 10: seven
				// literals give written 7, then one more byte brings it to at least 8 and the loop
				// stops, leaving at most 10 bytes. Offset then points at the next byte to encode.
				if (written + 3 > Max)
					break;
			}
		}

		public static int[] cSplitOutLenDefByEnc = new int [] {70, 70, 76};
		/// <summary>
		/// S is replaced by a new concatenated array rather than grown in place. Each append copies
		/// everything accumulated so far.
		/// </summary>
		internal static void AppendCharArrayToAnsiString(ref byte[] S, byte[] AnsiCharArray)
		{
			S = SBUtils.__Global.SBConcatArrays(S, AnsiCharArray);
		}

		internal static byte Base64Digit(byte B)
		{
			// The value is mapped onto the ranges of the standard alphabet: 0–25 to 'A'–'Z', 26–51
			// to 'a'–'z', 52–61 to '0'–'9', 62 to '+', and any larger value to '/'. For example 27
			// gives 'b'.
			if (B < 26)
				return (byte) ('A' + B);

			else if (B < 52)
				return (byte) ('a' + B - 26);
			else
				if (B < 62)
					return (byte) ('0' + B - 52);
				else
					if (B == 62)
						return (byte) '+';
					else
						return (byte) '/';
		}

		public static byte[] ToBase64(byte[] InpStr, int SplitOnLen)
		{
			int InpLen, Quads, Rem, i, j;
			byte[] RetS = null;
			byte[] Out = null;
			byte[] Temp1, Temp2, Result = default(byte[]);

			SBUtils.__Global.SetLength(ref Result, 0);

			SBUtils.__Global.SetLength(ref RetS, 4);
			InpLen = (InpStr != null) ? ((System.Array)InpStr).Length : 0;
			// A null or empty input returns an empty array with no line breaks.
			if (InpLen == 0)
			{
				return Result;
			}
			// Here Quads counts whole 3-byte groups and Rem counts the 1 or 2 leftover bytes,
			// which are handled by the separate overloads below.
			Quads = InpLen / 3;
			Rem = InpLen % 3;
			SBUtils.__Global.SetLength(ref Out, 0);
			for (i = 0; i <= Quads - 1; i++)
			{
				j = (i * 3) + 0;
				ToBase64(InpStr[j], InpStr[j + 1], InpStr[j + 2], ref RetS);
				AppendCharArrayToAnsiString(ref Out, RetS);
			}
			switch (Rem)
			{
				case 1:
					ToBase64(InpStr[InpLen - 1], ref RetS);
					AppendCharArrayToAnsiString(ref Out, RetS);
					break;
				case 2:
					ToBase64(InpStr[InpLen - 2], InpStr[InpLen - 1], ref RetS);
					AppendCharArrayToAnsiString(ref Out, RetS);
					break;
			}
			RetS = null;
			InpLen = (Out != null) ? ((System.Array)Out).Length : 0;
			// Quads and Rem are reused as full-line and leftover counts. For example, with Out of
			// 150 bytes and SplitOnLen 76, the result is 76 bytes, a CRLF, then 74 bytes.
			if (SplitOnLen > 0)
			{
				Quads = InpLen / SplitOnLen;
				Rem = InpLen % SplitOnLen;
			}
			else
			{
				// With no split length, the whole text is taken as one remainder, so no CRLF is
				// added.
				Quads = 0;
				Rem = InpLen;
				SplitOnLen = InpLen;
			}
			SBUtils.__Global.SetLength(ref Result, 0);
			for (i = 1; i <= Quads; i++)
			{
				Temp1 = Result;
				// Copy offsets are (i - 1) * SplitOnLen with i running from 1, so the remainder
				// copy continues at Quads * SplitOnLen.
				Temp2 = SBStrUtils.__Global.Copy(Out, (i - 1) * SplitOnLen, SplitOnLen);
				Result = SBStrUtils.__Global.SBConcatAnsiStrings(new byte[][] { Temp1, Temp2, SBConstants.__Global.CRLFByteArray });
				SBUtils.__Global.ReleaseString(ref Temp1);
				SBUtils.__Global.ReleaseString(ref Temp2);
			}
			// The last partial line gets no CRLF. When the text length is an exact multiple of
			// SplitOnLen, the result therefore ends with a CRLF.
			if (Rem > 0)
			{
				Temp1 = Result;
				Temp2 = SBStrUtils.__Global.Copy(Out, Quads * SplitOnLen, Rem);
				Result = SBStrUtils.__Global.SBConcatAnsiStrings(Temp1, Temp2);
				SBUtils.__Global.ReleaseString(ref Temp1);
				SBUtils.__Global.ReleaseString(ref Temp2);
			}
			return Result;
		}

		public static bool FromBase64(ref byte[] InpCh, int InpLen, ref byte[] OutCh, ref int OutLen)
		{
			// An incomplete quartet is filled with '=' in the caller's InpCh before decoding. With
			// 2 characters, positions 2 and 3 are filled; with 3 characters, position 3 is filled.
			switch (InpLen%4)
			{
				// A single leftover character cannot form a byte, so the method returns false
				// without decoding.
				case 1: return false;
				case 2:
					InpCh[2] = (byte) '=';
					InpCh[3] = (byte) '=';
					break;
				case 3:
					InpCh[3] = (byte) '=';
					break;
			}
			Base64ToBytes(ref InpCh, 4, ref OutCh, ref OutLen);
			return true;
		}

		public static bool FromBase64(byte[] sBase64, ref byte[] sOutData)
		{
			byte[] InpCh = null;
			byte[] OutCh = null;
			int InpLen;
			int OutLen = 0;
			int i, j, k;
			bool LineBreak;
			bool PaddingReached = false;
			byte B;
			bool Result = true;

			// The output is emptied first, and each decoded quartet is then appended to it.
			SBUtils.__Global.SetLength(ref sOutData, 0);
			SBUtils.__Global.SetLength(ref InpCh, 4);
			InpLen = 0;
			SBUtils.__Global.SetLength(ref OutCh, 3);
			LineBreak = false;
			j = (sBase64 != null) ? ((System.Array)sBase64).Length : 0;
			for (i = 0; (i <= j - 1) && !PaddingReached; i++)
			{
				B = sBase64[i];
				switch (B)
				{
					// A CR counts only as part of a CRLF pair, which is skipped as one line break
					// and clears the space/tab flag. A lone CR marks the input invalid, but the
					// scan goes on.
					case (byte) '\r':
						if ((i + 1 <= j - 1) && (sBase64[i + 1] == '\n'))
						{
							i++;
							LineBreak = false;
						}
						else
							Result = false;
						break;
					// Space and tab set LineBreak. Any alphabet character before the next CRLF
					// then marks the result false.
					case (byte) '\t':
					case (byte) ' ':
						LineBreak = true;
						break;
					case (byte) 'A':
					case (byte) 'B':
					case (byte) 'C':
					case (byte) 'D':
					case (byte) 'E':
					case (byte) 'F':
					case (byte) 'G':
					case (byte) 'H':
					case (byte) 'I':
					case (byte) 'J':
					case (byte) 'K':
					case (byte) 'L':
					case (byte) 'M':
					case (byte) 'N':
					case (byte) 'O':
					case (byte) 'P':
					case (byte) 'Q':
					case (byte) 'R':
					case (byte) 'S':
					case (byte) 'T':
					case (byte) 'U':
					case (byte) 'V':
					case (byte) 'W':
					case (byte) 'X':
					case (byte) 'Y':
					case (byte) 'Z':
					case (byte) 'a':
					case (byte) 'b':
					case (byte) 'c':
					case (byte) 'd':
					case (byte) 'e':
					case (byte) 'f':
					case (byte) 'g':
					case (byte) 'h':
					case (byte) 'i':
					case (byte) 'j':
					case (byte) 'k':
					case (byte) 'l':
					case (byte) 'm':
					case (byte) 'n':
					case (byte) 'o':
					case (byte) 'p':
					case (byte) 'q':
					case (byte) 'r':
					case (byte) 's':
					case (byte) 't':
					case (byte) 'u':
					case (byte) 'v':
					case (byte) 'w':
					case (byte) 'x':
					case (byte) 'y':
					case (byte) 'z':
					case (byte) '0':
					case (byte) '1':
					case (byte) '2':
					case (byte) '3':
					case (byte) '4':
					case (byte) '5':
					case (byte) '6':
					case (byte) '7':
					case (byte) '8':
					case (byte) '9':
					case (byte) '+':
					case (byte) '/':
						if (LineBreak)
							Result = false;

						InpCh[InpLen] = B;
						InpLen++;
						// Every fourth character decodes one quartet. The counter goes back to 0
						// for the next one.
						if (InpLen == 4)
						{
							InpLen = 0;
							FromBase64(ref InpCh, 4, ref OutCh, ref OutLen);
							if (OutLen > 0)
							{
								k = (sOutData != null) ? ((System.Array)sOutData).Length : 0;
								SBUtils.__Global.SetLength(ref sOutData, k + OutLen);
								sOutData[k + 0 + 0] = OutCh[0];
								if (OutLen > 1)
									sOutData[k + 1 + 0] = OutCh[1];
								if (OutLen > 2)
									sOutData[k + 2 + 0] = OutCh[2];
							}
						}
						break;
					// The first '=' ends the scan through the loop condition, so anything after
					// it, even invalid bytes, is ignored.
					case (byte) '=':
						PaddingReached = true;
						break;
					// Any other byte, including a bare LF, marks the result false. The byte is
					// skipped and decoding continues.
					default:
						Result = false;
						break;
				}
			}
			if (InpLen > 0)
			{
				// One to three characters left over are padded and decoded. A single leftover
				// character makes TailResult false.
				bool TailResult = FromBase64(ref InpCh, InpLen, ref OutCh, ref OutLen);
				if (OutLen > 0)
				{
					k = ((sOutData != null) ? ((System.Array)sOutData).Length : 0);
					SBUtils.__Global.SetLength(ref sOutData, k + OutLen);
					sOutData[k + 0] = OutCh[0];
					if (OutLen > 1)
						sOutData[(k + 1) + 0] = OutCh[1];
					if (OutLen > 2)
						sOutData[(k + 2) + 0] = OutCh[2];
				}
				// A tail failure turns a true result false, but it never turns an earlier failure
				// into success.
				if (Result)
					Result = TailResult;
			}

			return Result;
		}

	}
}
