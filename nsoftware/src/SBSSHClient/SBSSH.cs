/*
 * Extends the SSH client with keep-alive sending, simple settings, algorithm-list helpers and
 * 12-byte nonce builders for each direction, and adds static helpers plus an SFTP subsystem
 * handler. Keep-alives take the shared-resource write lock before choosing a channel. The
 * client-side nonce builders share one 64-bit counter pair and the client IV, and the server-side
 * builders share another, so mixing builders for one direction advances the same state. The
 * handler connects an SFTP server object to an SSH channel: Initialize wires the server's receive
 * and send events to the channel, Execute pumps incoming data into it, and NFinalize closes it and
 * frees it when owned.
 */
using System;
using SBUtils;
using SBSSHCommon;
using SBSSHConstants;
namespace SBSSHClient
{
	public partial class TElSSHClient : SBSSHCommon.TElSSHClass
	{
		public void SendKeepAlive(SBSSHCommon.TElSSHTunnelConnection Connection = null)
		{
			int Ind;
			TElSSHClientTunnelConnection Conn;
			SBSSHCommon.TElSSHTunnelConnection Conn1;
			uint i;
			// Only SSH version 2 with an active session sends anything; otherwise the call returns
			// without effect.
			if ((Version == 2)&&(Active))
			{
				// Holds the shared resource for writing across channel selection and the send; the
				// finally releases it even if the send throws.
				GetSharedResource().WaitToWrite();
				try
				{
					Conn1 = null;
					if ((Connection != null))
					{
						// A Connection passed in is used as is, without the channel-id check the
						// search applies.
						Conn1 = Connection;
					}
					else
					{
						// With no Connection given, takes the first channel in FChannels order
						// whose local and remote ids are both not uint.MaxValue; if none
						// qualifies, Conn1 stays null and no request goes out.
						for (Ind = 0; Ind <= FChannels.Count - 1; Ind++)
						{
							if ((((TElSSHClientTunnelConnection)FChannels[Ind]).LocalChannel != uint.MaxValue)&&(((TElSSHClientTunnelConnection)FChannels[Ind]).RemoteChannel != uint.MaxValue))
							{
								Conn1 = (SBSSHCommon.TElSSHTunnelConnection)(FChannels[Ind]);
								break;
							}

						}

					}

					if ((Conn1 != null))
					{
						Conn = Conn1 as TElSSHClientTunnelConnection;
						// The request is addressed by the peer's channel number, not the local
						// one.
						i = Conn.RemoteChannel;
						SSH2SendChannelRequestKeepAlive(i);
					}

				}
				finally
				{
					GetSharedResource().Done();
				}

			}

		}

		public short Version
		{
			get
			{
				return FVersion;
			}
		}

		public string ServerCloseReason
		{
			get
			{
				return FServerCloseReason;
			}
		}

		public string ServerSoftwareName
		{
			get
			{
				// Computed on each read through GetServerSoftwareName rather than taken from a
				// field.
				return GetServerSoftwareName();
			}
		}

		public string KbdIntName
		{
			get
			{
				return FKbdIntName;
			}
		}

		public string KbdIntInstruction
		{
			get
			{
				return FKbdIntInstruction;
			}
		}

		/// <summary>
		/// Read-only indexer exposed under the name AuthTypePriorities; it forwards Index to
		/// GetAuthTypePriorities.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("AuthTypePriorities")]
		public int this[int Index]
		{
			get
			{
				return GetAuthTypePriorities(Index);
			}
		}

		public int DefaultWindowSize
		{
			set
			{
				FDefaultWindowSize = value;
			}
		}

		public int MinWindowSize
		{
			set
			{
				FMinWindowSize = value;
			}
		}

		public int MaxSSHPacketSize
		{
			set
			{
				FMaxSSHPacketSize = value;
			}
		}

		public override string UserName
		{
			get
			{
				return FUserName;
			}
			set
			{
				FUserName = value;
			}
		}

		public override string Password
		{
			get
			{
				return FPassword;
			}
			set
			{
				FPassword = value;
			}
		}

		/// <summary>
		/// Write-only; the value goes through SetTunnelList rather than a direct field store.
		/// </summary>
		public override SBSSHCommon.TElSSHTunnelList TunnelList
		{
			set
			{
				SetTunnelList(value);
			}
		}

