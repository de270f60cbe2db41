using System;

namespace SBSimpleFTPS
{
	public partial class TElSimpleFTPSClient : SBSocketClient.TElBaseSocketClient
	{
		/// <summary>
		/// Indicates whether server advertises <b>MLST</b> in the <b>FEAT</b> response.
		/// </summary>
		public bool ExtMLSTSupported
		{
			get
			{
				return FExtMLSTSupported;
			}
		}

		/// <summary>
		/// Indicates whether server advertises <b>MDTM</b> in the <b>FEAT</b> response.
		/// </summary>
		public bool ExtMDTMSupported
		{
			get
			{
				return FExtMDTMSupported;
			}
		}

		/// <summary>
		/// Indicates whether server advertises <b>MFMT</b> in the <b>FEAT</b> response.
		/// </summary>
		public bool ExtMFMTSupported
		{
			get
			{
				return FExtMFMTSupported;
			}
		}

		/// <summary>
		/// Indicates whether server advertises <b>SIZE</b> in the <b>FEAT</b> response.
		/// </summary>
		public bool ExtSIZESupported
		{
			get
			{
				return FExtSIZESupported;
			}
		}

		/// <summary>
		/// Indicates whether server supports the <b>REST</b> command.
		/// </summary>
		public bool ExtRESTSupported
		{
			get
			{
				return FExtRESTSupported;
			}
		}

		/// <summary>
		/// Indicates whether server supports <b>XCRC</b> command. 
		/// </summary>
		public bool ExtXCRCSupported
		{
			get
			{
				return FExtXCRCSupported;
			}
		}

		/// <summary>
		/// Indicates whether server supports <b>XMD5</b> command.
		/// </summary>
		public bool ExtXMD5Supported
		{
			get
			{
				return FExtXMD5Supported;
			}
		}

		/// <summary>
		/// Indicates whether the server supports <b>XSHA1</b> command.
		/// </summary>
		public bool ExtXSHA1Supported
		{
			get
			{
				return FExtXSHA1Supported;
			}
		}

		/// <summary>
		/// Indicates whether the server supports the <b>OPTS UTF8 ON</b> command.
		/// </summary>
		public bool ExtOPTSUTF8Supported
		{
			get
			{
				return FExtOPTSUTF8Supported;
			}
		}

		/// <summary>
		/// Indicates whether server supports the <b>HOST</b> command.
		/// </summary>
		public bool ExtHOSTSupported
		{
			get
			{
				return FExtHOSTSupported;
			}
		}

		/// <summary>
		/// Determines what end-of-line convention does the client use for text transfer.
		/// </summary>
		public byte[] LocalNewLineConvention
		{
			get
			{
				return FLocalNewLineConvention;
			}
			// The byte sequence is stored as given, without being copied, so changing the caller's
			// array later changes what is stored here.
			set
			{
				FLocalNewLineConvention = value;
			}
		}

		/// <summary>
		/// Returns the total amount of bytes sent to the remote host during the current session.
        /// </summary>
		public long TotalBytesSent
		{
			get
			{
				return FTotalBytesSent;
			}
		}

		/// <summary>
		/// Returns the total amount of bytes received from the remote host during the current session.
        /// </summary>
		public long TotalBytesReceived
		{
			get
			{
				return FTotalBytesReceived;
			}
		}

		/// <summary>
		/// Returns the total amount of data bytes sent to the remote host during the current session.
        /// </summary>
		public long TotalDataBytesSent
		{
			get
			{
				return FTotalDataBytesSent;
			}
		}

		/// <summary>
		/// Returns the total amount of data bytes received from the remote host during the current session.
        /// </summary>
		public long TotalDataBytesReceived
		{
			get
			{
				return FTotalDataBytesReceived;
			}
		}

		/// <summary>
		/// Provides access to control connection parameters.
		/// </summary>
		public SBSSLCommon.TElSSLConnectionInfo ControlConnectionInfo
		{
			get
			{
				return GetControlConnectionInfo();
			}
		}

