/*
 * Client-side TLS handshake helpers: they read a session ID and the server random out of a raw
 * handshake message, build extension entries in type-length-value form, and switch on a default
 * set of options. EncodeExtension or EncodeEmptyExtension builds one entry with a 4-byte header,
 * and AppendExtension adds that entry to the end of an ExtensionsBuffer's growing array.
 */
using System;
using SBUtils;
using SBSSLCommon;
using SBPublicKeyCrypto;

namespace SBSSLClient
{
	public partial class TElSSLClient : TElSSLClass
	{
		public bool SessionIDMatches(byte[] Buffer, int StartIndex, int Size)
		{
			bool Result = false;
			int IDLen = 0;
			byte[] Content = default;
			try
			{
				// The ID length byte sits at offset 46, just after the 32-byte random at 14..45,
				// and the whole ID must fit in Size; for example, IDLen 32 needs Size >= 79,
				// otherwise the result is false.
				if (Size >= 47)
				{
					IDLen = Buffer[46 + StartIndex];
					if (Size >= 47 + IDLen)
					{
						Content = SBUtils.__Global.CloneArray(Buffer, StartIndex + 47, IDLen);
						Result = SBUtils.__Global.CompareContent(FTLS1SessionID, Content);
						return Result;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
			finally
			{
				SBUtils.__Global.ReleaseArray(ref Content);
			}
		}

		public void ReadServerRandom(byte[] Buffer, int StartIndex, int Size)
		{
			// Bytes 14..45 must be present; shorter input leaves FTLS1ServerRandom unchanged.
			if (Size >= 46)
			{
				SBUtils.__Global.SBMove(Buffer, 14 + StartIndex, FTLS1ServerRandom, 0, 32);
			}
		}

		private static void DisableUnsupportedExtension(TElCustomSSLExtension Ext, short Ver)
		{
			// Ver 32 is checked against the TLS 1.3 flag and any other value against the TLS 1.0
			// flag; this only ever disables.
			if (Ext.Enabled && ((Ver == 32 && !Ext.SupportedByTLS13) || (Ver != 32 && !Ext.SupportedByTLS10)))
			{
				Ext.Enabled = false;
			}
		}

		private static byte[] EncodeExtension(ref ExtensionsBuffer Data, TElCustomSSLExtension Extension)
		{
			byte[] Result = default;
			int Len = 0;

			Extension.Server = false;
			byte[] ExtData = Extension.ExtensionData;
			int ExtType = Extension.ExtensionType;
			if (ExtData == null)
			{
				Len = 0;
			}
			else
			{
				Len = ExtData.Length;
			}

			SBUtils.__Global.SetLength(ref Result, Len + 4);
			// Big-endian type then length, so type 10 with 6 data bytes gives 00 0A 00 06 followed
			// by the data.
			Result[0] = (byte)((ExtType >> 8) & 0xFF);
			Result[1] = (byte)((ExtType >> 0) & 0xFF);
			Result[2] = (byte)((Len >> 8) & 0xFF);
			Result[3] = (byte)((Len >> 0) & 0xFF);

			SBUtils.__Global.SBMove(ExtData, 0, Result, 4, Len);
			ExtData = null;

			return Result;
		}

		private static byte[] EncodeEmptyExtension(ref ExtensionsBuffer Data, int ExtType)
		{
			byte[] Result = default;

			SBUtils.__Global.SetLength(ref Result, 4);
			Result[0] = (byte)((ExtType >> 8) & 0xFF);
			Result[1] = (byte)((ExtType >> 0) & 0xFF);
			Result[2] = 0;
			Result[3] = 0;

			return Result;
		}

		private static void AppendExtension(ref ExtensionsBuffer Data, byte[] ExtData)
		{
			int ExtLen = 0;
			ExtLen = Data.Extensions == null ? 0 : Data.Extensions.Length;
			// Grows the array by ExtData's length and copies the data in at the old end; null
			// ExtData adds nothing.
			SBUtils.__Global.SetLength(ref Data.Extensions, ExtLen + ((ExtData ==  null) ? 0 : ExtData.Length));
			SBUtils.__Global.SBMove(ExtData, 0, Data.Extensions, ExtLen, (ExtData == null) ? 0 : ExtData.Length);
		}

		public void EnableDefaultExtensions()
		{
			int i;
			// Indices 1 to 30 are set through the indexer, and 256 to 260 only when the
			// environment allows client-side FFDHE.
			for (i = 1; i <= 30; i++)
			{
				this[i] = true;
			}

			for (i = 0; i <= 2; i++)
			{
				set_ECPoints(i, true);
			}

			FECParams.Curve = 25101;

			if (SBSSLCommon.__Global.SSLEnvironment().EnableClientSideFFDHE)
			{
				for (i = 256; i <= 260; i++)
				{
					this[i] = true;
				}
			}

			FExtensions.ECCurves.Enabled = true;
			FExtensions.ECPoints.Enabled = true;
		}

		private struct RecordState
		{
			public TElSSLClient Owner;
			public bool Encrypted;
			public TSSL3ContentType ContentType;
			public int Epoch;
		}

		/// <summary>
		/// Passed by ref so AppendExtension can replace the array it holds.
		/// </summary>
		private struct ExtensionsBuffer
		{
			public byte[] Extensions;
		}
	}
}