		public override SBSSHKeyStorage.TElSSHCustomKeyStorage TrustedKeys
		{
			get
			{
				return FTrustedKeys;
			}
		}

		/// <summary>
		/// Handlers are kept in one multicast delegate field; Delegate.Remove drops the last
		/// matching registration.
		/// </summary>
		public event SBSSHCommon.TSSHPrivateKeyNeededEvent OnPrivateKeyNeeded
		{
			add
			{
				FOnPrivateKeyNeeded = (SBSSHCommon.TSSHPrivateKeyNeededEvent)Delegate.Combine(FOnPrivateKeyNeeded, value);
			}
			remove
			{
				FOnPrivateKeyNeeded = (SBSSHCommon.TSSHPrivateKeyNeededEvent)Delegate.Remove(FOnPrivateKeyNeeded, value);
			}
		}

		public event SBSSHCommon.TSSHCommandExecutionEvent OnSendCommandRequest
		{
			add
			{
				FOnSendCommandRequest = (SBSSHCommon.TSSHCommandExecutionEvent)Delegate.Combine(FOnSendCommandRequest, value);
			}
			remove
			{
				FOnSendCommandRequest = (SBSSHCommon.TSSHCommandExecutionEvent)Delegate.Remove(FOnSendCommandRequest, value);
			}
		}

		public event SBSSHCommon.TSSHPasswordChangeRequestEvent OnPasswordChangeRequest
		{
			add
			{
				FOnPasswordChangeRequest = (SBSSHCommon.TSSHPasswordChangeRequestEvent)Delegate.Combine(FOnPasswordChangeRequest, value);
			}
			remove
			{
				FOnPasswordChangeRequest = (SBSSHCommon.TSSHPasswordChangeRequestEvent)Delegate.Remove(FOnPasswordChangeRequest, value);
			}
		}

		public TSBSSHCertAuthMode CertAuthMode
		{
			get
			{
				return FCertAuthMode;
			}
		}

		public bool AutoAdjustCiphers
		{
			set
			{
				FAutoAdjustCiphers = value;
			}
		}

		public bool RequestPasswordChange
		{
			set
			{
				FRequestPasswordChange = value;
			}
		}

		public int AuthAttempts
		{
			get
			{
				return FAuthAttempts;
			}
			set
			{
				FAuthAttempts = value;
			}
		}

