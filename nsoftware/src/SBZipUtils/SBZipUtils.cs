/*
 * Low-level ZIP helpers: little-endian integer writers, byte reversal, and a byte-wise stream
 * cipher driven by three key registers and CRC32Table. Also maps algorithm identifiers to other
 * identifiers and IV sizes, and copies stream ranges that may overlap within one stream. The
 * cipher routines share a TSBZIPEncryptionContext, which must be seeded by ZipInitializeEncryption
 * and then advanced over the same bytes in the same order on both sides.
 */
using System;
using SBUtils;
using SBCRC;
using static SBUtils.__Global;
using static SBCRC.__Global;

namespace SBZipUtils
{
	class EElZipFatalError : EElZipError
	{
		public EElZipFatalError(string AMessage) : base(AMessage)
		{

		}


        public EElZipFatalError(int AErrorCode, string AMessage) : base(AErrorCode, AMessage)
		{

		}
	}
	
	public class __Global 
	{


		/// <summary>
		/// Writes the low 16 bits, least significant byte first. Buffer must already hold Index+2
		/// bytes, or indexing throws.
		/// </summary>
		public static void UINT16ToBuffer(ref byte[] Buffer, int Index, uint Value)
		{
			Buffer[Index] = (byte)Value;
			Buffer[Index + 1] = (byte)(Value >> 8);
		}


		/// <summary>
		/// Same little-endian scheme, for example 0x11223344 becomes 44 33 22 11 at Index..Index+3.
		/// </summary>
		public static void UINT32ToBuffer(ref byte[] Buffer, int Index, uint Value)
		{
			Buffer[Index] = (byte)Value;
			Buffer[Index + 1] = (byte)(Value >> 8);
			Buffer[Index + 2] = (byte)(Value >> 16);
			Buffer[Index + 3] = (byte)(Value >> 24);
		}


		public static void UINT64ToBuffer(ref byte[] Buffer, int Index, ulong Value)
		{
			Buffer[Index] = (byte)Value;
			Buffer[Index + 1] = (byte)(Value >> 8);
			Buffer[Index + 2] = (byte)(Value >> 16);
			Buffer[Index + 3] = (byte)(Value >> 24);
			Buffer[Index + 4] = (byte)(Value >> 32);
			Buffer[Index + 5] = (byte)(Value >> 40);
			Buffer[Index + 6] = (byte)(Value >> 48);
			Buffer[Index + 7] = (byte)(Value >> 56);
		}


		/// <summary>
		/// Returns a new array in reverse order. A null input counts as length 0, so nothing is
		/// copied.
		/// </summary>
		public static byte[] ReverseBuffer(byte[] Buffer)
		{
			byte[] result = null;
			int I;
			int BufLen;
			int MaxIdx;

			BufLen = (Buffer == null) ? 0 : Buffer.Length;
			SetLength(ref result, BufLen);
			MaxIdx = BufLen - 1;
			for (I = 0; I <= MaxIdx; I++)
				result[I] = Buffer[BufLen - I - 1];
			return result;
		}


		public static void ZipInitializeEncryption(ref TSBZIPEncryptionContext Context)
		{
			Context.K0 = 305419896;
			Context.K1 = 591751049;
			Context.K2 = 878082192;
		}


		/// <summary>
		/// Advances the three keys once per byte. K0 takes a CRC32Table step with the byte. K1 adds
		/// K0's low byte, then is multiplied by 134775813 plus 1. K2 takes a CRC32Table step with
		/// K1's top byte.
		/// </summary>
		public static void ZipUpdateKeys(ref TSBZIPEncryptionContext Context, byte[] Buffer, int Index, int Size)
		{
			int I;
			int LastIndex;

			LastIndex = Index + Size - 1;
			for (I = Index; I <= LastIndex; I++)
			{
				Context.K0 = CRC32Table[(Context.K0 ^ Buffer[I]) & 255] ^ (Context.K0 >> 8);
				Context.K1 = Context.K1 + (Context.K0 & 255);
				Context.K1 = Context.K1 * 134775813 + 1;
				Context.K2 = CRC32Table[(Context.K2 ^ (Context.K1 >> 24)) & 255] ^ (Context.K2 >> 8);
			}
		}


		public static void ZipEncrypt(ref TSBZIPEncryptionContext Context, byte[] Buffer, int Index, int Size, ref byte[] OutBuffer, int OutIndex)
		{
			int I;
			uint Temp;
			int LastIndex;

			LastIndex = Size - 1;
			for (I = 0; I <= LastIndex; I++)
			{
				// The keystream byte comes from K2's low 16 bits with bit 1 forced on. If those
				// bits are 0, Temp is 2, 2*3 = 6 and 6 >> 8 = 0, so that byte passes through
				// unchanged.
				Temp = Context.K2 & 65535 | 2;
				Temp = (uint)((int)(Temp * (Temp ^ 1)) >> 8);
				OutBuffer[OutIndex + I] = (byte)(Buffer[Index + I] ^ Temp);
				// Keys advance on the plaintext byte, which is read again from Buffer after the
				// output is stored. Encrypting in place over the same indices would therefore feed
				// the ciphertext in instead.
				Context.K0 = CRC32Table[(Context.K0 ^ Buffer[Index + I]) & 255] ^ (Context.K0 >> 8);
				Context.K1 = Context.K1 + (Context.K0 & 255);
				Context.K1 = Context.K1 * 134775813 + 1;
				Context.K2 = CRC32Table[(Context.K2 ^ (Context.K1 >> 24)) & 255] ^ (Context.K2 >> 8);
			}
		}


