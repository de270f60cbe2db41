/*
 * Builds ASN.1 encodings as byte arrays, where each element is a tag byte, a length from WriteSize
 * and then the content. The sequence, set and A0 writers concatenate elements that are already
 * encoded under one header. The integer, string, time and scalar writers form the content bytes
 * and pass them to WritePrimitive. ASN1ParserFactory lazily creates one shared parser pool under
 * the global lock.
 */
using System;
using SBSharedResource;
using SBLists;
using SBUtils;
using SBBaseClasses;
using SBStrUtils;

namespace SBASN1
{
	public class __Global
	{
		public static bool asn1RevertTagBytes = true;

		public static bool asn1RevertReadInts = true;

		/// <summary>
		/// Tag 48 (0x30) is a constructed SEQUENCE, and each list entry must already be a complete
		/// encoding.
		/// </summary>
		public static byte[] WriteListSequence(TElByteArrayList Strings)
		{
			byte[] result = default(byte[]);
			result = WritePrimitiveListSeq(48, Strings);
			return result;
		}

		public static byte[] WriteArraySequence(byte[][] Values)
		{
			byte[] result = default(byte[]);
			result = WritePrimitiveArraySeq(48, Values);
			return result;
		}

		/// <summary>
		/// Strings itself must not be null, because Count is read directly. Example: entries 02 01
		/// 05 and 05 00 give Len 5 and the result 30 05 02 01 05 05 00.
		/// </summary>
		public static byte[] WritePrimitiveListSeq(byte Tag, TElByteArrayList Strings)
		{
			int I = 0;
			int Len = 0;
			int Ptr = 0;
			// First pass sums element lengths into an int, so the output buffer matches the copy
			// pass. Null entries count as zero bytes.
			int tmp32 = Strings.Count - 1;
			I = 0;
			if (I <= tmp32)
			{
				int tmp33 = tmp32 + 1;
				do
				{
					{
						Len += ((Strings[I] == null) ? 0 : Strings[I].Length);
					}
					I++;
				}
				while (I != tmp33);
			}
			byte[] SZ = default(byte[]);
			byte[] FinalString = default(byte[]);
			try
			{
				// WriteSize emits at most a five-byte length form, so the header is one tag byte
				// plus one to five length bytes.
				SZ = WriteSize((uint)Len);
				SBUtils.__Global.SetLength(ref FinalString, 1 + ((SZ != null) ? SZ.Length : 0) + Len);
				FinalString[0] = Tag;
				SBUtils.__Global.SBMove(SZ, 0, FinalString, 1, (SZ != null) ? SZ.Length : 0);
				Ptr = 1 + ((SZ != null) ? SZ.Length : 0);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref SZ);
			}
			// The second pass copies each entry after the header, and Ptr ends equal to the array
			// length.
			tmp32 = Strings.Count - 1;
			I = 0;
			if (I <= tmp32)
			{
				int tmp34 = tmp32 + 1;
				do
				{
					{
						SZ = Strings[I];
						SBUtils.__Global.SBMove(SZ, 0, FinalString, Ptr, (SZ != null) ? SZ.Length : 0);
						Ptr += (SZ != null) ? SZ.Length : 0;
					}
					I++;
				}
				while (I != tmp34);
			}
			return FinalString;
		}

