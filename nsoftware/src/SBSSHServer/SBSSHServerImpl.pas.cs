/*
 * Converts SSH public key blobs to TElSSHKey objects and back, and supplies the server's event
 * hooks, forwarding bookkeeping, construction, teardown and session start. KeyBlob2Key and
 * GetKeyBlob first try each registered auth handler in index order and use the built-in formats
 * only when none of them answers. The Do* methods pass each decision to an optional event handler
 * and return a fixed default when none is assigned. Open and OpenServerForwarding change
 * connection state only while holding FSharedResource for writing, and always release it in a
 * finally block.
 */
using System;
using SBConstants;
using SBRandom;
using SBSHA1;
using SBMD5;
using SBSHA2;
using SBCrypto;
using SBDHByteArray;
using SBEncoding;
using SBDSA;
using SBRSA;
using SBECC;
using SBSSHKeyStorage;
using SBSSHConstants;
using SBConverter;
using SBUtils;
using SBBaseClasses;
using SBSharedResource;
using SBCustomCertStorage;
using SBSimpleSymmetricCrypto;
using SBSSHCiphers;
using SBSSHCompression;
using SBSSHKEXAlgorithms;
using SBSSHCommon;
using SBSSHShellChannel;
using SBSSHTunnelChannel;
using SBSSHSFTPChannel;
using SBSSHSession;
using SBPKIUtils;
using SBSessionCache;
using SBSSHLoopbackChannel;
using SBSSHAuthentication;
using SBFIPS;
using SBSSHPacketStorages;
using SBSSHDataSpools;
using SBSSHDHKEXKeyPairStorages;
using SBSSHServerCommon;
using SBSSHServerAuthHandler;
using SBSSHServerTunnelChannel;
using SBSSHTerm;
using SBWinsock;
using SBX509;
using SBOCSPClient;
using SBOCSPStorage;