		/// <summary>
		/// Controls whether the client will advertise itself as an explicit (FTPES) or implicit (FTPS) client.
		/// </summary>
		public short AuthCmd
		{
			get
			{
				return FAuthCmd;
			}
			set
			{
				FAuthCmd = value;
			}
		}

		/// <summary>
		/// Specifies user login.
		/// </summary>
		public string Username
		{
			get
			{
				return FUsername;
			}
			set
			{
				FUsername = value;
			}
		}

		/// <summary>
		/// Specifies user password.
		/// </summary>
		public string Password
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
		/// Specifies user account information.
		/// </summary>
		public string AccountInfo
		{
			get
			{
				return FAccountInfo;
			}
			set
			{
				FAccountInfo = value;
			}
		}

		/// <summary>
		/// Selects data connection mode to be used.
		/// </summary>
		public bool PassiveMode
		{
			get
			{
				return FPassiveMode;
			}
			set
			{
				FPassiveMode = value;
			}
		}

		public bool AutoValidateCertificates
		{
			get
			{
				return GetAutoValidateCertificates();
			}
			set
			{
				SetAutoValidateCertificates(value);
			}
		}

		/// <summary>
		/// Controls transfer type (binary/text only).
		/// </summary>
		public short TransferType
		{
			get
			{
				return FTransferType;
			}
			set
			{
				FTransferType = value;
			}
		}

		/// <summary>
		/// Switches SSL support on/off.
		/// </summary>
		public bool UseSSL
		{
			get
			{
				return FUseSSL;
			}
			set
			{
				FUseSSL = value;
			}
		}

		/// <summary>
		/// Switches compression on and off.
		/// </summary>
		public bool ModeZ
		{
			get
			{
				return FModeZ;
			}
			// Unlike most settings here, this goes through SetModeZ instead of assigning the field
			// directly.
			set
			{
				SetModeZ(value);
			}
		}

		/// <summary>
		/// The SSL versions the component will be using when connecting to the server.
		/// </summary>
		public short Versions
		{
			get
			{
				return GetVersions();
			}
			set
			{
				SetVersions(value);
			}
		}

		/// <summary>
		/// Represents the trusted certificate storage.
		/// </summary>
		public SBCustomCertStorage.TElCustomCertStorage CertStorage
		{
			get
			{
				return GetCertStorage();
			}
			set
			{
				SetCertStorage(value);
			}
		}

		/// <summary>
		/// Represents the client certificate storage.
		/// </summary>
		public SBCustomCertStorage.TElCustomCertStorage ClientCertStorage
		{
			get
			{
				return GetClientCertStorage();
			}
			set
			{
				SetClientCertStorage(value);
			}
		}

		/// <summary>
		/// Determines the SSL mode which the client will use when connecting to the server,
		/// </summary>
		public SBSSLCommon.TSBSSLMode SSLMode
		{
			get
			{
				return FSSLMode;
			}
			set
			{
				FSSLMode = value;
			}
		}

		/// <summary>
		/// If <b>true</b>, use encrypt data channel.
		/// </summary>
		public bool EncryptDataChannel
		{
			get
			{
				return FEncryptDataChannel;
			}
			set
			{
				FEncryptDataChannel = value;
			}
		}

		/// <summary>
		/// Size of the buffer for FTP data.
		/// </summary>
		public int FTPBufferSize
		{
			get
			{
				return FFTPBufferSize;
			}
			set
			{
				SetFTPBufferSize(value);
			}
		}

		/// <summary>
		/// Size of the buffer for FTP commands.
		/// </summary>
		public int FTPTextBufferSize
		{
			get
			{
				return FFTPTextBufferSize;
			}
			set
			{
				SetFTPTextBufferSize(value);
			}
		}

		/// <summary>
		/// Proxy configuration settings.
		/// </summary>
		public TElFTPProxySettings ProxySettings
		{
			get
			{
				return FProxySettings;
			}
		}

		/// <summary>
		/// The overall transfer timeout.
		/// </summary>
		public int TransferTimeout
		{
			get
			{
				return FTransferTimeout;
			}
			set
			{
				FTransferTimeout = value;
			}
		}

