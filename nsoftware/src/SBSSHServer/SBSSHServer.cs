/*
 * Builds and hashes the data that an SSH client signs during publickey or hostbased user
 * authentication, and provides big-integer padding and a fixed-algorithm 128-bit digest helper.
 * Global holds process-wide Diffie-Hellman group settings and size/generator tables, plus helpers
 * for byte search, length-prefixed integer encoding and mapping authentication method names to bit
 * flags. TElSSHServerTunnelConnection buffers outgoing channel data and releases it only as far as
 * the remote window and packet size allow, holding everything back while the parent server's
 * negotiation is in progress. The remaining classes are small holders for settings, pending key
 * material and forwarding targets.
 */
using System;
using System.IO.Compression;
using System.Linq;

using SBBaseClasses;
using SBSSHCommon;

#pragma warning disable 109
namespace SBSSHServer
{
	public partial class TElSSHServer : TElSSHClass
	{
		/// <summary>
		/// Input and output of GetUserAuthSignData; Src receives the assembled (unhashed) sign
		/// data, the other fields describe the request being verified.
		/// </summary>
		struct TUserAuthRequestInfo
		{
			public byte[] Src;
			public TElSSHServer Server;
			public byte[] Username;
			public byte[] ServiceName;
			public bool PublicKeyAuth;
			public byte[] AlgName;
			public byte[] KeyBlob;
			public byte[] ClientHostname;
			public byte[] ClientUsername;
		}


		/// <summary>
		/// Assembles session id and request fields into Req.Src, then hashes it. Request is passed
		/// by ref so the caller's struct keeps the assembled Src even when a hash is returned.
		/// </summary>
		private static byte[] GetUserAuthSignData(ref TUserAuthRequestInfo Request, int HashAlg)
		{
			ref var Req = ref Request;
			// Src starts as the 32-bit length of the session id, or 0 when there is none; the
			// session id bytes themselves are appended after Body is built.
			Req.Src = SBUtils.Global.GetBytes32((uint)(Request.Server.FSSH2Params.SessionID != null ? Request.Server.FSSH2Params.SessionID.Length : 0));
			byte[] Body;
			var lv_Username = SBSSHUtils.Global.WriteString(Request.Username, false);
			var lv_ServiceName = SBSSHUtils.Global.WriteString(Request.ServiceName, false);
			// User name and service name are each written as length-prefixed strings and joined,
			// with 50 passed as the leading argument of SBConcatArrays.
			Body = SBUtils.Global.SBConcatArrays(50, lv_Username, lv_ServiceName);
			SBUtils.Global.ReleaseArray(ref lv_Username);
			SBUtils.Global.ReleaseArray(ref lv_ServiceName);
			// PublicKeyAuth chooses the layout: publickey adds a true boolean, algorithm name and
			// key blob; hostbased adds algorithm name, key blob, client host name and client user
			// name.
			if (Request.PublicKeyAuth)
			{
				var lv_b = Body;
				var lv_Send = SBSSHUtils.Global.WriteString(SBSSHConstants.Global.SSH_CONST_BUF_PUBLICKEY, false);
				var lv_Tmp = SBSSHUtils.Global.WriteBoolean(true);
				var lv_AlgName = SBSSHUtils.Global.WriteString(Request.AlgName, false);
				var lv_KeyBlob = SBSSHUtils.Global.WriteString(Request.KeyBlob, false);
				Body = SBUtils.Global.SBConcatMultipleArrays(new byte[][]{lv_b, lv_Send, lv_Tmp, lv_AlgName, lv_KeyBlob});
				SBUtils.Global.ReleaseArray(ref lv_b);
				SBUtils.Global.ReleaseArray(ref lv_Send);
				SBUtils.Global.ReleaseArray(ref lv_Tmp);
				SBUtils.Global.ReleaseArray(ref lv_AlgName);
				SBUtils.Global.ReleaseArray(ref lv_KeyBlob);
			}
			else
			{
				var lv_b2 = Body;
				var lv_Send = SBSSHUtils.Global.WriteString(SBSSHConstants.Global.SSH_CONST_BUF_HOSTBASED, false);
				var lv_AlgName = SBSSHUtils.Global.WriteString(Request.AlgName, false);
				var lv_KeyBlob = SBSSHUtils.Global.WriteString(Request.KeyBlob, false);
				var lv_ClientHostname = SBSSHUtils.Global.WriteString(Request.ClientHostname, false);
				var lv_ClientUsername = SBSSHUtils.Global.WriteString(Request.ClientUsername, false);
				Body = SBUtils.Global.SBConcatMultipleArrays(new byte[][]{lv_b2, lv_Send, lv_AlgName, lv_KeyBlob, lv_ClientHostname, lv_ClientUsername});
				SBUtils.Global.ReleaseArray(ref lv_b2);
				SBUtils.Global.ReleaseArray(ref lv_Send);
				SBUtils.Global.ReleaseArray(ref lv_AlgName);
				SBUtils.Global.ReleaseArray(ref lv_KeyBlob);
				SBUtils.Global.ReleaseArray(ref lv_ClientHostname);
				SBUtils.Global.ReleaseArray(ref lv_ClientUsername);
			}
			var lv_Req_Src = Req.Src;
			var lv_SessionID = Request.Server.FSSH2Params.SessionID;
			// Final layout is session id length, session id bytes, then Body; the order matters
			// because the signature is checked over exactly these bytes.
			Req.Src = SBUtils.Global.SBConcatArrays(lv_Req_Src,lv_SessionID,Body);
			SBUtils.Global.ReleaseArray(ref lv_SessionID);
			SBUtils.Global.ReleaseArray(ref lv_Req_Src);
			SBUtils.Global.ReleaseArray(ref Body);

			// HashAlg 29182 returns the raw concatenation; any other value is used as the
			// algorithm id for TElHashFunction with the server's crypto provider manager.
			if (HashAlg != 29182)
			{
				SBHashFunction.TElHashFunction hfunc = new SBHashFunction.TElHashFunction(HashAlg, null, Request.Server.FCryptoProviderManager, null);
				try
				{
					hfunc.Update(Req.Src);
					return hfunc.Finish();
				}
				finally
				{
					// The hash object is freed in finally, so it is released even if Update or
					// Finish throws.
					object lv_hfunc = hfunc;
					SBUtils.Global.FreeAndNil(ref lv_hfunc);
					hfunc = (SBHashFunction.TElHashFunction)lv_hfunc;
				}
			}
			else
				return Req.Src;
		}


