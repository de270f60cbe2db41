/*
 * Runs the network side of an FTP/FTPS client: a control socket that may go through a proxy, a
 * separate data socket, and a TLS client layered over each. Outbound data connections are opened
 * by ConnectDataViaProxy. Inbound ones are prepared by BindData and accepted by ListenData, which
 * then hands the socket to TuneSecureData. TuneSecureData builds a fresh TLS data client that
 * copies the control client's settings and waits for its handshake while still servicing control
 * replies. SendEnc, SendViaProxy and ReceiveViaProxy move raw bytes on either channel and record
 * end-of-data and error conditions in shared flags that the waiting loops poll.
 */
using System;

namespace SBSimpleFTPS {
    [SBTypes.PopulateAsyncMethods(true)]
    public partial class TElSimpleFTPSClient : SBSocketClient.TElBaseSocketClient {
        /// <summary>
        /// TLS client for the control connection; its settings are the template copied into each
        /// new data-channel client.
        /// </summary>
        protected internal SBSSLClient.TElSSLClient FClient;
        /// <summary>
        /// TLS client for the current data connection, recreated by TuneSecureData for every data
        /// connection and freed by CloseDataConnection.
        /// </summary>
        protected internal SBSSLClient.TElSSLClient FDataClient;
        /// <summary>
        /// Socket of the current data connection. It is either connected outbound or listening for
        /// the server, depending on which setup path created it.
        /// </summary>
        protected internal SBSocket.TElSocket FDataSocket;
        /// <summary>
        /// FTP protocol state; how its values are used is outside this file.
        /// </summary>
        protected internal short FFTPState;
        protected internal short FAuthCmd;
        protected internal SBSSLCommon.TSBSSLMode FSSLMode;
        protected internal int FFTPBufferSize;
        protected internal int FFTPTextBufferSize;
        protected internal int FFTPWriteBufferSize;
        protected internal bool FUseSSL;
        protected internal bool FModeZSupported;
        protected internal bool FModeZ;
        protected internal bool FModeZSet;
        protected internal bool FModeZFinalize;
        protected internal byte FZCompressionLevel;
        protected internal SBZlib.TZlibContext FZSendContext;
        protected internal SBZlib.TZlibContext FZReceiveContext;
        protected internal bool FZSendContextInitialized;
        protected internal bool FZReceiveContextInitialized;
        protected internal byte[] FZTextBuffer;
        protected internal int FZTextBufferLen;
        /// <summary>
        /// When false, data bytes go through SendViaProxy unencrypted even if the control channel
        /// uses TLS.
        /// </summary>
        protected internal bool FEncryptDataChannel;
        protected internal bool FPassiveMode;
        protected internal string FPassword;
        protected internal string FUsername;
        protected internal string FAccountInfo;
        protected internal bool FActive;
        protected internal string FVHostName;
        protected internal short FTransferType;
        protected internal SBTypes.TSBParamQuoteMode FParamQuoteMode;
        protected internal char FParamQuoteChar;
        protected internal TElFTPProxySettings FProxySettings;
        protected internal SBSocket.TElClientSocketBinding FDataSocketBinding;
        protected internal bool FPreserveExistingFileTimes;
        protected internal TSBFTPSTextDataEvent FOnTextDataLine;
        protected internal TSBFTPSTextDataAsStringEvent FOnTextDataLineAsString;
        protected internal TSBFTPSBinaryDataEvent FOnBinaryData;
        protected internal TSBFTPSTextDataEvent FOnControlSend;
        protected internal TSBFTPSTextDataEvent FOnControlReceive;
        protected internal TSBFTPSTextDataAsStringEvent FOnControlSendAsString;
        protected internal TSBFTPSTextDataAsStringEvent FOnControlReceiveAsString;
        protected internal SBUtils.TSBErrorEvent FOnSSLError;
        protected internal SBX509.TSBCertificateValidateEvent FOnCertificateValidate;
        protected internal SBSSLClient.TSBCertificateNeededExEvent FOnCertificateNeededEx;
        protected internal SBTypes.TSBProgressEvent FOnProgress;
        protected internal SBTypes.TSBProgressEvent FOnProgressInternal;
        protected internal TSBFTPSDataChannelSetupEvent FOnDataChannelSetup;
        protected internal SBSSLClient.TSBCertificateStatusEvent FOnCertificateStatus;
        protected internal SBSSLCommon.TSBExtensionsReceivedEvent FOnExtensionsReceived;
        protected internal SBSSLCommon.TSBExtensionsPreparedEvent FOnExtensionsPrepared;
        protected internal SBSSLClient.TSBClientKeyNeededEvent FOnKeyNeeded;
        protected internal TSBFTPSRenegotiationRequestEvent FOnRenegotiationRequest;
        protected internal TSBFTPSRemoteSignEvent FOnRemoteSign;
        protected internal SBSSLClient.TSBSSLCertValidatorPreparedEvent FOnCertValidatorPrepared;
        protected internal SBSSLClient.TSBSSLCertValidatorFinishedEvent FOnCertValidatorFinished;
        protected internal TSBFTPFileOperationEvent FOnFileOperation;
        protected internal TSBFTPFileOperationResultEvent FOnFileOperationResult;
        protected internal TSBFTPSFileNameChangeNeededEvent FOnFileNameChangeNeeded;
        protected internal TSBFTPSBeforeParseFileListEntry FOnBeforeParseFileListEntry;
        protected internal TSBFTPSAfterParseFileListEntry FOnAfterParseFileListEntry;
        protected internal int FListenTimeout;
        protected internal int FTransferTimeout;
        protected internal int FCtlPollInterval;
        protected internal string FLastGotString;
        protected internal string FPasvHost;
        protected internal int FPasvPort;
        protected internal bool FUseSIZECmd;
        protected internal bool FUseFEATCmd;
        protected internal System.IO.Stream FRecvStream;
        /// <summary>
        /// SendEnc treats value 0 as "control channel not yet under TLS" and sends control bytes
        /// unencrypted.
        /// </summary>
        protected internal short FState;
        protected internal byte[] FRecvBufferC;
        protected internal byte[] FRecvBufferD;
        /// <summary>
        /// Set by ReceiveViaProxy when a blocking control-channel receive fails, times out or
        /// returns nothing.
        /// </summary>
        protected internal bool FErrorOccuredC;
        /// <summary>
        /// Data-channel error flag. ReceiveViaProxy sets it when the socket reports a nonzero
        /// error, TuneSecureData resets it, and its handshake loop stops on it.
        /// </summary>
        protected internal bool FErrorOccuredD;
        /// <summary>
        /// Data-channel end-of-data flag, set on a clean zero-byte read or when a blocking wait
        /// times out; it also ends the handshake loop in TuneSecureData.
        /// </summary>
        protected internal bool FEODOccuredD;
        protected internal bool FSSLClosedGracefullyD;
        protected internal bool FIgnoreSSLClose;
        protected internal int FLastTLSError;
        /// <summary>
        /// Reply codes that the current data-connection attempt accepts; ConnectDataViaProxy copies
        /// them in and ListenData empties the list before polling.
        /// </summary>
        protected internal short[] FAsyncCodes;
        /// <summary>
        /// Last control reply code recorded during a data-connection attempt; both connection paths
        /// reset it to 0, so 0 means none seen yet.
        /// </summary>
        protected internal int FAsyncReply;
        protected internal byte[] FInBuffer;
        protected internal bool FExtSIZESupported;
        protected internal bool FExtRESTSupported;
        protected internal bool FExtMLSTSupported;
        protected internal bool FExtMDTMSupported;
        protected internal bool FExtMFMTSupported;
        protected internal bool FExtXCRCSupported;
        protected internal bool FExtXMD5Supported;
        protected internal bool FExtXSHA1Supported;
        protected internal bool FExtHOSTSupported;
        protected internal bool FExtOPTSUTF8Supported;
        protected internal bool FAdjustPasvAddress;
        protected internal byte[] FZlibSpool;
        /// <summary>
        /// When true and both TLS clients are enabled, the data-channel TLS session resumes the
        /// control session instead of doing a full handshake.
        /// </summary>
        protected internal bool FUseSSLSessionResumption;
        protected internal byte[] FLocalNewLineConvention;
        protected internal int FTransferKeepAliveInterval;
        protected internal bool FCopyEmptyDirs;
        protected internal bool FDeleteFailedDownloads;
        protected internal bool FOpCriteriaNotMet;
        protected internal string FRemoteCharset;
        protected internal SBChSConv.TPlConverter FRemoteEncodingToLocal;
        protected internal SBChSConv.TPlConverter FRemoteEncodingFromLocal;
        protected internal int FConcurrentConnections;
        protected internal bool FForceSingleConnection;
        protected internal long FMinSizeForConcurrentDownload;
        protected internal TElFTPSTransferManager FTransferManager;
        protected internal TSBFTPSInnerClientEvent FOnInnerClientCreated;
        protected internal TSBFTPSInnerClientEvent FOnInnerClientLoggedIn;
        protected internal TSBFTPSInnerClientEvent FOnInnerClientDestroyed;
        protected internal int FOptions;
        protected internal bool FIgnoreSSLCloseNotifyOnInput;
        protected internal int FProxyResult;
        /// <summary>
        /// When true, each new outbound data socket copies the proxy settings, so data traffic goes
        /// through the same proxy as control traffic.
        /// </summary>
        protected internal bool FUseProxySettingsForDataChannel;
        /// <summary>
        /// Byte counters. The control pair counts bytes sent or received on the control socket, and
        /// the Data pair counts the data socket. Sends are counted only after the whole buffer has
        /// gone out.
        /// </summary>
        protected internal long FTotalBytesSent;
        protected internal long FTotalBytesReceived;
        protected internal long FTotalDataBytesSent;
        protected internal long FTotalDataBytesReceived;
        protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter FDefaultFSAdapter;
        /// <summary>
        /// Optional user-supplied adapter; when null, CurrentFSAdapter falls back to
        /// FDefaultFSAdapter.
        /// </summary>
        protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter FFileSystemAdapter;
        protected internal SBTypes.TSBOperationErrorHandling FOperationErrorHandling;
        protected internal SBStringList.TElStringList FCreatedPaths;