		/// <summary>
		/// Listen timeout.
		/// </summary>
		public int ListenTimeout
		{
			get
			{
				return FListenTimeout;
			}
			set
			{
				FListenTimeout = value;
			}
		}

		/// <summary>
		/// If <b>True</b>, the client has successfully processed the <b>FEAT</b> response and will use the extended protocol, if possible.
		/// </summary>
		public bool UseFEATCmd
		{
			get
			{
				return FUseFEATCmd;
			}
		}

		/// <summary>
		/// Whether to adjust PASV server address from 127.x.x.x to primary connection IP address. If true, the 127.x.x.x is substituted with the IP address of the primary connection; if false, 127.x.x.x is left untouched.
		/// </summary>
		public bool AdjustPasvAddress
		{
			get
			{
				return FAdjustPasvAddress;
			}
			set
			{
				FAdjustPasvAddress = value;
			}
		}

		/// <summary>
		/// If <b>True</b>, SSL session cache will be enabled and used for subsequent connections.
		/// </summary>
		public bool UseSSLSessionResumption
		{
			// This property has a setter only, so the current value cannot be read back through
			// it.
			set
			{
				FUseSSLSessionResumption = value;
			}
		}

		/// <summary>
		/// Allows enabling of mitigation of renegotiation-based attacks on TLS >= 1.0, should some vulnerabilities appear at that of the server.
		/// </summary>
		public SBSSLCommon.TSBRenegotiationAttackPreventionMode RenegotiationAttackPreventionMode
		{
			set
			{
				SetRenegotiationAttackPreventionMode(value);
			}
		}

		/// <summary>
		/// Determines the number of simultaneous file transfer connections.
		/// </summary>
		/// <remarks>
		/// This property specifies how many connections the component open simultaneously on file or
		/// directory download or upload operations. They are used to transfer files parts simultaneously
		/// making the overall transfer time smaller.
		/// </remarks>
		public int ConcurrentConnections
		{
			get
			{
				return FConcurrentConnections;
			}
			set
			{
				FConcurrentConnections = value;
			}
		}

		/// <summary>
		/// Specifies the minimum file size to use simultaneous connections on download.
		/// Files smaller than this size will be downloaded over single connection.
		/// </summary>
		public long MinSizeForConcurrentDownload
		{
			get
			{
				return FMinSizeForConcurrentDownload;
			}
			set
			{
				FMinSizeForConcurrentDownload = value;
			}
		}

		/// <summary>
		/// Various options controlling the client's behavior.
		/// </summary>
		public int Options
		{
			get
            {
                return FOptions;
            }
			set
			{
				FOptions = value;
			}
		}

		/// <summary>
		/// Customizes SSL connection options.
		/// </summary>
		public short SSLOptions
		{
			set
			{
				SetSSLOptions(value);
			}
		}

		/// <summary>
		/// Determines whether the data channel will use the proxy settings.
		/// </summary>
		public bool UseProxySettingsForDataChannel
		{
			get
			{
                return FUseProxySettingsForDataChannel;
            }
			set
			{
				FUseProxySettingsForDataChannel = value;
			}
		}

		/// <summary>
		/// Whether the client should also upload empty directories.
		/// </summary>
		public bool CopyEmptyDirs
		{
			get
			{
				return FCopyEmptyDirs;
			}
		}

		/// <summary>
		/// Defines the behavior of the component in the event of an error during a file or directory transfer.
		/// </summary>
		/// <remarks>
		/// This property defines the behavior of the component in the event of an error during a file or directory transfer
		/// like seamless download or upload operations. This does not include the file system adapter related errors.
		/// </remarks>
		public SBTypes.TSBOperationErrorHandling OperationErrorHandling
		{
			get
			{
				return FOperationErrorHandling;
			}
		}

