using System;
using System.Runtime.CompilerServices;

namespace SBKMIPSimpleServer
{
	/// <summary>
	/// The component to deal with the KMIP traffic
	/// </summary>
	public class TElKMIPSimpleServer : SBBaseClasses.TSBComponentBase
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so every transport setting below is
		/// read from and written to this single instance.
		/// </summary>
		protected SBKMIPServerTransports.TElKMIPHTTPServerTransport FTransport;
		protected SBKMIPMessageEncoding.TElKMIPEncoder FDefaultEncoder;
		/// <summary>
		/// Null unless the application assigns Encoder; CurrentEncoder then falls back to
		/// FDefaultEncoder.
		/// </summary>
		protected SBKMIPMessageEncoding.TElKMIPEncoder FEncoder;
		protected SBX509Ex.TElX509CertificateEx FCACertificate;
		protected string FFileName;
		protected int FMajorProtocolVersion;
		protected int FMinorProtocolVersion;
		protected SBKMIPCommon.TElKMIPNonce FNonce;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInAuthenticationValidateEvent FOnAuthenticationValidate;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInRequestEvent FOnRequest;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInDestroyActionEvent FOnDestroyAction;
		protected SBKMIPServerTransports.TSBKMIPErrorEvent FOnError;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInBeforeGenerateKeyEvent FOnBeforeGenerateKey;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInBeforeGenerateCertificateEvent FOnBeforeGenerateCertificate;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInAfterGenerateKeyEvent FOnAfterGenerateKey;
		protected SBKMIPBuiltInServer.TSBKMIPBuiltInAfterGenerateCertificateEvent FOnAfterGenerateCertificate;

		/// <summary>
		/// Picks the application's encoder when one is set, otherwise the default encoder built in
		/// the constructor.
		/// </summary>
		protected SBKMIPMessageEncoding.TElKMIPEncoder CurrentEncoder()
		{
			SBKMIPMessageEncoding.TElKMIPEncoder Result;
			if (FEncoder == null)
				Result = FDefaultEncoder;
			else
				Result = FEncoder;
			return Result;
		}