		/// <summary>
		/// Returns a copy of the line in Buffer[0..Size) that starts at the first occurrence of
		/// SSH_IDENTIFIER and ends before the next CR or LF, or at Size.
		/// </summary>
		private static byte[] dsu(byte[] Buffer, int Size)
		{
			int StartPos;
			int i, j, k;
			byte[] Result= SBUtils.__Global.EmptyArray();
			StartPos = __Global.MemPos(SBSSHConstants.__Global.SSH_IDENTIFIER, SBUtils.__Global.ConstLength(SBSSHConstants.__Global.SSH_IDENTIFIER), Buffer, Size);
			i = StartPos + 1;
			j = -1;
			// Scans from the byte after StartPos for the first CR (13) or LF (10); j records its
			// index and stays -1 when none occurs before Size.
			for (; ; )
			{
				if (!(i < Size))
				{
					break;
				}

				{
					byte tempForEnd = Buffer[i];
					if (!(tempForEnd == 13 || tempForEnd == 10))
					{
						i++;
						continue;
					}
					j = i;
				}

				break;
			}

			// Example: identifier at 5 and a CR at 30 gives k = 25, so bytes 5..29 are copied,
			// stopping before the line end; with no CR or LF the copy runs to Size.
			if (j > 0)
			{
				k = j - StartPos;
			}
			else
			{
				k = Size - StartPos;
			}

			Result = SBUtils.__Global.CloneArray(Buffer, StartPos, k);
			return Result;
		}
		/// <summary>
		/// Appends Alg to the end of FPreferredSymCiphers, growing it by one, only when
		/// this[(short)Alg] is true; a null array counts as length zero, and calling twice with the
		/// same Alg adds it twice.
		/// </summary>
		public void dsv(int Alg)
		{
			int Len;
			if ((this[(short)Alg]))
			{
				Len = (FPreferredSymCiphers != null ? ((int)((int[])FPreferredSymCiphers).LongLength) : 0);
				SBUtils.__Global.SetLength(ref FPreferredSymCiphers, Len + 1);
				FPreferredSymCiphers[Len] = Alg;
			}

		}
		/// <summary>
		/// Clears all 37 entries, 0..36, of the short-keyed bool indexer.
		/// </summary>
		public void dsw()
		{
			int i;
			for (i = 0; i <= 36; i++)
			{
				this[(short)i] = false;
			}

		}
		/// <summary>
		/// Clears PublicKeyAlgorithms entries 0..38, 39 in all.
		/// </summary>
		public void dsx()
		{
			int i;
			for (i = 0; i <= 38; i++)
			{
				set_PublicKeyAlgorithms((short)i, false);
			}

		}
		/// <summary>
		/// Clears KexAlgorithms entries 0..20, 21 in all.
		/// </summary>
		public void dsy()
		{
			int i;
			for (i = 0; i <= 20; i++)
			{
				set_KexAlgorithms((short)i, false);
			}

		}
		/// <summary>
		/// Clears MacAlgorithms entries 0..20, 21 in all.
		/// </summary>
		public void dsz()
		{
			int i;
			for (i = 0; i <= 20; i++)
			{
				set_MacAlgorithms((short)i, false);
			}

		}
		/// <summary>
		/// Runs the four clear-all passes in turn, leaving every index each of them covers set to
		/// false.
		/// </summary>
		public void dta()
		{
			dsw();
			dsx();
			dsy();
			dsz();
		}
		/// <summary>
		/// Returns the first X11 forwarding tunnel in FTunnelList whose Target compares equal with
		/// == to the given tunnel, or null when there is no list or no match.
		/// </summary>
		public SBSSHCommon.TElX11ForwardSSHTunnel dtb(SBSSHCommon.TElCustomSSHTunnel Tunnel)
		{
			int i;
			SBSSHCommon.TElX11ForwardSSHTunnel Result = null;
			if ((FTunnelList != null))
			{
				for (i = 0; i <= FTunnelList.Count - 1; i++)
				{
					if (((FTunnelList[i] is SBSSHCommon.TElX11ForwardSSHTunnel)&&(((SBSSHCommon.TElX11ForwardSSHTunnel)(FTunnelList[i])).Target == Tunnel)))
					{
						Result = (SBSSHCommon.TElX11ForwardSSHTunnel)(FTunnelList[i]);
						break;
					}

				}

			}

			return Result;
		}
		/// <summary>
		/// Always throws EElSSHSilentException; it never returns normally.
		/// </summary>
		private static void dtc()
		{
			throw new SBSSHCommon.EElSSHSilentException("Internally used and handled exception. Please ignore.");
		}
		/// <summary>
		/// Filters SortedArray in place, keeping only values in Conf and preserving their order;
		/// e.g. {3,1,4} with Conf {1,3} becomes {3,1}. A null array ends with length zero.
		/// </summary>
		private static void dtd(ref int[] SortedArray, SBBaseClasses.TElSet Conf)
		{
			int Num;
			int i;
			int tmpStopCount;
			Num = 0;
			tmpStopCount = ((SortedArray != null ? (int)SortedArray.LongLength : 0) - 1);
			for (i = 0; i <= tmpStopCount; i++)
			{
				if ((SBBaseClasses.TElSet.op_In(SortedArray[i], Conf)))
				{
					SortedArray[Num] = SortedArray[i];
					Num = Num + 1;
				}

			}

			SBUtils.__Global.SetLength(ref SortedArray, Num);
		}
		/// <summary>
		/// Builds a 12-byte client-direction nonce: four IV bytes, then the high and low halves of
		/// a 64-bit counter written through SwapUInt32 at offsets 4 and 8.
		/// </summary>
		public byte[] dte()
		{
			int pos;
			byte[] Result = default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 12);
			// Bytes 0..3 copy the IV's first four bytes when it has them; otherwise they stay as
			// SetLength left them.
			if (((FClientIV != null ? (int)FClientIV.LongLength : 0) >= 4))
			{
				SBUtils.__Global.SBMove(FClientIV, 0, Result, 0, 4);
			}