		/// <summary>
		/// Same layout as WritePrimitiveListSeq, but a null array is accepted and yields an empty
		/// body, which for tag 48 is 30 00.
		/// </summary>
		public static byte[] WritePrimitiveArraySeq(byte Tag, byte[][] Strings)
		{
			int I = 0;
			int Len = 0;
			int Ptr = 0;
			if (Strings != null)
				for (I = 0; I <= Strings.Length - 1; I++)
				{
					Len += ((Strings[I] == null) ? 0 : Strings[I].Length);
				}
			byte[] Temp = default(byte[]);
			byte[] SZ = default(byte[]);
			byte[] FinalString = default(byte[]);
			try
			{
				SZ = WriteSize((uint)Len);
				SBUtils.__Global.SetLength(ref FinalString, 1 + ((SZ != null) ? SZ.Length : 0) + Len);
				FinalString[0] = Tag;
				SBUtils.__Global.SBMove(SZ, 0, FinalString, 1, (SZ != null) ? SZ.Length : 0);
				Ptr = 1 + ((SZ != null) ? SZ.Length : 0);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref SZ);
			}
			if (Strings != null)
				for (I = 0; I <= Strings.Length - 1; I++)
				{
					Temp = Strings[I];
					SBUtils.__Global.SBMove(Temp, 0, FinalString, Ptr, (Temp != null) ? Temp.Length : 0);
					Ptr += (Temp != null) ? Temp.Length : 0;
				}
			return FinalString;
		}

		/// <summary>
		/// Tag 49 (0x31) is a constructed SET, and the elements are written in the given order.
		/// </summary>
		public static byte[] WriteSet(byte[][] Strings)
		{
			byte[] result = default(byte[]);
			result = WritePrimitiveArraySeq(49, Strings);
			return result;
		}

		/// <summary>
		/// Tag 160 (0xA0) is context-specific [0], constructed, and wraps several encoded elements.
		/// </summary>
		public static byte[] WriteA0(byte[][] Strings)
		{
			byte[] result = default(byte[]);
			result = WritePrimitiveArraySeq(160, Strings);
			return result;
		}

		/// <summary>
		/// Wraps a single encoded element in an explicit [0] tag, so 05 00 becomes A0 02 05 00.
		/// </summary>
		public static byte[] WriteExplicit(byte[] Data)
		{
			byte[] result = default(byte[]);
			result = WritePrimitive(160, Data);
			return result;
		}

		/// <summary>
		/// Treats Data as an unsigned big-endian magnitude. Leading zero bytes are dropped, and one
		/// zero byte is prepended when the top bit is set so the value does not read as negative.
		/// Examples: 00 00 7F gives 02 01 7F, 00 80 gives 02 02 00 80, and null, empty or all-zero
		/// data gives 02 01 00.
		/// </summary>
		public static byte[] WriteInteger(byte[] Data, byte TagID = 2)
		{
			byte[] result = default(byte[]);
			byte[] Tmp = null;
			int Wer = 0;
			int Ptr = 0;
			Ptr = 0;
			Wer = ((Data == null) ? 0 : Data.Length);
			while (Ptr < Wer && Data[Ptr] == 0)
			{
				Ptr++;
			}
			if (Ptr >= Wer)
			{
				SBUtils.__Global.SetLength(ref Tmp, 1);
				Tmp[0] = 0;
			}
			else if (Data[Ptr] >= 128)
			{
				SBUtils.__Global.SetLength(ref Tmp, Wer - Ptr + 1);
				Tmp[0] = 0;
				SBUtils.__Global.SBMove(Data, Ptr, Tmp, 1, Wer - Ptr);
			}
			else
			{
				SBUtils.__Global.SetLength(ref Tmp, Wer - Ptr);
				SBUtils.__Global.SBMove(Data, Ptr, Tmp, 0, Wer - Ptr);
			}
			result = WritePrimitive(TagID, Tmp);
			SBUtils.__Global.ReleaseArray(ref Tmp);
			return result;
		}

		/// <summary>
		/// Writes Number big-endian into a four-byte buffer from its end, then encodes the used
		/// tail through the byte-array overload. Example: 300 fills 00 00 01 2C, Ptr stops at 1 and
		/// the result is 02 02 01 2C. For -1 the buffer fills FF FF FF FF and the result is 02 05
		/// 00 FF FF FF FF.
		/// </summary>
		public static byte[] WriteInteger(int Number, byte TagID = 2)
		{
			byte[] result = default(byte[]);
			byte[] Tmp = null;
			byte[] Tmp1 = null;
			int Ptr = 0;
			if (Number == 0)
			{
				Tmp = WriteInteger(SBUtils.__Global.GetBytes8(0), TagID);
			}
			else
			{
				SBUtils.__Global.SetLength(ref Tmp, 4);
				SBUtils.__Global.FillChar(Tmp, (Tmp == null) ? 0 : Tmp.Length, 0, 0);
				Ptr = ((Tmp == null) ? 0 : Tmp.Length) - 1;
				// The shift is unsigned, so a negative Number is written as its 32-bit pattern and
				// reaches zero within four bytes, as in SBASN1Tree's ASN1WriteInteger.
				while (Number != 0)
				{
					Tmp[Ptr] = (byte)(Number & 255);
					Number = (int)((uint)Number >> 8);
					Ptr--;
				}
				// Ptr + 1 is the first byte written; when all four bytes were used, Ptr is -1 and
				// the whole buffer is copied.
				Tmp1 = SBUtils.__Global.CloneArray(Tmp, Ptr + 1, ((Tmp == null) ? 0 : Tmp.Length) - Ptr - 1);
				Tmp = WriteInteger(Tmp1, TagID);
				SBUtils.__Global.ReleaseArray(ref Tmp1);
			}
			result = Tmp;
			return result;
		}

		/// <summary>
		/// Data must be the encoded OID content, and only the tag 6 header is added, so 01 02 03
		/// gives 06 03 01 02 03.
		/// </summary>
		public static byte[] WriteOID(byte[] Data)
		{
			byte[] result = default(byte[]);
			result = WritePrimitive(6, Data);
			return result;
		}

		/// <summary>
		/// Tag 19 is PrintableString, and the string is turned into bytes by BytesOfString.
		/// </summary>
		public static byte[] WritePrintableString(string Data)
		{
			byte[] result = default(byte[]);
			result = WriteStringPrimitive(19, Data);
			return result;
		}

		public static byte[] WritePrintableString(byte[] Data)
		{
			byte[] result = default(byte[]);
			result = WritePrimitive(19, Data);
			return result;
		}

		/// <summary>
		/// Tag 12 is UTF8String; this overload converts with StrToUTF8 first, while the byte
		/// overload takes Data as already encoded.
		/// </summary>
		public static byte[] WriteUTF8String(string Data)
		{
			byte[] result = default(byte[]);
			byte[] Tmp = SBStrUtils.__Global.StrToUTF8(Data);
			result = WriteStringPrimitive(12, Tmp);
			SBUtils.__Global.ReleaseArray(ref Tmp);
			return result;
		}

		public static byte[] WriteUTF8String(byte[] Data)
		{
			byte[] result = default(byte[]);
			result = WritePrimitive(12, Data);
			return result;
		}

		/// <summary>
		/// Tag 22 is IA5String.
		/// </summary>
		public static byte[] WriteIA5String(string Data)
		{
			byte[] result = default(byte[]);
			result = WriteStringPrimitive(22, Data);
			return result;
		}

		public static byte[] WriteIA5String(byte[] Data)
		{
			byte[] result = default(byte[]);
			result = WriteStringPrimitive(22, Data);
			return result;
		}

		/// <summary>
		/// Tag 23 is UTCTime, and Data must already hold the formatted time text.
		/// </summary>
		public static byte[] WriteUTCTime(string Data)
		{
			byte[] result = default(byte[]);
			result = WriteStringPrimitive(23, Data);
			return result;
		}

		/// <summary>
		/// Writes GeneralizedTime (tag 24) as year, month, day, hour, minute and second digits
		/// followed by Z, with no fraction. T's fields are used as they stand with no conversion to
		/// UTC, so callers pass a UTC value for the Z suffix to hold.
		/// </summary>
		public static byte[] WriteGeneralizedTime(DateTime T)
		{
			byte[] result = default(byte[]);
			byte[] tmpResult = default(byte[]);
			System.Text.StringBuilder sb = null;
			try
			{
				sb = new System.Text.StringBuilder();
				// Years below 1000 are zero-padded, so 987 becomes 0987; DateTime years stop at
				// 9999, so the other branch also gives four digits.
				if (T.Year < 1000)
				{
					sb.Append(string.Format("{0:D4}", T.Year));
				}
				else
				{
					sb.Append(T.Year.ToString());
				}
				sb.Append(dhv((ushort)T.Month));
				sb.Append(dhv((ushort)T.Day));
				sb.Append(dhv((ushort)T.Hour));
				sb.Append(dhv((ushort)T.Minute));
				sb.Append(dhv((ushort)T.Second));
				sb.Append('Z');
				tmpResult = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
				result = WritePrimitive(24, tmpResult);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref tmpResult);
				sb = null;
			}
			return result;
		}

		/// <summary>
		/// Short form for values below 128, 81 nn for values up to 255, and 82 hh ll otherwise.
		/// Example: 300 gives 82 01 2C. Larger values use 83 or 84 with three or four length bytes.
		/// </summary>
		public static byte[] WriteSize(uint Size)
		{
			byte[] result = default(byte[]);
			if (Size < 128)
			{
				SBUtils.__Global.SetLength(ref result, 1);
				result[0] = (byte)Size;
			}
			else if (Size >= 128 && Size < 256)
			{
				SBUtils.__Global.SetLength(ref result, 2);
				result[0] = (byte)129;
				result[1] = (byte)Size;
			}
			else if (Size < 65536)
			{
				SBUtils.__Global.SetLength(ref result, 3);
				result[0] = (byte)130;
				result[1] = (byte)((int)Size >> 8);
				result[2] = (byte)((int)Size & 255);
			}
			else if (Size < 16777216)
			{
				// Example: 70000 is 0x011170, which gives 83 01 11 70.
				SBUtils.__Global.SetLength(ref result, 4);
				result[0] = (byte)131;
				result[1] = (byte)(Size >> 16);
				result[2] = (byte)(Size >> 8);
				result[3] = (byte)(Size & 255);
			}
			else
			{
				SBUtils.__Global.SetLength(ref result, 5);
				result[0] = (byte)132;
				result[1] = (byte)(Size >> 24);
				result[2] = (byte)(Size >> 16);
				result[3] = (byte)(Size >> 8);
				result[4] = (byte)(Size & 255);
			}
			return result;
		}

		/// <summary>
		/// BIT STRING (tag 3): the length counts one extra leading byte for the unused-bit count.
		/// That byte is set to 0 here, so Data is taken as whole bytes. Example: AB CD gives 03 03
		/// 00 AB CD.
		/// </summary>
		public static byte[] WriteBitString(byte[] Data)
		{
			byte[] result = default(byte[]);
			byte[] Temp = default(byte[]);
			Temp = WriteSize((uint)(((Data == null) ? 0 : Data.Length) + 1));
			SBUtils.__Global.SetLength(ref result, 1 + ((Temp == null) ? 0 : Temp.Length) + 1 + ((Data == null) ? 0 : Data.Length));
			result[0] = 3;
			SBUtils.__Global.SBMove(Temp, 0, result, 1, (Temp == null) ? 0 : Temp.Length);
			SBUtils.__Global.SBMove(Data, 0, result, 1 + ((Temp == null) ? 0 : Temp.Length) + 1, (Data == null) ? 0 : Data.Length);
			result[1 + ((Temp == null) ? 0 : Temp.Length)] = 0;
			SBUtils.__Global.ReleaseArray(ref Temp);
			return result;
		}

		/// <summary>
		/// OCTET STRING (tag 4) uses the same layout as WritePrimitive, and null Data gives 04 00.
		/// </summary>
		public static byte[] WriteOctetString(byte[] Data)
		{
			byte[] result = default(byte[]);
			byte[] Temp = default(byte[]);
			Temp = WriteSize((uint)((Data == null) ? 0 : Data.Length));
			SBUtils.__Global.SetLength(ref result, 1 + ((Temp == null) ? 0 : Temp.Length) + ((Data == null) ? 0 : Data.Length));
			result[0] = 4;
			SBUtils.__Global.SBMove(Temp, 0, result, 1, (Temp == null) ? 0 : Temp.Length);
			SBUtils.__Global.SBMove(Data, 0, result, 1 + ((Temp == null) ? 0 : Temp.Length), (Data == null) ? 0 : Data.Length);
			SBUtils.__Global.ReleaseArray(ref Temp);
			return result;
		}

		/// <summary>
		/// VisibleString (tag 26): both the length and the copied byte count use Data's character
		/// count, so each character has to come out of BytesOfString as one byte.
		/// </summary>
		public static byte[] WriteVisibleString(string Data)
		{
			byte[] result = default(byte[]);
			byte[] Temp = default(byte[]);
			byte[] Temp1 = default(byte[]);
			try
			{
				Temp = WriteSize((uint)((Data == null) ? 0 : Data.Length));
				SBUtils.__Global.SetLength(ref result, 1 + ((Temp == null) ? 0 : Temp.Length) + ((Data == null) ? 0 : Data.Length));
				result[0] = 26;
				SBUtils.__Global.SBMove(Temp, 0, result, 1, (Temp == null) ? 0 : Temp.Length);
				Temp1 = SBUtils.__Global.BytesOfString(Data);
				SBUtils.__Global.SBMove(Temp1, 0, result, 1 + ((Temp == null) ? 0 : Temp.Length), (Data == null) ? 0 : Data.Length);
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref Temp);
				SBUtils.__Global.ReleaseArray(ref Temp1);
			}
			return result;
		}

		/// <summary>
		/// Encodes true as FF and false as 00, giving 01 01 FF or 01 01 00.
		/// </summary>
		public static byte[] WriteBoolean(bool Data)
		{
			byte[] result = default(byte[]);
			SBUtils.__Global.SetLength(ref result, 3);
			result[0] = 1;
			result[1] = 1;
			if (Data)
			{
				result[2] = 255;
			}
			else
			{
				result[2] = 0;
			}
			return result;
		}

		/// <summary>
		/// The result is the two bytes 05 00.
		/// </summary>
		public static byte[] WriteNULL()
		{
			byte[] result = default(byte[]);
			SBUtils.__Global.SetLength(ref result, 2);
			result[0] = 5;
			result[1] = 0;
			return result;
		}

		/// <summary>
		/// Set by ASN1ParserFactory on its first call, then returned to every later caller.
		/// </summary>
		internal static TElASN1ParserFactory G_ASN1ParserFactory = null;

		/// <summary>
		/// Returns true only when TagType is 0, Tag fits in one byte and Tag equals Uni; Ti only
		/// measures Tag's byte width. Example: TagType 0, Tag 2, Uni 2 gives true, while Tag 0x102
		/// gives Ti 2 and false.
		/// </summary>
		internal static bool IsUniType(short TagType, uint Tag, byte Uni)
		{
			bool result = default(bool);
			long Ti = 0;
			if (Tag <= 0xFF)
			{
				Ti = 1;
			}
			else if (Tag <= 0xFFFF)
			{
				Ti = 2;
			}
			else if (Tag <= 0xFFFFFF)
			{
				Ti = 3;
			}
			else
			{
				Ti = 4;
			}
			result = TagType == 0 && Ti == 1 && Tag == Uni;
			return result;
		}

		/// <summary>
		/// Writes the tag byte, then the WriteSize length, then Data. Example: tag 4 with 01 02
		/// gives 04 02 01 02, and null or empty Data gives just the tag and 00.
		/// </summary>
		public static byte[] WritePrimitive(byte Tag, byte[] Data)
		{
			byte[] result = default(byte[]);
			byte[] Size = default(byte[]);
			Size = WriteSize((uint)((Data == null) ? 0 : Data.Length));
			SBUtils.__Global.SetLength(ref result, 1 + ((Size == null) ? 0 : Size.Length) + ((Data == null) ? 0 : Data.Length));
			result[0] = Tag;
			SBUtils.__Global.SBMove(Size, 0, result, 1, (Size == null) ? 0 : Size.Length);
			SBUtils.__Global.SBMove(Data, 0, result, 1 + ((Size == null) ? 0 : Size.Length), (Data == null) ? 0 : Data.Length);
			SBUtils.__Global.ReleaseArray(ref Size);
			return result;
		}

		/// <summary>
		/// The temporary byte array from BytesOfString is released once it has been encoded.
		/// </summary>
		public static byte[] WriteStringPrimitive(byte Tag, string Data)
		{
			byte[] result = default(byte[]);
			byte[] B = SBUtils.__Global.BytesOfString(Data);
			result = WritePrimitive(Tag, B);
			SBUtils.__Global.ReleaseArray(ref B);
			return result;
		}

		public static byte[] WriteStringPrimitive(byte Tag, byte[] Data)
		{
			byte[] result = default(byte[]);
			result = WritePrimitive(Tag, Data);
			return result;
		}

		/// <summary>
		/// Double-checked creation: the unlocked test skips the lock once the factory exists, and
		/// the second test under the lock stops two threads from each creating one.
		/// </summary>
		public static TElASN1ParserFactory ASN1ParserFactory()
		{
			TElASN1ParserFactory result = default(TElASN1ParserFactory);
			if (G_ASN1ParserFactory == null)
			{
				SBUtils.__Global.AcquireGlobalLock();
				try
				{
					if (G_ASN1ParserFactory == null)
					{
						G_ASN1ParserFactory = new TElASN1ParserFactory();
						SBUtils.__Global.RegisterGlobalObject(G_ASN1ParserFactory);
					}
				}
				finally
				{
					SBUtils.__Global.ReleaseGlobalLock();
				}
			}
			result = G_ASN1ParserFactory;
			return result;
		}

		/// <summary>
		/// Returns the last two decimal digits, zero-padded, so 7 gives 07 and 123 gives 23.
		/// </summary>
		private static string dhv(ushort Value)
		{
			string result = default(string);
			result = ((Value / 10) % 10).ToString() + ((Value % 10)).ToString();
			return result;
		}
	}
}