namespace SBSSHServer
{
	public partial class TElSSHServer : TElSSHClass
	{
		/// <summary>
		/// Parses a wire-format key blob: a 4-byte length and algorithm name, then
		/// algorithm-specific fields read from Index onward. X.509 chain blobs also push every
		/// certificate into CertStorage and every OCSP response into OCSPStorage when these are
		/// non-null. Throws EElSSHError for unknown algorithms and malformed chains.
		/// </summary>
		protected internal TElSSHKey KeyBlob2Key(byte[] Blob, TElCustomCertStorage CertStorage 
			, TElOCSPResponseStorage OCSPStorage )
		{
			// Scratch slots for the parsed fields; the ECDSA branch uses all four, splitting the
			// point in p[1] into p[2] and p[3].
			byte[][] p = new byte[5][];
			int Index;
			int I;
			int Len;
			TElSSHAuthHandler AuthHandler;
			int WS;
			object tempObj;
			TElSSHKey Result = null;

			Len = 0;
			Index = 0;

			int BlobLen;
			if (Blob != null)
				BlobLen = Blob.Length;
			else
				BlobLen = 0;

			// WS is the end bound for every read until the ECDSA branch reuses it as the
			// coordinate length.
			WS = BlobLen;
			
			string Algo = SBSSHUtils.__Global.ReadString(Blob, Index , WS);
			
			int AlgoLen;
			if (Algo != null)
				AlgoLen = Algo.Length;
			else
				AlgoLen = 0;

			// Skips the 4-byte length prefix plus the name, so Index points at the first key
			// field; a 7-character name such as ssh-rsa moves Index to 11.
			Index = Index + (AlgoLen + 4);
			
			// Handlers are asked in index order until GetAuthHandler returns null or one returns a
			// key; each gets the whole blob, not the offset.
			I = 0;
			do
			{
				AuthHandler = GetAuthHandler(I);
				I++;

				if (AuthHandler != null)
					Result = AuthHandler.KeyBlobToKey(Algo, Blob);
			}
			while(!((AuthHandler == null) || (Result != null)));

			if (Result != null)
				return Result;

			if (SBUtils.__Global.CompareStr(Algo, "ssh-dss") == 0)
			{
				// DSS keys hold four fields, stored as P, Q, G and Y in that order.
				for (I = 0; I <= 3; I++)
				{
					p[I] = SBSSHUtils.__Global.ReadSSH2MPInt(Blob, Index , WS, ref Len);
					
					int PartLen;
					if (p[I] != null)
						PartLen = p[I].Length;
					else
						PartLen = 0;
					// ReadSSH2MPInt sets Len by ref, and the offset moves past the returned bytes
					// plus Len.
					Index = Index + (PartLen + Len);
				}

				Result = new TElSSHKey();

				Result.DSSP = p[0];
				Result.DSSQ = p[1];
				Result.DSSG = p[2];
				Result.DSSY = p[3];
				Result.Algorithm = (int)(TSSHKeyAlgorithmType.atDSS);
			}
			else if (SBUtils.__Global.CompareStr(Algo, "ssh-rsa") == 0)
			{
				// RSA blobs carry the exponent before the modulus, matching the order GetKeyBlob
				// writes them.
				for (I = 0; I <= 1; I++)
				{
					p[I] = SBSSHUtils.__Global.ReadSSH2MPInt(Blob, Index, WS, ref Len);

					int PartLen;
					if (p[I] != null)
						PartLen = p[I].Length;
					else
						PartLen = 0;

					Index = Index + (PartLen + Len);
				}

				Result = new TElSSHKey();

				Result.RSAPublicExponent = p[0];
				Result.RSAPublicModulus = p[1];
				Result.Algorithm = (int)(TSSHKeyAlgorithmType.atRSA);
			}
			else if ((SBUtils.__Global.CompareStr(Algo, "x509v3-sign-rsa") == 0) ||
				(SBUtils.__Global.CompareStr(Algo, "x509v3-sign-dss") == 0))
			{
				// The older certificate format is a single certificate that runs from Index to the
				// end of the blob, with no count or length of its own.
				TElX509Certificate Cert;

				Cert = new TElX509Certificate((TSBComponentBase)null);
				try
				{
					// The key is imported before the finally frees the certificate, so Result
					// never refers to Cert.
					Cert.LoadFromBuffer(Blob, Index, WS - Index);
					Result = new TElSSHKey();
					Result.Import(Cert);
				}
				finally
				{
					tempObj = Cert;
					SBUtils.__Global.FreeAndNil(ref tempObj);
					Cert = (TElX509Certificate)tempObj;
				}
			}
			else if (SBStrUtils.__Global.StringIndexOf(Algo, "ecdsa-sha2-") == 0)
			{
				int curveId;
				string curveId2,tmp;

				curveId = -1;
				// Drops the 11-character "ecdsa-sha2-" prefix, so the remainder is the curve name.
				curveId2 = SBStrUtils.__Global.StringSubstring(Algo, 11);
				// Only the first 14 entries of SSH2CurveIdentifierStrings are searched, and the
				// matching index becomes CurveID.
				for (Len = 0; Len <= 13; Len++)
				{
					tmp = SBSSHConstants.__Global.SSH2CurveIdentifierStrings[Len];
					if (SBUtils.__Global.CompareStr(curveId2, tmp) == 0)
					{
						curveId = Len;
						break;
					}
				}

				if (curveId == -1)
				{
					throw new EElSSHError("Unsupported key type");
				}

				// The first field is the curve name repeated inside the blob and is not checked;
				// the second is the encoded point.
				for (I = 0; I <= 1; I++)
				{
					p[I] = SBSSHUtils.__Global.ReadSSH2MPInt(Blob, Index , WS, ref Len);

					int PartLen;
					if (p[I] != null)
						PartLen = p[I].Length;
					else
						PartLen = 0;

					Index = Index + (PartLen + Len);
				}

				Result = new TElSSHKey();
				Result.CurveID = curveId;

				// Only points that start with 0x04, followed by X and then Y, are accepted; empty
				// or other encodings throw.
				if ((p[1] == null) || (p[1].Length == 0) || (p[1][0] != 4))
				{
					throw new EElSSHError("Unsupported key type");
				}

				int PointLen;
				if (p[1] != null)
					PointLen = p[1].Length;
				else
					PointLen = 0;

				// Each coordinate is half of what follows the 0x04 byte: a 65-byte point gives
				// (65-1)>>1 = 32, so X is bytes 1..32 and Y is bytes 33..64.
				WS = (PointLen - 1) >> 1;
				
				SBUtils.__Global.SetLength(ref p[2], WS);
				SBUtils.__Global.SetLength(ref p[3], WS);
				SBUtils.__Global.SBMove(p[1], 1, p[2], 0, WS);
				SBUtils.__Global.SBMove(p[1], 1 + WS, p[3], 0, WS);
				Result.ECCQX = p[2];
				Result.ECCQY = p[3];
				Result.Algorithm = (int)(TSSHKeyAlgorithmType.atECDSA);
			}
			else if (SBUtils.__Global.CompareStr(Algo, "ssh-ed25519") == 0 || SBUtils.__Global.CompareStr(Algo, "ssh-ed448") == 0)
			{
				Result = new TElSSHKey();
				Result.Algorithm = (int)(TSSHKeyAlgorithmType.atEdDSA);

				if (SBUtils.__Global.CompareStr(Algo, "ssh-ed25519") == 0)
					Result.CurveID = (int)(TSSH2CurveIdentifier.secp_25519_N);
				else
					Result.CurveID = (int)(TSSH2CurveIdentifier.secp_448_N);

				// EdDSA blobs carry a single field, the raw public key.
				Result.EdPublic = SBSSHUtils.__Global.ReadSSH2MPInt(Blob, Index , WS, ref Len);
			}
			else if ((SBStrUtils.__Global.StringIndexOf(Algo, "x509v3-ssh-") == 0) || (SBStrUtils.__Global.StringIndexOf(Algo, "x509v3-ecdsa-sha2-") == 0) || (SBStrUtils.__Global.StringEquals(Algo, "x509v3-rsa2048-sha256")))
			{
				int CertCount;
				int CertLen;
				int CRLCount;
				TElX509Certificate Cert;
				TElOCSPResponse ocsp;

				// The chain form starts with a 4-byte certificate count, which must be between 1
				// and 1000.
				CertCount = (int)(SBSSHUtils.__Global.ReadLength(Blob, Index, 4));

				if ((CertCount == 0) || (CertCount > 1000))
				{
					throw new EElSSHError("Wrong request format");
				}

				Index += 4;
				for (Len = 0; Len <= CertCount - 1; Len++)
				{
					// Each certificate needs at least 4 bytes left for its length before that
					// length is read.
					if (WS - Index < 4)
					{
						throw new EElSSHError("Wrong request format");
					}
					CertLen = (int)(SBSSHUtils.__Global.ReadLength(Blob, Index, 4));
					Index += 4;
					// A certificate may be at most 32768 bytes and must fit in what remains of the
					// blob.
					if ((CertLen < 0) || (CertLen > 32768) || (CertLen > WS - Index))
					{
						throw new EElSSHError("Wrong request format");
					}

					Cert = new TElX509Certificate((TSBComponentBase)null);
					try
					{
						Cert.LoadFromBuffer(Blob, Index, CertLen);
						Index += CertLen;

						// The certificate is handed to the storage before the finally below frees
						// this local instance.
						if (CertStorage != null)
							CertStorage.Add(Cert, true);

						// Only the first certificate in the chain supplies the returned key; the
						// rest only fill CertStorage.
						if (Len == 0)
						{
							Result = new TElSSHKey();
							Result.Import(Cert);
						}
					}
					finally
					{
						tempObj = Cert;
						SBUtils.__Global.FreeAndNil(ref tempObj);
						Cert = (TElX509Certificate)tempObj;
					}
				}

				// The OCSP section is optional: with fewer than 4 bytes left, its count is taken
				// as zero.
				if (WS - Index >= 4)
					CRLCount = (int)(SBSSHUtils.__Global.ReadLength(Blob, Index, 4));
				else
					CRLCount = 0;
				// There may be no more OCSP responses than certificates, and never more than 1000.
				if ((CRLCount < 0) || (CRLCount > 1000) || (CRLCount > CertCount))
				{
					throw new EElSSHError("Wrong request format");
				}

				Index += 4;
				for (Len = 0; Len <= CRLCount - 1; Len++)
				{
					if (WS - Index < 4)
					{
						throw new EElSSHError("Wrong request format");
					}
					CertLen = (int)(SBSSHUtils.__Global.ReadLength(Blob, Index, 4));
					// The length check is made before Index moves past the 4-byte prefix, hence
					// the extra minus 4.
					if ((CertLen < 0) || (CertLen > 32768) || (CertLen > WS - Index - 4))
					{
						throw new EElSSHError("Wrong request format");
					}
					Index += 4;
					ocsp = new TElOCSPResponse();
					try
					{
						ocsp.Load(Blob, Index, CertLen);
						Index += CertLen;

						if (OCSPStorage != null)
						{
							OCSPStorage.Add(ocsp);
						}
					}
					finally
					{
						tempObj = ocsp;
						SBUtils.__Global.FreeAndNil(ref tempObj);
						ocsp = (TElOCSPResponse)tempObj;
					}
				}
			}
			else
			{
				throw new EElSSHError("Unsupported key type");
			}

			return Result;
		}