		/// <summary>
		/// Loads Buf into A, then, when P is given, widens A to P's digit count by clearing the new
		/// high digits.
		/// </summary>
		private  static void BufferToPaddedLInt(byte[] Buf, ref SBMath.TLInt A, SBMath.TLInt P)
		{
			var localBuf = Buf;
			SBUtils.Global.PointerToLInt(ref A, localBuf);
			if (P != null)
			{
				int lv_i;
                int lv_Stop;
                // Example: A.Length 3, P.Length 5 gives lv_i 4 and lv_Stop 6, clearing Digits[3]
                // and Digits[4]. When A already has P.Length or more digits nothing is cleared.
                lv_i = A.Length + 1;
				lv_Stop = P.Length;
				if (lv_i <= lv_Stop)
				{
					lv_Stop++;
					do
					{
						A.Digits[lv_i - 1] = 0;
						lv_i++;
					} while (lv_i != lv_Stop);
				}
				// Set even when A had more digits than P, so Length always ends equal to P.Length.
				A.Length = P.Length;
			}
		}

		/// <summary>
		/// Hashes Buffer with algorithm id 28930 and copies the output into a 128-bit digest struct
		/// from offset 0.
		/// </summary>
		private static SBTypes.TMessageDigest128 ComputeMD5Digest(byte[] Buffer)
		{
			SBHashFunction.TElHashFunction hash = new SBHashFunction.TElHashFunction(28930, null);
			byte[] dw = null;
			SBTypes.TMessageDigest128 result = default(SBTypes.TMessageDigest128);
			try
			{
				hash.Update(Buffer);
				dw = hash.Finish();
				SBUtils.Global.ByteArrayToDigest128(dw, 0, ref result);
				return result;
			}
			finally
			{
				// Both the intermediate byte array and the hash object are released whether or not
				// hashing succeeds.
				SBUtils.Global.ReleaseArray(ref dw);
				object lv_hash = hash;
				SBUtils.Global.FreeAndNil(ref lv_hash);
				hash = (SBHashFunction.TElHashFunction)lv_hash;
			}
		}
	}