		/// <summary>
		/// Determines whether the component should use the Extended Master Secret 
		/// extension.
		/// </summary>
		/// <remarks>
		/// If the server strictly enforces the use of this extension, setup of
		/// the connection will fail unless this option is enabled.
		/// </remarks>
		public bool UseExtendedMasterSecret
		{
			set
			{
				SetUseExtendedMasterSecret(value);
			}
		}

		/// <summary>
		/// Notifies the application that protocol data has been received.
		/// </summary>
		/// <remarks>
		/// The event handler receives a parameter called e that contains the event data.
		/// </remarks>
		public event TSBFTPSTextDataAsStringEvent OnTextDataLineAsString
        {
			add
			{
				FOnTextDataLineAsString = (TSBFTPSTextDataAsStringEvent)System.Delegate.Combine(FOnTextDataLineAsString, value);
			}
			remove
			{
				FOnTextDataLineAsString = (TSBFTPSTextDataAsStringEvent)System.Delegate.Remove(FOnTextDataLineAsString, value);
			}
		}
		
		/// <summary>
		/// Fires when server's certificate has arrived.
		/// </summary>
		public event SBX509.TSBCertificateValidateEvent OnCertificateValidate
		{
			add
			{
				FOnCertificateValidate = (SBX509.TSBCertificateValidateEvent)System.Delegate.Combine(FOnCertificateValidate, value);
			}
			remove
			{
				FOnCertificateValidate = (SBX509.TSBCertificateValidateEvent)System.Delegate.Remove(FOnCertificateValidate, value);
			}
		}
		
		/// <summary>
		/// Fires for providing the certificate on SSL authentication.
		/// </summary>
		public event SBSSLClient.TSBCertificateNeededExEvent OnCertificateNeededEx
		{
			add
			{
				FOnCertificateNeededEx = (SBSSLClient.TSBCertificateNeededExEvent)System.Delegate.Combine(FOnCertificateNeededEx, value);
			}
			remove
			{
				FOnCertificateNeededEx = (SBSSLClient.TSBCertificateNeededExEvent)System.Delegate.Remove(FOnCertificateNeededEx, value);
			}
		}

		/// <summary>
		/// Notifies the application about various SSL protocol-related events.
		/// </summary>
		/// <remarks>
		/// Once a connection becomes faulted, it should be shut down and re-established.
		/// </remarks>
		public event SBUtils.TSBErrorEvent OnSSLError
		{
			add
			{
				FOnSSLError = (SBUtils.TSBErrorEvent)System.Delegate.Combine(FOnSSLError, value);
			}
			remove
			{
				FOnSSLError = (SBUtils.TSBErrorEvent)System.Delegate.Remove(FOnSSLError, value);
			}
		}

        /// <summary>
        /// Notifies the application that active SSL key needs to be specified.
        /// </summary>
        public event SBSSLClient.TSBClientKeyNeededEvent OnKeyNeeded
        {
			add
			{
				FOnKeyNeeded = (SBSSLClient.TSBClientKeyNeededEvent)System.Delegate.Combine(FOnKeyNeeded, value);
			}
			remove
			{
				FOnKeyNeeded = (SBSSLClient.TSBClientKeyNeededEvent)System.Delegate.Remove(FOnKeyNeeded, value);
			}
		}

		/// <summary>
		/// Fires when certificate path is built so additional certificates can be loaded for path validation.
		/// </summary>
		public event SBSSLClient.TSBSSLCertValidatorPreparedEvent OnCertValidatorPrepared
		{
			add
			{
				FOnCertValidatorPrepared = (SBSSLClient.TSBSSLCertValidatorPreparedEvent)System.Delegate.Combine(FOnCertValidatorPrepared, value);
			}
			remove
			{
				FOnCertValidatorPrepared = (SBSSLClient.TSBSSLCertValidatorPreparedEvent)System.Delegate.Remove(FOnCertValidatorPrepared, value);
			}
		}