		/// <summary>
		/// Fires OnAuthFailed only when AuthType shares a bit with the enabled FAuthenticationTypes
		/// mask; the same rule applies to DoAuthSucceeded below.
		/// </summary>
		protected internal void DoAuthFailed(int AuthType)
		{
			if (((FAuthenticationTypes & AuthType) > 0) && (FOnAuthFailed != null))

				FOnAuthFailed(this, AuthType);
		}

		protected internal void DoAuthSucceeded(int AuthType)
		{
			if (((FAuthenticationTypes & AuthType) > 0) && (FOnAuthSucceeded != null))

				FOnAuthSucceeded(this, AuthType);
		}

		/// <summary>
		/// Asks whether this user must pass another method; with no handler the answer is no.
		/// </summary>
		protected internal bool DoFurtherAuthNeeded(string Username)
		{
			bool Result;
			
			Result = false;
			if (FOnFurtherAuthNeeded != null)
				FOnFurtherAuthNeeded(this, Username, ref Result);

			return Result;
		}

		/// <summary>
		/// Session, shell, command, subsystem and terminal requests default to allowed when no
		/// handler is assigned.
		/// </summary>
		protected internal bool DoBeforeOpenSession()
		{
			bool Result;

			Result = true;
			if (FOnBeforeOpenSession != null)
				FOnBeforeOpenSession(this, ref Result);
			
			return Result;
		}