			// The first call only loads the counter from IV bytes 4..11, so it returns the IV's
			// own counter; each later call increments before writing.
			if ((!FClientCounterSet))
			{
				FClientCounterHigh = SBUtils.__Global.SwapUInt32(FClientIV, 4);
				FClientCounterLow = SBUtils.__Global.SwapUInt32(FClientIV, 8);
				FClientCounterSet = true;
			}
			else
			{
				// Increments Low and carries into High; both at uint.MaxValue wrap to zero. E.g.
				// High 5, Low 0xFFFFFFFF becomes High 6, Low 0.
				if ((FClientCounterLow == uint.MaxValue))
				{
					FClientCounterLow = 0;
					if ((FClientCounterHigh == uint.MaxValue))
					{
						FClientCounterHigh = 0;
					}
					else
					{
						FClientCounterHigh++;
					}

				}
				else
				{
					FClientCounterLow++;
				}

			}

			pos = 4;
			SBUtils.__Global.SwapUInt32(FClientCounterHigh, ref Result, ref pos);
			pos = 8;
			SBUtils.__Global.SwapUInt32(FClientCounterLow, ref Result, ref pos);
			return Result;
		}

		/// <summary>
		/// Same 12-byte layout as dte, but captures Low and High before incrementing, so it returns
		/// the stored counter and leaves the next one behind; it never loads the counter from
		/// FClientIV, so the counter fields must already hold the wanted start.
		/// </summary>
		public byte[] dtf()
		{
			byte[] LowPart = null;
			byte[] HighPart = null;
			SBUtils.__Global.SwapUInt32(FClientCounterLow, ref LowPart);
			SBUtils.__Global.SwapUInt32(FClientCounterHigh, ref HighPart);
			if ((FClientCounterLow == uint.MaxValue))
			{
				FClientCounterLow = 0;
				if ((FClientCounterHigh == uint.MaxValue))
				{
					FClientCounterHigh = 0;
				}
				else
				{
					FClientCounterHigh++;
				}

			}
			else
			{
				FClientCounterLow++;
			}

			byte[] Result = default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 12);
			if (((FClientIV != null ? (int)FClientIV.LongLength : 0) >= 4))
			{
				SBUtils.__Global.SBMove(FClientIV, 0, Result, 0, 4);
			}