		/// <summary>
		/// Fires when certificate path validation is finished.
		/// </summary>
		public event SBSSLClient.TSBSSLCertValidatorFinishedEvent OnCertValidatorFinished
		{
			add
			{
				FOnCertValidatorFinished = (SBSSLClient.TSBSSLCertValidatorFinishedEvent)System.Delegate.Combine(FOnCertValidatorFinished, value);
			}
			remove
			{
				FOnCertValidatorFinished = (SBSSLClient.TSBSSLCertValidatorFinishedEvent)System.Delegate.Remove(FOnCertValidatorFinished, value);
			}
		}

		/// <summary>
		/// Fires periodically during the seamless download or upload operations to indicate the progress.
		/// </summary>
		public event SBTypes.TSBProgressEvent OnProgress
		{
			add
			{
				FOnProgress = (SBTypes.TSBProgressEvent)System.Delegate.Combine(FOnProgress, value);
			}
			remove
			{
				FOnProgress = (SBTypes.TSBProgressEvent)System.Delegate.Remove(FOnProgress, value);
			}
		}

		/// <summary>
		/// Notifies the application that protocol data has been sent.
		/// </summary>
		/// <remarks>
		/// The event handler receives a parameter called e that contains the event data.
		/// </remarks>
		public event TSBFTPSTextDataAsStringEvent OnControlSendAsString
		{
			add
			{
				FOnControlSendAsString = (TSBFTPSTextDataAsStringEvent)System.Delegate.Combine(FOnControlSendAsString, value);
			}
			remove
			{
				FOnControlSendAsString = (TSBFTPSTextDataAsStringEvent)System.Delegate.Remove(FOnControlSendAsString, value);
			}
		}

        /// <summary>
        /// Notifies the application that protocol data has been received.
        /// </summary>
        /// <remarks>
        /// The event handler receives a parameter called e that contains the event data.
        /// </remarks>
        public event TSBFTPSTextDataAsStringEvent OnControlReceiveAsString
		{
			add
			{
				FOnControlReceiveAsString = (TSBFTPSTextDataAsStringEvent)System.Delegate.Combine(FOnControlReceiveAsString, value);
			}
			remove
			{
				FOnControlReceiveAsString = (TSBFTPSTextDataAsStringEvent)System.Delegate.Remove(FOnControlReceiveAsString, value);
			}
		}

		/// <summary>
		/// Notifies the application that the FTP client wants to perform a file operation.
		/// </summary>
		/// <remarks>
		/// This event is fired when the client notified that a file transfer operation 
		/// is about to start. This method can reject the operation or modify its parameters.
		/// </remarks>
		public event TSBFTPFileOperationEvent OnFileOperation
		{
			add
			{
				FOnFileOperation = (TSBFTPFileOperationEvent)System.Delegate.Combine(FOnFileOperation, value);
			}
			remove
			{
				FOnFileOperation = (TSBFTPFileOperationEvent)System.Delegate.Remove(FOnFileOperation, value);
			}
		}

		/// <summary>
		/// The OnFileOperationResult event is fired when the result of the file operation is determined.
		/// </summary>
		/// <remarks>
		/// The OnFileOperationResult event is fired when the result of the file operation is determined. 
		/// This event informs you whether the FTP Client was able to complete a requested transfer, or an error occurred. 
		/// In the parameters, a response from the remote FTP Server is returned.
		/// </remarks>
		public event TSBFTPFileOperationResultEvent OnFileOperationResult
		{
			add
			{
				FOnFileOperationResult = (TSBFTPFileOperationResultEvent)System.Delegate.Combine(FOnFileOperationResult, value);
			}
			remove
			{
				FOnFileOperationResult = (TSBFTPFileOperationResultEvent)System.Delegate.Remove(FOnFileOperationResult, value);
			}
		}

		/// <summary>
		/// The IP address the component connects to.
		/// </summary>
		public override string Address
		{
			get
			{
				return FAddress;
			}
			set
			{
				SetAddress(value);
			}
		}

		/// <summary>
		/// The port number on the target host which the client connects to.
		/// </summary>
		public override int Port
		{
			get
			{
				return FPort;
			}
			set
			{
				SetPortValue(value);
			}
		}
		