		public static void ZipDecrypt(ref TSBZIPEncryptionContext Context, byte[] Buffer, int Index, int Size, ref byte[] OutBuffer, int OutIndex)
		{
			int I;
			uint Temp;
			int LastIndex;

			LastIndex = Size - 1;
			for (I = 0; I <= LastIndex; I++)
			{
				Temp = Context.K2 & 65535 | 2;
				Temp = (uint)((int)(Temp * (Temp ^ 1)) >> 8);
				OutBuffer[OutIndex + I] = (byte)(Buffer[Index + I] ^ Temp);
				// Keys advance on the just-decrypted byte, the same plaintext the encryptor used,
				// so both sides stay in step. In-place decryption works because the output is read
				// back.
				Context.K0 = CRC32Table[(Context.K0 ^ OutBuffer[OutIndex + I]) & 255] ^ (Context.K0 >> 8);
				Context.K1 = Context.K1 + (Context.K0 & 255);
				Context.K1 = Context.K1 * 134775813 + 1;
				Context.K2 = CRC32Table[(Context.K2 ^ (Context.K1 >> 24)) & 255] ^ (Context.K2 >> 8);
			}
		}


		/// <summary>
		/// Maps the listed identifiers to another numbering; any other input gives 32767.
		/// </summary>
		public static int ZipHashAlgorithmToSBB(int Algorithm)
		{
			int result;

			switch (Algorithm)
			{
				case 32771:
					result = 28930;
					break;
				case 32772:
					result = 28929;
					break;
				case 32775:
					result = 28937;
					break;
				case 32780:
					result = 28932;
					break;
				case 32781:
					result = 28933;
					break;
				case 32782:
					result = 28934;
					break;
				default:
					result = 32767;
					break;
			}
			return result;
		}


		/// <summary>
		/// Returns 8 or 16 for the listed identifiers and 0 for all others.
		/// </summary>
		public static int ZipCipherIVSize(int Algorithm)
		{
			int result;
			int Alg;

			Alg = Algorithm;
			if ((Alg == 26113 || Alg == 26114 || Alg == 26115 || Alg == 26121 || Alg == 26400) || Alg == 26370)
				result = 8;
			else
				if ((Alg == 26126 || Alg == 26127 || Alg == 26128 || Alg == 26401))
					result = 16;
				else
					result = 0;
			return result;
		}


		/// <summary>
		/// Returns utf-8 on every call.
		/// </summary>
		public static string OEMEncodingName()
		{
			string result;

			result = "utf-8";
			return result;
		}


		/// <summary>
		/// Copies Size bytes in chunks of up to 262144 bytes, and a zero-byte read ends the copy
		/// early. Separate streams are seeked once and copied forward. Within one stream the ranges
		/// may overlap, so each chunk seeks again because reads and writes share one position.
		/// </summary>
		public static void CopyStreamPart(System.IO.Stream Source, long SourcePosition, System.IO.Stream Dest, long DestPosition, long Size) 
		{
			byte[] Buf = null;
			long DataToRead;
			int actual;

			SetLength(ref Buf, 262144); 

			if (Source != Dest)
			{
				Source.Seek(SourcePosition, System.IO.SeekOrigin.Begin);
				Dest.Seek(DestPosition, System.IO.SeekOrigin.Begin);

				while (Size > 0)
				{
					DataToRead = Min(Size, 262144);
					actual = Source.Read(Buf, 0, (int)DataToRead);
					Dest.Write(Buf, 0, actual);
					Size = Size - actual;
					if (actual == 0)
						break;
				}
			} 
			else
				if (SourcePosition > DestPosition)
				{
					// The source lies after the destination, so copying forward never overwrites
					// bytes still to be read.
					while (Size > 0)
					{
						DataToRead = Min(Size, 262144);
						Source.Seek(SourcePosition, System.IO.SeekOrigin.Begin); 
						actual = Source.Read(Buf, 0, (int)DataToRead); 
						Dest.Seek(DestPosition, System.IO.SeekOrigin.Begin); 
						Dest.Write(Buf, 0, actual);
						Size = Size - actual;
						SourcePosition = SourcePosition + actual;
						DestPosition = DestPosition + actual;
						if (actual == 0)
							break;
					}
				}
				else
					if (SourcePosition < DestPosition)
					{
						// The source lies before the destination, so copying backward from the
						// ends keeps unread source bytes intact. For example, Size 300000 from 0
						// to 100 first moves 37856..300000 to 37956..300100, then 0..37856 to 100.
						// Equal positions copy nothing.
						SourcePosition = SourcePosition + Size; 
						DestPosition = DestPosition + Size;

						while (Size > 0)
						{ 
							DataToRead = Min(Size, 262144); 
							Source.Seek(SourcePosition - DataToRead, System.IO.SeekOrigin.Begin); 
							actual = Source.Read(Buf, 0, (int)DataToRead); 
							Dest.Seek(DestPosition - actual, System.IO.SeekOrigin.Begin); 
							Dest.Write(Buf, 0, actual);
							SourcePosition = SourcePosition - actual;
							DestPosition = DestPosition - actual;
							Size = Size - actual; 
							if (actual == 0)
								break;
						}
					}
		}
	}
}