			SBUtils.__Global.SBMove(HighPart, 0, Result, 4, 4);
			SBUtils.__Global.SBMove(LowPart, 0, Result, 8, 4);
			return Result;
		}
		/// <summary>
		/// Builds a 12-byte value of eight zero bytes followed by FSSH2ClientSequenceNumber written
		/// through SwapUInt32 at offset 8; the sequence number is read, not changed.
		/// </summary>
		public byte[] dtg()
		{
			int pos;
			byte[] Result= default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 12);
			for (pos = 0; pos <= 7; pos++)
			{
				Result[pos] = 0;
			}

			pos = 8;
			SBUtils.__Global.SwapUInt32(FSSH2ClientSequenceNumber, ref Result, ref pos);
			return Result;
		}

		/// <summary>
		/// Server-direction twin of dte: same layout and increment rules over FServerIV and the
		/// FServerCounter fields, which are separate from the client ones.
		/// </summary>
		public byte[] dth()
		{
			int pos;
			byte[] Result= default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 12);
			if (((FServerIV != null ? (int)FServerIV.LongLength : 0) >= 4))
			{
				SBUtils.__Global.SBMove(FServerIV, 0, Result, 0, 4);
			}

			if ((!FServerCounterSet))
			{
				FServerCounterHigh = SBUtils.__Global.SwapUInt32(FServerIV, 4);
				FServerCounterLow = SBUtils.__Global.SwapUInt32(FServerIV, 8);
				FServerCounterSet = true;
			}
			else
			{
				if ((FServerCounterLow == uint.MaxValue))
				{
					FServerCounterLow = 0;
					if ((FServerCounterHigh == uint.MaxValue))
					{
						FServerCounterHigh = 0;
					}
					else
					{
						FServerCounterHigh++;
					}

				}
				else
				{
					FServerCounterLow++;
				}

			}

			pos = 4;
			SBUtils.__Global.SwapUInt32(FServerCounterHigh, ref Result, ref pos);
			pos = 8;
			SBUtils.__Global.SwapUInt32(FServerCounterLow, ref Result, ref pos);
			return Result;
		}

		/// <summary>
		/// Server-direction twin of dtf: returns the stored server counter, then advances it.
		/// </summary>
		public byte[] dti()
		{
			byte[] LowPart = null;
			byte[] HighPart = null;
			SBUtils.__Global.SwapUInt32(FServerCounterLow, ref LowPart);
			SBUtils.__Global.SwapUInt32(FServerCounterHigh, ref HighPart);
			if ((FServerCounterLow == uint.MaxValue))
			{
				FServerCounterLow = 0;
				if ((FServerCounterHigh == uint.MaxValue))
				{
					FServerCounterHigh = 0;
				}
				else
				{
					FServerCounterHigh++;
				}

			}
			else
			{
				FServerCounterLow++;
			}

			byte[] Result= default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 12);
			if (((FServerIV != null ? (int)FServerIV.LongLength : 0) >= 4))
			{
				SBUtils.__Global.SBMove(FServerIV, 0, Result, 0, 4);
			}

			SBUtils.__Global.SBMove(HighPart, 0, Result, 4, 4);
			SBUtils.__Global.SBMove(LowPart, 0, Result, 8, 4);
			return Result;
		}
		/// <summary>
		/// Server-direction twin of dtg, using FSSH2ServerSequenceNumber.
		/// </summary>
		public byte[] dtj()
		{
			int pos;
			byte[] Result= default(byte[]);
			SBUtils.__Global.SetLength(ref Result, 12);
			for (pos = 0; pos <= 7; pos++)
			{
				Result[pos] = 0;
			}

			pos = 8;
			SBUtils.__Global.SwapUInt32(FSSH2ServerSequenceNumber, ref Result, ref pos);
			return Result;
		}

		/// <summary>
		/// Loads Buf into A and, when P is given, resizes A's digit count to P's.
		/// </summary>
		private static void dtk(byte[] Buf, ref SBMath.TLInt A, SBMath.TLInt P)
		{
			int i;
			int tmpStopCount;
			SBUtils.__Global.PointerToLInt(ref A, Buf);
			if ((P != null))
			{
				tmpStopCount = P.Length;
				// Zeros digits from A.Length up to P.Length - 1, then sets A.Length to P.Length;
				// e.g. A.Length 3 and P.Length 5 clears Digits[3] and Digits[4]. When A is already
				// as long or longer, no digit is touched but Length is still set to P.Length.
				for (i = (A.Length) + 1; i <= tmpStopCount; i++)
				{
					A.Digits[i - 1] = 0;
				}

				A.Length = (int)(P.Length);
			}

		}
	}

	/// <summary>
	/// Static helpers and byte-string constants shared by the client code.
	/// </summary>
	public static class __Global
	{
		internal static readonly SBConstants.TByteArrayConst TECTIA_ID = (SBConstants.TByteArrayConst)"SSH Secure Shell";
		internal static readonly SBConstants.TByteArrayConst TECTIA_ID2 = (SBConstants.TByteArrayConst)"SSH Tectia Server";
		internal static readonly SBConstants.TByteArrayConst FREESSHD_ID = (SBConstants.TByteArrayConst)"WeOnlyDo";
		internal static readonly SBConstants.TByteArrayConst TECTIA_ES_ID = (SBConstants.TByteArrayConst)"SSH Secure Shell Toolkit";
		internal static readonly SBConstants.TByteArrayConst FRESSH_ID = (SBConstants.TByteArrayConst)"FreSSH";
		internal static readonly SBConstants.TByteArrayConst GLOBALSCAPESSH_ID = (SBConstants.TByteArrayConst)"GlobalScape";
		internal static readonly SBConstants.TByteArrayConst OPENSSH_ID = (SBConstants.TByteArrayConst)"OpenSSH";
		internal static readonly SBConstants.TByteArrayConst MIKROTIK29_ID = (SBConstants.TByteArrayConst)"Mikrotik_v2.9";
		internal static readonly SBConstants.TByteArrayConst WSFTP_ID = (SBConstants.TByteArrayConst)"WS_FTP";
		internal static readonly SBConstants.TByteArrayConst MODSFTP_ID = (SBConstants.TByteArrayConst)"mod_sftp/0.9";
		internal static readonly SBConstants.TByteArrayConst PMPSERVER_ID = (SBConstants.TByteArrayConst)"PMP SCP Server";
		internal static readonly SBConstants.TByteArrayConst ZSERVER_ID = (SBConstants.TByteArrayConst)"zFTPServer";
		internal static readonly SBConstants.TByteArrayConst F7U12_ID = (SBConstants.TByteArrayConst)"f7u12";
		internal static readonly SBConstants.TByteArrayConst FServU_ID = (SBConstants.TByteArrayConst)"Serv-U_";
		internal static readonly SBConstants.TByteArrayConst MAVERICK_ID = (SBConstants.TByteArrayConst)"Maverick_SSHD";
		/// <summary>
		/// Parallel to AuthTypeConsts by index: the name at position n pairs with the value at
		/// position n, so "publickey" maps to both 2 and 128. Reordering one array without the
		/// other breaks the pairing.
		/// </summary>
		internal static readonly string[] AuthTypeNames = new string[]{"keyboard-interactive", "publickey", "password", "hostbased", "publickey"};
		internal static readonly int[] AuthTypeConsts = new int[]{16, 2, 4, 8, 128};
		/// <summary>
		/// Process-wide counter advanced by TickCounter; the increment takes no lock.
		/// </summary>
		internal static long G_TickCounter = 0L;
		internal static void TickCounter()
		{
			G_TickCounter++;
		}
		/// <summary>
		/// Hashes the whole buffer in one Update and returns the MD5 digest; the finally frees the
		/// hash object whether or not Finish succeeds.
		/// </summary>
		internal static byte[] HashMD5(byte[] Buffer)
		{
			SBHashFunction.TElHashFunction HashFunc;
			HashFunc = new SBHashFunction.TElHashFunction((int)SBConstants.__Global.SB_ALGORITHM_DGST_MD5, (SBCryptoProv.TElCustomCryptoProvider)(null));
			try
			{
				HashFunc.Update(Buffer);
				return HashFunc.Finish();
			}
			finally
			{
				object __temp_finallyvar_HashFunc = (object)HashFunc;
				SBUtils.__Global.FreeAndNil(ref __temp_finallyvar_HashFunc);
				HashFunc = (SBHashFunction.TElHashFunction)(__temp_finallyvar_HashFunc);
			}
		}

		/// <summary>
		/// Encodes S with a four-byte length prefix, adding a zero byte before S when its first
		/// byte has the top bit set so the value reads as non-negative.
		/// </summary>
		internal static byte[] WriteInt(byte[] S)
		{
			int SLen;
			bool NegInt;
			byte[] Result = default(byte[]), SZArray = default(byte[]), SPArray = default(byte[]);
			SLen = (S != null ? ((int)((byte[])S).LongLength) : 0);
			NegInt = false;
			if ((SLen > 0)&&S[0] >= 0x80)
			{
				SLen= SLen + 1;
				NegInt = true;
			}

			SBUtils.__Global.SetLength(ref Result, 4);
			// Length is written big-endian. Example: S = {0x80, 0x01} gives SLen 3 and output 00
			// 00 00 03 00 80 01; S = {0x7F} gives 00 00 00 01 7F; empty S gives only 00 00 00 00.
			Result[0] = (byte)(SLen >> 24);
			Result[1] = (byte)(((int)(SLen >> 16)) & 0xff);
			Result[2] = (byte)(((int)(SLen >> 8)) & 0xff);
			Result[3] = (byte)(((int)(SLen)) & 0xff);
			SZArray = Result;
			if (NegInt)
			{
				SPArray = SBUtils.__Global.GetByteArrayFromByte(0);
				Result = SBUtils.__Global.SBConcatMultipleArrays(new byte[][]{SZArray, SPArray, S});
				SBUtils.__Global.ReleaseArray(ref SPArray);
			}
			else
			{
				Result = SBUtils.__Global.SBConcatArrays(SZArray, S);
			}

			SBUtils.__Global.ReleaseArray(ref SZArray);
			return Result;
		}

		/// <summary>
		/// Returns the first index in Str[0..Size) where SubStrSize bytes equal SubStr, or -1; when
		/// SubStrSize exceeds Size the loop does not run and -1 results.
		/// </summary>
		internal static int MemPos(byte[] SubStr, int SubStrSize, byte[] Str, int Size)
		{
			int i, StopCount;
			int Result = -1;
			StopCount = Size - SubStrSize;
			for (i = 0; i <= StopCount; i++)
			{
				if ((SBUtils.__Global.CompareMem(SubStr, 0, Str, i, SubStrSize)))
				{
					Result = i;
					break;
				}
			}

			return Result;
		}

		internal static int Max(int A, int B)
		{
			int Result = Math.Max(A, B);
			return Result;
		}

		/// <summary>
		/// Looks only at the first ValLength bytes and removes leading zero bytes. When
		/// StripLeading is false and the first remaining byte is 128 or above, a single zero byte is
		/// kept in front. In the other branches the result is set to ValLength bytes.
		/// </summary>
		internal static void TrimValueEx(ref byte[] Value, bool StripLeading, int ValLength)
		{
			int Cnt, Ptr, Cnt2, Location2;
			if ((Value != null ? (int)Value.LongLength : 0) == 0)
			{
				return;
			}

			Cnt = (int)(SBUtils.__Global.Min(Value != null ? (int)Value.LongLength : 0, ValLength));
			Ptr = 0;
			while (((Ptr <= Cnt - 1) && (Value[Ptr] == 0)))
			{
				Ptr++;
			}

			// Example with StripLeading false and ValLength 4: {0,0,0x90,0x01} gives Ptr 2 and
			// Cnt2 3 with Location2 1, so the bytes move to index 1, index 0 holds zero and the
			// length ends at 3: {0,0x90,0x01}.
			if (Ptr > 0)
			{
				Location2 = 0;
				Cnt2 = Cnt - Ptr + 0;
				if ((Cnt2 > 0) && (Value[Ptr] >= 128) || ((Value != null ? (int)Value.LongLength : 0) == 0))
				{
					if ((!StripLeading))
					{
						Location2++;
						Cnt2++;
						if ((Cnt2 > Cnt - Ptr + Location2))
						{
							SBUtils.__Global.SetLength(ref Value, Cnt2);
						}

						Value[0] = 0;
					}

				}
				else
				{
					if ((Cnt2 > Cnt - Ptr + Location2))
					{
						SBUtils.__Global.SetLength(ref Value, Cnt2);
					}

				}

				SBUtils.__Global.SBMove(Value, Ptr, Value, Location2, Cnt - Ptr);
				if ((Cnt2 <= Cnt - Ptr + Location2))
				{
					SBUtils.__Global.SetLength(ref Value, Cnt2);
				}

			}
			else
			{
				// With no leading zeros, a first byte of 128 or above and StripLeading false, the
				// array grows to ValLength + 1 and its first Min(length, ValLength) bytes move
				// right by one behind a zero, e.g. {0x90,0x01} with ValLength 2 becomes
				// {0,0x90,0x01}. Otherwise the length becomes ValLength, which can truncate or
				// extend.
				if ((Value != null ? (int)Value.LongLength : 0) > 0 && Value[Ptr] >= 128 || (Value != null ? (int)Value.LongLength : 0) == 0)
				{
					if ((!StripLeading))
					{
						Cnt2 = (int)(SBUtils.__Global.Min(Value != null ? (int)Value.LongLength : 0, ValLength));
						SBUtils.__Global.SetLength(ref Value, ValLength + 1);
						SBUtils.__Global.SBMove(Value, 0, Value, 1, Cnt2);
						Value[0] = 0;
					}
					else
					{
						SBUtils.__Global.SetLength(ref Value, ValLength);
					}

				}
				else
				{
					SBUtils.__Global.SetLength(ref Value, ValLength);
				}

			}

		}

	}
}
namespace SBSftpHandler
{
	public class TElSFTPSSHSubsystemHandler : SBSSHHandlers.TElCustomSSHSubsystemHandler
	{
		private short FVersions;

