/*
 * Wraps a TLS client engine around a socket client, so that a caller connects, sends and receives
 * through this object while the engine does the handshake and record processing. The constructor
 * subscribes forwarders to every engine callback; each forwarder re-raises the callback to this
 * object's own handler field, with this object as sender. Open and StartTLS start or resume a
 * handshake, then pump the message loop until the engine turns active, FErrorCode becomes nonzero
 * or SocketTimeout runs out, and any nonzero code is thrown as an exception. DoError and these
 * wait loops share FErrorCode. Sends go straight to the engine; ReceiveData pumps the engine until
 * FDataLen covers the request, then drains FDataBuf. Most properties read or write the engine's
 * own settings directly.
 */
using System;

using SBCustomCertStorage;
using SBSSLCommon;
using SBX509;
using SBPublicKeyCrypto;
using SBSSLClient;
using SBSSLConstants;
using SBUtils;
using SBTypes;
using SBBaseClasses;
using SBSocketClient;
using SBCertValidator;
using SBLists;
using static SBUtils.__Global;

namespace SBSimpleSSL
{
	/// <summary>
	/// Socket client that owns one TElSSLClient engine (FClient) and exposes its settings, events
	/// and data path.
	/// </summary>
	[PopulateAsyncMethods(true)]
	public class TElCustomSimpleSSLClient :
		TElBaseSocketClient,
		IElSSLCertificateHandlerContainer
	{
		/// <summary>
		/// Handler fields behind the public events. The Do* forwarders test each one for null and
		/// skip the call when it is empty, except certificate validation, which throws instead.
		/// </summary>
		protected internal TSBChooseCertificateEvent FOnCertificateChoose;
		protected internal TSBCertificateValidateEvent FOnCertificateValidate;
		protected internal TSBCertificateNeededExEvent FOnCertificateNeededEx;
		protected internal TSBRenegotiationRequestEvent FOnRenegotiationRequest;
		protected internal TSBSSLCertValidatorPreparedEvent FOnCertValidatorPrepared;
		protected internal TSBSSLCertValidatorFinishedEvent FOnCertValidatorFinished;

		/// <summary>
		/// The engine, created in the constructor and released in Destroy. Nearly every property
		/// and method here dereferences it, so none of them may run after Destroy.
		/// </summary>
		protected internal TElSSLClient FClient;
		protected internal TNotifyEvent FOnCiphersNegotiated;
		protected internal TSBCertificateStatusEvent FOnCertificateStatus;
		protected internal TSBExtensionsReceivedEvent FOnExtensionsReceived;
		protected internal TSBExtensionsPreparedEvent FOnExtensionsPrepared;
		protected internal TSBClientKeyNeededEvent FOnKeyNeeded;
		protected internal TSBClientKeySelectedEvent FOnKeySelected;
		protected internal TSBSSLRemoteSignEvent FOnRemoteSign;
		/// <summary>
		/// Off by default; Open tries resumption only when this is set and the engine reports
		/// CanResume.
		/// </summary>
		protected internal bool FUseSSLSessionResumption;
		/// <summary>
		/// When set, Open may resume even though the address or port differs from the last
		/// successful connection.
		/// </summary>
		protected internal bool FForceResumeIfDestinationChanges;

		/// <summary>
		/// Passes the base class's data-ready notification to the engine, which then reads and
		/// processes the pending incoming data.
		/// </summary>
		internal protected override void DoDataAvailable()
		{
			FClient.DataAvailable();
		} /*DoDataAvailable*/

		/// <summary>
		/// Only fatal errors are stored in FErrorCode. The wait loops in Open and StartTLS stop on
		/// a nonzero code, so a non-fatal error lets the handshake go on. The handler still sees
		/// both kinds.
		/// </summary>
		internal protected virtual void DoError(object Sender, int ErrorCode, bool Fatal, bool Remote)
		{
			if (Fatal)
			{
				FErrorCode = ErrorCode;
			}

			if (FOnError != null)
			{
				FOnError(this, ErrorCode, Fatal, Remote);
			}
		} /*DoError*/

		/// <summary>
		/// Undoes the OnData subscription made in the constructor; after this call, decrypted data
		/// no longer reaches HandleIncomingData.
		/// </summary>
		internal protected void RemoveInputDataHandler()
		{
			FClient.OnData -= new TSBDataEvent(HandleIncomingData);
		} /*RemoveInputDataHandler*/

		/// <summary>
		/// Validity starts as cvInvalid and Reason as 0, so a handler that leaves them untouched
		/// rejects the certificate. With no handler assigned, the method throws instead of
		/// accepting.
		/// </summary>
		internal protected void DoCertificateValidate(object Sender, TElX509Certificate X509Certificate,
			ref TSBCertificateValidity Validity, ref int Reason)
		{
			Validity = TSBCertificateValidity.cvInvalid;
			Reason = 0;
			if (FOnCertificateValidate != null)
			{
				FOnCertificateValidate(this, X509Certificate, ref Validity, ref Reason);
			}
			else
			{
				throw new EElSimpleSSLClientError("Certificate validation handler is not assigned. Please handle the OnCertificateValidate " +
					"event and implement proper certificate validation code there.");
			}
		} /*DoCertificateValidate*/

		/// <summary>
		/// Re-raises the engine's notification with this object as sender.
		/// </summary>
		internal protected void DoCiphersNegotiated(object Sender)
		{
			if (FOnCiphersNegotiated != null)
			{
				FOnCiphersNegotiated(this);
			}
		} /*DoCiphersNegotiated*/

		/// <summary>
		/// Certificate is passed by reference; with no handler, or a handler that does not assign
		/// it, the engine's value stays as it was.
		/// </summary>
		internal protected void DoCertificateNeededEx(object Sender, ref TElX509Certificate Certificate)
		{
			if (FOnCertificateNeededEx != null)
			{
				FOnCertificateNeededEx(this, ref Certificate);
			}
		} /*DoCertificateNeededEx*/

		/// <summary>
		/// CertificateIndex keeps the engine's starting value when no handler is assigned.
		/// </summary>
		internal protected void DoCertificateChoose(object Sender, TElX509Certificate[] Certificates, ref int CertificateIndex)
		{
			if (FOnCertificateChoose != null)
			{
				FOnCertificateChoose(this, Certificates, ref CertificateIndex);
			}
		} /*DoCertificateChoose*/

		/// <summary>
		/// Allow keeps whatever value the engine passed in when no handler is assigned.
		/// </summary>
		internal protected void DoRenegotiationRequest(Object Sender, ref Boolean Allow)
		{
			if (FOnRenegotiationRequest != null)
			{
				FOnRenegotiationRequest(this, ref Allow);
			}
		} /*DoRenegotiationRequest*/

		/// <summary>
		/// SignedHash is left as passed when no handler is assigned; the handler produces the
		/// signature over Hash.
		/// </summary>
		internal protected void DoRemoteSign(object Sender, TElPublicKeyMaterial KeyMaterial, TElPublicKeyCrypto Crypto,
			byte[] Hash, ref byte[] SignedHash)
		{
			if (FOnRemoteSign != null)
			{
				FOnRemoteSign(this, KeyMaterial, Crypto, Hash, ref SignedHash);
			}
		} /*DoRemoteSign*/

		/// <summary>
		/// The handler can replace the validator through the ref parameter before the engine uses
		/// it.
		/// </summary>
		internal protected void DoCertValidatorPrepared(object Sender, ref TElX509CertificateValidator CertValidator, TElX509Certificate Cert)
		{
			if (FOnCertValidatorPrepared != null)
			{
				FOnCertValidatorPrepared(this, ref CertValidator, Cert);
			}
		} /*DoCertValidatorPrepared*/

		/// <summary>
		/// The handler may override Validity and Reason after the validator has run; without one,
		/// the values are left as they came.
		/// </summary>
		internal protected void DoCertValidatorFinished(object Sender, TElX509CertificateValidator CertValidator,
			TElX509Certificate Cert, ref TSBCertificateValidity Validity, ref int Reason)
		{
			if (FOnCertValidatorFinished != null)
			{
				FOnCertValidatorFinished(this, CertValidator, Cert, ref Validity, ref Reason);
			}
		} /*DoCertValidatorFinished*/

		/// <summary>
		/// The engine is closed before the base class tears down the socket. If the engine's close
		/// throws, the exception is rethrown only when DefaultExceptionHandler returns true;
		/// otherwise it is swallowed and the base close still runs.
		/// </summary>
		internal protected override void IntClose(bool Force)
		{
			try
			{
				FClient.Close(Force);
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
			}

			base.IntClose(Force);
		} /*IntClose*/

		/// <summary>
		/// Forwards certificate status data unchanged, with this object as sender.
		/// </summary>
		internal protected void DoCertificateStatus(object Sender, TSBCertificateStatusType StatusType, ArrayList Data)
		{
			if (FOnCertificateStatus != null)
			{
				FOnCertificateStatus(this, StatusType, Data);
			}
		} /*DoCertificateStatus*/

		/// <summary>
		/// Same forwarding pattern for extensions that arrive from the server.
		/// </summary>
		internal protected void DoExtensionsReceived(object Sender,  TSBSSLExtensionDisposition Disp)
		{
			if (FOnExtensionsReceived != null)
				FOnExtensionsReceived(this, Disp);
		} // DoExtensionsReceived

		/// <summary>
		/// Lets a handler adjust the extensions the engine is about to send.
		/// </summary>
		internal protected void DoExtensionsPrepared(object Sender,  TSBSSLExtensionDisposition Disp)
		{
			if (FOnExtensionsPrepared != null)
				FOnExtensionsPrepared(this, Disp);
		} // DoExtensionsPrepared

		/// <summary>
		/// Identity, Key and CipherSuite stay as the engine passed them when no handler is
		/// assigned.
		/// </summary>
		internal protected void DoKeyNeeded(object Sender, string Hint, ref byte[] Identity, ref byte[] Key, ref int CipherSuite)
		{
			if (FOnKeyNeeded != null)
				FOnKeyNeeded(this, Hint, ref Identity, ref Key, ref CipherSuite);
		} // DoKeyNeeded

		internal protected void DoKeySelected(object Sender, byte[] Identity)
		{
			if (FOnKeySelected != null)
				FOnKeySelected(this, Identity);
		} // DoKeySelected

		/// <summary>
		/// Upgrades the connection to TLS. It acts only while the engine is disabled, and does
		/// nothing if the engine is already enabled. It force-closes any engine state, enables the
		/// engine, starts a handshake and waits as Open does.
		/// </summary>
		public virtual void StartTLS()
		{
			if (!FClient.Enabled)
			{
				FClient.Close(true);
				FClient.Enabled = true;
				FClient.Open();
				// T marks the start of the wait. A SocketTimeout of 0 disables the deadline; with
				// 5000, a fatal error is raised once TickDiff(T, now) reaches 5000. In this loop
				// the timeout check and the message-loop pump both run on each pass.
				uint T = GetTickCount();
				while (!FClient.Active && (FErrorCode == 0))
				{
					if ((SocketTimeout > 0) && (TickDiff(T, GetTickCount()) >= (uint)SocketTimeout))
					{
						FErrorCode = 73730;
						DoError(this, FErrorCode, true, false);
					}
					if (!DoMessageLoop(false))
					{
						FErrorCode = 73729;
						DoError(this, FErrorCode, true, false);
					}
				}
				// A certificate-validation code gets its own message template. Either template
				// receives FErrorCode through its %d, and the code is also carried by the
				// exception.
				if (FErrorCode != 0)
				{
					string ErrorMessage;
					if (SBSSLCommon.__Global.IsCertificateValidationError(FErrorCode))
					{
						ErrorMessage = "TLS certificate validation failed: error %d; the connection will be terminated";
					}
					else
					{
						ErrorMessage = "Connection failed due to error %d";
					}
					throw new EElSimpleSSLClientError(FErrorCode, ErrorMessage, FErrorCode);
				}
			}
		}

		/// <summary>
		/// Opens the socket first, then clears FErrorCode so that an earlier failure does not end
		/// the new wait loop at once.
		/// </summary>
		public override void Open()
		{
			TElCustomSimpleSSLClient Self = this;
			
			OpenSocket();
			
			FErrorCode = 0;
			if (FDoUseInternalSocket)
			{
				// When bit 16 of the engine's Options is set, the ServerName extension is rebuilt
				// with exactly one host-name entry, taken from Address.
				if ((16 & Self.GetControl().Options) == 16)
				{
					Self.Extensions.ServerName.Enabled = true;
					Self.Extensions.ServerName.Clear();
					Self.Extensions.ServerName.Add();
					Self.Extensions.ServerName[0].Name = Address;
					Self.Extensions.ServerName[0].NameType = TSBSSLServerNameType.ntHostName;
				}
				
				// The engine receives the same remote host and IP as the socket client.
				FClient.RemoteHost = Self.RemoteHost;
				FClient.RemoteIP = Self.RemoteIP;
			}

			uint T;
			// Resumption is tried only if enabled, and then only if the socket is not internal,
			// the force flag is set, or Address and Port equal the last successful destination.
			// For example, after a successful example.com:443, a new Open to example.com:8443 does
			// a full handshake unless forced.
			bool DoResume = FUseSSLSessionResumption &&
				(!FUseInternalSocket || FForceResumeIfDestinationChanges ||
				    ((Address == FLastDestAddress) && (Port == FLastDestPort))
				);
			// Drops plaintext left in the buffer from an earlier connection, so ReceiveData cannot
			// return stale bytes.
			FDataLen = 0;
			if (DoResume && FClient.CanResume)
			{
				FClient.Resume();
			}
			else
			{
				FClient.Open();
			}
			T = GetTickCount();
			// Waits for the handshake. On the pass that detects the timeout, the message loop is
			// not pumped; DoError leaves FErrorCode nonzero, so the loop ends.
			while (!FClient.Active && (FErrorCode == 0))
			{
				if ((Self.SocketTimeout > 0) && (TickDiff(T, GetTickCount()) >= (uint)Self.SocketTimeout))
				{
					FErrorCode = 73730; // socket timeout
					DoError(this, FErrorCode, true, false);
				}
				else
				if (!Self.DoMessageLoop(false))
				{
					FErrorCode = 73729;
					DoError(this, FErrorCode, true, false);
				}
			}
			// The destination is remembered only after a successful connection over the internal
			// socket. Any failure, or an external socket, clears it, so the next Open resumes only
			// under the other conditions.
			if ((FErrorCode == 0) && FUseInternalSocket)
			{
				FLastDestAddress = FAddress;
				FLastDestPort = FPort;
			}
			else
			{
				FLastDestAddress = "";
				FLastDestPort = 0;
			}
			if (FErrorCode != 0)
			{
				string ErrorMessage;
				if (SBSSLCommon.__Global.IsCertificateValidationError(FErrorCode))
				{
					ErrorMessage = "TLS certificate validation failed: error %d; the connection will be terminated";
				}
				else
				{
					ErrorMessage = "Connection failed due to error %d";
				}
				throw new EElSimpleSSLClientError(FErrorCode, ErrorMessage, FErrorCode);
			}
		}

		/// <summary>
		/// The connection counts as active only when both the socket layer and the engine report
		/// active.
		/// </summary>
		internal protected override bool GetActive()
		{
			bool result = base.GetActive() && FClient.Active;
			return result;
		} /*GetActive*/

		internal protected bool GetEnabled()
		{
			bool result = FClient.Enabled;
			return result;
		} /*GetEnabled*/

		internal protected TElCustomCertStorage GetCertStorage()
		{
			TElCustomCertStorage result = FClient.CertStorage;
			return result;
		} /*GetCertStorage*/

		internal protected void SetCertStorage(TElCustomCertStorage Storage)
		{
			FClient.CertStorage = Storage;
		} /*SetCertStorage*/

		internal protected TElCustomCertStorage GetClientCertStorage()
		{
			TElCustomCertStorage result = FClient.ClientCertStorage;
			return result;
		} /*GetClientCertStorage*/

		internal protected void SetClientCertStorage(TElCustomCertStorage Value)
		{
			FClient.ClientCertStorage = Value;
		} /*SetClientCertStorage*/

		internal protected void SetEnabled(bool Value)
		{
			FClient.Enabled = Value;
		} /*SetEnabled*/

		internal protected TElClientSSLExtensions GetExtensions()
		{
			TElClientSSLExtensions result = FClient.Extensions;
			return result;
		} /*GetExtensions*/

		internal protected short GetVersions()
		{
			short result = FClient.Versions;
			return result;
		}

		internal protected void SetVersions(short Value)
		{
			FClient.Versions = Value;
		}

		internal protected void SetUseExtendedMasterSecret(bool Value)
		{
			FClient.UseExtendedMasterSecret = Value;
		}

		internal protected void SetSSLOptions(short Value)
		{
			FClient.Options = Value;
		}

		internal protected TSBRenegotiationAttackPreventionMode GetRenegotiationAttackPreventionMode()
		{
			TSBRenegotiationAttackPreventionMode result = FClient.RenegotiationAttackPreventionMode;
			return result;
		}

		internal protected void SetRenegotiationAttackPreventionMode(TSBRenegotiationAttackPreventionMode Value)
		{
			FClient.RenegotiationAttackPreventionMode = Value;
		}

		internal protected long GetTotalBytesSent()
		{
			long result = FClient.TotalBytesSent;
			return result;
		}

		internal protected long GetTotalBytesReceived()
		{
			long result = FClient.TotalBytesReceived;
			return result;
		} /*GetTotalBytesReceived*/

		internal protected TElSSLConnectionInfo GetConnectionInfo()
		{
			TElSSLConnectionInfo result = FClient.ConnectionInfo;
			return result;
		} /*GetConnectionInfo*/

		internal protected bool GetAutoValidateCertificates()
		{
			bool result = FClient.AutoValidateCertificates;
			return result;
		} /*GetAutoValidateCertificates*/

		internal protected void SetAutoValidateCertificates(bool Value)
		{
			FClient.AutoValidateCertificates = Value;
		} /*SetAutoValidateCertificates*/

		/// <summary>
		/// Writes through the engine's default indexer, so Index must be a cipher-suite index the
		/// engine accepts.
		/// </summary>
		public void SetCipherSuite(short Index, bool Value)
		{
			FClient[Index] = Value;
		}

		public void SetECCurve(int Index, bool Value)
		{
			FClient[Index] = Value;
		}


		/// <summary>
		/// Forwards to the engine's priority setter for the suite at Index.
		/// </summary>
		public void SetCipherSuitePriority(short Index, int Value)
		{
			FClient.set_CipherSuitePriorities(Index, Value);
		}

		/// <summary>
		/// Hands out the engine as the certificate-handler control. Open also reads the engine's
		/// Options through it.
		/// </summary>
		protected TElSSLClass GetControl()
		{
			TElSSLClass result = FClient;
			return result;
		}

		/// <summary>
		/// Each explicit interface member calls the protected method of the same name, which
		/// forwards to the engine's own implementation of the interface.
		/// </summary>
		TElSSLClass IElSSLCertificateHandlerContainer.GetControl()
		{
			return
				this.GetControl();
		}

		/// <summary>
		/// The handler is registered on the engine, not on this object, because the engine performs
		/// the certificate processing.
		/// </summary>
		protected void AddCertTypeHandler(TElSSLCertificateTypeHandler Handler)
		{
			(FClient as IElSSLCertificateHandlerContainer).AddCertTypeHandler(Handler);
		}

		void IElSSLCertificateHandlerContainer.AddCertTypeHandler(TElSSLCertificateTypeHandler Handler)
		{
			this.AddCertTypeHandler(Handler);
		}

		protected void RemoveCertTypeHandler(TElSSLCertificateTypeHandler Handler)
		{
			(FClient as IElSSLCertificateHandlerContainer).RemoveCertTypeHandler(Handler);
		}

		void IElSSLCertificateHandlerContainer.RemoveCertTypeHandler(TElSSLCertificateTypeHandler Handler)
		{
			this.RemoveCertTypeHandler(Handler);
		}

		protected TElSSLCertificateTypeHandler GetCertTypeHandler(TElSSLCertificateType CertType)
		{
			TElSSLCertificateTypeHandler result = (FClient as IElSSLCertificateHandlerContainer).GetCertTypeHandler(CertType);
			return result;
		}

		TElSSLCertificateTypeHandler IElSSLCertificateHandlerContainer.GetCertTypeHandler(TElSSLCertificateType CertType)
		{
			return
				this.GetCertTypeHandler(CertType);
		}

		/// <summary>
		/// Mirrors the engine's Enabled flag. StartTLS uses it to decide whether a TLS upgrade is
		/// still pending.
		/// </summary>
		public virtual bool Enabled
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetEnabled();
			}

			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetEnabled(value);
			}
		} /*Enabled*/

		/// <summary>
		/// Creates the engine without an owner and subscribes every forwarder to it, including
		/// DoSend and DoReceive for transport I/O. This happens before any Open can run. It then
		/// sets the default Port to 443 and leaves resumption off.
		/// </summary>
		public TElCustomSimpleSSLClient(TSBComponentBase AOwner)
		{
			FClient = new TElSSLClient(null);
			FClient.OnSend += new TSBSendEvent(DoSend);
			FClient.OnReceive += new TSBReceiveEvent(DoReceive);
			FClient.OnData += new TSBDataEvent(HandleIncomingData);
			FClient.OnCertificateValidate += new TSBCertificateValidateEvent(DoCertificateValidate);
			FClient.OnCertificateNeededEx += new TSBCertificateNeededExEvent(DoCertificateNeededEx);
			FClient.OnError += new TSBErrorEvent(DoError);
			FClient.OnCiphersNegotiated += new TNotifyEvent(DoCiphersNegotiated);
			FClient.OnCertificateStatus += new TSBCertificateStatusEvent(DoCertificateStatus);
			FClient.OnKeyNeeded += new TSBClientKeyNeededEvent(DoKeyNeeded);
			FClient.OnKeySelected += new TSBClientKeySelectedEvent(DoKeySelected);
			FClient.OnExtensionsReceived += new TSBExtensionsReceivedEvent(DoExtensionsReceived);
			FClient.OnExtensionsPrepared += new TSBExtensionsPreparedEvent(DoExtensionsPrepared);
			FClient.OnRenegotiationRequest += new TSBRenegotiationRequestEvent(DoRenegotiationRequest);
			FClient.OnRemoteSign += new TSBSSLRemoteSignEvent(DoRemoteSign);
			FClient.OnCertValidatorPrepared += new TSBSSLCertValidatorPreparedEvent(DoCertValidatorPrepared);
			FClient.OnCertValidatorFinished += new TSBSSLCertValidatorFinishedEvent(DoCertValidatorFinished);
			FClient.OnCertificateChoose += new TSBChooseCertificateEvent(DoCertificateChoose);
			Port = 443;
			this.FDataLen = 0;
			this.FUseSSLSessionResumption = false;
			this.FForceResumeIfDestinationChanges = false;
		}

		public TElCustomSimpleSSLClient()
			 : this((TSBComponentBase) null)
		{

		}

		/// <summary>
		/// The engine is freed before base.Destroy runs, and FClient takes the reference FreeAndNil
		/// leaves behind.
		/// </summary>
		public override void Destroy()
		{
			object o = FClient;
			FreeAndNil(ref o);
			FClient = (TElSSLClient)o;

			base.Destroy();
		} /*Destroy*/

		public void Configure(TSBSSLPredefinedConfiguration Configuration)
		{
			FClient.Configure(Configuration);
		} /*Configure*/

		/// <summary>
		/// Converts S with BytesOfString, sends it with S.Length as the size (0 when S is null),
		/// then releases the converted array.
		/// </summary>
		public void SendText(string S)
		{
			byte[] S1;

			S1 = BytesOfString(S);
			TElCustomSimpleSSLClient Self = this;
			byte[] temp_1 = S1;
			string temp_2 = S;
			int temp_3;
			if (S != null)
				temp_3 = temp_2.Length;
			else
				temp_3 = 0;
			Self.SendData(temp_1, temp_3);
			ReleaseArray(ref S1);
		} /*SendText*/

		/// <summary>
		/// Sends the whole buffer; a null Buffer is sent with a count of 0.
		/// </summary>
		public void SendData(byte[] Buffer)
		{
			TElCustomSimpleSSLClient Self = this;
			byte[] temp_1 = Buffer;
			int temp_2 = 0;
			byte[] temp_3 = Buffer;
			int temp_4;
			if (Buffer != null)
				temp_4 = temp_3.Length;
			else
				temp_4 = 0;
			Self.SendData(temp_1, temp_2, temp_4);
		} /*SendData*/

		/// <summary>
		/// Records the time of this operation in FLastOpTick, then sends Size bytes starting at
		/// offset 0.
		/// </summary>
		public void SendData(byte[] Buffer, int Size)
		{
			FLastOpTick = GetTickCount();
			FClient.SendData(Buffer, 0, Size);
		} /*SendData*/

		public void SendData(byte[] Buffer, int StartIndex, int Count)
		{
			FLastOpTick = GetTickCount();
			FClient.SendData(Buffer, StartIndex, Count);
		} /*SendData*/

		/// <summary>
		/// Fills Buffer with up to Size bytes of decrypted data and sets Size to the number
		/// actually copied. With ReadAll, it keeps pumping until Size bytes are buffered, the
		/// connection closes or an error occurs. Without ReadAll, it returns as soon as any data is
		/// buffered. It throws if the engine is not active on entry.
		/// </summary>
		public void ReceiveData(ref byte[] Buffer, ref int Size, bool ReadAll = true)
		{
			TElCustomSimpleSSLClient Self = this;
			if (!FClient.Active)
				throw new EElSimpleSSLClientError(73739, "Connection not present");
			FLastOpTick = GetTickCount();
			FDataReceived = true;
			while (((Size > FDataLen) && FDataReceived) && FClient.Active)
			{
				if (!ReadAll && (FDataLen > 0))
					break;
				// A failed message-loop pump ends the read with error 73729.
				if (Self.DoMessageLoop(true))
				{
					try
					{
						if (FDoUseInternalSocket)
						{
							int Tm;
							// A SocketTimeout of 0 is turned into -1 for CanReceive, so the wait
							// has no limit.
							if (Self.SocketTimeout == 0)
								Tm = -1;
							else
								Tm = Self.SocketTimeout;
							if (FSocket.CanReceive(Tm))
							{
								FClient.DataAvailable();
							}
							else
							{
								// Nothing arrived within the timeout. If the request still cannot
								// be met, this throws a timeout; otherwise FDataReceived takes the
								// value of ReadAll.
								if ((ReadAll && (FDataLen != Size)) || (!ReadAll && (FDataLen == 0)))
								{
									throw new EElSimpleSSLClientError(96270, "Connection timeout");
								}
								else
									FDataReceived = ReadAll;
							}
						}
						else
						{
							FClient.DataAvailable();
						}
					}
					catch (EElSimpleSSLClientError E)
					{
						// Logs the error at debug level, but only when a dumper exists and its
						// level is not ddlNone.
						if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
						{
							SBDumper.__Global.Dumper.WriteException
								(
									SBDumper.TSBDumperDetailLevel.ddlDebug,
									"SSLClient",
									"SBSimpleSSL",
									"TElCustomSimpleSSLClient",
									"ReceiveData",
									E
								);
						}
						// Data already buffered is returned as a partial read instead of being
						// lost to the exception; with nothing buffered, the error propagates.
						if (FDataLen > 0)
							break;
						else
							throw;
					}
				}
				else
					throw new EElSimpleSSLClientError(73729, "Connection error %d", 73729);
			}
			if (FDataLen > 0)
			{
				// Copies min(Size, FDataLen) bytes. For example, with Size 100 and FDataLen 250,
				// 100 bytes are copied, the other 150 move to the front and FDataLen becomes 150.
				// With Size 100 and FDataLen 40, 40 bytes are copied, Size becomes 40 and the
				// buffer empties. A null Buffer yields Size 0 and leaves the data buffered.
				int CPYLEN = (int)Min(Size, FDataLen);
				if ((CPYLEN > 0) && (Buffer != null))
				{
					SBMove(FDataBuf, 0, Buffer, 0, CPYLEN);
					if (Size < FDataLen)
					{
						SBMove(FDataBuf, Size, FDataBuf, 0, (int)(FDataLen - Size));
						FDataLen -= Size;
					}
					else
					{
						Size = FDataLen;
						FDataLen = 0;
					}
					
					int temp_1 = FDataLen;
					byte[] temp_2 = FDataBuf;
					int temp_3;
					if (temp_2 != null)
						temp_3 = temp_2.Length;
					else
						temp_3 = 0;
					// Shrinks the buffer once less than half of its capacity is in use. For
					// example, a capacity of 1000 with 150 bytes left becomes 150, and an emptied
					// buffer drops to length 0.
					if (temp_1 < (temp_3 >> 1))
						SetLength(ref FDataBuf, (int)FDataLen);
				}
				else
					Size = 0;
			}
			else
				Size = 0;
		} /*ReceiveData*/

		/// <summary>
		/// Reads into a temporary array of Count bytes, copies the bytes received into Buffer at
		/// StartIndex and returns how many were read. The temporary array is released even when the
		/// read throws.
		/// </summary>
		public int ReceiveData(byte[] Buffer, int StartIndex, int Count, bool ReadAll = true)
		{
			int Result;

			TElCustomSimpleSSLClient Self = this;
			byte[] LBuffer = null;
			try
			{
				var temp_1 = Count;
				SetLength(ref LBuffer, temp_1);
				Self.ReceiveData(ref LBuffer, ref temp_1, ReadAll);
				Result = temp_1;
				SBMove(LBuffer, 0, Buffer, StartIndex, Result);
			}
			finally
			{
				ReleaseArray(ref LBuffer);
			}
			return Result;
		} /*ReceiveData*/

		/// <summary>
		/// Returns the engine's result for the keep-alive send unchanged.
		/// </summary>
		public bool SendKeepAlive()
		{
			bool result = FClient.SendKeepAlive();
			return result;
		}

		/// <summary>
		/// Write-only indexer exposed under the name CipherSuites; it forwards to SetCipherSuite.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("CipherSuites")]
		public bool this[short Index]
		{
			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetCipherSuite(Index, value);
			} /*set*/
		} /*CipherSuites*/

		/// <summary>
		/// Setter-style method for CipherSuitePriorities; it forwards to SetCipherSuitePriority.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void set_CipherSuitePriorities(short Index, int value)
		{
			TElCustomSimpleSSLClient Self = this;
			Self.SetCipherSuitePriority(Index, value);
		} /*CipherSuitePriorities*/

		[System.Runtime.CompilerServices.SpecialName]
		public void set_ECCurves(int Index, bool value)
		{
			TElCustomSimpleSSLClient Self = this;
			Self.SetECCurve(Index, value);
		} /*ECCurves*/

		/// <summary>
		/// The engine's extension set. Open rewrites its ServerName entries when the Options bit
		/// described there is set.
		/// </summary>
		public TElClientSSLExtensions Extensions
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetExtensions();
			}
		}

		public long TotalBytesSent
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetTotalBytesSent();	
			}
		}

		public long TotalBytesReceived
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetTotalBytesReceived();
			} /*get*/
		} /*TotalBytesReceived*/

		public TElSSLConnectionInfo ConnectionInfo
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetConnectionInfo();
			} /*get*/
		} /*ConnectionInfo*/

		public event TSBChooseCertificateEvent OnCertificateChoose
		{
			add
			{
				FOnCertificateChoose += value;
			}

			remove
			{
				FOnCertificateChoose -= value;
			}
		} /*OnCertificateChoose*/
		
		public event TSBCertificateNeededExEvent OnCertificateNeededEx
		{
			add
			{
				FOnCertificateNeededEx += value;
			}

			remove
			{
				FOnCertificateNeededEx -= value;
			}
		} /*OnCertificateNeededEx*/
		public event TSBCertificateValidateEvent OnCertificateValidate
		{
			add
			{
				FOnCertificateValidate += value;
			}

			remove
			{
				FOnCertificateValidate -= value;
			}
		} /*OnCertificateValidate*/
		public event TSBCertificateStatusEvent OnCertificateStatus
		{
			add
			{
				FOnCertificateStatus += value;
			}

			remove
			{
				FOnCertificateStatus -= value;
			}
		} /*OnCertificateStatus*/

		public event TSBClientKeyNeededEvent OnKeyNeeded
		{
			add
			{
				FOnKeyNeeded += value;
			}

			remove
			{
				FOnKeyNeeded -= value;
			} 
		} /*OnKeyNeeded*/
		public event TSBSSLCertValidatorPreparedEvent OnCertValidatorPrepared
		{
			add
			{
				FOnCertValidatorPrepared += value;
			}

			remove
			{
				FOnCertValidatorPrepared -= value;
			}
		} /*OnCertValidatorPrepared*/
		public event TSBSSLCertValidatorFinishedEvent OnCertValidatorFinished
		{
			add
			{
				FOnCertValidatorFinished += value;
			}

			remove
			{
				FOnCertValidatorFinished -= value;
			}
		} /*OnCertValidatorFinished*/

		public TElCustomCertStorage CertStorage
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetCertStorage();
			} /*get*/

			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetCertStorage(value);
			} /*set*/
		} /*CertStorage*/

		public TElCustomCertStorage ClientCertStorage
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetClientCertStorage();
			} /*get*/

			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetClientCertStorage(value);
			} /*set*/
		} /*ClientCertStorage*/

		/// <summary>
		/// Direct access to the engine, for settings that this wrapper does not expose.
		/// </summary>
		public TElSSLClient Client
		{
			get
			{
				return FClient;
			} /*get*/
		} /*Client*/

		public short Versions
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetVersions();
			}

			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetVersions(value);
			}
		}

		public bool UseExtendedMasterSecret
		{
			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetUseExtendedMasterSecret(value);
			}
		}

		public short SSLOptions
		{
			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetSSLOptions(value);
			}
		}

		/// <summary>
		/// Write-only flag that Open reads when it decides whether to resume.
		/// </summary>
		public bool UseSSLSessionResumption
		{
			set
			{
				FUseSSLSessionResumption = value;
			}
		}

		/// <summary>
		/// Write-only; lets Open resume after the destination has changed.
		/// </summary>
		public bool ForceResumeIfDestinationChanges
		{
			set
			{
				FForceResumeIfDestinationChanges = value;
			}
		}

		public TSBRenegotiationAttackPreventionMode RenegotiationAttackPreventionMode
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetRenegotiationAttackPreventionMode();
			}

			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetRenegotiationAttackPreventionMode(value);
			}
		}

		public bool AutoValidateCertificates
		{
			get
			{
				TElCustomSimpleSSLClient Self = this;
				return Self.GetAutoValidateCertificates();
			}

			set
			{
				TElCustomSimpleSSLClient Self = this;
				Self.SetAutoValidateCertificates(value);
			}
		}
	} /*TElCustomSimpleSSLClient*/
} /*namespace*/
