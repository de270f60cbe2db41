using System;

using SBUtils;
using SBConstants;
using SBSSHUtils;
using SBPrimitivesWrapper;
using static SBUtils.__Global;

namespace SBSSHUtils
{
	public class __Global
	{
		#region Global Subroutines
		
		/// <summary>
		/// Builds an SSH string: a 4-byte big-endian length, then the bytes. With AddZero, a 0x00
		/// is put in front when the first byte is 128 or above. Example: {0x81} gives 00 00 00 02 00
		/// 81. S must not be empty when AddZero is set, because S[0] is read.
		/// </summary>
		public static byte[] WriteString(byte[] S, bool AddZero = false) {
			byte[] Data;
			uint Len = 0;
			bool ReleaseData = false;
			byte[] result = null;
			
			if (AddZero && (S[0] >= 128))
			{
				Data = SBConcatArrays((byte)0, S);
				ReleaseData = true;
			}
			else
				Data = S;				
			
			Len = (uint)((Data as Array == null) ? 0 : Data.Length);

			SetLength(ref result, (int)Len + 4);
			result[0] = (byte)(Len >> 24);
			result[1] = (byte)((Len >> 16) & 0xff);
			result[2] = (byte)((Len >> 8) & 0xff);
			result[3] = (byte)(Len & 0xff);
			if (Len > 0)
				SBMove(Data, 0, result, 4, (int)Len);

			if (ReleaseData)
				ReleaseArray(ref Data);

			return result;
		}
		
		/// <summary>
		/// Returns false when AIndex is out of range, so it never reads past Size.
		/// </summary>
		public static bool ReadBoolean(byte[] P, int AIndex, int Size) {
			bool result;
			
			if ((Size > AIndex) && (P[AIndex] != 0))
				result = true;
			else
				result = false;

			return result;
		}
		
		/// <summary>
		/// Builds an SSH mpint: 4-byte length, then the magnitude without leading zeros. Size must
		/// not exceed P's length, and P must hold a nonzero byte, or the skip loop runs past the
		/// end.
		/// </summary>
		public static byte[] WriteSSH2MPInt(byte[] P, int Size) {

			int Shift;
			byte[] TmpP;
			byte[] final_result = null;
			int Ptr;
			
			if (Size == 0)
			{
				SetLength(ref final_result, 4);
				final_result[0] = 0;
				final_result[1] = 0;
				final_result[2] = 0;
				final_result[3] = 0;
				return final_result;
			}

			Shift = 0;
			while (P[0 + Shift] == 0)
			{
				Shift++;
				Size--;
			}

			// A high bit set would read as negative, so one zero byte is put in front and counted
			// in the length.
			if ((P[0 + Shift] >> 7)  == 1)
			{
				TmpP = GetBytes32((uint)(Size + 1));
				SetLength(ref TmpP, ((TmpP as Array == null) ? 0 : TmpP.Length) + 1);
				TmpP[((TmpP as Array == null) ? 0 : TmpP.Length) - 1] = 0;			
			}
			else
				TmpP = GetBytes32((uint)(Size));
			
			Ptr = ((TmpP as Array == null) ? 0 : TmpP.Length);
			SetLength(ref TmpP, Ptr + Size);
			SBMove(P, Shift, TmpP, Ptr, Size);			

			return TmpP;
		}
				
		public static byte[] WriteBoolean(bool B) {
			byte[] result = null;

			SetLength(ref result, 1);

			if (B)
				result[0] = 1;
			else
				result[0] = 0;

			return result;
		}

		#endregion

	}
}