		protected SBSftpServer.TElSFTPServer FServer;

		/// <summary>
		/// When true, NFinalize frees FServer after closing it; Initialize sets it when it creates
		/// its own server.
		/// </summary>
		protected bool FServerOwned;

		/// <summary>
		/// Hooked to the server's OnReceive: fills Buffer from the channel starting at offset 0, up
		/// to MaxSize bytes, and reports the count in Written.
		/// </summary>
		private void SftpServerReceive(object Sender, ref byte[] Buffer, int MaxSize, ref int Written)
		{
			Written = ReceiveData(ref Buffer, 0, MaxSize);
		}

		/// <summary>
		/// Hooked to OnSend: forwards the server's output bytes to the channel.
		/// </summary>
		private void SftpServerSend(object Sender, byte[] Buffer, int Offset, int Size)
		{
			SendData(Buffer, Offset, Size);
		}

		/// <summary>
		/// Runs until termination or disconnect: waits with WaitForInputData(100), rechecks both
		/// conditions, then calls FServer.DataAvailable repeatedly while ReceiveLength reports
		/// pending bytes, so the server pulls them through SftpServerReceive.
		/// </summary>
		protected override void Execute()
		{
			while ((!Terminated()) && (Connected))
			{
				WaitForInputData(100);
				if ((Terminated() || !Connected))
				{
					break;
				}

				while ((ReceiveLength() > 0 && !Terminated()) && (Connected))
				{
					FServer.DataAvailable();
				}

			}

		}

