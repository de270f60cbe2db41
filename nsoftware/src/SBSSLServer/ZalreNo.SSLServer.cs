/*
 * Runs the server side of an SSL, TLS or DTLS connection. The constructor sets up buffers, key
 * material and curve flags; Configure and AssignFromTemplate apply settings; Open resets
 * per-connection state; Close, SendData, SendKeepAlive and DataAvailable move data, mostly inside
 * the object's critical section. The integer FVersion picks which parameter record is live: 1 uses
 * FSSL2SecureParams, 2 uses FSSL3SecureParams, and 4, 8, 16 or 32 use FTLS1SecureParams. Stream
 * input builds up in FInBuffer until FInBufferNeeded reaches zero, and then AnalyzeBuffer runs;
 * each DTLS datagram is handed to AnalyzeBuffer on its own. Destroy releases the objects and
 * buffers that the constructor allocates.
 */
using System;
using SBHashFunction;
using SBSSLConstants;
using SBBaseClasses;
using ZalreNo.Base;
using SBX509;
using SBUtils;
using SBSessionPool;
using SBCustomCertStorage;
using SBCustomCrypto;
using SBConstants;
using SBSSLCommon;
using SBRandom;
using SBSSLExtensionInfo;
using SBASN1;
using SBPEM;
using SBStrUtils;
using SBSymmetricCrypto;
using SBSHA;
using SBPublicKeyCrypto;
using SBDSA;
using SBECDSA;
using SBSRP;
using SBSSLScatteredSecretCtrl;
using SBLDAPUtils;
using SBUtilsCore;
using SBDumper;

namespace SBSSLServer
{
	public partial class TElSSLServer : TElSSLClass
	{
		/// <summary>
		/// Looks up the suite code in the global table that matches the live version's parameter
		/// record, using that record's CipherSuite.Index. Any other FVersion, including 0 before
		/// negotiation, yields 0.
		/// </summary>
		protected internal short GetActiveCipherSuite()
		{
			short result;

			if (FVersion == 1)
			{
				result = __Global.SSL2Suites[FSSL2SecureParams.CipherSuite.Index];
			}
			else
			{
				if (FVersion == 2)
				{
					result = __Global.SSL3Suites[FSSL3SecureParams.CipherSuite.Index];
				}
				else
				{
					if (
						(FVersion == 4) || 
						(FVersion == 8) || 
						(FVersion == 16) || 
						(FVersion == 32)
					)
					{
						result = __Global.TLS1Suites[FTLS1SecureParams.CipherSuite.Index];
					}
					else
					{
						result = 0;
					}	
				}
			}

			return result;
		}

		protected internal void SetEnabled(bool Value)
		{
			// Does nothing when the value is unchanged, so setting Enabled twice never reopens or
			// closes the connection.
			if (Value != FEnabled)
			{
				FEnabled = Value;
				// When the connection is not active, only the flag changes, and the next Open
				// reads it.
				if (FActive)
				{
					if (Value)
					{
						// Enabling a live connection restarts it through Open, which resets all
						// handshake state.
						Open();
					}
					else
						if (!Value)
						{
							// The send and close handlers are cleared for the call to Close and
							// restored afterwards, so that neither handler fires. FEnabled is
							// already false at this point, so Close also skips its close-notify
							// alert.
							SBUtils.TSBSendEvent OldS = FOnSend;
							TSBCloseConnectionEvent OldC = FOnCloseConnection;
							FOnSend = null;
							FOnCloseConnection = null;

							Close(false);
							FOnSend = OldS;
							FOnCloseConnection = OldC;
						}
				}
			}
		}

		/// <summary>
		/// Virtual hook with an empty result by default; a subclass can override it to produce a
		/// real cookie.
		/// </summary>
		protected internal virtual byte[] GenerateCookie()
		{
			return SBUtils.__Global.EmptyArray();
		}

		protected internal byte[] GetSessionID()
		{
			byte[] result = new byte[] {};
			// Returns the array held by the live parameter record rather than building a new one.
			// An unknown version gives an empty array.
			switch (FVersion)
			{
				case 1: result = FSSL2SecureParams.SessionID;
					break;
				case 2: result = FSSL3SecureParams.SessionID;
					break;
				case 4:
				case 8:
				case 16:
				case 32: result = FTLS1SecureParams.SessionID;
					break;
				default: SBUtils.__Global.SetLength(ref result, 0);
					break;
			}

			return result;
		}

		protected internal override TElSSLConnectionInfo CreateConnectionInfo()
		{
			// Gives the base class a server-specific connection info object.
			return new TElServerSSLConnectionInfo(this);
		}