	public class Global
    {
        /// <summary>
        /// -1 by default; read elsewhere as the index of a custom DH group.
        /// </summary>
        public static int G_CustomDHGroupIndex = -1;

        public static bool G_EnforceStrictServiceOrder = false;

        /// <summary>
        /// Lower and upper bounds, in bits, for DH group sizes; defaults 2048 and 8192.
        /// </summary>
        public static int G_MinDHGroupSize = 2048;

        public static int G_MaxDHGroupSize = 8192;

        internal static readonly SBConstants.TByteArrayConst SSH_BUFFER_SECURE_SHELL = "SSH Secure Shell";

        internal static readonly SBConstants.TByteArrayConst SSH_BUFFER_FSECURE_CLIENT = "3.2.0 F-Secure SSH Windows Client";

        /// <summary>
        /// Incremented only by TickCounter, one per call.
        /// </summary>
        internal static long G_TickCounter;

        /// <summary>
        /// Group sizes in bits, non-decreasing from 1024 to 8192.
        /// </summary>
        internal static readonly int[] SSH_MODULI_SIZES = new int[] { 1024, 1024, 1024, 1024, 1024, 1024,
            1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024,
            1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024, 1024,
            1024, 1024, 1024, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536,
            1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536, 1536,
            1536, 1536, 1536, 1536, 1536, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048,
            2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048,
            2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 2048, 3072, 3072, 3072, 3072, 3072, 3072, 3072,
            3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072,
            3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 3072, 4096,
            4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096,
            4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 4096, 6144, 6144,
            6144, 6144, 6144, 6144, 6144, 6144, 6144, 6144, 6144, 6144, 6144, 6144, 7680, 7680, 7680, 7680,
            7680, 7680, 7680, 7680, 7680, 7680, 7680, 7680, 7680, 7680, 7680, 8192, 8192, 8192, 8192, 8192,
            8192, 8192, 8192, 8192, 8192, 8192, 8192, 8192, 8192, 8192, 8192};

        /// <summary>
        /// Generator values; every entry is 2 or 5.
        /// </summary>
        internal static readonly int[] SSH_GENERATORS = new int[] { 5, 2, 2, 5, 2, 5, 2, 2, 2, 2, 2, 2, 5, 2,
            5, 2, 5, 2, 5, 2, 2, 2, 5, 2, 2, 2, 2, 2, 5, 5, 5, 5, 2, 5, 2, 5, 5, 5, 2, 2, 5, 2, 2, 5, 2, 2, 2,
            2, 5, 5, 2, 2, 5, 5, 2, 5, 2, 2, 2, 2, 2, 2, 2, 5, 2, 2, 5, 5, 2, 5, 5, 5, 5, 2, 5, 2, 5, 5, 5, 2,
            5, 5, 2, 5, 2, 2, 5, 2, 2, 5, 2, 2, 5, 2, 5, 2, 5, 2, 2, 5, 2, 5, 2, 5, 2, 5, 5, 5, 2, 2, 2, 5, 2,
            2, 2, 2, 5, 2, 2, 2, 2, 2, 5, 2, 2, 5, 2, 2, 2, 2, 2, 5, 5, 2, 5, 2, 2, 2, 2, 2, 2, 2, 5, 5, 2, 2,
            2, 5, 2, 2, 2, 2, 2, 2, 5, 2, 5, 2, 2, 2, 5, 2, 2, 2, 2, 5, 5, 2, 2, 5, 2, 5, 2, 2, 2, 2, 2, 2, 2,
            2, 2, 5, 2, 2, 2, 2, 2, 2, 2, 5, 2, 5, 2, 2, 2, 2, 5, 5, 5, 5, 2, 5, 2, 5, 5, 2, 2, 5, 2, 5, 2, 2,
            5, 5, 5, 2, 2, 2, 5, 2, 2, 5, 2, 5, 5, 5, 2, 5 };

        internal static void TickCounter()
        {
            G_TickCounter += 1;
        }


