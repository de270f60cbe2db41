using System;
using SBUtils;
using SBX509;
using SBPublicKeyCrypto;
using SBCertValidator;
using SBStrUtils;
using SBCustomCertStorage;
using SBSSLConstants;
using SBSSLCommon;
using SBBaseClasses;
using SBCustomCrypto;
using SBTypes;
using SBDumper;
using static SBUtils.__Global;
using static SBStrUtils.__Global;
using static SBSSLCommon.__Global;
using static SBBaseClasses.__Global;
namespace SBSSLClient
{
#if NET470_OR_GREATER || NETSTANDARD2_0_OR_GREATER
	/// <summary>
	/// Represents an SSL/TLS client connection.
	/// </summary>
	/// <remarks>This component can be used to connect to an SSL/TLS-enabled host and securely pass application data.</remarks>
	public partial class TElSSLClient : TElSSLClass
	{
#pragma warning disable 1591

		protected internal virtual void DoReceive(ref byte[] Buffer, int MaxSize, out int Written)
		{
			Written = 0;
			if (FOnReceive != null)
			{
				FOnReceive(this, ref Buffer, MaxSize, out Written);

				if (Written > 0)
					FTotalBytesReceived += Written;
			}
		}
		
		protected internal virtual void DoSend(byte[] Buffer)
		{
			if ((FOnSend != null) && (Buffer != null) && (Buffer.Length > 0))
				FOnSend(this, Buffer);

			FTotalBytesSent += (Buffer != null ? Buffer.Length : 0);
		}

		protected internal virtual void DoSend(byte[] Buffer, int StartIndex, int Count)
		{
			if (Count > 0)
			{
				if (FOnSendEx != null)
					FOnSendEx(this, Buffer, StartIndex, Count);
				else if (FOnSend != null)
				{
					if ((StartIndex == 0) && (Buffer != null) && (Buffer.Length == Count))
						FOnSend(this, Buffer);
					else
						FOnSend(this, CloneArray(Buffer, StartIndex, Count));
				}
			}

			FTotalBytesSent += Count;
		}