		/// <summary>
		/// Runs the application's handler first and logs afterwards, so the logged value is the
		/// final decision, including any change the handler made.
		/// </summary>
		protected void DoAuthenticationValidate(object Sender, long ConnectionId,
			SBKMIPCommon.TElKMIPCredentialList Authentications, ref bool Validate)
		{
			if (FOnAuthenticationValidate != null)
				FOnAuthenticationValidate(Sender, ConnectionId, Authentications, ref Validate);
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer", "SBKMIPSimpleServer",
					"TElKMIPSimpleServer", "DoAuthenticationValidate", "Validate: " + SBUtils.__Global.SBBoolToStr(Validate));
		}

		protected void DoRequest(object Sender, long ConnectionId, int Operation, SBKMIPCommon.TElKMIPCredentialList Authentications,
			ref bool Reject)
		{
			if (FOnRequest != null)
				FOnRequest(Sender, ConnectionId, Operation, Authentications, ref Reject);
		}

		protected void DoDestroyAction(object Sender, long ConnectionId, string UniqueIdentifier, int ObjectType,
			int ObjectState, ref bool Remove)
		{
			if (FOnDestroyAction != null)
				FOnDestroyAction(Sender, ConnectionId, UniqueIdentifier, ObjectType, ObjectState, ref Remove);
		}

		protected void DoError(string Mes)
		{
			if (FOnError != null)
				FOnError(Mes);
		}

		/// <summary>
		/// Handles one request from the transport: it decodes the request, runs it through a new
		/// built-in processor, encodes the reply and submits it into Response.
		/// </summary>
		protected void DoRequestReceived(long ConnectionId, System.IO.Stream Request, SBKMIPServerTransports.TKMIPResponseData Response)
		{
			if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump) && (Request != null))
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPSimpleServer",
					"TElKMIPSimpleServer", "DoRequestReceived", "Received request:");
				SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer", "SBKMIPSimpleServer",
					"TElKMIPSimpleServer", "DoRequestReceived", Request);
			}

			// Created before the outer try so the finally block can free it on every path,
			// including a failed decode.
			SBKMIPMessage.TElKMIPRequestMessage RequestMessage = new SBKMIPMessage.TElKMIPRequestMessage();
			SBKMIPMessage.TElKMIPResponseMessage ResponseMessage;
			SBKMIPBuiltInServer.TElKMIPBuiltInServer Server;
			SBKMIPEncodingCommon.TElKMIPNode Node;
			System.IO.MemoryStream Mem;
			try
			{
				// Decode
				Node = new SBKMIPEncodingCommon.TElKMIPNode();
				try
				{
					// CurrentEncoder is read again for encoding and for the content type, so an
					// encoder assigned in between would not match the one used here.
					CurrentEncoder().Decode(Request, Node);
					RequestMessage.LoadFromNode(Node, true);
				}
				catch (Exception E)
				{
					if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
					{
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPServer",
							"SBKMIPSimpleServer", "TElKMIPSimpleServer", "DoRequestReceived", E.Message);
						SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPServer",
							"SBKMIPSimpleServer", "TElKMIPSimpleServer", "DoRequestReceived", "Node with an error:");
						SBKMIPEncodingCommon.__Global.DumperKMIPNode(SBDumper.TSBDumperDetailLevel.ddlError, "KMIPServer", "SBKMIPSimpleServer",
							"TElKMIPSimpleServer", "DoRequestReceived", Node);
					}
					DoError(E.Message);
					// Tells the processor that loading failed; the value is passed through
					// unchanged.
					RequestMessage.LoadResult = 5;
				}
				finally
				{
					// The decode node is freed here so that Node can be reused for the reply
					// below.
					object o = Node;
					SBUtils.__Global.FreeAndNil(ref o); Node = (SBKMIPEncodingCommon.TElKMIPNode) o;
				}

				// A new processor is built for each request and freed at the end, so nothing held
				// in memory carries over between requests; shared state lives in the file given to
				// InitServer.
				Server = new SBKMIPBuiltInServer.TElKMIPBuiltInServer(null);
				try
				{
					// Prepare Server
					Server.InitServer(ConnectionId, FFileName, FMajorProtocolVersion, FMinorProtocolVersion, FNonce);
					Server.CACertificate = FCACertificate;
					// The handlers are attached to this short-lived processor on every request,
					// and they forward to the component's events as those stand at that moment.
					Server.OnAuthenticationValidate += DoAuthenticationValidate;
					Server.OnRequest += DoRequest;
					Server.OnDestroyAction += DoDestroyAction;
					Server.OnBeforeGenerateKey += DoBeforeGenerateKey;
					Server.OnBeforeGenerateCertificate += DoBeforeGenerateCertificate;
					Server.OnAfterGenerateKey += DoAfterGenerateKey;
					Server.OnAfterGenerateCertificate += DoAfterGenerateCertificate;

					ResponseMessage = new SBKMIPMessage.TElKMIPResponseMessage();
					try
					{
						// Process with the Server
						if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
							SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
								"SBKMIPSimpleServer", "TElKMIPSimpleServer", "DoRequestReceived", "Process request");
						// Passed by ref, so the processor may replace the reply object; the
						// finally block below frees whatever object the variable holds afterwards.
						Server.Process(RequestMessage, ref ResponseMessage);

						// Encode
						Node = new SBKMIPEncodingCommon.TElKMIPNode();
						Mem = new System.IO.MemoryStream();
						try
						{
							ResponseMessage.SaveToNode(Node);
							CurrentEncoder().Encode(Node, Mem);
							if ((SBDumper.__Global.Dumper != null) && (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump) && (Mem != null))
							{
								SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer",
									"SBKMIPSimpleServer", "TElKMIPSimpleServer", "DoRequestReceived", "Response:");
								SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlTrace, "KMIPServer",
									"SBKMIPSimpleServer", "TElKMIPSimpleServer", "DoRequestReceived", Mem);
							}
							// The reply is handed to the transport only after encoding has
							// succeeded; if an exception is thrown first, Submit is never called.
							Response.Submit(CurrentEncoder().ContentType, Mem);
						}
						finally
						{
							// Node and Mem are both freed after Submit, so Submit has to copy the
							// bytes and not keep a reference to Mem.
							object o = Node;
							SBUtils.__Global.FreeAndNil(ref o); Node = (SBKMIPEncodingCommon.TElKMIPNode) o;
							o = Mem;
							SBUtils.__Global.FreeAndNil(ref o); Mem = (System.IO.MemoryStream) o;
						}
					}
					finally
					{
						object o = ResponseMessage;
						SBUtils.__Global.FreeAndNil(ref o); ResponseMessage = (SBKMIPMessage.TElKMIPResponseMessage) o;
					}
				}
				finally
				{
					object o = Server;
					SBUtils.__Global.FreeAndNil(ref o); Server = (SBKMIPBuiltInServer.TElKMIPBuiltInServer) o;
				}
			}
			finally
			{
				object o = RequestMessage;
				SBUtils.__Global.FreeAndNil(ref o); RequestMessage = (SBKMIPMessage.TElKMIPRequestMessage) o;
			}
		}

		protected void DoBeforeGenerateKey(object Sender, long ConnectionId, ref int KeyAlgorithm, ref int KeyLength, ref int DefaultECCurve)
		{
			if (FOnBeforeGenerateKey != null)
				FOnBeforeGenerateKey(Sender, ConnectionId, ref KeyAlgorithm, ref KeyLength, ref DefaultECCurve);
		}

		protected void DoBeforeGenerateCertificate(object Sender, long ConnectionId, SBX509Ex.TElX509CertificateEx Cert,
			SBPKCS10.TElCertificateRequest CertificateRequest)
		{
			if (FOnBeforeGenerateCertificate != null)
				FOnBeforeGenerateCertificate(Sender, ConnectionId, Cert, CertificateRequest);
		}

		protected void DoAfterGenerateKey(object Sender, long ConnectionId, string UniqueIdentifier,
			SBPublicKeyCrypto.TElPublicKeyMaterial Key)
		{
			if (FOnAfterGenerateKey != null)
				FOnAfterGenerateKey(Sender, ConnectionId, UniqueIdentifier, Key);
		}

		protected void DoAfterGenerateCertificate(object Sender, long ConnectionId, string UniqueIdentifier, SBX509.TElX509Certificate Cert)
		{
			if (FOnAfterGenerateCertificate != null)
				FOnAfterGenerateCertificate(Sender, ConnectionId, UniqueIdentifier, Cert);
		}

		protected bool GetActive()
		{
			bool Result;
			Result = FTransport.Active;
			return Result;
		}

		protected bool GetAuthBasic()
		{
			bool Result;
			Result = FTransport.AuthBasic;
			return Result;
		}

		protected void SetAuthBasic(bool Value)
		{
			FTransport.AuthBasic = Value;
		}

		protected bool GetAuthDigest()
		{
			bool Result;
			Result = FTransport.AuthDigest;
			return Result;
		}

		protected void SetAuthDigest(bool Value)
		{
			FTransport.AuthDigest = Value;
		}

		protected bool GetUseChunkedTransfer()
		{
			bool Result;
			Result = FTransport.UseChunkedTransfer;
			return Result;
		}

		protected void SetUseChunkedTransfer(bool Value)
		{
			FTransport.UseChunkedTransfer = Value;
		}

		protected bool GetUseCompression()
		{
			bool Result;
			Result = FTransport.UseCompression;
			return Result;
		}

		protected void SetUseCompression(bool Value)
		{
			FTransport.UseCompression = Value;
		}

		/// <summary>
		/// Keeps a private copy of the certificate, so the caller still owns and frees its own
		/// object. Assigning the same reference does nothing, and null simply clears the stored
		/// copy.
		/// </summary>
		protected void SetCACertificate(SBX509Ex.TElX509CertificateEx Value)
		{
			if (FCACertificate == Value)
				return;
			object o = FCACertificate;
			SBUtils.__Global.FreeAndNil(ref o); FCACertificate = (SBX509Ex.TElX509CertificateEx) o;
			if (Value == null)
				return;
			// The clone goes into a freshly created object because the previous copy was freed
			// just above.
			FCACertificate = new SBX509Ex.TElX509CertificateEx(null);
			Value.Clone(FCACertificate, true);
		}

		protected void SetIncomingSpeedLimit(int Value)
		{
			FTransport.IncomingSpeedLimit = Value;
		}

		protected void SetOutgoingSpeedLimit(int Value)
		{
			FTransport.OutgoingSpeedLimit = Value;
		}

		protected void SetUseIPv6(bool Value)
		{
			FTransport.UseIPv6 = Value;
		}

		protected void SetDualStack(bool Value)
		{
			FTransport.DualStack = Value;
		}

		protected void SetTimeout(int Value)
		{
			FTransport.Timeout = Value;
		}

		protected bool GetSSLMode()
		{
			bool Result;
			Result = FTransport.SSLMode;
			return Result;
		}

		protected void SetSSLMode(bool Value)
		{
			FTransport.SSLMode = Value;
		}

		protected void SetCertStorage(SBCustomCertStorage.TElCustomCertStorage Value)
		{
			FTransport.CertStorage = Value;
		}

		protected void SetSSLVersions(short Value)
		{
			FTransport.SSLVersions = Value;
		}

		/// <summary>
		/// Index and value are passed to the transport's cipher suite indexer unchanged.
		/// </summary>
		protected void SetSSLCipherSuite(short Index, bool Value)
		{
			FTransport[Index] = Value;
		}

		protected void SetSSLCipherSuitePriority(short Index, int Value)
		{
			FTransport.set_SSLCipherSuitePriorities(Index, Value);
		}

		protected void SetECCurves(int Index, bool Value)
		{
			FTransport.set_ECCurves(Index, Value);
		}

		protected void SetSSLOptions(short Value)
		{
			FTransport.SSLOptions = Value;
		}

		protected void SetRenegotiationAttackPreventionMode(SBSSLCommon.TSBRenegotiationAttackPreventionMode Value)
		{
			FTransport.RenegotiationAttackPreventionMode = Value;
		}

		/// <summary>
		/// Initializes an instance of TElKMIPSimpleServer
		/// </summary>
		public TElKMIPSimpleServer(SBBaseClasses.TSBComponentBase AOwner)
		{
			FFileName = "";
			FNonce = null;
			FDefaultEncoder = new SBKMIPMessageEncoding.TElKMIPTTLVEncoder();
			FEncoder = null;
			FCACertificate = null;
			FTransport = new SBKMIPServerTransports.TElKMIPHTTPServerTransport();
			FTransport.OnError += DoError;
			FTransport.OnRequestReceived += DoRequestReceived;
		}

		/// <summary>
		/// Destroys object
		/// </summary>
		public override void Destroy()
		{
			if (FTransport.Active)
				FTransport.Stop();
			object o = FTransport;
			SBUtils.__Global.FreeAndNil(ref o); FTransport = (SBKMIPServerTransports.TElKMIPHTTPServerTransport) o;
			o = FCACertificate;
			SBUtils.__Global.FreeAndNil(ref o); FCACertificate = (SBX509Ex.TElX509CertificateEx) o;
			o = FDefaultEncoder;
			SBUtils.__Global.FreeAndNil(ref o); FDefaultEncoder = (SBKMIPMessageEncoding.TElKMIPEncoder) o;
			base.Destroy();
		}

		/// <summary>
		/// Initializes KMIP server
		/// </summary>
		/// <param name="FileName">The path and name of the file in which the server's persistent data is to be stored (Ex: "SavedData.txt").</param>
		/// <param name="MajorProtocolVersion">The major version of the KMIP specification (Ex: 1).</param>
		/// <param name="MinorProtocolVersion">The minor version of the KMIP specification (Ex: 2).</param>
		/// <param name="Nonce">An optional nonce passed on to the request processor.</param>
		public void InitServer(string FileName, int MajorProtocolVersion, int MinorProtocolVersion, SBKMIPCommon.TElKMIPNonce Nonce = null)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
					"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", "Server initialization");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
					"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", "File name: " + FileName);
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
					"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", "Protocol version: " + SBStrUtils.__Global.IntToStr(MajorProtocolVersion) + "." + SBStrUtils.__Global.IntToStr(MinorProtocolVersion));
				if (Nonce != null)
				{
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
						"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", "Nonce ID:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
						"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", Nonce.ID, 0,
						(Nonce.ID != null) ? Nonce.ID.Length : 0);
					SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
						"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", "Nonce Value:");
					SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
						"SBKMIPSimpleServer", "TElKMIPSimpleServer", "InitServer", Nonce.Value, 0,
						(Nonce.Value != null) ? Nonce.Value.Length : 0);
				}
			}

			// An empty file name leaves the server uninitialized, and Start will then throw.
			FFileName = FileName;
			FMajorProtocolVersion = MajorProtocolVersion;
			FMinorProtocolVersion = MinorProtocolVersion;
			FNonce = Nonce;
		}

		/// <summary>
		/// Starts the server
		/// </summary>
		/// <param name="ListenPort">The port on which it is going to listen for incoming requests.</param>
		public void Start(int ListenPort)
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
					"SBKMIPSimpleServer", "TElKMIPSimpleServer", "Start", "Start server");
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
					"SBKMIPSimpleServer", "TElKMIPSimpleServer", "Start", "ListenPort: " + SBStrUtils.__Global.IntToStr(ListenPort));
			}

			// The empty file name set in the constructor marks a server that InitServer has not
			// yet set up.
			if (FFileName == "")
				throw new SBKMIPConstants.EElKMIPError("Server must be initialized");

			// Calling Start again while the transport is already active does nothing, and the port
			// passed in is ignored.
			if (!FTransport.Active)
				FTransport.Start(ListenPort);
		}

		/// <summary>
		/// Stops the server
		/// </summary>
		public void Stop()
		{
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNoDump)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "KMIPServer",
					"SBKMIPSimpleServer", "TElKMIPSimpleServer", "Stop", "Stop server");
			}

			FTransport.Stop();
		}

		/// <summary>
		/// Configures the transport with predefined configurations defined in SBSSLCommon.
		/// </summary>
		/// <param name="Configuration">The cryptographic configuration of the transport.</param>
		public void ConfigureTLS(SBSSLCommon.TSBSSLPredefinedConfiguration Configuration)
		{
			FTransport.ConfigureTLS(Configuration);
		}


		/// <summary>
		/// Returns true if the server is active and listening for incoming connections, and false if it is not.
		/// </summary>
		public bool Active
		{
			get
			{
				return GetActive();
			}
		}

		/// <summary>
		/// Enables Basic authentication on the transport.
		/// </summary>
		public bool AuthBasic
		{
			get
			{
				return GetAuthBasic();
			}
			set
			{
				SetAuthBasic(value);
			}
		}

		/// <summary>
		/// The same as AuthBasic, but for Digest authentication.
		/// </summary>
		public bool AuthDigest
		{
			get
			{
				return GetAuthDigest();
			}
			set
			{
				SetAuthDigest(value);
			}
		}

		/// <summary>
		/// Configures whether the component will use chunk transfer in HTTP responses.
		/// </summary>
		public bool UseChunkedTransfer
		{
			get
			{
				return GetUseChunkedTransfer();
			}
			set
			{
				SetUseChunkedTransfer(value);
			}
		}

		/// <summary>
		/// Configures whether the server will use compression.
		/// </summary>
		public bool UseCompression
		{
			get
			{
				return GetUseCompression();
			}
			set
			{
				SetUseCompression(value);
			}
		}

		/// <summary>
		/// Allows the application to select the KMIP encoder and use it for serializing and deserializing KMIP messages.
		/// </summary>
		public SBKMIPMessageEncoding.TElKMIPEncoder Encoder
		{
			// Write-only. Assigning null brings back the default encoder; the object is used as
			// given and is not copied.
			set
			{
				FEncoder = value;
			}
		}

		/// <summary>
		/// Sets the CA certificate that is handed to the request processor.
		/// </summary>
		public SBX509Ex.TElX509CertificateEx CACertificate
		{
			// Write-only; stored as a copy, see SetCACertificate.
			set
			{
				SetCACertificate(value);
			}
		}

		/// <summary>
		/// Limits the inbound speed of the transport.
		/// </summary>
		public int IncomingSpeedLimit
		{
			set
			{
				SetIncomingSpeedLimit(value);
			}
		}

		/// <summary>
		/// Limits the outbound speed of the transport.
		/// </summary>
		public int OutgoingSpeedLimit
		{
			set
			{
				SetOutgoingSpeedLimit(value);
			}
		}

		/// <summary>
		/// If UseIPv6 is True, the transport will make use of Internet Protocol version 6.
		/// </summary>
		public bool UseIPv6
		{
			set
			{
				SetUseIPv6(value);
			}
		}

		/// <summary>
		/// If DualStack is True, the transport will accept both IPv6 and IPv4 incoming connections.
		/// </summary>
		public bool DualStack
		{
			set
			{
				SetDualStack(value);
			}
		}

		/// <summary>
		/// Specifies the timeout of the transport.
		/// </summary>
		public int Timeout
		{
			set
			{
				SetTimeout(value);
			}
		}

		/// <summary>
		/// Enables or disables SSL/TLS on the transport.
		/// </summary>
		public bool SSLMode
		{
			get
			{
				return GetSSLMode();
			}
			set
			{
				SetSSLMode(value);
			}
		}

		/// <summary>
		/// This property allows selection of certificate storage that contains certificates for SSL transports.
		/// </summary>
		public SBCustomCertStorage.TElCustomCertStorage CertStorage
		{
			set
			{
				SetCertStorage(value);
			}
		}

		/// <summary>
		/// Controls enabled SSL/TLS protocol versions.
		/// </summary>
		public short SSLVersions
		{
			set
			{
				SetSSLVersions(value);
			}
		}

		/// <summary>
		/// Enables or disables individual cipher suites.
		/// </summary>
		/// <param name="Index">The index of the value.</param>
		[IndexerName("SSLCipherSuites")]
		public bool this[short Index]
		{
			set
			{
				SetSSLCipherSuite(Index, value);
			}
		}

		/// <summary>
		/// Specifies the priority levels of the cipher suites.
		/// </summary>
		/// <param name="Index">The index of the value.</param>
		public void set_SSLCipherSuitePriorities(short Index, int value)
		{
			SetSSLCipherSuitePriority(Index, value);
		}

		public void set_ECCurves(int Index, bool value)
		{
			SetECCurves(Index, value);
		}

		/// <summary>
		/// A set of flags that toggle various options in the TLS/SSL protocol
		/// </summary>
		public short SSLOptions
		{
			set
			{
				SetSSLOptions(value);
			}
		}

		/// <summary>
		/// Enables the attack prevention modes of the secure connections.
		/// </summary>
		public SBSSLCommon.TSBRenegotiationAttackPreventionMode RenegotiationAttackPreventionMode
		{
			set
			{
				SetRenegotiationAttackPreventionMode(value);
			}
		}


		/// <summary> Fires when an error occurs </summary>
		public event SBKMIPServerTransports.TSBKMIPErrorEvent OnError
		{
			add { FOnError += value; }
			remove { FOnError -= value; }
		}

		/// <summary> Fires when authentication validation is requested </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInAuthenticationValidateEvent OnAuthenticationValidate
		{
			add { FOnAuthenticationValidate += value; }
			remove { FOnAuthenticationValidate -= value; }
		}

		/// <summary> Fires when a request arrives </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInRequestEvent OnRequest
		{
			add { FOnRequest += value; }
			remove { FOnRequest -= value; }
		}

		/// <summary> Fires when an object removal is requested by the client </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInDestroyActionEvent OnDestroyAction
		{
			add { FOnDestroyAction += value; }
			remove { FOnDestroyAction -= value; }
		}

		/// <summary> Fires before key generation </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInBeforeGenerateKeyEvent OnBeforeGenerateKey
		{
			add { FOnBeforeGenerateKey += value; }
			remove { FOnBeforeGenerateKey -= value; }
		}

		/// <summary> Fires before certificate generation </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInBeforeGenerateCertificateEvent OnBeforeGenerateCertificate
		{
			add { FOnBeforeGenerateCertificate += value; }
			remove { FOnBeforeGenerateCertificate -= value; }
		}

		/// <summary> Fires after key generation </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInAfterGenerateKeyEvent OnAfterGenerateKey
		{
			add { FOnAfterGenerateKey += value; }
			remove { FOnAfterGenerateKey -= value; }
		}

		/// <summary> Fires after certificate generation </summary>
		public event SBKMIPBuiltInServer.TSBKMIPBuiltInAfterGenerateCertificateEvent OnAfterGenerateCertificate
		{
			add { FOnAfterGenerateCertificate += value; }
			remove { FOnAfterGenerateCertificate -= value; }
		}
	}
}