        /// <summary>
        /// Returns the first offset in Str where the first SubStrSize bytes of SubStr occur, or -1.
        /// Example: Size 10 and SubStrSize 3 test offsets 0 through 7; if SubStrSize exceeds Size
        /// the loop never runs and -1 is returned.
        /// </summary>
        internal static int MemPos(byte[] SubStr, int SubStrSize, byte[] Str, int Size)
        {
            int MemPos;
            int lv_Size;
            int lv_i;
            int lv_Last;
            var localSubStr = SubStr;
            var localStr = Str;
            MemPos = -1;
            lv_Size = Size - SubStrSize;
            for (lv_i = 0, lv_Last = lv_Size; lv_i <= lv_Last; lv_i++)
            {
                if (SBUtils.Global.CompareMem(localSubStr, 0, localStr, lv_i, SubStrSize))
                {
                    MemPos = lv_i;
                    break;
                }
            }

            return MemPos;
        }

        /// <summary>
        /// Returns A when the two are equal.
        /// </summary>
        internal static int Max(int A, int B)
        {
            return A >= B ? A : B;
        }

        /// <summary>
        /// Writes S with a 4-byte big-endian length prefix, inserting a zero byte when the top bit
        /// of the first byte is set so the value reads as non-negative.
        /// </summary>
        internal static byte[] WriteInt(byte[] S)
        {
            int I;
            bool NeedPrefix;
            byte[] ByteZero;
            byte[] Prefix = null;
            byte[] result;
            int SLen;
            byte[] localS = S;
            I = S != null ? localS.Length : 0;
            NeedPrefix = false;
            SLen = S != null ? localS.Length : 0;
            // Example: S = {0x80, 0x01} gives I = 3 and output 00 00 00 03 00 80 01. An empty or
            // null S gives a length of 0.
            if ((SLen > 0) && (S[0] >= 128))
            {
                I++;
                NeedPrefix = true;
            }

			SBUtils.Global.SetLength(ref Prefix, 4);
            Prefix[0] = (byte)(I >> 24);
            Prefix[1] = (byte)((I >> 16) & 255);
            Prefix[2] = (byte)((I >> 8) & 255);
            Prefix[3] = (byte)(I & 255);
            if (NeedPrefix)
            {
                ByteZero = SBUtils.Global.GetByteArrayFromByte(0);
                result = SBUtils.Global.SBConcatMultipleArrays(new byte[][]{Prefix, ByteZero, S});
                SBUtils.Global.ReleaseArray(ref ByteZero);
            }
            else
				result = SBUtils.Global.SBConcatArrays(Prefix, S);
            SBUtils.Global.ReleaseArray(ref Prefix);
            return result;
        }

        /// <summary>
        /// Maps an authentication method name to a distinct flag: none 0, publickey 2, password 4,
        /// hostbased 8, keyboard-interactive 16. Unknown names give -1, so callers must tell -1
        /// apart from the 0 for none.
        /// </summary>
        internal static int LookupAuthMethod(byte[] n)
        {
            int Result;
            Result = -1;
            if (SBUtils.Global.CompareContent(n, SBSSHConstants.Global.SSH_CONST_BUF_NONE))
                Result = 0;
            else if (SBUtils.Global.CompareContent(n, SBSSHConstants.Global.SSH_CONST_BUF_PUBLICKEY))
                Result = 2;
            else if (SBUtils.Global.CompareContent(n, SBSSHConstants.Global.SSH_CONST_BUF_PASSWORD))
                Result = 4;
            else if (SBUtils.Global.CompareContent(n, SBSSHConstants.Global.SSH_CONST_BUF_HOSTBASED))
                Result = 8;
            else if (SBUtils.Global.CompareContent(n, SBSSHConstants.Global.SSH_CONST_BUF_KEYBOARD_INTERACTIVE))
                Result = 16;
            return Result;
        }
    }

	public class TElSSHServerTunnelConnection : TElSSHTunnelConnection
    {
        internal bool FServerPF;
        internal bool FX11F;
        internal string FX11Host;
        internal int FX11Port;

        internal bool FSessionRequested;

        internal bool FSessionCompleted;

        /// <summary>
        /// Set when data was buffered instead of sent because the parent server's negotiation was
        /// in progress.
        /// </summary>
        internal bool FAppDataCachedDuringKeyRenegotiation;

        /// <summary>
        /// The Do* overrides only forward to the base class.
        /// </summary>
        protected internal override void DoData(byte[] Buffer)
        {
            base.DoData(Buffer);
        }