		public TElSSLServer(Component Owner)
		{
            TElSSLServer c = this;
			FError = false;
			// Input and output buffers start at 16384 bytes each. DataAvailable reads at most
			// FInBufferNeeded bytes into FInBuffer per call.
			SBUtils.__Global.SetLength(ref FOutBuffer, 16384);

			// The random values are 32 bytes and the master secrets are 48 bytes, for both the
			// SSL3 and TLS1 parameter records.
			FSSL3SecureParams.ClientRandom = new byte[32];
			FSSL3SecureParams.ServerRandom = new byte[32];
			FSSL3SecureParams.MasterSecret = new byte[48];
			FTLS1SecureParams.ClientRandom = new byte[32];
			FTLS1SecureParams.ServerRandom = new byte[32];
			FTLS1SecureParams.MasterSecret = new byte[48];

			// The two running handshake hashes are built here and reset by each Open.
			FHandshakeMD5 = new SBHashFunction.TElHashFunction(28930, (SBCryptoProv.TElCustomCryptoProvider) null);
			FHandshakeSHA1 = new SBHashFunction.TElHashFunction(28929, (SBCryptoProv.TElCustomCryptoProvider) null);
			SBUtils.__Global.SetLength(ref FInBuffer, 16384);

			FCertStorage = null;
			FKeyStorage = null;
			// -1 means no server certificate has been chosen yet. Open restores this value.
			FCertificateIndex = -1;
			FForceCertificateChain = false;
			FForceFullAuthWithPSK = false;
			FSessionTicketLifetime = 600;
			FEnabled = true;
			FAuthenticationLevel = TSBAuthenticationLevel.alRequireCert;
			FClientCertReceived = false;
			FZlibInitialized = false;
			FExtensions = new TElServerSSLExtensions();
			FExtensions.StrictCertRequest = false;
			FPeerExtensions = new TElClientSSLExtensions();
			FMaxFragmentLength = 12000;
			FClientRSAParams = new SBPublicKeyCrypto.TElRSAKeyMaterial();
			FClientDSSParams = new SBPublicKeyCrypto.TElDSAKeyMaterial();
			FClientECParams = new SBPublicKeyCrypto.TElECKeyMaterial();

			FDSSParams = new SBPublicKeyCrypto.TElDSAKeyMaterial();
			FDHParams = new SBPublicKeyCrypto.TElDHKeyMaterial();
			FECParams = new SBPublicKeyCrypto.TElECKeyMaterial();
			FKeyExchangeDHParams = new SBPublicKeyCrypto.TElDHKeyMaterial();
			FSRPParams = new SBPublicKeyCrypto.TElSRPKeyMaterial();
			FCertDHParams = new SBPublicKeyCrypto.TElDHKeyMaterial();
			FDTLSUseVerificationRequests = true;
			FClientCerts = new TElMemoryCertStorage(null);
			FChain = null;
			
			// Sets ECCurves indices 1 through 30 inclusive to true. Stop1 is bumped to 31 so that
			// the do-while runs with I1 = 1..30.
			int I1 = 1;
			int Stop1 = 30;
			if (I1 <= Stop1)
			{
				Stop1++;
				do
				{
					c[I1] = true;
						I1++;
				}
				while (I1 != Stop1);
			}
			
			// Enables ECPoints indices 0, 1 and 2. I1 becomes 3, so Stop1 runs 0..2 before it
			// equals I1.
			I1 = 2;
			Stop1 = 0;
			if (Stop1 <= I1)
			{
				I1++;
				do
				{
					set_ECPoints(Stop1, true);
					Stop1++;
				}
				while (Stop1 != I1);
			}
			
			FECCurveType = 3;
			FECParams.Curve = 25101;
			// The curve and point flags are set above, but both extensions start disabled, so they
			// are not sent until enabled.
			FExtensions.ECCurves.Enabled = false;
			FExtensions.ECPoints.Enabled = false;
			// 48 is the bitmask 16 | 32, so only the last two version values of the TLS group are
			// enabled by default.
			FVersions = 48;

			FLastChain = new TElMemoryCertStorage(null);
			FUseNewCertificateTypeExtension = false;
			FOnlyWithExtendedMasterSecret = false;
			FMinDHKeyLength = 0;
			FUseUniqueDHKeys = false;

			FTLS13ClientKeyShare = new TElSSLKeyShare();
			FTLS13ServerKeyShare = new TElSSLKeyShareInfo();
			SBUtils.__Global.SetLength(ref FTLS13PSKSecret, 0);
			SBUtils.__Global.SetLength(ref FTLS13DHESecret, 0);
			SBUtils.__Global.SetLength(ref FTLS13ClientTrafficSecret, 0);
			SBUtils.__Global.SetLength(ref FTLS13ServerTrafficSecret, 0);
			SBUtils.__Global.SetLength(ref FTLS13ResMasterSecret, 0);
			SBUtils.__Global.SetLength(ref FTLS13ExporterMasterSecret, 0);
			FAllowPSKOnly = true;
			FAllowEarlyData = false;
			// These two buffers come from the shared SSL memory manager, so Destroy must return
			// them to that same manager rather than through the plain array release.
			FDecBuffer = SBSSLCommon.__Global.SSLEnvironment().MemoryManager.GetArray(65536);
			FRecvBuffer = SBSSLCommon.__Global.SSLEnvironment().MemoryManager.GetArray(32768);
			// Configure runs last so that the default configuration can override any field set
			// above.
			Configure(TSBSSLPredefinedConfiguration.spcDefault);
		}