		protected internal bool DoBeforeOpenShell(TElSSHTunnelConnection Conn)
		{
			bool Result;

			Result = true;
			if (FOnBeforeOpenShell != null)
				FOnBeforeOpenShell(this, Conn, ref Result);
			
			return Result;
		}

		protected internal bool DoBeforeOpenCommand(TElSSHTunnelConnection Conn, string Command)
		{
			bool Result;

			Result = true;
			if (FOnBeforeOpenCommand != null)
				FOnBeforeOpenCommand(this, Conn, Command, ref Result);
			
			return Result;
		}

		protected internal bool DoBeforeOpenSubsystem(TElSSHTunnelConnection Conn, string Subsystem)
		{
			bool Result;

			Result = true;
			if (FOnBeforeOpenSubsystem != null)
				FOnBeforeOpenSubsystem(this, Subsystem, Conn, ref Result);
			
			return Result;
		}

		/// <summary>
		/// Client forwarding and X11 forwarding requests default to refused when no handler is
		/// assigned.
		/// </summary>
		protected internal bool DoBeforeOpenClientForwarding(string DestHost, int DestPort, string SrcHost, int SrcPort)
		{
			bool Result;

			Result = false;
			if (FOnBeforeOpenClientForwarding != null)
				FOnBeforeOpenClientForwarding(this, DestHost, DestPort, SrcHost, SrcPort, ref Result);
			
			return Result;
		}

		protected internal bool DoBeforeOpenX11Forwarding(string OrigIP, int OrigPort)
		{
			bool Result;

			Result = false;
			if (FOnBeforeOpenX11Forwarding != null)
				FOnBeforeOpenX11Forwarding(this, OrigIP, OrigPort, ref Result);
			
			return Result;
		}

		/// <summary>
		/// Grants a remote forwarding only if a handler exists and no recorded entry already has
		/// this Address and Port; a duplicate returns false without calling the handler.
		/// </summary>
		protected internal bool DoServerForwardingRequest(string Address, int Port, ref int RealPort)
		{
			int Index;
			bool found;
			TElSSHServerForwarding rec;
			bool Result;

			Result = false;
			if (FOnServerForwardingRequest != null)
			{
				int LastIndex = FAllowedServerForwardings.Count - 1;

				found = false;
				for (Index = 0; Index <= LastIndex; Index++)
					if (((FAllowedServerForwardings[Index] as TElSSHServerForwarding).Host == Address) && ((FAllowedServerForwardings[Index] as TElSSHServerForwarding).Port == Port))
					{
						found = true;
						break;
					}

				if (!found)
				{
					FOnServerForwardingRequest(this, Address, Port, ref Result, ref RealPort);
					if (Result)
					{
						rec = new TElSSHServerForwarding();
						rec.Host = Address;
						// The record stores RealPort, the value the handler left in it, not the
						// requested Port.
						rec.Port = RealPort;
						FAllowedServerForwardings.Add(rec);
					}
				}
				else
					Result = false;
			}
			return Result;
		}

		protected internal bool DoX11ForwardingRequest(bool SingleConnection, string AuthProtocol, string AuthCookie, int ScreenNumber)
		{
			bool Result;

			Result = false;
			if (FOnX11ForwardingRequest != null)
				FOnX11ForwardingRequest(this, SingleConnection, AuthProtocol,	AuthCookie, ScreenNumber, ref Result);
			
			return Result;
		}

		/// <summary>
		/// Tells the handler about every cancel, then removes and frees the first record that
		/// matches Address and Port, if there is one.
		/// </summary>
		protected internal void DoServerForwardingCancel(string Address, int Port)
		{
			int Index;
			TElSSHServerForwarding rec;

			if (FOnServerForwardingCancel != null)
				FOnServerForwardingCancel(this, Address, Port);

			rec = null;
			int LastIndex = FAllowedServerForwardings.Count - 1;
			for (Index = 0; Index <= LastIndex; Index++)
				if (((FAllowedServerForwardings[Index] as TElSSHServerForwarding).Host == Address) && ((FAllowedServerForwardings[Index] as TElSSHServerForwarding).Port == Port))
				{
					rec = FAllowedServerForwardings[Index] as TElSSHServerForwarding;
					FAllowedServerForwardings.RemoveAt(Index);
					break;
				}

			if (rec != null)
			{
				object tempObj = rec;
				SBUtils.__Global.FreeAndNil(ref tempObj);
				rec = (TElSSHServerForwarding)tempObj;
			}
		}