        /// <summary>
        /// Reports the client's own connected flag rather than querying the socket.
        /// </summary>
        protected internal override bool GetActive() {
            bool result;
            result = FActive;
            return result;
        }

        /// <summary>
        /// Passes the new limit to the data socket if one exists right now. Data sockets created
        /// later take the stored limit in ConnectDataViaProxy.
        /// </summary>
        protected internal override void SetIncomingSpeedLimit(int Value) {
            base.SetIncomingSpeedLimit(Value);
            if (FDataSocket != null) {
                FDataSocket.IncomingSpeedLimit = Value;
            }
        }

        protected internal override void SetOutgoingSpeedLimit(int Value) {
            base.SetOutgoingSpeedLimit(Value);
            if (FDataSocket != null) {
                FDataSocket.OutgoingSpeedLimit = Value;
            }
        }

        /// <summary>
        /// Returns the user adapter if set, otherwise the default one. Callers therefore always get
        /// the default rather than null when no adapter was assigned.
        /// </summary>
        protected internal SBCustomFSAdapter.TElCustomFileSystemAdapter CurrentFSAdapter() {
            SBCustomFSAdapter.TElCustomFileSystemAdapter result;
            if (FFileSystemAdapter == null) {
                result = FDefaultFSAdapter;
            } else {
                result = FFileSystemAdapter;
            }
            return result;
        }