		public TElSSLServer(): this(null)
		{
		}

		/// <summary>
		/// Frees each owned object through FreeAndNil, using an object-typed temporary, and writes
		/// the result back so the field ends up null.
		/// </summary>
		public override void Destroy()
		{
			TElSSLServer b = this;
			object stub = FTLS13ClientKeyShare;
			SBUtils.__Global.FreeAndNil(ref stub);
			FTLS13ClientKeyShare = (TElSSLKeyShare) stub;

			stub = FTLS13ServerKeyShare;
			SBUtils.__Global.FreeAndNil(ref stub);
			FTLS13ServerKeyShare = (TElSSLKeyShareInfo) stub;

			stub = FClientCerts;
			SBUtils.__Global.FreeAndNil(ref stub);
			FClientCerts = (TElCustomCertStorage) stub;
			stub = FClientRSAParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FClientRSAParams = (TElRSAKeyMaterial) stub;
			stub = FClientECParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FClientECParams = (TElECKeyMaterial) stub;
			stub = FDSSParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FDSSParams = (TElDSAKeyMaterial) stub;
			stub = FClientDSSParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FClientDSSParams = (TElDSAKeyMaterial) stub;
			stub = FDHParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FDHParams = (TElDHKeyMaterial) stub;
			stub = FKeyExchangeDHParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FKeyExchangeDHParams = (TElDHKeyMaterial) stub;

			stub = FHandshakeSHA1;
			SBUtils.__Global.FreeAndNil(ref stub);
			FHandshakeSHA1 = (TElHashFunction) stub;
			stub = FHandshakeMD5;
			SBUtils.__Global.FreeAndNil(ref stub);
			FHandshakeMD5 = (TElHashFunction) stub;
			stub = FECParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FECParams = (TElECKeyMaterial) stub;
			stub = FSRPParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FSRPParams = (TElSRPKeyMaterial) stub;
			stub = FCertDHParams;
			SBUtils.__Global.FreeAndNil(ref stub);
			FCertDHParams = (TElDHKeyMaterial) stub;
			stub = FChain;
			SBUtils.__Global.FreeAndNil(ref stub);
			FChain = (TElX509CertificateChain) stub;
			// Goes through the SessionPool property setter rather than the field, so
			// SetSessionPool can handle detaching the pool.
			b.SessionPool = null;
			stub = FExtensions;
			SBUtils.__Global.FreeAndNil(ref stub);
			FExtensions = (TElServerSSLExtensions) stub;
			stub = FPeerExtensions;
			SBUtils.__Global.FreeAndNil(ref stub);
			FPeerExtensions = (TElClientSSLExtensions) stub;
			stub = FLastChain;
			SBUtils.__Global.FreeAndNil(ref stub);
			FLastChain = (TElMemoryCertStorage) stub;
			b.ResetCryptos();
			b.ResetPrevCryptos();
			b.FinalizeZlib();

			// The decode and receive buffers go back to the SSL memory manager they came from; the
			// other arrays use the general release.
			SBSSLCommon.__Global.SSLEnvironment().MemoryManager.ReleaseArray(ref FDecBuffer);
			SBSSLCommon.__Global.SSLEnvironment().MemoryManager.ReleaseArray(ref FRecvBuffer);
			SBUtils.__Global.ReleaseArray(ref FInBuffer);
			SBUtils.__Global.ReleaseArray(ref FOutBuffer);
			SBUtils.__Global.ReleaseArray(ref FHandshakeBuffer);
			SBUtils.__Global.ReleaseArray(ref FHandshakeBufferToSecret);
			SBUtils.__Global.ReleaseArray(ref FHandshakeBufferMK);
			SBUtils.__Global.ReleaseArray(ref FHandshakeBufferCHSH);
			SBUtils.__Global.ReleaseArray(ref FHandshakeBufferRes);
			SBUtils.__Global.ReleaseArray(ref FHandshakeSpool);
			SBUtils.__Global.ReleaseArray(ref FClientHelloCache);
			SBUtils.__Global.ReleaseArray(ref FDTLSHandshakeCache);
			SBUtils.__Global.ReleaseArray(ref FSessionTicket);
			SBUtils.__Global.ReleaseArray(ref FLastClientVerify);
			SBUtils.__Global.ReleaseArray(ref FLastServerVerify);
			SBUtils.__Global.ReleaseArray(ref FDTLSCookie);

			// Each parameter record gets its own cleanup before base.Destroy runs, because
			// base.Destroy is called last.
			FSSL2SecureParams.Cleanup();
			FSSL3SecureParams.Cleanup();
			FTLS1SecureParams.Cleanup();
			base.Destroy();
		}
			