		private static void ParseExtendedPassiveReply(ref TElSimpleFTPSClient.TransferAddressContext context)
        {
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
			{
				SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "PrepareTransfer", "LastGotString: " + context.Client.FLastGotString);
			}

			// Results are reset first, so a failed parse never leaves values from an earlier call
			// in the context.
			context.Host = "";
			context.Port = 0;
			int openPos;
			int closePos;
			string inner;
			char delimiter;
			SBStringList.TElStringTokenizer tokenizer;
			SBStringList.TElStringList tokens;
			bool parsed = false;

			// Finds the first '(' and the first ')' in the last reply. The parenthesised part must
			// come after the opening text, and the first ')' must follow the first '('. Otherwise
			// the reply is rejected below.
			openPos = SBStrUtils.__Global.StringIndexOf(context.Client.FLastGotString, '(');
			closePos = SBStrUtils.__Global.StringIndexOf(context.Client.FLastGotString, ')');
			if ((openPos >= 0) && (closePos >= 0) && (openPos < closePos))
			{
				inner = SBStrUtils.__Global.StringTrim(SBStrUtils.__Global.StringSubstring(context.Client.FLastGotString, openPos + 1, closePos - openPos - 1));

				if (inner != null && inner.Length > 1)
				{
					// The first character inside the parentheses is taken as the field delimiter,
					// so any delimiter the server chooses works. Inner text of one character or
					// less cannot hold both a delimiter and fields, and ends up rejected.
					delimiter = inner[0];
					tokenizer = new SBStringList.TElStringTokenizer();
					try
					{
						tokenizer.Delimiters = new string(delimiter, 1);
						tokenizer.SourceString = inner;
						// Empty tokens must be kept so that field positions stay fixed. An empty
						// host field must still count as its own token, or the port would shift
						// into the host slot.
						tokenizer.ReturnEmptyTokens = true;
						tokens = new SBStringList.TElStringList();
						try
						{
							tokenizer.GetAll(tokens);
							// With a leading delimiter and empty tokens kept, a reply such as
							// "(|||6446|)" gives tokens "", "", "", "6446", "". That is why index
							// 2 is the host and index 3 is the port, and at least four tokens are
							// needed.
							if (tokens.Count >= 4)
							{
								if (tokens[2] != null && tokens[2].Length > 0)
								{
									context.Host = tokens[2];
								}
								else
								{
									// An empty host field means the data connection goes to the
									// same address as the control connection. The socket's remote
									// IP is used in that case.
									context.Host = context.Client.FSocket.RemoteIPAddress;
								}
								// The port text is converted without any range check here.
								// Whatever StrToInt does with non-numeric text applies to a
								// malformed port.
								context.Port = SBStrUtils.__Global.StrToInt(tokens[3]);
								parsed = true;
							}
						}
						finally
						{
							// The list and the tokenizer are each freed in their own finally
							// block, so both are released even if tokenizing or port conversion
							// throws.
							object tempObj = tokens;
							SBUtils.__Global.FreeAndNil(ref tempObj);
							tokens = (SBStringList.TElStringList)tempObj;
						}
					}
					finally
					{
						object tempObj = tokenizer;
						SBUtils.__Global.FreeAndNil(ref tempObj);
						tokenizer = (SBStringList.TElStringTokenizer)tempObj;
					}
				}
				SBUtils.__Global.ReleaseString(ref inner);
			}

			// Host and port were cleared at the start. A reply that fails any check above reaches
			// this point with them still empty, and the method throws instead of returning a
			// half-filled context.
			if (!parsed)
			{
				throw new EElFTPSUnacceptedReplyError("Invalid server reply");
			}
		}

		private static void BuildActiveAddress(ref TElSimpleFTPSClient.TransferAddressContext context)
        {
			// Over IPv6 the address is written in the delimited form "|2|address|port|", where 2
			// marks the IPv6 family. The port goes in as plain decimal.
			if (context.Client.UsingIPv6)
			{
				context.Host = "|2|"+context.Client.FDataSocket.BoundAddress+"|" + SBStrUtils.__Global.IntToStr(context.Client.FDataSocket.BoundPort)+"|";
			}
			else
			{
				int boundPort = 0;
				boundPort = context.Client.FDataSocket.BoundPort;
				context.Host = context.Client.FDataSocket.BoundAddress.Replace('.',',') + "," + SBStrUtils.__Global.IntToStr(boundPort >> 8) + "," + SBStrUtils.__Global.IntToStr(boundPort & 255);
			}
		}
		