		protected internal void DoSpecialMessageReceived(int Code, byte[] Buffer, int Size)
		{
			if (FOnSpecialMessageReceived != null)
				FOnSpecialMessageReceived(this, Code, Buffer, Size);
		}

		protected internal bool DoTerminalRequest(TElSSHTunnelConnection Conn, TElTerminalInfo TermInfo)
		{
			bool Result;
			
			Result = true;
			if (FOnTerminalRequest != null)
				FOnTerminalRequest(this, Conn, TermInfo, ref Result);
			
			return Result;
		}

		protected internal void DoEnvironmentVariableReceived(TElSSHTunnelConnection Conn, string VarName, string VarValue)
		{
			if (FOnEnvironmentVariableReceived != null)
				FOnEnvironmentVariableReceived(this, Conn, VarName, VarValue);
		}

		protected internal override void ConnectTunnel(TElCustomSSHTunnel Tunnel, object Data = null, TElCustomSSHTunnelParams Params = null)
		{
			//not implemented here
		}

		/// <summary>
		/// Both checks search the client's identification bytes for a fixed marker; a match at any
		/// offset counts.
		/// </summary>
		protected internal bool IsTectiaClient()
		{
			return SBStrUtils.__Global.SBPos(__Global.SSH_BUFFER_SECURE_SHELL, FClientSoftwareName, 0) >= 0;
		}

		protected internal bool IsWinFIOLClient()
		{
			return SBStrUtils.__Global.SBPos(__Global.SSH_BUFFER_FSECURE_CLIENT, FClientSoftwareName, 0) >= 0;
		}

		/// <summary>
		/// Ends both compression contexts once and clears FZlibInitialized in the finally, so a
		/// failure part way through does not cause a second attempt.
		/// </summary>
		protected internal void FinalizeZlib()
		{
			byte[] dummy = null;
			if (FZlibInitialized)
			{
				try
				{
					// 0x0001 << 16 gives a 65536-byte buffer for any output the compressor emits
					// while it finishes.
					uint dwOut = 0x0001 << 16;
					SBUtils.__Global.SetLength(ref dummy, (int)(dwOut));
					SBZlib.__Global.FinalizeCompressionEx(ref FSSH2CompressionCtx, ref dummy, ref dwOut);
					SBZlib.__Global.FinalizeDecompressionEx(ref FSSH2DecompressionCtx);
				}

				finally
				{
					FZlibInitialized = false;
					SBUtils.__Global.ReleaseArray(ref dummy);
				}
			}
		}