		/// <summary>
		/// Must run before Execute, which calls FServer directly. With no server assigned it
		/// creates one and takes ownership; the event hookups and Open then connect the server to
		/// this channel.
		/// </summary>
		protected override void Initialize()
		{
			if ((FServer == null))
			{
				SetServer(new SBSftpServer.TElSFTPServer(null));
				FServerOwned = true;
			}

			if ((FServer != null))
			{
				FServer.OnReceive += new SBSftpCommon.TElSFTPServerReceiveEvent(SftpServerReceive);
				FServer.OnSend += new SBSftpCommon.TElSFTPServerSendEvent(SftpServerSend);
				FServer.Open();
			}
			else
			{
				throw new SBSftpCommon.EElSFTPError("Server was not assigned");
			}

		}

		/// <summary>
		/// Closes the server even when it is not owned, frees it only if owned, and then runs the
		/// base cleanup.
		/// </summary>
		protected override void NFinalize()
		{
			if ((FServer != null))
			{
				FServer.Close();
				if ((FServerOwned))
				{
					object __temp_finallyvar_FServer = (object)FServer;
					SBUtils.__Global.FreeAndNil(ref __temp_finallyvar_FServer);
					FServer = (SBSftpServer.TElSFTPServer)(__temp_finallyvar_FServer);
				}

			}

			base.NFinalize();
		}