        /// <summary>
        /// With a proxy type other than 0 and a non-empty proxy host, the control socket dials the
        /// proxy's host and port instead of the server. A nonzero type with an empty host falls
        /// back to the direct address.
        /// </summary>
        protected internal override void SetupSocketAddress() {
            TElSimpleFTPSClient self;
            self = this;
            if (self.ProxySettings.ProxyType != 0 && !string.IsNullOrEmpty(self.ProxySettings.Host)) {
                FSocket.Address = self.ProxySettings.Host;
                FSocket.Port = self.ProxySettings.Port;
            } else {
                base.SetupSocketAddress();
            }
        }

        /// <summary>
        /// The order matters: address and proxy must be set on the socket before OpenSocket. In
        /// implicit TLS mode the handshake runs right after the TCP connect, before any FTP reply
        /// is read.
        /// </summary>
        protected internal void ConnectViaProxy() {
            TElSimpleFTPSClient self;
            self = this;
            SetupSocketAddress();
            SetupSocketProxy();
            OpenSocket();
            if (FUseSSL && FSSLMode == SBSSLCommon.TSBSSLMode.smImplicit) {
                if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ConnectViaProxy", "Calling EstablishImplicitSession");
                }
                // A failed implicit handshake is turned into a TLS error, so the caller never ends
                // up with an open but unencrypted implicit-mode session.
                if (!self.EstablishImplicitSession()) {
                    self.RaiseTLSDrivenError("Server cannot perform SSL/TLS negotiation");
                }
            }
        }