        protected internal override void DoExtendedData(byte[] Buffer)
        {
            base.DoExtendedData(Buffer);
        }

        protected internal override void DoClose(TSSHCloseType CloseType)
        {
            base.DoClose(CloseType);
        }

        protected internal override void DoWindowChanged(int Cols, int Rows, int Width, int Height)
        {
            base.DoWindowChanged(Cols, Rows, Width, Height);
        }

        protected internal override void DoEOF(ref bool CloseChannel)
        {
            base.DoEOF(ref CloseChannel);
        }

        /// <summary>
        /// These properties expose base-class state through Get/Set calls; InternalType and
        /// InternalState are write-only and CloseType and SendEOFWhenDataIsSent are read-only.
        /// </summary>
        protected internal new TElSSHClass Parent
        {
            get
            {
                return base.GetParent();
            }
            set
            {
                base.SetParent(value);
            }
        }


        protected internal new uint LocalChannel
        {
            get
            {
                return base.GetLocalChannel();
            }
            set
            { 
                base.SetLocalChannel(value);
            }
        }

        protected internal new uint RemoteChannel
        {
            get
            {
                return base.GetRemoteChannel();
            }
            set
            {
                base.SetRemoteChannel(value);
            }
        }

        protected internal new bool LocalChannelClosed
        {
            get
            {
                return base.GetLocalChannelClosed();
            }
            set
            {
                base.SetLocalChannelClosed(value);
            }
        }

        protected internal new bool RemoteChannelClosed
        {
            get
            {
                return base.GetRemoteChannelClosed();
            }
            set
            {
                base.SetRemoteChannelClosed(value);
            }
        }

        protected internal new int InternalType
        {
 
            set
            { 
                base.SetInternalType(value);
            }
        }

        protected internal new int InternalState
        {
 
            set
            { 
                base.SetInternalState(value);
            }
        }

        protected internal new TSSHCloseType CloseType
        {
            get
            {
                return base.GetCloseType();
            }
        }

        protected internal new uint WindowSize
        {
            get
            { 
                return base.GetWindowSize();
            }
            set
            { 
                base.SetWindowSize(value);
            }
        }

        protected internal new int MaxPacketSize
        { 
            get
            {
                return base.GetMaxPacketSize();
            }
            set
            { 
                base.SetMaxPacketSize(value);
            }
        }

        protected internal new int LocalWindowSize
        { 
            get
            { 
                return base.GetLocalWindowSize();
            }
            set
            { 
                base.SetLocalWindowSize(value);
            }
        }

        protected internal new bool CloseWhenDataIsSent
        { 
            get
            { 
                return base.GetCloseWhenDataIsSent();
            }
            set
            { 
                base.SetCloseWhenDataIsSent(value);
            }
        }

        protected internal new bool SendEOFWhenDataIsSent
        {
            get
            {
                return base.GetSendEOFWhenDataIsSent();
            }
        }


        public override void SendData(byte[] Buffer)
        {
            // A null Buffer is sent as a zero-length write.
            SendData(Buffer, 0, Buffer != null ? Buffer.Length : 0);
        }