		public override void Configure(TSBSSLPredefinedConfiguration Configuration)
		{
			// The extension registry is initialized before the base configuration is applied.
			InitExtensionRegistry();

			base.Configure(Configuration);
			// The DTLS defaults are applied after the base call, so nothing they set is
			// overwritten by it.
			if (Configuration == TSBSSLPredefinedConfiguration.spcDTLSDefault)
			{
				ConfigureDTLSDefaults();
			}
		}

		public override void Open()
		{
			TElSSLServer i = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dmNone)
			{
				SBDumper.__Global.Dumper.WriteString(
					SBDumper.TSBDumperDetailLevel.ddlDebug, 
					"SSLServer", 
					"SBSSLServer", 
					"TElSSLServer", 
					"Open", 
					"Start");
			}

			// Licensing is checked before any state is touched, so a failed check leaves the
			// previous connection state as it was.
			SBUtils.__Global.CheckLicenseKey();

			if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(TSBComponentPackage.bpSSL))
			{
				throw new EElLicenseError("Your ZalreNo license key doesn't enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
			}

			if (SBUtils.__Global.GetTimeLen() != 1)
			{
				if (FEnabled)
				{
					__Global.TickCounter();
				}
			}
			// Seeds the random generator with an empty array.
			SBRandom.__Global.SBRndSeed(SBUtils.__Global.EmptyArray());

			i.EnterCS();
			try
			{
				FTotalBytesSent = 0;
				FTotalBytesReceived = 0;
				object stub = FChain;
				SBUtils.__Global.FreeAndNil(ref stub);
				FChain = (TElX509CertificateChain) stub;
				FInBufferIndex = 0;
				// A fresh connection starts by waiting for 2 bytes of record header; see
				// DataAvailable for how FInBufferNeeded counts down to AnalyzeBuffer.
				FInBufferNeeded = 2;
				FServerState = TSBServerState.ssBeforeNegotiation;
				FReceiveState = TSBReceiveState.rsRecordHeaderWanted;
				FCertHashAlgorithm = 32767;

				if (!FUseDTLS)
				{
					// For plain TLS the version stays 0.0 until the client hello is negotiated.
					FSSLVersion.Major = 0; FSSLVersion.Minor = 0;
				}
				else
				{
					// DTLS forces FVersion to 8 at once. Option bit 2 picks the 1.0 record
					// version; otherwise 254.255 is used.
					FVersion = 8;

					FDTLSHandshakeMessageSeq = 0;
					// -1 means no incoming handshake message has been seen, so the first expected
					// sequence is 0.
					FDTLSIncomingHandshakeMessageSeq = -1;
					if ((2 & i.Options) == 2)
					{
						FSSLVersion.Major = 1; FSSLVersion.Minor = 0;
					}
					else
					{
						FSSLVersion.Major = 254; FSSLVersion.Minor = 255;
					} 
				}

				FHandshakeSHA1.Reset();
				FHandshakeMD5.Reset();
				i.InitHandshakeBuffer();
				FServerSeqNum = 0;
				FClientSeqNum = 0;
				FPrevServerSeqNum = 0;
				FRenegotiating = false;
				FTLS13SessionReused = false;
				FStatelessRenegotiating = false;
				FClientCertReceived = false;
				FCompressionAlgorithm = 0;
				FCertificateIndex = -1;
				SBUtils.__Global.SetLength(ref FHandshakeSpool, 0);
				FLastClientVerify = SBUtils.__Global.EmptyArray();
				FLastServerVerify = SBUtils.__Global.EmptyArray();
				i.ResetCryptos();
				if (FZlibInitialized)
				{
					i.FinalizeZlib();
				}

				FError = false;
				FTLS1ServerEpoch = 0;
				FTLS1ClientEpoch = 0;
				FClientHelloReceived = false;
				FClientCerts.Clear();
				FLastChain.Clear();
				if (FUseDTLS)
				{
					SBUtils.__Global.SetLength(ref FDTLSCookie, 0);
					i.DTLSResetPacketWindow();
					i.DTLSResetPrevPacketWindow();
				}
				FTLS13ClientKeyShare.Reset();
				FTLS13ServerKeyShare.Reset();
				SBUtils.__Global.SetLength(ref FTLS13PSKSecret, 0);
				SBUtils.__Global.SetLength(ref FTLS13DHESecret, 0);
				SBUtils.__Global.SetLength(ref FTLS13ClientTrafficSecret, 0);
				SBUtils.__Global.SetLength(ref FTLS13ServerTrafficSecret, 0);
				SBUtils.__Global.SetLength(ref FTLS13ResMasterSecret, 0);
				SBUtils.__Global.SetLength(ref FTLS13ExporterMasterSecret, 0);
				FCertReqSent = false;
				FCertReqCtx = SBUtils.__Global.EmptyArray();
				FCertReqResult = TSBSSLCertReqResult.crrCertNotReceived;
				// Rejects a Versions mask that has bit 1 and any of bits 4, 8 or 16 but lacks bit
				// 2. For example, 1 | 4 = 5 throws, while 1 | 2 | 4 = 7 passes.
				if (
					((1 & FVersions) == 1) &&
					(((4 & FVersions) == 4) || ((8 & FVersions) == 8) || ((16 & FVersions) == 16)) &&
					((2 & FVersions) == 0)
				)
				{
					throw new EElSecureServerError("Invalid SSL version. Please check Versions property.");
				}

				// Rejects a mask with bits 2 and 8 but without bit 4. For example, 2 | 8 = 10
				// throws, while 2 | 4 | 8 = 14 passes.
				if (
					((2 & FVersions) == 2) &&
					((8 & FVersions) == 8) &&
					((4 & FVersions) == 0)
				)
				{
					throw new EElSecureServerError("Invalid SSL version. Please check Versions property.");
				}

				FSecureHandshake = false;

				FSelectedServerCertificateType = TElSSLCertificateType.ctX509;
				FSelectedClientCertificateType = TElSSLCertificateType.ctX509;
				FPeerExtensions.Clear();
				FPeerExtensions.DisableAll();
				FMaxFragmentLength = 12000;
				// With encryption disabled there is no handshake, so the connection is reported
				// open at once and DataAvailable passes raw bytes through.
				if (!FEnabled)
				{
					FConnectionInfo.InitializeNonSecure();
					i.DoOpenConnection();
				}
			}
			finally
			{
				i.LeaveCS();
			}
		}