        /// <summary>
        /// Builds a new TLS client for the data socket, mirrors the control client's security
        /// settings, and drives the handshake until the client becomes active, a data error or
        /// end-of-data is flagged, or the transfer timeout expires.
        /// </summary>
        protected internal void TuneSecureData() {
            TElSimpleFTPSClient self;
            int index;
            uint startTick;
            bool stop, timedOut;
            object toFree;
            self = this;
            // Any client left from a previous transfer is freed first, so event handlers are never
            // attached twice to one object.
            if (FDataClient != null) {
                toFree = FDataClient;
                SBUtils.__Global.FreeAndNil(ref toFree);
                FDataClient = ((SBSSLClient.TElSSLClient)(toFree));
            }
            FDataClient = new SBSSLClient.TElSSLClient(null);
            FDataClient.OnSend += new SBUtils.TSBSendEvent(HandleSecureClientSendD);
            FDataClient.OnReceive += new SBUtils.TSBReceiveEvent(HandleSecureClientReceiveD);
            FDataClient.OnData += new SBUtils.TSBDataEvent(HandleSecureClientDataD);
            FDataClient.OnOpenConnection += new SBUtils.TSBOpenConnectionEvent(HandleSecureClientOpenConnectionD);
            FDataClient.OnCloseConnection += new SBUtils.TSBCloseConnectionEvent(HandleSecureClientCloseConnectionD);
            FDataClient.OnCertificateValidate += new SBX509.TSBCertificateValidateEvent(HandleSecureClientCertificateValidateD);
            FDataClient.OnCertificateNeededEx += new SBSSLClient.TSBCertificateNeededExEvent(HandleSecureClientCertificateNeededExD);
            FDataClient.OnError += new SBUtils.TSBErrorEvent(HandleSecureClientError);
            FDataClient.OnCertificateStatus += new SBSSLClient.TSBCertificateStatusEvent(DoCertificateStatus);
            FDataClient.OnKeyNeeded += new SBSSLClient.TSBClientKeyNeededEvent(DoKeyNeeded);
            FDataClient.OnExtensionsReceived += new SBSSLCommon.TSBExtensionsReceivedEvent(DoExtensionsReceived);
            FDataClient.OnExtensionsPrepared += new SBSSLCommon.TSBExtensionsPreparedEvent(DoExtensionsPrepared);
            FDataClient.OnRenegotiationRequest += new SBSSLCommon.TSBRenegotiationRequestEvent(DoRenegotiationRequest);
            FDataClient.OnRemoteSign += new SBSSLCommon.TSBSSLRemoteSignEvent(DoRemoteSign);
            // Protocol versions, cipher suite enable flags and priorities for indices 0 to 241,
            // and curve flags for indices 1 to 30 are copied entry by entry. This way the data
            // channel negotiates under the same policy as the control channel.
            FDataClient.Versions = self.Versions;
            FDataClient.RenegotiationAttackPreventionMode = FClient.RenegotiationAttackPreventionMode;
            for (index = 0; index <= 241; index++) {
                FDataClient[(short) index] = self[(short) index];
                FDataClient.set_CipherSuitePriorities((short) index, self.get_CipherSuitePriorities((short) index));
            }
            for (index = 1; index <= 30; index++) {
                FDataClient[index] = self.get_ECCurves(index);
            }
            FDataClient.ClientCertStorage = FClient.ClientCertStorage;
            FDataClient.RemoteSigningParams.Assign(FClient.RemoteSigningParams);
            FDataClient.AutoValidateCertificates = FClient.AutoValidateCertificates;
            FDataClient.UseExtendedMasterSecret = FClient.UseExtendedMasterSecret;
            // Clears the flags from any earlier transfer; otherwise a stale end-of-data or error
            // would end the wait loop below at once.
            FErrorOccuredD = false;
            FEODOccuredD = false;
            FSSLClosedGracefullyD = false;
            // With TLS off for data the client is still opened, but it is disabled, so the loop
            // below depends on it reporting Active without a real handshake.
            FDataClient.Enabled = self.UseSSL && FEncryptDataChannel;
            // Resumption requires the control client to be enabled and already active, because
            // Join takes its session from FClient; otherwise a full handshake is opened.
            if (FUseSSLSessionResumption && FDataClient.Enabled && FClient.Enabled && FClient.Active) {
                FDataClient.Join(FClient);
                FDataClient.Resume();
            } else {
                FDataClient.Open();
            }
            timedOut = false;
            startTick = SBUtils.__Global.GetTickCount();
            // Each pass polls the control socket without waiting, so server replies that arrive
            // during the handshake are handled. It then waits up to 500 ms on the data socket and
            // feeds any bytes to the TLS client.
            while (!FDataClient.Active && !FErrorOccuredD && !FEODOccuredD) {
                // The limit applies only when TransferTimeout is positive; 0 means wait
                // indefinitely. With 30000, the check fires on the first pass after 30 seconds.
                if ((self.TransferTimeout > 0) && SBUtils.__Global.TickDiff(startTick, SBUtils.__Global.GetTickCount()) >= (uint) self.TransferTimeout) {
                    timedOut = true;
                    break;
                }
                if (FSocket.CanReceive(0)) {
                    stop = false;
                    self.HandleCtlSocketReply(this, FSocket, 0, ref stop);
                    // A control reply handler that sets stop makes the method return silently,
                    // without raising an error, even if the data client never became active.
                    if (stop) {
                        return;
                    }
                }
                if (FDataSocket.CanReceive(500)) {
                    FDataClient.DataAvailable();
                }
            }
            // On failure the data socket is closed if its state is 4. A timeout then gets its own
            // error code, and any other failure is reported as a TLS error.
            if (!FDataClient.Active) {
                if (FDataSocket.State == 4) {
                    FDataSocket.Close(true);
                }
                if (timedOut) {
                    throw new EElFTPSError(73730, "Timeout occured while establishing SSL/TLS data connection");
                }
                self.RaiseTLSDrivenError("Error occured while establishing SSL/TLS data connection");
            }
        }