        public override void SendData(byte[] Buffer, int Offset, int Size)
        {
            TElSSHServerTunnelConnection lv_Conn;
            var lv_Dumper = SBDumper.Global.Dumper;
            if (lv_Dumper != null && lv_Dumper.Level != 0)
                lv_Dumper.WriteString("TElSSHServerTunnelConnection.SendData()");
            lv_Conn = this;
            // FLockFlag marks the call as in progress; if FDirtyFlag gets set during it, the final
            // block disposes the connection only after the lock is lowered.
            FDirtyFlag = false;
            FLockFlag = true;
            try
            {
                // Data written after either side closed or after EOF is silently dropped.
                if (lv_Conn.LocalChannelClosed || lv_Conn.RemoteChannelClosed || lv_Conn.EOFSent)
                    return;
                ((TElSSHServer)lv_Conn.Parent).GetSharedResource().WaitToWrite();
                try
                {
                    uint lv_Cnt;
                    uint lv_Len;
                    lv_Len = (uint)GetWindowBufferLength();
                    // The whole new block is appended to the window buffer first, so older
                    // buffered bytes always go out before it.
                    SetWindowBufferLength((int)lv_Len + Size);
                    SBUtils.Global.SBMove(Buffer, Offset, FWindowBuffer, (int)lv_Len, Size);
                    if (!((TElSSHServer)lv_Conn.Parent).FNegotiationInProgress)
                    {
                        // Drains in chunks limited by the remote window and max packet size.
                        // Example: 10000 buffered, window 6000, max packet 4096 sends 4096 then
                        // 1904, leaving 4000 buffered and window 0.
                        while ((GetWindowBufferLength() > 0) && (lv_Conn.WindowSize != 0))
                        {
                            lv_Cnt = SBUtils.Global.Min((uint)GetWindowBufferLength(), lv_Conn.WindowSize);
                            lv_Cnt = SBUtils.Global.Min(lv_Cnt, (uint)lv_Conn.MaxPacketSize);
                            if (lv_Cnt > 0)
                            {
                                ((TElSSHServer)lv_Conn.Parent).SendTunnelData(lv_Conn.RemoteChannel, FWindowBuffer, 0,
                                    (int)lv_Cnt);
                                SBUtils.Global.SBMove(FWindowBuffer, (int)lv_Cnt, FWindowBuffer, 0, GetWindowBufferLength() - (int)lv_Cnt);
                                SetWindowBufferLength(GetWindowBufferLength() - (int)lv_Cnt);
                                lv_Conn.WindowSize = lv_Conn.WindowSize - lv_Cnt;
                            }
                        }

                        // EOF and close happen only once the buffer is fully drained, so no queued
                        // data is cut off.
                        if (lv_Conn.SendEOFWhenDataIsSent && (GetWindowBufferLength() == 0))
                        {
                            ((TElSSHServer)lv_Conn.Parent).SendTunnelEOF(lv_Conn.RemoteChannel);
                            FEOFSent = true;
                        }

                        if (lv_Conn.CloseWhenDataIsSent && (GetWindowBufferLength() == 0))
                        {
                            DoClose(TSSHCloseType.ctReturn);
                            ((TElSSHServer)lv_Conn.Parent).CloseTunnel(this, false);
                        }
                    }
                    else
                    {
                        // While negotiation runs nothing is sent; the data stays in the window
                        // buffer and this flag records that.
                        FAppDataCachedDuringKeyRenegotiation = true;
                    }
                }
                finally
                {
                    ((TElSSHServer)lv_Conn.Parent).GetSharedResource().Done();
                }
            }
            finally
            {
                FLockFlag = false;
                if (FDirtyFlag)
                    lv_Conn.Dispose();
            }
        }

        public override void SendData(byte[] Buffer1, int Offset1, int Size1, byte[] Buffer2, int Offset2, int Size2)
        {
            // The two-buffer overload is not supported here and always throws.
            throw new EElSSHError("Unsupported feature");
        }

        public override void SendExtendedData(byte[] Buffer)
        {
            SendExtendedData(Buffer, 0, Buffer != null ? Buffer.Length : 0);
        }