		public override void Close(bool Silent = false)
		{
			TElSSLServer f = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dmNone)
			{
				SBDumper.__Global.Dumper.WriteString(
					SBDumper.TSBDumperDetailLevel.ddlDebug, 
					"SSLServer", 
					"SBSSLServer", 
					"TElSSLServer", 
					"Close", 
					"Start");
			}

			f.EnterCS();
			try
			{
				try
				{
					// Silent, or a disabled connection, skips the alert. FVersion 1 has no branch
					// here, so it sends no close-notify alert either.
					if (FEnabled && !Silent)
					{
						if (FVersion == 2)
						{
							f.SSL3SendServerAlert((byte)TSBSSLAlertLevel.alWarning, (byte)TSBSSLAlertDescription.adCloseNotify);
						}
						else
						{
							if (
								(FVersion == 4) || 
								(FVersion == 8) || 
								(FVersion == 16) || 
								(FVersion == 32)
							)
							{
								f.TLS1SendServerAlert((byte)TSBSSLAlertLevel.alWarning, (byte)TSBSSLAlertDescription.adCloseNotify);
							}
						}
					}
				}
				finally
				{
					// Sits in a finally block so the close event fires even if sending the alert
					// throws.
					f.DoCloseConnection(SBUtils.TSBCloseReason.crClose);
				}
			}
			finally
			{
				f.LeaveCS();
			}
		}

		public void SendData(byte[] Buffer)
		{
			// A null buffer becomes a size of 0, so the three-argument overload sends nothing.
			SendData(Buffer, 0, ((Buffer != null) ? Buffer.Length : 0));
		}

		public void SendData(byte[] Buffer, int StartIndex, int Size)
		{
			TElSSLServer g = this;

			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperLevel.dmNone)
			{
				SBDumper.__Global.Dumper.WriteString(
					SBDumper.TSBDumperDetailLevel.ddlDebug, 
					"SSLServer", 
					"SBSSLServer", 
					"TElSSLServer", 
					"SendData",
					"Size: " + SBStrUtils.__Global.IntToStr(Size));
			}

			g.EnterCS();
			try
			{
				int DataSize;
				if (FUseDTLS)
				{
					// For DTLS, data larger than MaxDataSize is refused unless SplitLongData
					// allows it to be split into several records.
					if (!SplitLongData && (Size > MaxDataSize))
						throw new EElSSLError("Data too long");
					DataSize = MaxDataSize;
				}
				else
				{
					DataSize = 12000;
				}

				int i = 0;

				// Sends in chunks of DataSize. For example, 30000 bytes over TLS go as 12000,
				// 12000 and 6000. The loop stops early if the connection becomes inactive partway
				// through.
				while ( Active && (Size > 0))
				{
					int chunk = (int)SBUtils.__Global.Min(DataSize, Size);
					g.SendBlock(Buffer, StartIndex + (i), chunk);
					i += chunk;
					Size -= chunk;
				}
			}
			finally
			{
				g.LeaveCS();
			}
		}

		public bool SendKeepAlive()
		{
			TElSSLServer i = this;

			// Returns false and sends nothing when heartbeat requests are not allowed; otherwise
			// the result is true.
			bool result = FHeartbeatAllowRequest;
			if (!FHeartbeatAllowRequest)
				return result;

			i.EnterCS();
			byte[] data;
			try
			{
				data = i.CreateHeartbeatRequest();
				// The request is encrypted as a record of type 24 under the current server epoch,
				// and its buffer is released right after sending.
				i.TLS1SendEncrypted((byte)24, data, 0, (data != null) ? data.Length : 0, FTLS1ServerEpoch);
				SBUtils.__Global.ReleaseArray(ref data);
			}
			finally
			{
			        i.LeaveCS();
			}

			return result;
		}

		public override void DataAvailable()
		{
			TElSSLServer c = this;
			// When disabled, the bookkeeping is reset so each read asks for up to 12000 bytes and
			// is passed straight to DoData.
			if (!FEnabled)
			{
				FInBufferIndex = 0;
				FInBufferNeeded = 12000;
			}

			int nbytes;
			// A read never asks for more than the 32768-byte receive buffer or more than the bytes
			// still needed for the current unit.
			int recvbuflen = (int)SBUtils.__Global.Min(32768, FInBufferNeeded);
			
			if (!FUseDTLS)
			{
				c.DoReceive(ref FRecvBuffer, recvbuflen, out nbytes);
				if (nbytes > 0)
				{
					// New bytes are appended at FInBufferIndex, so a record header or body split
					// across several reads is put back together in FInBuffer.
					SBUtils.__Global.SBMove(FRecvBuffer, 0, FInBuffer, FInBufferIndex, nbytes);
				}

				// if indicated size is zero then the client closed the connection.
			if (nbytes <= 0)
				{
						return;
				}

				if (!FEnabled)
				{
					c.DoData(FRecvBuffer, 0, nbytes);
					return;
				}

				// For example, when 2 header bytes are wanted and only 1 arrives, FInBufferNeeded
				// drops to 1 and AnalyzeBuffer waits for the next call.
				FInBufferIndex += nbytes;
				FInBufferNeeded -= nbytes;

				if (FInBufferNeeded <= 0)
				{
					c.AnalyzeBuffer();
				}
			}
			else
			{
				// The DTLS path reads a whole datagram, up to 12000 bytes, into the start of
				// FInBuffer inside the critical section, and analyzes it at once.
				c.EnterCS();
				try
				{
					FInBufferNeeded = 12000;
					c.DoReceive(ref FRecvBuffer, (int)FInBufferNeeded, out nbytes);
					if (nbytes > 0)
					{
						SBUtils.__Global.SBMove(FRecvBuffer, 0, FInBuffer, 0, nbytes);
					}

					// if indicated size is zero then the client closed the connection.
			if (nbytes <= 0)
						{
							return;
						}

					if (!FEnabled)
					{
						c.DoData(FRecvBuffer, 0, nbytes);
						return;
					}

					// Each datagram replaces the previous buffer contents, so the index is set to
					// the datagram length rather than added to it.
					FInBufferIndex = nbytes;
					c.AnalyzeBuffer();
				}
				finally
				{
				        c.LeaveCS();
				}
			}
		}

		public override void AssignFromTemplate(SBSSLCommon.TElSSLClass Tpl)
		{
			TElSSLServer c = this;

			// Only another TElSSLServer can act as a template; any other type throws.
			if (!(Tpl is TElSSLServer))
			{
				throw new EElSecureServerError("Invalid object type");
			}
			else
			{
				base.AssignFromTemplate(Tpl);
				c.ClientAuthentication = ((TElSSLServer)(Tpl)).ClientAuthentication;
				c.AuthenticationLevel = ((TElSSLServer)(Tpl)).AuthenticationLevel;
				c.ForceCertificateChain = ((TElSSLServer)(Tpl)).ForceCertificateChain;
				// The storages, session pool and SRP store are passed to this object through the
				// property setters. Extensions are assigned into the existing FExtensions object
				// instead of replacing it.
				c.CertStorage = ((TElSSLServer)(Tpl)).CertStorage;
				c.KeyStorage = ((TElSSLServer)(Tpl)).KeyStorage;
				c.SessionPool = ((TElSSLServer)(Tpl)).SessionPool;

				c.ClientCertStorage = ((TElSSLServer)(Tpl)).ClientCertStorage;
				c.Extensions.Assign((SBSSLCommon.TElCustomSSLExtensions)((TElSSLServer)(Tpl)).Extensions);
				c.OnlyWithExtendedMasterSecret = ((TElSSLServer)(Tpl)).OnlyWithExtendedMasterSecret;
				c.SRPCredentialStore = ((TElSSLServer)(Tpl)).SRPCredentialStore;
				
				// Copies the same ECCurves range 1..30 and ECPoints range 0..2 that the
				// constructor initializes.
				int I1 = 1;
				int Stop1 = 30;
				if (I1 <= Stop1)
				{
					Stop1++;
					do
					{
						c[I1] = ((TElSSLServer)(Tpl))[I1];
						I1++;
					}
					while (I1 != Stop1);
				}
				I1 = 2;
				Stop1 = 0;
				if (Stop1 <= I1)
				{
					I1++;
					do
					{
						c.set_ECPoints(Stop1, ((TElSSLServer)(Tpl)).get_ECPoints(Stop1));
						Stop1++;
					}
					while (Stop1 != I1);
				}
				// These four values are set on the fields directly, bypassing the property
				// setters.
				FECCurveType = ((TElSSLServer)(Tpl)).FECCurveType;
				FECParams.Curve = ((TElSSLServer)(Tpl)).FECParams.Curve;
				FMinDHKeyLength = ((TElSSLServer)(Tpl)).FMinDHKeyLength;
				FUseUniqueDHKeys = ((TElSSLServer)(Tpl)).FUseUniqueDHKeys;
			}

		}

		public bool IgnoreServerNameExtension
		{
			set { FIgnoreServerNameExtension = value; }
		}

		public bool AllowPSKOnly
		{
			set { FAllowPSKOnly = value; }
		}

		public bool ForceFullAuthWithPSK
		{
			set { FForceFullAuthWithPSK = value; }
		}

		public uint SessionTicketLifetime
		{
			set { FSessionTicketLifetime = value; }
		}
		
		public short CipherSuite
		{
			get { return GetActiveCipherSuite(); }
		}
		
		/// <summary>
		/// IndexerName exposes this indexer as ECCurves to other .NET languages. Inside the class,
		/// c[i] reads or writes curve flag i.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ECCurves")]
		public bool this[int Index]
		{
			get { return FGetECCurves(Index); }
			set { FSetECCurves(Index, value); }
		}

		/// <summary>
		/// SpecialName accessor pair that acts as an indexed ECPoints property, addressed by the
		/// same point indices 0..2 used elsewhere.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool get_ECPoints(int Index)
		{
			return FGetECPoints(Index);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_ECPoints(int Index, bool value)
		{
			FSetECPoints(Index, value);
		}
		
		public int ECCurveType
		{
			set { FSetECCurveType(value); }
		}
		
		public bool Enabled
		{
			// The setter goes through SetEnabled, which may reopen or close an active connection
			// rather than only storing the flag.
			get { return FEnabled; }
			set { SetEnabled(value); }
		}
		
		public bool ClientAuthentication
		{
			get { return FClientAuthentication; }
			set 
			{ 
				FClientAuthentication = value; 
			} 
		}
		
		public TSBAuthenticationLevel AuthenticationLevel
		{
			get { return FAuthenticationLevel; }
			set 
			{ 
				FAuthenticationLevel = value; 
			} 
		}
		
		public bool ForceCertificateChain
		{
			get { return FForceCertificateChain; }
			set 
			{ 
				FForceCertificateChain = value; 
			} 
		}

		public SBCustomCertStorage.TElCustomCertStorage CertStorage
		{
			get { return FCertStorage; }
			set { SetCertStorage(value); }
		}
		
		public SBCustomCrypto.TElKeyMaterialStorage KeyStorage
		{
			get { return FKeyStorage; }
			set { SetKeyStorage(value); }
		}
		
		public SBSessionPool.TElSessionPool SessionPool
		{
			get { return FSessionPool; }
			set { SetSessionPool(value); }
		}
		
		public SBCustomCertStorage.TElCustomCertStorage ClientCertStorage
		{
			get { return FClientCertStorage; }
			set { SetClientCertStorage(value); }
		}
		
		public TElServerSSLExtensions Extensions
		{
			// Read-only: callers change the extension object in place instead of swapping it.
			get { return FExtensions; }
		}
		
		public bool OnlyWithExtendedMasterSecret
		{
			get { return FOnlyWithExtendedMasterSecret; }
			set 
			{ 
				FOnlyWithExtendedMasterSecret = value; 
			} 
		}

		public SBSRP.TElSRPCredentialStore SRPCredentialStore
		{
			get { return FSRPCredentialStore; }
			set { SetSRPCredentialStore(value); }
		}

		public event TSBServerSrpDbNeededEvent OnGetSrpDb
		{
			// The event accessors combine and remove delegates on the backing fields, so several
			// handlers can be attached.
			add { FSrpDbNeeded = (TSBServerSrpDbNeededEvent) System.Delegate.Combine(FSrpDbNeeded, value); } 
			remove { FSrpDbNeeded = (TSBServerSrpDbNeededEvent) System.Delegate.Remove(FSrpDbNeeded, value); } 
		}
		
		public event TSBServerKeyNeededEvent OnKeyNeeded
		{
			add { FOnKeyNeeded = (TSBServerKeyNeededEvent) System.Delegate.Combine(FOnKeyNeeded, value); } 
			remove { FOnKeyNeeded = (TSBServerKeyNeededEvent) System.Delegate.Remove(FOnKeyNeeded, value); } 
		}
		
		public event TSBCloseConnectionEvent OnCloseConnection
		{
			add { FOnCloseConnection = (TSBCloseConnectionEvent) System.Delegate.Combine(FOnCloseConnection, value); } 
			remove { FOnCloseConnection = (TSBCloseConnectionEvent) System.Delegate.Remove(FOnCloseConnection, value); } 
		}
		
		public event TSBRenegotiationStartEvent OnRenegotiationStart
		{
			add { FOnRenegotiationStart = (TSBRenegotiationStartEvent) System.Delegate.Combine(FOnRenegotiationStart, value); } 
			remove { FOnRenegotiationStart = (TSBRenegotiationStartEvent) System.Delegate.Remove(FOnRenegotiationStart, value); } 
		}
		
		public event TSBCertificateURLsEvent OnCertificateURLs
		{
			add { FOnCertificateURLs = (TSBCertificateURLsEvent) System.Delegate.Combine(FOnCertificateURLs, value); } 
			remove { FOnCertificateURLs = (TSBCertificateURLsEvent) System.Delegate.Remove(FOnCertificateURLs, value); } 
		}

		/// <summary>
		/// Maps a one-byte algorithm ID from 1 to 6 to an internal hash constant. IDs 1 and 2 give
		/// the constants used to build FHandshakeMD5 and FHandshakeSHA1. Any other ID yields 32767,
		/// the value Open also uses to reset FCertHashAlgorithm.
		/// </summary>
		private static int HashByID(byte Alg)
		{
			int result;
			switch (Alg)
			{
				case 1:
					result = 28930;
					break;
				case 2:
					result = 28929;
					break;
				case 3:
					result = 28935;
					break;
				case 4:
					result = 28932;
					break;
				case 5:
					result = 28933;
					break;
				case 6:
					result = 28934;
					break;
				default:
					result = 32767;
					break;
			}
			return result;
		}

		private static byte[] FillTLS13CustomExtenstionData(ref HandshakeMessage Message, TElCustomSSLExtension Extension)
		{
			// Marks the extension as server-side before reading ExtensionData.
			Extension.Server = true;
			byte[] Data = Extension.ExtensionData;

			int ExtLen = Extension.ExtensionType;
			int DataLen = (Data != null) ? Data.Length : 0;

			// Builds a 4-byte header (type high byte, type low byte, length high byte, length low
			// byte) followed by the data. For example, type 0x1234 with 5 data bytes gives 12 34
			// 00 05 and then the 5 bytes, 9 bytes in all. Null data yields only the 4-byte header
			// with length 0.
			byte[] Result = new byte[DataLen + 4];
			Result[0] = (byte)(ExtLen >> 8 & 255);
			Result[1] = (byte)(ExtLen & 255);
			Result[2] = (byte)(DataLen >> 8 & 255);
			Result[3] = (byte)(DataLen & 255);

			SBUtils.__Global.SBMove(Data, 0, Result, 4, DataLen);
			Data = null;

			return Result;
		}
	}
}