		/// <summary>
		/// Returns the index of the first place where Search1 is directly followed by Search2
		/// within the first Len bytes, or -1 if there is none. Len must not be larger than
		/// Data.Length.
		/// </summary>
		public int FindBytePair(byte[] Data, int Len, byte Search1, byte Search2)
        {
			int index = 0;
			int result = -1;
			
			// The loop stops at Len - 2, so Data[index + 1] never reaches past Len - 1. When Len
			// is less than 2 the loop does not run and the result is -1.
			for (index = 0; index <= (Len - 1) - 1; index++)
			{
				if ((Data[index] == Search1) && (Data[index + 1] == Search2))
				{
					result = index;
					break;
				}
			}
			
			return result;
		}
		
		public byte[] CloneBuffer(byte[] Data, int Len)
        {
			byte[] result = SBUtils.__Global.CloneArray(Data, 0, Len);
			return result;
		}
		
		/// <summary>
		/// Sets or clears bit 8 of Options and leaves every other option bit as it is.
		/// </summary>
		public void SetOptionFlag(bool value)
		{
			if (value)
			{
				FOptions |= 8;
			}
			else
			{
				FOptions &= ~8;
			}
		}

		private static void TuneDataChannelSecurity(ref TElSimpleFTPSClient.DataConnectionContext context)
        {
			// The data channel is secured here only for passive mode, and only when a data
			// connection is actually being opened and data encryption is enabled. Active-mode
			// connections are not handled by this call.
			if ((context.Client.PassiveMode && context.EstablishDataConnection) && (context.Client.FEncryptDataChannel))
			{
				context.Client.TuneSecureData();
			}
		}