        /// <summary>
        /// Opens an outbound data connection to the host and port the server gave, and returns -1
        /// unless a control reply code was recorded while connecting.
        /// </summary>
        protected internal int ConnectDataViaProxy(string AHost, int APort, short[] AcceptCodes, bool Outbound) {
            TElSimpleFTPSClient self;
            int result, i; string codes;
            if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ConnectDataViaProxy", "Host: " + AHost);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ConnectDataViaProxy", "Port: " + SBStrUtils.__Global.IntToStr(APort));
                // Logs the accept codes as a comma-separated list. For {150, 125} the loop writes
                // "150, " and the last code is appended after it.
                if ((AcceptCodes != null ? AcceptCodes.Length : 0) > 0) {
                    codes = "AcceptCodes: ";
                    if (AcceptCodes != null) {
                        for (i = 0; i <= AcceptCodes.Length - 1 - 1; i++) {
                            codes = codes + SBStrUtils.__Global.IntToStr(AcceptCodes[i]) + ", ";
                        }
                    }
                    codes = codes + SBStrUtils.__Global.IntToStr(AcceptCodes[AcceptCodes.Length - 1]);
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ConnectDataViaProxy", codes);
                } else {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ConnectDataViaProxy", "AcceptCodes: empty");
                }
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ConnectDataViaProxy", "Outbound: " + SBUtils.__Global.SBBoolToStr(Outbound));
            }
            self = this;
            result = -1;
            FAsyncReply = 0;
            FDataSocket = new SBSocket.TElSocket();
            FDataSocket.SocketType = 0;
            FDataSocket.Address = AHost;
            FDataSocket.Port = APort;
            FDataSocket.UseIPv6 = self.UsingIPv6;
            // Proxy settings are copied only when asked for, so by default the data socket
            // connects directly even though the control socket uses a proxy.
            if (FUseProxySettingsForDataChannel) {
                self.CopyProxySettings(FDataSocket);
            }
            FDataSocket.IncomingSpeedLimit = FIncomingSpeedLimit;
            FDataSocket.OutgoingSpeedLimit = FOutgoingSpeedLimit;
            FDataSocket.ApplySettings(FSocketSettings);
            FDataSocket.OutgoingLocalBinding = FDataSocketBinding;
            // The expected codes are stored in FAsyncCodes before connecting so they are already
            // in place during Connect.
            SBUtils.__Global.SetLength(ref FAsyncCodes, (AcceptCodes != null ? AcceptCodes.Length : 0));
            if (AcceptCodes != null) {
                for (i = 0; i <= AcceptCodes.Length - 1; i++) {
                    FAsyncCodes[i] = AcceptCodes[i];
                }
            }
            FDataSocket.Connect(self.TransferTimeout);
            // If a reply code was recorded, it is returned. The socket is closed first when the
            // socket state is not 4 or CheckReply rejects the code, so the caller can tell the two
            // outcomes apart only by inspecting the code and the socket.
            if (FAsyncReply != 0) {
                result = FAsyncReply;
                if (FDataSocket.State != 4 || !self.CheckReply((short) result, AcceptCodes)) {
                    try {
                        FDataSocket.Close(true);
                    } catch (Exception e) {
                        // Errors from closing are swallowed unless the default exception handler
                        // asks to rethrow them.
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(e)) {
                            throw;
                        }
                    }
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Prepares an active-mode data socket: it listens on the same local interface the control
        /// socket is bound to, using the port or port range from FDataSocketBinding.
        /// </summary>
        protected internal void BindData() {
            TElSimpleFTPSClient self;
            int errorCode;
            self = this;
            FDataSocket = new SBSocket.TElSocket();
            FDataSocket.SocketType = 0;
            FDataSocket.ListenBinding.LocalIntfAddress = FSocket.BoundAddress;
            FDataSocket.ListenBinding.Port = FDataSocketBinding.Port;
            FDataSocket.ListenBinding.PortRangeFrom = FDataSocketBinding.PortRangeFrom;
            FDataSocket.ListenBinding.PortRangeTo = FDataSocketBinding.PortRangeTo;
            FDataSocket.ApplySettings(FSocketSettings);
            FDataSocket.UseIPv6 = self.UsingIPv6;
            errorCode = FDataSocket.Bind();
            // Listen is attempted only if Bind succeeded and left the socket in state 3.
            // Afterwards the socket must be in state 5, or the method throws; when only the state
            // check fails, the exception carries code 0.
            if (errorCode == 0 && FDataSocket.State == 3) {
                errorCode = FDataSocket.Listen();
            }
            if (errorCode != 0 || FDataSocket.State != 5) {
                throw new EElFTPSError(errorCode, "Can't establish data connection due to error %d", errorCode);
            }
        }

        /// <summary>
        /// Waits for the server to connect to the socket prepared by BindData, accepts it, and then
        /// starts TLS on it through TuneSecureData.
        /// </summary>
        protected internal void ListenData() {
            TElSimpleFTPSClient self;
            int errorCode;
            int index;
            bool failed = false;
            uint startTick;
            self = this;
            errorCode = 0;
            startTick = SBUtils.__Global.GetTickCount();
            // Each pass waits up to 500 ms for an incoming connection and then checks the control
            // socket. A listen timeout of -1 disables the time limit.
            for (; ; ) {
                if (FDataSocket.CanAccept(500)) {
                    errorCode = FDataSocket.Accept(0);
                    break;
                }
                if (FSocket.CanReceive(0)) {
                    // The accepted-code list is emptied before each reply is handled. A reply code
                    // found in ActiveModeFailCodes marks the attempt as failed and closes the
                    // listening socket.
                    FAsyncReply = 0;
                    SBUtils.__Global.SetLength(ref FAsyncCodes, 0);
                    self.HandleCtlSocketReply(this, FSocket, 0, ref failed);
                    if (FAsyncReply != 0 && __Global.ActiveModeFailCodes != null) {
                        for (index = 0; index < __Global.ActiveModeFailCodes.Length; index++) {
                            if (FAsyncReply == __Global.ActiveModeFailCodes[index]) {
                                failed = true;
                                break;
                            }
                        }
                    }
                    if (failed) {
                        FDataSocket.Close(true);
                        break;
                    }
                }
                // The comparison is strictly greater-than, so with ListenTimeout 5000 the loop
                // ends only after more than 5000 ms have passed, and reports code 10060.
                if ((self.ListenTimeout != -1) && SBUtils.__Global.TickDiff(startTick, SBUtils.__Global.GetTickCount()) > (uint) self.ListenTimeout) {
                    errorCode = 10060;
                    break;
                }
            }
            // Three outcomes: an accepted connection proceeds to the TLS setup, a failing server
            // reply throws with that reply code, and an accept error or timeout throws with the
            // socket error code.
            if (errorCode == 0) {
                if (failed == false) {
                    self.TuneSecureData();
                } else {
                    throw new EElFTPSError(115713, FAsyncReply, "Can't establish data connection due to unexpected response code %d", FAsyncReply);
                }
            } else {
                throw new EElFTPSError(errorCode, "Socket error %d", errorCode);
            }
        }

        /// <summary>
        /// The TLS client is closed and freed before its socket, and the socket is freed in the
        /// finally block even if closing it throws. Socket and FTPS errors are only logged, so
        /// teardown can run during error handling; other exceptions still propagate.
        /// </summary>
        protected internal void CloseDataConnection() {
            object toFree;
            try {
                if (FDataSocket != null) {
                    try {
                        if (FDataClient != null) {
                            FDataClient.Close(false);
                            toFree = FDataClient;
                            SBUtils.__Global.FreeAndNil(ref toFree);
                            FDataClient = ((SBSSLClient.TElSSLClient)(toFree));
                        }
                        // Closes the socket with a 500 ms limit.
                        FDataSocket.Close(false, 500);
                    } finally {
                        toFree = FDataSocket;
                        SBUtils.__Global.FreeAndNil(ref toFree);
                        FDataSocket = ((SBSocket.TElSocket)(toFree));
                    }
                }
            } catch (SBSocket.EElSocketError e) {
                if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "CloseDataConnection", e);
                }
            } catch (EElFTPSError e) {
                if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "CloseDataConnection", e);
                }
            }
        }

        /// <summary>
        /// Writes the whole buffer to the raw control or data socket without TLS, looping because a
        /// single Send may accept only part of it.
        /// </summary>
        protected internal void SendViaProxy(bool Control, byte[] Data) {
            TElSimpleFTPSClient self;
            int errorCode, sent, timeout, offset;
            SBSocket.TElSocket socket;
            self = this;
            sent = 0;
            if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                if (Control) {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "SendViaProxy", "Data:");
                    SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlData, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "SendViaProxy", Data, 0, (Data != null ? Data.Length : 0));
                }
            }
            if (Control) {
                socket = FSocket;
            } else {
                socket = FDataSocket;
            }
            try {
                // A TransferTimeout of 0 becomes -1, meaning wait indefinitely for the socket to
                // become writable. Otherwise a socket that stays unwritable for that long raises a
                // timeout error before any byte is sent.
                if (self.TransferTimeout == 0) {
                    timeout = -1;
                } else {
                    timeout = self.TransferTimeout;
                }
                if (!socket.CanSend(timeout)) {
                    throw new EElFTPSError(10060, "Timeout occured");
                }
                offset = 0;
                // A null buffer counts as length 0, so nothing is sent. Each pass resends only the
                // unsent remainder; for a 1000-byte buffer where the first Send takes 600, the
                // next call starts at offset 600 with length 400.
                while (offset < (Data != null ? Data.Length : 0)) {
                    errorCode = socket.Send(Data, offset, (Data != null ? Data.Length : 0) - offset, self.SocketTimeout, ref sent);
                    if (errorCode != 0) {
                        if (Control) {
                            throw new EElFTPSError(errorCode, "Control channel transfer error %d", errorCode);
                        } else {
                            throw new EElFTPSError(errorCode, "Data channel transfer error %d", errorCode);
                        }
                    }
                    offset += sent;
                }
            } finally {
                socket = null;
            }
            // Counters are updated only after the full buffer went out; a send that throws partway
            // adds nothing.
            if (Control) {
                FTotalBytesSent += (Data != null ? Data.Length : 0);
            } else {
                FTotalDataBytesSent += (Data != null ? Data.Length : 0);
            }
        }

        /// <summary>
        /// Picks the path for outgoing bytes: plain socket or TLS client. Control bytes are plain
        /// while FState is 0. Data bytes are plain when data encryption is off or TLS is not used
        /// at all.
        /// </summary>
        protected internal void SendEnc(bool Control, byte[] Data) {
            TElSimpleFTPSClient self;
            self = this;
            if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                if (Control) {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "SendEnc", "Data:");
                    SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlData, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "SendEnc", Data, 0, (Data != null ? Data.Length : 0));
                }
            }
            if ((Control && FState == 0) || (!Control && (FEncryptDataChannel == false || !FUseSSL))) {
                self.SendViaProxy(Control, Data);
            } else {
                if (Control) {
                    // The TLS clients encrypt and hand the result to their send event handlers,
                    // which are attached to this class.
                    FClient.SendData(Data);
                } else {
                    FDataClient.SendData(Data);
                }
            }
        }

        /// <summary>
        /// Reads from the raw control or data socket and returns the socket's error code, with the
        /// byte count in Received. Instead of throwing, it records failures in the shared channel
        /// flags that the callers' loops poll.
        /// </summary>
        protected internal int ReceiveViaProxy(bool Control, ref byte[] Data, int DataLen, bool AllowZero, ref int Received) {
            TElSimpleFTPSClient self;
            int timeout;
            self = this;
            if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ReceiveViaProxy", "Control: " + SBUtils.__Global.SBBoolToStr(Control));
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ReceiveViaProxy", "AllowZero: " + SBUtils.__Global.SBBoolToStr(AllowZero));
            }
            int result = 0;
            SBSocket.TElSocket socket;
            if (Control) {
                socket = FSocket;
            } else {
                socket = FDataSocket;
            }
            try {
                // With AllowZero set, the method only polls without waiting, and no data is
                // treated as normal. Otherwise a TransferTimeout of 0 means wait indefinitely.
                if (AllowZero) {
                    timeout = 0;
                } else if (self.TransferTimeout == 0) {
                    timeout = -1;
                } else {
                    timeout = self.TransferTimeout;
                }
                if (!socket.CanReceive(timeout)) {
                    result = 0;
                    Received = 0;
                    // A blocking wait that times out is treated as end-of-data on the data channel
                    // but as an error on the control channel.
                    if (!AllowZero) {
                        if (!Control) {
                            FEODOccuredD = true;
                        } else {
                            FErrorOccuredC = true;
                        }
                    }
                    return result;
                }
                result = socket.Receive(ref Data, DataLen, self.SocketTimeout, ref Received);
                // On the data channel, a clean zero-byte read marks end-of-data and a nonzero
                // error code marks an error. On the control channel, either case marks an error
                // unless AllowZero is set.
                if (result != 0 || Received == 0) {
                    if (Control) {
                        if (!AllowZero) {
                            FErrorOccuredC = true;
                        }
                    } else if ((!Control && result == 0) && Received == 0) {
                        FEODOccuredD = true;
                    } else if ((!Control && result != 0)) {
                        FErrorOccuredD = true;
                    }
                }
                if (Received > 0) {
                    if (Control) {
                        FTotalBytesReceived += Received;
                    } else {
                        FTotalDataBytesReceived += Received;
                    }
                }
            } finally {
                socket = null;
            }
            // The whole buffer is dumped, not just the Received bytes, so the log may include
            // stale bytes beyond what this call read.
            if ((SBDumper.__Global.Dumper != null) && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone) {
                if (Control) {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ReceiveViaProxy", "Result: " + SBStrUtils.__Global.IntToStr(result));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ReceiveViaProxy", "Received: " + SBStrUtils.__Global.IntToStr(Received));
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ReceiveViaProxy", "Data:");
                    SBDumper.__Global.Dumper.WriteBinary(SBDumper.TSBDumperDetailLevel.ddlData, "FTPSClient", "SBSimpleFTPS", "TElSimpleFTPSClient", "ReceiveViaProxy", Data, 0, (Data != null ? Data.Length : 0));
                }
            }
            return result;
        }
    }
}