        public override void SendExtendedData(byte[] Buffer, int Offset, int Size)
        {
            TElSSHServerTunnelConnection lv_Conn;
            lv_Conn = this;
            FDirtyFlag = false;
            FLockFlag = true;
            try
            {
                // Unlike SendData, this does not check EOFSent.
                if (lv_Conn.LocalChannelClosed || lv_Conn.RemoteChannelClosed)
                    return;
                ((TElSSHServer)lv_Conn.Parent).GetSharedResource().WaitToWrite();
                try
                {
                    uint lv_Cnt, lv_Len;
                    if (!((TElSSHServer)lv_Conn.Parent).FNegotiationInProgress)
                    {
                        // Previously buffered extended data is flushed first, limited by the
                        // window only, to keep byte order.
                        if (GetExtWindowBufferLength() > 0)
                        {
                            lv_Cnt = SBUtils.Global.Min((uint)GetExtWindowBufferLength(), lv_Conn.WindowSize);
                            if (lv_Cnt > 0)
                            {
                                ((TElSSHServer)lv_Conn.Parent).SendTunnelExtendedData(lv_Conn.RemoteChannel,
                                    FExtWindowBuffer, 0, (int)lv_Cnt);
                                SBUtils.Global.SBMove(FExtWindowBuffer, (int)lv_Cnt, FExtWindowBuffer, 0,
                                    GetExtWindowBufferLength() - (int)lv_Cnt);
                                SetExtWindowBufferLength(GetExtWindowBufferLength() - (int)lv_Cnt);
                                lv_Conn.WindowSize = lv_Conn.WindowSize - lv_Cnt;
                            }
                        }

                        // New data is then sent straight from the caller's buffer up to the
                        // remaining window, and the unsent tail is appended to the extended
                        // buffer. Example: window 100, 30 buffered, Size 200 sends 30, then 70,
                        // and buffers 130.
                        lv_Cnt = SBUtils.Global.Min((uint)Size, lv_Conn.WindowSize);
                        if (lv_Cnt > 0)
                        {
                            ((TElSSHServer)lv_Conn.Parent).SendTunnelExtendedData(lv_Conn.RemoteChannel, Buffer,
                                Offset, (int)lv_Cnt);
                            lv_Conn.WindowSize = lv_Conn.WindowSize - lv_Cnt;
                        }

                        lv_Len = (uint)GetExtWindowBufferLength();
                        SetExtWindowBufferLength((int)lv_Len + Size - (int)lv_Cnt);
                        SBUtils.Global.SBMove(Buffer, Offset + (int)lv_Cnt, FExtWindowBuffer, (int)lv_Len,
                            Size - (int)lv_Cnt);
                    }
                    else
                    {
                        // During negotiation, extended data is placed in the extended buffer,
                        // not the normal window buffer.
                        lv_Len = (uint)GetExtWindowBufferLength();
                        SetExtWindowBufferLength((int)lv_Len + Size);
                        SBUtils.Global.SBMove(Buffer, Offset, FExtWindowBuffer, (int)lv_Len, Size);
                        FAppDataCachedDuringKeyRenegotiation = true;
                    }
                }
                finally
                {
                    ((TElSSHServer)lv_Conn.Parent).GetSharedResource().Done();
                }
            }
            finally
            {
                FLockFlag = false;
                if (FDirtyFlag)
                    lv_Conn.Dispose();
            }
        }

        /// <summary>
        /// True only when both channel ends are open, no EOF was sent, and buffered data is smaller
        /// than the remote window.
        /// </summary>
        public override bool CanSend()
        {
            TElSSHServerTunnelConnection lv_Conn;
            bool lv_Result;
            lv_Conn = this;
            lv_Result = ((!lv_Conn.LocalChannelClosed && !lv_Conn.RemoteChannelClosed) &&
                         ((uint)GetWindowBufferLength() < lv_Conn.WindowSize)) && !lv_Conn.EOFSent;
            return lv_Result;
        }

        public override int GetWindowBufferLength()
        {
            var result = base.GetWindowBufferLength();
            return result;
        }

        public override int GetExtWindowBufferLength()
        {
            var result = base.GetExtWindowBufferLength();
            return result;
        }
    }

    /// <summary>
    /// Defaults: status code -1, empty status string, inner hash not tied to the key exchange hash.
    /// </summary>
    public class TElSSHServerAdditionalSettings : TSBDisposableBase
    {
		protected internal int FOperationStatusCode;
        protected internal string FOperationStatusString;

        protected internal bool FUseKexHashAlgorithmForInnerHash;

        public TElSSHServerAdditionalSettings() : base()
		{
			FOperationStatusCode = -1;
            FOperationStatusString = "";
            FUseKexHashAlgorithmForInnerHash = false;
		}

        /// <summary>
        /// Read-only from outside; only code with access to the protected internal field can change
        /// it.
        /// </summary>
        public bool UseKexHashAlgorithmForInnerHash 
		{
			get	
			{
				return FUseKexHashAlgorithmForInnerHash;
			}
		}
    }

    /// <summary>
    /// Groups six byte arrays; the class has no behavior of its own.
    /// </summary>
    internal class TElSSHPendingKeys
    {
        internal byte[] IVCS;

        internal byte[] IVSC;

        internal byte[] EKCS;

        internal byte[] EKSC;

        internal byte[] IKCS;

        internal byte[] IKSC;
    }

    /// <summary>
    /// Holds a host and port pair for a forwarding entry.
    /// </summary>
    internal class TElSSHServerForwarding : TSBDisposableBase
    {
        internal string Host;

        internal int Port;
	}
}