        /// <summary>
        /// Sends a command and reports whether the server accepted it. An unaccepted reply code
        /// gives false instead of an exception. Other library errors are re-thrown as EElFTPSError
        /// carrying the original error code.
        /// </summary>
        public bool TrySendCmd(string Cmd, short[] AccCodes)
        {
			TElSimpleFTPSClient client = this;
			bool accepted = true;
			try
			{
				client.SendCmd(Cmd, AccCodes);
			}
			catch (EElFTPSUnacceptedReplyError ex)
			{
				if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
				{
					SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "Login", ex);
				}
				accepted = false;
			}
			catch (SBBaseClasses.EZalreNoError ex)
			{
				throw new EElFTPSError(ex.ErrorCode, "Error occured while enabling SSL/TLS on command channel");
			}
			catch (System.Exception E)
			{
				// The default handler decides whether the original exception is re-thrown
				// unchanged. When it is not, the error is wrapped with code -1.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				throw new EElFTPSError(-1, "Error occured while enabling SSL/TLS on command channel");
			}
			return accepted;
		}

		private static bool EntryIsInDirectory(ref TElSimpleFTPSClient.FSAdapterContext context, SBCustomFSAdapter.TElVFSEntryInformation Entry, string DirName)
		{
			string entryName;
			bool result;

			entryName = Entry.FullName;
			// A directory entry (file type 2) that has no trailing separator of either kind gets
			// the primary separator added. Without it, the prefix test below would fail for the
			// directory itself when DirName ends with a separator.
			if ((Entry.FileType == 2) && (!SBStrUtils.__Global.StringEndsWith(Entry.FullName, new string(context.FSAdapter.PathSeparator, 1))) && (!SBStrUtils.__Global.StringEndsWith(Entry.FullName, new string(context.FSAdapter.PathSeparator2, 1))))
			{
				entryName = entryName + (new string(context.FSAdapter.PathSeparator, 1));
			}

			// This is a plain prefix test. It is case-sensitive as far as StringIndexOf is. A
			// DirName without a trailing separator also matches sibling names that share the
			// prefix, such as "dir" matching "dir2".
			result = SBStrUtils.__Global.StringIndexOf(entryName, DirName) == 0;
			
			return result;
		}
		
		private static bool NameIsInDirectory(ref TElSimpleFTPSClient.FSAdapterContext context, string EntryName, string DirName)
		{
			bool result;

			// Unlike EntryIsInDirectory, no separator is appended here. Callers must pass names
			// already in the form they want compared.
			result = SBStrUtils.__Global.StringIndexOf(EntryName, DirName) == 0;
			
			return result;
		}

		/// <summary>
		/// Holds the data-channel host and port that are read from a passive reply or built for an
		/// active-mode command.
		/// </summary>
		private struct TransferAddressContext
		{
			public TElSimpleFTPSClient Client;

			public string Host;

			public int Port;
		}

		private struct DataConnectionContext
		{
			public TElSimpleFTPSClient Client;

			public bool EstablishDataConnection;
		}
		
		private struct FSAdapterContext
		{
			public SBCustomFSAdapter.TElCustomFileSystemAdapter FSAdapter;
		}

	}
	
	public class TElFTPFileInfo : SBBaseClasses.TSBDisposableBase
	{
		protected string FName;
		
		protected string FPath;
		
		protected long FSize;

		protected short FFileType;
		
		protected System.DateTime FFileDate;
		
		protected short FEntryFormat;
		
		protected string FRawData;
		
		/// <summary>
		/// Starts with an empty date, type 0, size 0 and format 0. FPath is not set here, and
		/// Assign never sets it either.
		/// </summary>
		public TElFTPFileInfo() : base()
		{
			FFileDate = SBUtils.__Global.EmptyDateTime();
			FFileType = 0;
			FName = SBStrUtils.__Global.EmptyString;
			FSize = 0;
			FEntryFormat = 0;
			FRawData = SBStrUtils.__Global.EmptyString;
		}
		
		/// <summary>
		/// Releases the name and raw-data strings before the base class cleanup runs.
		/// </summary>
		public override void Destroy()
		{
			SBUtils.__Global.ReleaseString(ref FName);
			SBUtils.__Global.ReleaseString(ref FRawData);
			base.Destroy();
		}
		
        /// <summary>
        /// Copies every field from Source except the path, so Path keeps whatever value it had
        /// before. Source must not be null.
        /// </summary>
        public void Assign(TSBFTPFileInfo Source)
        {
			FName = Source.FileName;
			FSize = Source.FileSize;
			FFileType = Source.FileType;
			FFileDate = Source.FileDate;
			FEntryFormat = Source.EntryFormat;
			FRawData = Source.RawData;
		}

		/// <summary>
		/// The modification date and time of the file.
		/// </summary>
		public System.DateTime FileDate
		{
			get
			{
				return FFileDate;
			}
		}

		/// <summary>
		/// The file type.
		/// </summary>
		/// <remarks>
		/// Possible values include 2 (directory entry) and 1 (file entry).
		/// </remarks>
		public short FileType
		{
			get
			{
				return FFileType;
			}
		}

		/// <summary>
		/// The name of the file or directory.
		/// </summary>
		public string Name
		{
			get
			{
				return FName;
			}
		}

		/// <summary>
		/// Contains path of the file entry.
		/// </summary>
		public string Path
		{
			get
			{
				return FPath;
			}
		}

		/// <summary>
		/// The size of the file.
		/// </summary>
		public long Size
		{
			get
			{
				return FSize;
			}
		}

		/// <summary>
		/// Corresponds to <b>faUnknown</b>, <b>faUNIX</b>, <b>faDOS</b>, <b>faVMS</b> or <b>faMLST</b>.
		/// </summary>
		public short EntryFormat
		{
			get
			{
				return FEntryFormat;
			}
		}

		/// <summary>
		/// Contains the raw file entry data returned by the server.
		/// </summary>
		public string RawData
		{
			get
			{
				return FRawData;
			}
		}
	}
}