		protected internal virtual void DoData(byte[] Buffer)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "DoData", "Raw application layer data output:");
			if (FOnData != null)
				FOnData(this, Buffer);
		}

		protected internal virtual void DoData(byte[] Buffer, int StartIndex, int Count)
		{
			if (Count > 0)
			{
				if (FOnDataEx != null)
					FOnDataEx(this, Buffer, StartIndex, Count);
				else
					if (FOnData != null)
					{
						if ((StartIndex == 0) && (Buffer != null) && (Buffer.Length == Count))
							FOnData(this, Buffer);
						else
							FOnData(this, CloneArray(Buffer, StartIndex, Count));
					}
			}
		}

		protected internal virtual void DoCloseConnection(TSBCloseReason CloseReason)
		{
			DTLSStopRetransmissionTimer();

			FActive = false;
			if (FOnCloseConnection != null) FOnCloseConnection(this, CloseReason);
		}

		protected internal virtual void DoOpenConnection()
		{
			FByteBufferIndex = 0;
			if (!FSecureHandshake)
			{
				if (FOnOpenConnection != null) FOnOpenConnection(this);
			}
			else
			{
				if (FOnCiphersNegotiated != null) FOnCiphersNegotiated(this);
			}
		}

		protected internal void DoOpenConnectionInternal()
		{
			FConnectionOpened = true;
        }

		protected internal virtual void DoCertificateValidate(TElX509Certificate Certificate, ref TSBCertificateValidity Validity, ref int Reason)
		{
			Validity = TSBCertificateValidity.cvInvalid;
			Reason = 0;

			if (FOnCertificateValidate != null)
				FOnCertificateValidate(this, Certificate, ref Validity, ref Reason);
			else
				throw new EElSecureClientError("Certificate validation handler is not assigned. Please handle the OnCertificateValidateEx or OnCertificateValidate event and implement proper certificate validation code there.");
		}
		
		protected internal virtual void DoRawPublicKeyValidate(TElPublicKeyMaterial PublicKey, out bool Validate)
		{
			Validate = false;
			if (FOnRawPublicKeyValidate != null)
				FOnRawPublicKeyValidate(this, PublicKey, ref Validate);
			else
				throw new EElSecureClientError("Raw Public Key validation handler is not assigned. Please handle the OnRawPublicKeyValidate event and implement proper certificate validation code there.");
		}

		protected internal virtual void DoCertificateNeeded(ref byte[] CertificateBuffer, ref int CertificateSize, ref byte[] PrivateKeyBuffer, ref int PrivateKeySize, TClientCertificateType CertificateType)
		{
			if (FOnCertificateNeeded != null)
				FOnCertificateNeeded(this, ref CertificateBuffer, ref CertificateSize, ref PrivateKeyBuffer, ref PrivateKeySize, CertificateType);
			else
			{
				CertificateSize = 0;
				PrivateKeySize = 0;
				SetLength(ref CertificateBuffer, 0);
				SetLength(ref PrivateKeyBuffer, 0);
			}
		}

		protected internal virtual void DoCertificateNeededEx(ref TElX509Certificate Certificate)
		{
			if (FOnCertificateNeededEx != null)
				FOnCertificateNeededEx(this, ref Certificate);
		}

		protected internal virtual void DoRawPublicKeyNeeded(ref TElPublicKeyMaterial RawPublicKey)
		{
			if (FOnRawPublicKeyNeeded != null)
				FOnRawPublicKeyNeeded(this, ref RawPublicKey);
		}

		protected internal void DoCertValidatorPrepared(ref TElX509CertificateValidator CertValidator, TElX509Certificate Cert, ref bool ReleaseObject)
		{
			ReleaseObject = true;
			TElX509CertificateValidator tmpCrtValidator = CertValidator;
			
			if (FOnCertValidatorPrepared != null)
			{
				FOnCertValidatorPrepared(this, ref tmpCrtValidator, Cert);
				if (tmpCrtValidator != CertValidator)
				{
					FreeAndNil(ref CertValidator);
					CertValidator = tmpCrtValidator;
					ReleaseObject = false;
				}
			}
		}

		protected internal void DoCertValidatorFinished(TElX509CertificateValidator CertValidator, TElX509Certificate Cert, ref TSBCertificateValidity Validity, ref int Reason)
		{
			if (FOnCertValidatorFinished != null)
				FOnCertValidatorFinished(this, CertValidator, Cert, ref Validity, ref Reason);
		}

		protected internal void DoError(int ErrorCode, bool Fatal, bool Remote)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlOff)
				SBDumper.__Global.Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "SSLClient", "SBSSLClient", "TElSSLClient", "DoError", "Error: " + IntToStr(ErrorCode));
			if (FOnError != null)
				FOnError(this, ErrorCode, Fatal, Remote);
		}

		protected internal byte[] RequestKey(byte[] Hint, ref byte[] Identity, ref int CipherSuite)
		{
			byte[] Key = null;
			byte[] Result = null;
			try
			{
				Key = new byte[0];
				if (FOnKeyNeeded != null)
					FOnKeyNeeded(this, UTF8ToStr(Hint), ref Identity, ref Key, ref CipherSuite);

				if (Key != null && Key.Length > 0)
				{
					SetLength(ref Result, Key.Length);
					SBMove(Key, 0, Result, 0, Result.Length);
				}
				else
					Result = EmptyArray();
			}
			finally
			{
				ReleaseArray(ref Key);
			}

			return Result;
		}

		protected internal bool DoRenegotiationRequest()
		{
			bool TempAllowed = true;
			if (FOnRenegotiationRequest != null)
				FOnRenegotiationRequest(this, ref TempAllowed);
			
			bool Result = TempAllowed;
			return Result;
		}

		protected internal void CopyClientCertificates()
		{
			FClientCertificates.Clear();
			if (FClientCertStorage.ChainCount > 0)
			{
				TElX509CertificateChain chain = FClientCertStorage.BuildChain(0);
				FClientCertificates.ImportFrom(chain);
				FreeAndNil(ref chain);
			}
			if (FClientCertificates.Count > 0)
			{
				if ((!FClientCertificates[0].PrivateKeyExists) && (FRemoteSigningParams.CertificateIndex < 0))
					FClientCertificates.Clear();
			}
		}

		protected internal void CopyClientRawKeys()
		{
			FClientRawKeys.Clear();
			if (FClientRawKeyStorage.Count > 0)
			{
				FClientRawKeys.ImportFrom(FClientRawKeyStorage);
			}
		}

		protected internal int RequestCertificateChain()
		{
			FClientCertificates.Clear();
			TElX509Certificate certificate = null;
			DoCertificateNeededEx(ref certificate);

			if (certificate != null && certificate.Chain != null)
			{
				FClientCertificates.ImportFrom(certificate.Chain);
				certificate = null;
			}

			while (certificate != null)
			{
				FClientCertificates.Add(certificate, true);
				certificate = null;
				DoCertificateNeededEx(ref certificate);
			}

			if (FClientCertificates.Count > 0)
			{
				if ((!FClientCertificates[0].PrivateKeyExists) && (FRemoteSigningParams.CertificateIndex < 0))
					FClientCertificates.Clear();
			}

			int Result = FClientCertificates.Count;
			return Result;
		}
		protected internal int RequestRawKeyStorage()
		{
			FClientRawKeys.Clear();
			TElPublicKeyMaterial rawKey = null;
			DoRawPublicKeyNeeded(ref rawKey);

			if (rawKey != null)
			{
				FClientRawKeys.Add(rawKey);
				rawKey = null;
			}

			while (rawKey != null)
			{
				FClientRawKeys.Add(rawKey);
				rawKey = null;
				DoRawPublicKeyNeeded(ref rawKey);
			}
			int  Result = FClientRawKeys.Count;
			return Result;
		}

		protected internal TElX509CertificateChain Chain { get { return FChain; } }

		protected internal void SetCertStorage(TElCustomCertStorage Storage) { FCertStorage = Storage;}
		protected internal void SetClientCertStorage(TElCustomCertStorage Storage) { FClientCertStorage = Storage;}

		protected internal short GetActiveCipherSuite()
		{
			if (FVersion == 1)
                return FSSL2CurrentCipherSuite.Index;
			else if (FVersion == 2)
                return FSSL3CurrentCipherSuite.Index;
            else if ((FVersion & 60) != 0)
                return FTLS1CurrentCipherSuite.Index;
            else
                return 0;
        }

		// Returns whether the current session (or at least it's parameters) have been
		// saved and we can resume one.
		protected internal bool GetCanResume()
		{
			if (FVersion == 32)
				return FTLS13SessionTickets.Count > 0;
			else
				return FSessionClosed;
		}

		protected internal override TSSLVersion GetSSLVersion()
		{
			TSSLVersion Result = base.GetSSLVersion();
			return Result;
		}

		protected internal void Init()
		{
			FByteBuffer = SSLEnvironment().MemoryManager.GetArray(65536);
			FDecBuffer = SSLEnvironment().MemoryManager.GetArray(65536);
			FOutBuffer = SSLEnvironment().MemoryManager.GetArray(65536);

			FByteHandshakeBuffer = SSLEnvironment().MemoryManager.GetArray(65536);
			FHandshakeBufferToSecret = SSLEnvironment().MemoryManager.GetArray(65536);

			SetLength(ref FSSL3ClientRandom, 32);
			SetLength(ref FSSL3ServerRandom, 32);
			SetLength(ref FSSL3PreMasterSecret, 48);
			SetLength(ref FSSL3MasterSecret, 48);
			
			SetLength(ref FTLS1ClientRandom, 32);
			SetLength(ref FTLS1ServerRandom, 32);
			SetLength(ref FTLS1PreMasterSecret, 48);
			SetLength(ref FTLS1MasterSecret, 48);

			SetLength(ref FSSL2InitVector, 8);
			
			FSSL2ClientCipherSuites = new TSSL2CipherSuite[0];      // SSL2 client cipher suites
			FSSL3CipherSuites = new TSSL3CipherSuite[0];
			FSSL2ServerCipherSuites = new TSSL2CipherSuite[0];	    // SSL2 server cipher suites
			FTLS1CipherSuites = new TSSL3CipherSuite[0];
			FUsedCertificateTypeExtension = TSBCertificateTypeExtension.cteAuto;
			
			FRSAParams = new TElRSAKeyMaterial();
			try
			{
				FDHParams = new TElDHKeyMaterial();
			}
			catch (Exception E)
			{
				if (DefaultExceptionHandler(E))
					throw;
			}
			
			FDSSParams = new TElDSAKeyMaterial();

			try
			{
				FECParams = new TElECKeyMaterial();
			}
			catch (Exception E)
			{
				if (DefaultExceptionHandler(E))
					throw;
			}

			SetLength(ref FECKey, 0);
			FECCurve = 25088;

			FSRPParams = new TElSRPKeyMaterial();
			FEnabled = true;
			
			FZlibInputInitialized = false;
			FZlibOutputInitialized = false;
			
			FClientCertificates = new TElMemoryCertStorage((Component)null);
			FClientRawKeys = new TElKeyMaterialStorage(null);
			FExtensions = new TElClientSSLExtensions();
			FPeerExtensions = new TElServerSSLExtensions();
			FTLS13SessionTickets = new TElSSLSessionTicketManager();

			FMaxFragmentLength = 8192;
			FSRPUsername = "";
			FSRPPassword = "";
			ResetCryptos();

			FCertHashAlgorithm = 32767;
			FClientCertHashAlgorithm = 32767;

			SetLength(ref FSessionTicket, 0);
			for (int i = 1; i <= 30; i++)
				this[i] = true;

			if (SSLEnvironment().EnableClientSideFFDHE)
			{
				// enabling FFDHE
				for (int i = 256; i <= 260; i++)
				{
					this[i] = true;
				}
			}

			for (int i = 0; i <= 2; i++)
				set_ECPoints(i, true);

			FRenegotiationAttackPreventionMode = TSBRenegotiationAttackPreventionMode.rapmAuto;

			FOptions |= 16;
			FVersions = 60;
			
			FTmpBuffer = SSLEnvironment().MemoryManager.GetArray(65536);
			FUseExtendedMasterSecret = false;
			FLastKeyUpdateTick = GetTickCount();
			FEarlyData = null;

			FRemoteHost = "";
			FRemoteIP = "";

			FAutoValidateCertificates = true;
			FLateCertExchange = true;
		}

		protected internal void SaveInputCrypto()
		{
			if (FPrevInputCrypto != null)
			{
				FreeAndNil(ref FPrevInputCrypto);
			}

			if (FPrevInputKeyMaterial != null)
			{
				FreeAndNil(ref FPrevInputKeyMaterial);
			}

			if (FInputCrypto != null && FInputKeyMaterial != null)
			{
				FPrevInputCrypto = FInputCrypto;
				FPrevInputKeyMaterial = FInputKeyMaterial;
				FInputCrypto = null;
				FInputKeyMaterial = null;
			}
        }

		protected internal void SaveOutputCrypto()
		{
			if (FPrevOutputCrypto != null)
			{
				FreeAndNil(ref FPrevOutputCrypto);
			}

			if (FPrevOutputKeyMaterial != null)
			{
				FreeAndNil(ref FPrevOutputKeyMaterial);
			}

			if (FOutputCrypto != null && FOutputKeyMaterial != null)
			{
				FPrevOutputCrypto = FOutputCrypto;
				FPrevOutputKeyMaterial = FOutputKeyMaterial;
				FOutputCrypto = null;
				FOutputKeyMaterial = null;
			}
		}

		protected internal override TElSSLConnectionInfo CreateConnectionInfo()
		{
			TElSSLConnectionInfo Result = new TElClientSSLConnectionInfo(this);
			return Result;
		}

		protected internal byte[] GetSessionID()
		{
			if (FVersion == 1)
				return CloneArray(FSSL2SessionID);
			else if (FVersion == 2)
				return CloneArray(FSSL3SessionID);
            else if (FVersion == 4 || FVersion == 8 || FVersion == 16 || FVersion == 32)
				return CloneArray(FTLS1SessionID);

			return EmptyArray();
		}

		protected internal void AdjustTemporaryBuffer(int Needed)
		{
			if (Needed > (FTmpBuffer != null ? FTmpBuffer.Length : 0))
			{
				SSLEnvironment().MemoryManager.ReleaseArray(ref FTmpBuffer);
				FTmpBuffer = SSLEnvironment().MemoryManager.GetArray(Needed);
			}
		}

		protected internal byte[] SignRemote(TElPublicKeyMaterial KeyMaterial, TElPublicKeyCrypto Crypto, byte[] Hash)
		{
			byte[] Result = EmptyArray();
			if (FOnRemoteSign != null)
				FOnRemoteSign(this, KeyMaterial, Crypto, Hash, ref Result);
			
			if (Result == null || Result.Length == 0)
				throw new EElSSLClientError(73742, "Remote signing failed");
			return Result;
		}

		protected internal void RaiseInternalException()
		{
			throw new EElSSLClientError(75797, "Internal error");
		}

		protected internal void ValidateServerChain(TElX509CertificateChain Chain, ref TSBCertificateValidity Validity, ref int Reason)
		{
			bool ReleaseValidator = true;
			TElX509CertificateValidator CertValidator = new TElX509CertificateValidator();
			try
			{
				CertValidator.CheckCRL = true;
				CertValidator.CheckOCSP = true;
				CertValidator.CheckValidityPeriodForTrusted = true;
				CertValidator.IgnoreCAKeyUsage = false;
				CertValidator.MandatoryCRLCheck = false;
				CertValidator.MandatoryOCSPCheck = false;
				CertValidator.MandatoryRevocationCheck = true;
				CertValidator.ValidateInvalidCertificates = false;
				DoCertValidatorPrepared(ref CertValidator, Chain[0], ref ReleaseValidator);

				CertValidator.ValidateForSSL(Chain[0], FRemoteHost, FRemoteIP, TSBHostRole.hrServer, (TElCustomCertStorage)null, true, UTCNow(), ref Validity, ref Reason);
			}
			finally
			{
				FConnectionInfo.ValidationLog = CertValidator.InternalLogger.Log.Text;

				DoCertValidatorFinished(CertValidator, Chain[0], ref Validity, ref Reason);
				if (ReleaseValidator)
				{
					FreeAndNil(ref CertValidator);
				}
			}
		}

		protected internal void ProcessServerChain(TElX509CertificateChain Chain, ref TSBCertificateValidity Validity, ref int Reason)
		{
			if (!FAutoValidateCertificates && FOnCertificateValidate != null)
			{
				for (int i = Chain.Count - 1; i >= 0; i--)
				{
					Validity = TSBCertificateValidity.cvInvalid; Reason = 0;
					DoCertificateValidate(Chain[i], ref Validity, ref Reason);
					if (Validity != TSBCertificateValidity.cvOk)
						break;
				}
			}
			else
			{
				Validity = TSBCertificateValidity.cvInvalid; Reason = 0;
				ValidateServerChain(Chain, ref Validity, ref Reason);
			}
		}

		public TElSSLClient(Component Owner) : base()
		{
			Init();
		}

		public override void Destroy()
		{
			ResetCryptos();

			FreeAndNil(ref FRSAParams);
			FreeAndNil(ref FDHParams);
			FreeAndNil(ref FDSSParams);
			FreeAndNil(ref FECParams);
			FreeAndNil(ref FSRPParams);
			FreeAndNil(ref FChain);
			
			CertStorage = null;

			FinalizeZlib();

			FreeAndNil(ref FClientCertificates);
			FreeAndNil(ref FClientRawKeys);
			FreeAndNil(ref FExtensions);
			FreeAndNil(ref FPeerExtensions);
			FreeAndNil(ref FTLS13SessionTickets);
			
			SSLEnvironment().MemoryManager.ReleaseArray(ref FByteBuffer);
			SSLEnvironment().MemoryManager.ReleaseArray(ref FDecBuffer);

			ReleaseArray(ref FECKey);
			SSLEnvironment().MemoryManager.ReleaseArray(ref FOutBuffer);
			SSLEnvironment().MemoryManager.ReleaseArray(ref FByteHandshakeBuffer);
			SSLEnvironment().MemoryManager.ReleaseArray(ref FHandshakeBufferToSecret);

			ReleaseArray(ref FSSL2Challenge);
			ReleaseArray(ref FSSL2ClientReadKey);
			ReleaseArray(ref FSSL2ClientWriteKey);
			ReleaseArray(ref FSSL2ConnectionID);
			ReleaseArray(ref FSSL2InitVector);
			ReleaseArray(ref FSSL2ServerCertificate);
			ReleaseArray(ref FSSL2CertificateChallengeData);
			ReleaseArray(ref FSSL2SessionID);
			
			ReleaseArray(ref FInputGCMNonce);
			ReleaseArray(ref FSSL3ClientRandom);
			ReleaseArray(ref FSSL3ServerRandom);
			ReleaseArray(ref FSSL3DHPreMasterSecret);
			ReleaseArray(ref FSSL3PreMasterSecret);
			ReleaseArray(ref FSSL3EncryptedPreMasterSecret);
			ReleaseArray(ref FSSL3MasterSecret);
			ReleaseArray(ref FSSL3ClientWriteMACSecret);
			ReleaseArray(ref FSSL3ServerWriteMACSecret);
			ReleaseArray(ref FSSL3TempServerWriteMACSecret);
			ReleaseArray(ref FSSL3ClientWriteKey);
			ReleaseArray(ref FSSL3ServerWriteKey);
			ReleaseArray(ref FSSL3ClientWriteIV);
			ReleaseArray(ref FSSL3ServerWriteIV);
			
			ReleaseArray(ref FTLS1ClientRandom);
			ReleaseArray(ref FTLS1ServerRandom);
			ReleaseArray(ref FTLS1PreMasterSecret);
			ReleaseArray(ref FTLS1DHPreMasterSecret);
			ReleaseArray(ref FTLS1ECPreMasterSecret);
			ReleaseArray(ref FTLS1PSKPreMasterSecret);
			ReleaseArray(ref FTLS1MasterSecret);
			ReleaseArray(ref FTLS1ClientWriteMACSecret);
			ReleaseArray(ref FTLS1ServerWriteMACSecret);
			ReleaseArray(ref FTLS1TempServerWriteMACSecret);
			ReleaseArray(ref FTLS1PrevClientWriteMACSecret);
			ReleaseArray(ref FTLS1PrevServerWriteMACSecret);
			ReleaseArray(ref FTLS1ClientWriteKey);
			ReleaseArray(ref FTLS1ServerWriteKey);
			ReleaseArray(ref FTLS1ClientWriteIV);
			ReleaseArray(ref FTLS1ServerWriteIV);
			
			ReleaseArray(ref FTLS13ClientTrafficSecret);
			ReleaseArray(ref FTLS13ServerTrafficSecret);
			ReleaseArray(ref FTLS13ResMasterSecret);
			ReleaseArray(ref FTLS13ExporterMasterSecret);

			ReleaseArray(ref FPSKIdentityHint);
			ReleaseArray(ref FHandshakeSpool);

			ReleaseArray(ref FDTLSCookie);
			ReleaseArray(ref FDTLSHandshakeCache);
			ReleaseArray(ref FClientHelloCache);
			ReleaseArray(ref FLastClientVerify);
			ReleaseArray(ref FLastServerVerify);
			ReleaseArray(ref FSessionTicket);

			SSLEnvironment().MemoryManager.ReleaseArray(ref FTmpBuffer);

			FSRPUsername = "";
			FSRPPassword = "";

			object Suites = FSSL2ClientCipherSuites;
			SetLength(ref Suites, 0);
			FSSL2ClientCipherSuites = null;
			Suites = FSSL3CipherSuites;
			SetLength(ref Suites, 0);
			FSSL3CipherSuites = null;
			Suites = FSSL2ServerCipherSuites;
			SetLength(ref Suites, 0);
			FSSL2ServerCipherSuites = null;
			Suites = FTLS1CipherSuites;
			SetLength(ref Suites, 0);
			FTLS1CipherSuites = null;

			base.Destroy();
		}

		public override void Configure(TSBSSLPredefinedConfiguration Configuration)
		{
			BeforeConfigure();
			base.Configure(Configuration);
		}

		private static void FreeAndNil<T>(ref T Obj) where T : class
		{
			object Temp = Obj;
			SBUtils.__Global.FreeAndNil(ref Temp);
			Obj = (T)Temp;
		}

#pragma warning restore 1591

	}
#endif

}