		/// <summary>
		/// Builds the wire blob for a key, the reverse of KeyBlob2Key: handlers first, then
		/// built-in formats. Returns an empty array when nothing matches, including a certificate
		/// whose algorithm is neither RSA nor DSA.
		/// </summary>
		protected internal byte[] GetKeyBlob(TElSSHKey key)
		{
			byte[] Result;
			int Index;
			TElSSHServer This;
			TElSSHAuthHandler AuthHandler;
			byte[] rbuf;
			int ResultLen;

			byte[] certs = null;
			byte[] temp = null;
			byte[] temp2;

			temp2 = null;
			This = this;

			Result = SBUtils.__Global.EmptyArray();
			Index = 0;
			// Stops at the first handler that gives a non-empty blob, or when GetAuthHandler
			// returns null.
			do
			{
				AuthHandler = This.GetAuthHandler(Index);
				Index++;

				if (AuthHandler != null)
					Result = AuthHandler.GetKeyBlob(key);

				if (Result != null)
					ResultLen = Result.Length;
				else
					ResultLen = 0;
			}
			while(!((AuthHandler == null) || (ResultLen > 0)));

			if (ResultLen == 0)
			{
				// Certificate blobs are used only when the key holds a certificate and the
				// negotiated host key algorithm is an X.509 one; otherwise the key's raw algorithm
				// decides.
				if (key.KeyFormat == TSBSSHKeyFormat.skfPublicKeyCert && This.IsX509Algorithm(FSSH2Params.ServerHostKeyAlgorithm))
				{
					// Newer X.509 names are followed by SaveCertsAndOCSPs' chain data. The literal
					// prefixes are the 4-byte SSH string length of the name, e.g. 0x0E = 14 for
					// "x509v3-ssh-rsa".
					if (This.IsNewX509Algorithm(FSSH2Params.ServerHostKeyAlgorithm))
					{
						// load the algo to blob
						if (FSSH2Params.ServerHostKeyAlgorithm == (int)TSBSSHHostKeyAlgorithm.sshX509RSASHA1)
							Result = SBUtils.__Global.BytesOfString("\x00\x00\x00\x0Ex509v3-ssh-rsa");
						else if (FSSH2Params.ServerHostKeyAlgorithm == (int)TSBSSHHostKeyAlgorithm.sshX509DSA)
							Result = SBUtils.__Global.BytesOfString("\x00\x00\x00\x0Ex509v3-ssh-dss");
						else if (FSSH2Params.ServerHostKeyAlgorithm == (int)TSBSSHHostKeyAlgorithm.sshX509RSASHA256)
							Result = SBUtils.__Global.BytesOfString("\x00\x00\x00\x15x509v3-rsa2048-sha256");
						else if (FSSH2Params.ServerHostKeyAlgorithm >= (int)TSBSSHHostKeyAlgorithm.sshX509ECDSASHA2NISTP256 && FSSH2Params.ServerHostKeyAlgorithm <= (int)TSBSSHHostKeyAlgorithm.sshX509ECDSASHA2NISTP521)
						{
							temp = SBUtils.__Global.BytesOfString("x509v3-ecdsa-sha2-" + SBSSHConstants.__Global.SSH2CurveIdentifierStrings[key.CurveID]);
							Result = SBSSHUtils.__Global.WriteString(temp, false);
							SBUtils.__Global.ReleaseArray(ref temp);
						}
						// This runs for every newer X.509 algorithm, including those not matched
						// above, and is appended to whatever Result holds.
						certs = This.SaveCertsAndOCSPs(key);

						Result = SBUtils.__Global.SBConcatArrays(Result, certs);
					}
					else
					{
						// Older form: the certificate bytes, prefixed by the length-prefixed
						// algorithm name (0x0F = 15 characters).
						key.Certificate.SaveToBuffer(out Result);

						if (key.Certificate.PublicKeyAlgorithm == (int)TSBPublicKeyAlgorithm.TBC_X509_ALGORITHM_RSA)
						{
							temp = SBUtils.__Global.BytesOfString("\x00\x00\x00\x0Fx509v3-sign-rsa");
						}
						else if (key.Certificate.PublicKeyAlgorithm == (int)TSBPublicKeyAlgorithm.TBC_X509_ALGORITHM_DSA)
						{
							temp = SBUtils.__Global.BytesOfString("\x00\x00\x00\x0Fx509v3-sign-dss");
						}

						temp2 = Result;
						Result = SBUtils.__Global.SBConcatArrays(temp, temp2);

						SBUtils.__Global.ReleaseArray(ref temp2);
					}

					SBUtils.__Global.ReleaseArray(ref certs);
					SBUtils.__Global.ReleaseArray(ref temp);
				}
				else if (key.Algorithm == (int)TSSHKeyAlgorithmType.atRSA)
				{
					// Layout is the RSA prefix, the exponent, then the modulus, each written by
					// WriteInt.
					temp = __Global.WriteInt(key.RSAPublicExponent);
					temp2 = __Global.WriteInt(key.RSAPublicModulus);
					Result = SBUtils.__Global.SBConcatArrays(SBSSHConstants.__Global.SSHKEY_PREFIX_RSA, temp, temp2);
					SBUtils.__Global.ReleaseArray(ref temp);
					SBUtils.__Global.ReleaseArray(ref temp2);
				}
				else if (key.Algorithm == (int)TSSHKeyAlgorithmType.atDSS)
				{
					temp = __Global.WriteInt(key.DSSP);
					temp2 = __Global.WriteInt(key.DSSQ);
					rbuf = __Global.WriteInt(key.DSSG);
					Result = SBUtils.__Global.SBConcatMultipleArrays(SBSSHConstants.__Global.SSHKEY_PREFIX_DSS, temp, temp2, rbuf,
						__Global.WriteInt(key.DSSY));
					SBUtils.__Global.ReleaseArray(ref temp);
					SBUtils.__Global.ReleaseArray(ref temp2);
					SBUtils.__Global.ReleaseArray(ref rbuf);
				}
				else if (key.Algorithm == (int)TSSHKeyAlgorithmType.atECDSA)
				{
					// Both branches write the prefix, the curve name bytes, the curve name as an
					// SSH string, then 0x04 || X || Y as an SSH string; only the prefix constant
					// differs.
					if (key.CurveID == (int)TSSH2CurveIdentifier.secp_25519_N)
						Result = SBUtils.__Global.SBConcatMultipleArrays(SBSSHConstants.__Global.SSHKEY_PREFIX_ECDSA_CURVE25519, SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[key.CurveID]), 
							SBSSHUtils.__Global.WriteString(SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[key.CurveID]), false),
							SBSSHUtils.__Global.WriteString(SBUtils.__Global.SBConcatMultipleArrays(SBUtils.__Global.GetByteArrayFromByte(0x04), key.ECCQX, key.ECCQY), false));
					else
						Result = SBUtils.__Global.SBConcatMultipleArrays(SBSSHConstants.__Global.SSHKEY_PREFIX_ECDSA, SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[key.CurveID]),
							SBSSHUtils.__Global.WriteString(SBUtils.__Global.BytesOfString(SBSSHConstants.__Global.SSH2CurveIdentifierStrings[key.CurveID]), false),
							SBSSHUtils.__Global.WriteString(SBUtils.__Global.SBConcatMultipleArrays(SBUtils.__Global.GetByteArrayFromByte(0x04), key.ECCQX, key.ECCQY), false));
				}
				else if (key.Algorithm == (int)TSSHKeyAlgorithmType.atEdDSA)
				{
					// Any other EdDSA curve leaves Result as the empty array.
					if (key.CurveID == (int)TSSH2CurveIdentifier.secp_25519_N)
						Result = SBUtils.__Global.SBConcatMultipleArrays(SBSSHConstants.__Global.SSHKEY_PREFIX_ED25519, SBSSHUtils.__Global.WriteString(key.EdPublic, false));
					else if (key.CurveID == (int)TSSH2CurveIdentifier.secp_448_N)
						Result = SBUtils.__Global.SBConcatMultipleArrays(SBSSHConstants.__Global.SSHKEY_PREFIX_ED448, SBSSHUtils.__Global.WriteString(key.EdPublic, false));
				}
			}

			return Result;
		}

		protected internal TElSharedResource GetSharedResource()
		{
            TElSharedResource Result = FSharedResource;

			return Result;
		}

		protected internal string GetClientSoftwareName()
		{
			return SBUtils.__Global.StringOfBytes(FClientSoftwareName);
		}

		/// <summary>
		/// Index is a single-bit auth type flag; the loop finds its bit position, e.g. 8 → 4 → 2 →
		/// 1 gives IndexX = 3. Values 0 and 1 both map to slot 0, and positions past the array
		/// return 0.
		/// </summary>
		public int GetAuthTypePriorities(int Index)
		{
			int IndexX;
			int Result;

			IndexX = 0;

			while (Index > 1)
			{
				Index >>= 1;
				IndexX++;
			}

			int PrioritiesLen;
			if (FAuthPriorities != null)
				PrioritiesLen = FAuthPriorities.Length;
			else
				PrioritiesLen = 0;

			if (IndexX < PrioritiesLen)
				Result = FAuthPriorities[IndexX];
			else
				Result = 0;

			return Result;
		}

		/// <summary>
		/// Sets defaults and allocates the owned lists; Destroy frees them again.
		/// </summary>
		public TElSSHServer(SBBaseClasses.Component AOwner)
		{
			FDebugLevel = 1;
			FServerNewLine = (byte[])SBConstants.__Global.CRLFByteArray;
			FActiveService = TSSHServerProtService.spsNone;
			// FAuthenticationTypes is the bitmask that DoAuthFailed and DoAuthSucceeded test.
			FAuthenticationTypes = 30;
			FPassedKeys = new SBStringList.TElStringList();
			FKeyboardRequests = new SBStringList.TElStringList();
			FChannelPool = new SBLists.ArrayList();
			FAllowedSubsystems = new SBStringList.TElStringList();
			FAllowedServerForwardings = new SBLists.ArrayList();
			FTermInfo = new TElTerminalInfo(null);
			FZlibInitialized = false;
			FPendingKeys = new TElSSHPendingKeys();
			FBannerSendStage = TSBSSHBannerSendStage.bssAfterSuccess;
			FNegotiationInProgress = false;
			FAuthOrder = TSBSSHAuthOrder.aoDefault;

			// Five priority slots, all zero, read through GetAuthTypePriorities.
			SBUtils.__Global.SetLength(ref FAuthPriorities, 5);

			int PrioritiesLen;
			if (FAuthPriorities != null)
				PrioritiesLen = FAuthPriorities.Length;
			else
				PrioritiesLen = 0;

			for (int i = 0; i <= PrioritiesLen - 1; i++)
			{
				FAuthPriorities[i] = 0;
			}

			SBUtils.__Global.SetLength(ref FClientIV, 0);
			SBUtils.__Global.SetLength(ref FServerIV, 0);
			// Lower bound and default for channel flow-control window sizes.
			FMinWindowSize = 2048;
			FDefaultWindowSize = 65536;
			FAdditionalSettings = new TElSSHServerAdditionalSettings();
		}

		public TElSSHServer() : this((SBBaseClasses.Component)null) { }

		/// <summary>
		/// Channels are cleared first; then each pooled connection and each forwarding record is
		/// freed before its list, since the lists do not free their items.
		/// </summary>
		public override void Destroy()
		{
			TElSSHServer This = this;
			This.ClearChannels();
			object tempObj;

			int Index;

			tempObj = FPendingKeys;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FPendingKeys = tempObj;

			tempObj = FPassedKeys;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FPassedKeys = (SBStringList.TElStringList)tempObj;
			tempObj = FKeyboardRequests;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FKeyboardRequests = (SBStringList.TElStringList)tempObj;

			int LastIndex = (FChannelPool.Count - 1);
			for (Index = 0; Index <= LastIndex; Index++)
				(FChannelPool[Index] as SBSSHCommon.TElSSHTunnelConnection).Free();

			tempObj = FChannelPool;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FChannelPool = (SBLists.ArrayList)tempObj;

			tempObj = FAllowedSubsystems;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FAllowedSubsystems = (SBStringList.TElStringList)tempObj;

			LastIndex = (FAllowedServerForwardings.Count - 1);
			for (Index = 0; Index <= LastIndex; Index++)
				(FAllowedServerForwardings[Index] as TElSSHServerForwarding).Free();

			tempObj = FAllowedServerForwardings;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FAllowedServerForwardings = (SBLists.ArrayList)tempObj;


			tempObj = FTermInfo;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FTermInfo = (TElTerminalInfo)tempObj;
			
			tempObj = FAdditionalSettings;
			SBUtils.__Global.FreeAndNil(ref tempObj);
			FAdditionalSettings = (TElSSHServerAdditionalSettings)tempObj;

			// Compression contexts are finished only if Open or a negotiation set them up.
			if (FZlibInitialized)
				This.FinalizeZlib();
			
			SBUtils.__Global.ReleaseArray(ref FAuthPriorities);
			SBUtils.__Global.ReleaseArray(ref FClientIV);
			SBUtils.__Global.ReleaseArray(ref FServerIV);
			
			base.Destroy();
		}

		/// <summary>
		/// Resets all per-connection state so the instance can serve a fresh client, holding
		/// FSharedResource for writing throughout.
		/// </summary>
		public void Open()
		{
			TElSSHServer This;
			This = this;

			if (SBUtils.__Global.GetTimeLen() != 1)
				__Global.TickCounter();

			SBRandom.__Global.SBRndSeed(new byte[]{});
			
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.Open()");

			// Done in the finally matches this WaitToWrite even if a reset step throws.
			FSharedResource.WaitToWrite();
			try
			{
				if (FZlibInitialized)
					This.FinalizeZlib();

				FInBufferIndex = 0;
				// The first read waits for up to 255 bytes of the client's identification line.
				FInBufferNeeded = 255;
				FServerState = TSSHServerState.ssBefore;
				SBUtils.__Global.SetLength(ref FClientSoftwareName, 0);
				FClientCloseReason = "";
				FLastError = 0;
				FSSH2State = TSSH1State.stNotEncrypted;
				FLastChannelIndex = 0;
				This.ClearChannels();
				FSSH2ServerSequenceNumber = 0;
				FSSH2ClientSequenceNumber = 0;
				FSSH2Params.EncCSBlockSize = 0;
				FSSH2Params.EncSCBlockSize = 0;
				FSSH2AuthenticationPassed = false;
				FActiveService = TSSHServerProtService.spsNone;
				FRenegotiating = false;
				FKexInitSent = false;
				FAfterSendKexInit = false;
				FKexBits = 0;
				FKexLines = "";
				if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
					This.DoDebug("Opening SSH server", 1);
				FPassedKeys.Clear();
				FKexKeyIndex = -1;
				SBUtils.__Global.SetLength(ref FInSpool, 0);
				FTotalBytesSent = 0;
				FTotalBytesReceived = 0;
				
				dhNMi = 0;
				dhNMa = 0;

				// Normally the server sends its identification string at once; in the alternate
				// handshake mode it resets the three seed flags and first waits for a 24-byte
				// input instead.
				if (!FObfuscateHandshake)
				{
					This.SendIdentificationString();
				}
				else
				{
					FObfuscationSeedReceived = false;
					FObfuscationInitialized = false;
					FObfuscationFailed = false;

					FInBufferNeeded = 24;
				}
			}
			finally
			{
				FSharedResource.Done();
			}
		}

		/// <summary>
		/// Opens a forwarded-tcpip channel from the server to the client on a new channel under the
		/// write lock; Data is attached to the connection for later callbacks.
		/// </summary>
		public void OpenServerForwarding(string Address, int Port, string SrcHost, int SrcPort, object Data = null)
		{
			TElSSHServer This;
			This = this;

			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != 0))
				SBDumper.__Global.Dumper.WriteString("TElSSHServer.OpenServerForwarding(" +
					Address + ", " + SBStrUtils.__Global.IntToStr(Port) + ", " +
					SrcHost + ", " + SBStrUtils.__Global.IntToStr(SrcPort) + ")");

			FSharedResource.WaitToWrite();
			try 
			{
				TElSSHServerTunnelConnection conn = null;
				This.SSH2CreateChannel(null, ref conn);
				conn.Data = Data;
				// The new channel starts with a 131072-byte window and accepts packets of at most
				// 32768 bytes.
				conn.WindowSize = 131072;
				conn.MaxPacketSize = 32768;
				conn.FServerPF = true;
				This.SSH2SendChannelOpenForwardedTcpIp(conn, Address, Port, SrcHost, SrcPort);
			}
			finally
			{
				FSharedResource.Done();
			}
		}
	}
}