		/// <summary>
		/// Replaces the reference only; it neither closes nor frees a previous server and leaves
		/// FServerOwned unchanged.
		/// </summary>
		protected void SetServer(SBSftpServer.TElSFTPServer Value)
		{
			if ((FServer != Value))
			{
				FServer = Value;
			}

		}

		/// <summary>
		/// Always reports shtSynchronous.
		/// </summary>
		public override SBSSHHandlers.TSBSSHSubsystemHandlerType HandlerType()
		{
			SBSSHHandlers.TSBSSHSubsystemHandlerType Result = SBSSHHandlers.TSBSSHSubsystemHandlerType.shtSynchronous;
			return Result;
		}

		public TElSFTPSSHSubsystemHandler(SBSSHCommon.TElSSHTunnelConnection Connection, bool Delayed) : base(Connection, Delayed)
		{
			FServerOwned = false;
			FVersions = 120;
		}

		/// <summary>
		/// A null AServer leaves FServer unset, so Initialize will create and own one; a non-null
		/// one stays owned by the caller unless ServerOwned is set.
		/// </summary>
		public TElSFTPSSHSubsystemHandler(SBSSHCommon.TElSSHTunnelConnection Connection, bool Delayed, SBSftpServer.TElSFTPServer AServer) : base(Connection, Delayed)
		{
			if ((AServer != null))
			{
				FServer = AServer;
				FServerOwned = false;
			}

			FVersions = 120;
		}

		public SBSftpServer.TElSFTPServer Server
		{
			get
			{
				return FServer;
			}
		}

		/// <summary>
		/// Write-only; setting it true makes NFinalize free the server, including one passed to the
		/// constructor.
		/// </summary>
		public bool ServerOwned
		{
			set
			{
				FServerOwned = value;
			}
		}

	}
}
