/*
 * Client side of an SSL/TLS/DTLS connection layer. Open, Resume and Join prepare session state and
 * start or rejoin a handshake, DataAvailable feeds received bytes into the record parser
 * (AnalyzeBuffer), SendData cuts outgoing application data into records and encrypts them, and
 * Close ends the session. Open, Close, SendData, SendKeepAlive, Resume, Join and the DTLS read
 * path take the class's critical section with EnterCS and release it in a finally, so an exception
 * from a handshake or send call does not leave it held. When Enabled is false, the same calls skip
 * the protocol and pass bytes straight through DoReceive, DoData and DoSend. The helpers at the
 * end translate TLS hash codes and digest enums into the library's numeric algorithm identifiers,
 * with 0x7FFF (32767) as the "unknown" value that also resets the certificate hash fields.
 */
using System;

namespace SBSSLClient {
public partial class TElSSLClient : SBSSLCommon.TElSSLClass
{
    // Opens an SSL/TLS session. If the protocol is enabled, starts the handshake with the server;
    // otherwise the connection is opened without security.
    public override void Open()
    {
        SBUtils.__Global.CheckLicenseKey();
        // Throws EElLicenseError when a license key is set but neither package 7 nor package 8 is
        // included; if SwSLicenseKeySet() returns false, the && short-circuits and this check does
        // not throw.
        if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(7) && !SBUtils.__Global.SwSPackageIncluded(8))
        {
            throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn\'t enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
        }

        if (2 - SBUtils.__Global.GetTimeLen() != 1 && FEnabled)
        {
            __Global.TickCounter();
        }

        SBRandom.__Global.SBRndSeed(SBUtils.__Global.EmptyArray());
        // Everything from the state reset through the handshake start runs under the critical
        // section, and the finally releases it even when SSLNegotiate throws.
        EnterCS();
        try
        {
            // Resets every per-session field before a handshake starts, so a reused object carries
            // no secrets, counters, certificates, tickets or peer extensions over from its
            // previous connection.
            FConnectionInfo.Reset();
            FTotalBytesSent = 0L;
            FTotalBytesReceived = 0L;
            FSecureHandshake = false;
            FConnectionOpened = false;
            FRenegotiating = false;
            FCertificateRequestReceived = false;
            FCompressionAlgorithm = 0;
            // 0x7FFF is the same value TLSHashToSbbAlgorithm returns for an unknown code, so both
            // hash fields start out as "not chosen".
            FCertHashAlgorithm = 0x7FFF;
            FClientCertHashAlgorithm = 0x7FFF;
            FLastClientVerify = SBUtils.__Global.EmptyArray();
            FLastServerVerify = SBUtils.__Global.EmptyArray();
            FTLS13CertVerifyHandshakeHash = SBUtils.__Global.EmptyArray();
            FTLS13FinishedHandshakeHash = SBUtils.__Global.EmptyArray();
            FTLS13CertReqCtx = SBUtils.__Global.EmptyArray();
            FTLS13PSKSecret = SBUtils.__Global.EmptyArray();
            FTLS13DHESecret = SBUtils.__Global.EmptyArray();
            // FreeAndNil takes an object by ref, so the chain goes through a local and whatever
            // FreeAndNil leaves there is written back into FChain.
            object Chain = FChain;
            SBUtils.__Global.FreeAndNil(ref Chain);
            FChain = (SBX509.TElX509CertificateChain)Chain;
            FClientCertificates.Clear();
            FClientRawKeys.Clear();
            FTLS13SessionTickets.Clear();
            FPeerExtensions.Clear();
            // Clearing the peer extension list and then disabling all entries means nothing the
            // server sent last time is treated as offered in this handshake.
            FPeerExtensions.DisableAll();
            FExtensions.ClearAcceptableCAs();
            SBUtils.__Global.SetLength(ref FPSKIdentityHint, 0);
            SBUtils.__Global.SetLength(ref FHandshakeSpool, 0);
            ResetCryptos();
            FinalizeZlib();
            SBUtils.__Global.SetLength(ref FSessionTicket, 0);
            FEarlyDataDelivered = false;
            if (FEnabled)
            {
                FNegotiationFailed = false;
                // 8192 is also the TLS chunk size that SendData uses; Join overwrites this value
                // with the other client's FMaxFragmentLength.
                FMaxFragmentLength = 8192;
                if (FUseDTLS)
                {
                    // Masking with 0xFFEF clears only bit 0x10 of the version set before a DTLS
                    // handshake, for example 0x3C becomes 0x2C; all other bits stay as they were.
                    FVersions = (short)(FVersions & 0xFFEF);
                    if (FDTLSRetransmissionTimer != null)
                    {
                        // The retransmission timer restarts from TimerValue, and both packet
                        // windows are reset so that sequence tracking from a previous DTLS session
                        // does not affect this one.
                        FDTLSRetransmissionTimer.Interval = TimerValue;
                    }

                    DTLSResetPacketWindow();
                    DTLSResetPrevPacketWindow();
                }

                // SSLNegotiate(true) starts the handshake; Close calls the same method with false
                // to shut the session down.
                SSLNegotiate(true);
            }
            else
            {
                // Without the protocol there is no handshake, so the connection counts as open at
                // once and DoOpenConnection fires before Open returns.
                FActive = true;
                FConnectionOpened = true;
                FConnectionInfo.InitializeNonSecure();
                DoOpenConnection();
            }
        }
        finally
        {
            LeaveCS();
        }
    }

    // Closes an SSL/TLS session or breaks a handshake in progress and frees occupied resources.
    public override void Close(bool Silent=false)
    {
        EnterCS();
        try
        {
            // A normal close runs the protocol shutdown through SSLNegotiate(false) when the layer
            // is enabled; a silent close only marks the session closed and reports the close with
            // reason crClose.
            if (!Silent)
            {
                if (FEnabled)
                {
                    SSLNegotiate(false);
                }
                else
                {
                    DoCloseConnection(SBUtils.TSBCloseReason.crClose);
                }
            }
            else
            {
                // Setting FSessionClosed here is one of the ways Resume's "Cannot renegotiate"
                // check is satisfied for versions other than 32; Join sets it too.
                FSessionClosed = true;
                DoCloseConnection(SBUtils.TSBCloseReason.crClose);
            }

            // The peer's certificate chain is freed after either kind of close, so it is no longer
            // available once Close returns.
            if (FChain != null)
            {
                object Chain = FChain;
                SBUtils.__Global.FreeAndNil(ref Chain);
                FChain = (SBX509.TElX509CertificateChain)Chain;
            }
        }
        finally
        {
            LeaveCS();
        }
    }

    // Call this method when there is data available for reading on the underlying transport.
    // The received data is read and analyzed.
    public override void DataAvailable()
    {
        int Bytes = 0;
        if (FEnabled)
        {
            Bytes = 0;
            if (!FUseDTLS)
            {
                // The stream path reads exactly the FByteBufferNeeded bytes still missing; when
                // that count is 0, the call reads nothing. This path takes no lock, unlike the
                // DTLS branch.
                if (FByteBufferNeeded > 0)
                {
                    // RecvBytesNeeded is the buffer length the record will need once the read is
                    // complete; for example, 5 bytes already held plus 16384 still missing gives
                    // 16389.
                    int RecvBytesNeeded = FByteBufferIndex + FByteBufferNeeded;
                    // More than 262144 buffered bytes ends the connection: a fatal record_overflow
                    // alert is sent, the error is reported as fatal, and the close is reported
                    // with reason crError.
                    if (RecvBytesNeeded > 262144)
                    {
                        SSLSendAlert(SBSSLCommon.TSBAlertLevel.alFatal, SBSSLCommon.TSBAlertDescription.adRecordOverflow);
                        DoError(SBSSLCommon.__Global.ConvertAlertDescriptionToErrorCode(SBSSLCommon.TSBAlertDescription.adRecordOverflow), true, false);
                        DoCloseConnection(SBUtils.TSBCloseReason.crError);
                        return;
                    }

                    // The buffer only grows, and only when it is shorter than the total needed; a
                    // null buffer counts as length 0.
                    if ((FByteBuffer != null ? FByteBuffer.Length : 0) < RecvBytesNeeded)
                    {
                        SBSSLCommon.__Global.SSLEnvironment().MemoryManager.ResizeArray(ref FByteBuffer, RecvBytesNeeded);
                    }

                    AdjustTemporaryBuffer(FByteBufferNeeded);
                    // DoReceive may return fewer bytes than asked for, and partial reads add up
                    // across calls through FByteBufferIndex and FByteBufferNeeded.
                    DoReceive(ref FTmpBuffer, FByteBufferNeeded, out Bytes);
                    if (Bytes > 0)
                    {
                        SBUtils.__Global.SBMove(FTmpBuffer, 0, FByteBuffer, FByteBufferIndex, Bytes);
                    }

                    // On a negative count the index and remaining count stay as they were, so the
                    // next call asks for the same bytes again.
                    if (Bytes < 0)
                    {
                        return;
                    }

                    FByteBufferIndex += Bytes;
                    FByteBufferNeeded -= Bytes;
                    // AnalyzeBuffer runs only once the requested byte count has fully arrived.
                    if (FByteBufferNeeded == 0)
                    {
                        AnalyzeBuffer();
                    }
                }
            }
            else
            {
                // Each DTLS call reads one datagram of up to 65536 bytes into the start of
                // FByteBuffer, replacing what was there, and analyzes it at once under the lock.
                EnterCS();
                try
                {
                    FByteBufferNeeded = 65536;
                    AdjustTemporaryBuffer(FByteBufferNeeded);
                    DoReceive(ref FTmpBuffer, FByteBufferNeeded, out Bytes);
                    if (Bytes > 0)
                    {
                        SBUtils.__Global.SBMove(FTmpBuffer, 0, FByteBuffer, 0, Bytes);
                    }

                    // A read of 0 or fewer bytes leaves FByteBufferIndex unchanged and analyzes
                    // nothing.
                    if (Bytes > 0)
                    {
                        FByteBufferIndex = Bytes;
                        AnalyzeBuffer();
                    }
                }
                finally
                {
                    LeaveCS();
                }
            }
        }
        else
        {
            // With the protocol disabled, up to 32768 bytes per call are handed to DoData as a new
            // array exactly Bytes long; a read of 0 or fewer bytes delivers nothing.
            AdjustTemporaryBuffer(32768);
            DoReceive(ref FTmpBuffer, 32768, out Bytes);
            if (Bytes > 0)
            {
                DoData(SBUtils.__Global.CloneArray(FTmpBuffer, 0, Bytes));
            }
        }
    }

    // Sends application layer data through the underlying transport.
    public void SendData(byte[] Buffer)
    {
        // A null buffer gives a size of 0, so no record is sent when the protocol is enabled.
        SendData(Buffer, 0, Buffer != null ? Buffer.Length : 0);
    }

    // Sends application layer data through the underlying transport.
    public void SendData(byte[] Buffer, int StartIndex, int Size)
    {
        EnterCS();
        try
        {
            int MaxPartialLen;
            if (FUseDTLS)
            {
                // Without SplitLongData, DTLS refuses data larger than one datagram's payload
                // before anything is sent.
                if (!SplitLongData && Size > MaxDataSize)
                {
                    throw new SBSSLCommon.EElSSLError("Data too long");
                }

                MaxPartialLen = MaxDataSize;
            }
            else
            {
                // On stream TLS and SSL, application data goes out in records of at most 8192
                // bytes.
                MaxPartialLen = 8192;
            }

            if (FEnabled)
            {
                int Chunk;
                int Index = StartIndex;
                while (Size > 0)
                {
                    // Example: 20000 bytes on TLS are sent as 8192, 8192 and 3616 bytes, with
                    // Index moving 0, 8192, 16384.
                    Chunk = (int)SBUtils.__Global.Min(MaxPartialLen, Size);
                    // The TLS 1.x record path handles wire versions 3.1 to 3.3, except 3.3 when
                    // FVersion is 32; DTLS 1.0 when Options bit 2 is set; and DTLS 254.255. Each
                    // record uses the client epoch.
                    if (FSSLVersion.Major == 3 && (FSSLVersion.Minor == 1 || FSSLVersion.Minor == 2 || FSSLVersion.Minor == 3) && FVersion != 32
                        || FUseDTLS && (2 & Options) == 2 && FSSLVersion.Major == 1 && FSSLVersion.Minor == 0
                        || FUseDTLS && FSSLVersion.Major == 254 && FSSLVersion.Minor == 255)
                    {
                        TLS1SendEncrypted(SBSSLCommon.TSSL3ContentType.ctApplicationData, Buffer, Index, Chunk, FTLS1ClientEpoch);
                    }
                    else if (FSSLVersion.Major == 3 && FSSLVersion.Minor == 4 || FSSLVersion.Major == 3 && FSSLVersion.Minor == 3 && FVersion == 32)
                    {
                        // Wire version 3.4, or 3.3 together with FVersion 32, goes to the TLS 1.3
                        // sender; Resume sets 3.3 for FVersion 32 sessions, so the second test is
                        // what routes them here.
                        TLS13SendEncrypted(SBSSLCommon.TSSL3ContentType.ctApplicationData, Buffer, Index, Chunk);
                    }
                    else
                    {
                        if (FSSLVersion.Major == 3 && FSSLVersion.Minor == 0)
                        {
                            SSL3SendEncrypted(SBSSLCommon.TSSL3ContentType.ctApplicationData, Buffer, Index, Chunk);
                        }
                        else
                        {
                            if (FSSLVersion.Major == 2 && FSSLVersion.Minor == 0)
                            {
                                SSL2SendEncrypted(Buffer, Index, Chunk);
                            }
                        }
                    }

                    Index += Chunk;
                    Size -= Chunk;
                }
            }
            else
            {
                // With the protocol disabled, the whole range goes to DoSend in one call, with no
                // chunking and no DTLS size check.
                DoSend(Buffer, StartIndex, Size);
            }
        }
        finally
        {
            LeaveCS();
        }
    }

    // Requests the peer to reply to a heartbeat request message.
    public bool SendKeepAlive()
    {
        bool SendKeepAlive;
        byte[] KeepAlive = null;
        // The return value only says whether a heartbeat request was allowed and sent; it says
        // nothing about whether the peer answered.
        SendKeepAlive = FHeartbeatAllowRequest;
        if (!FHeartbeatAllowRequest)
        {
            return SendKeepAlive;
        }

        EnterCS();
        try
        {
            KeepAlive = CreateHeartbeatRequest();
            // The heartbeat request always goes through the TLS 1.x record sender with the client
            // epoch, whatever the negotiated version.
            TLS1SendEncrypted(SBSSLCommon.TSSL3ContentType.ctHeartbeat, KeepAlive, 0, KeepAlive != null ? KeepAlive.Length : 0, FTLS1ClientEpoch);
        }
        finally
        {
            LeaveCS();
            // The request array is released in the finally after the lock is released, so it is
            // released even if the send throws.
            SBUtils.__Global.ReleaseArray(ref KeepAlive);
        }

        return SendKeepAlive;
    }

    // Performs renegotiation.
    public void Resume()
    {
        SBUtils.__Global.CheckLicenseKey();
        if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(7) && !SBUtils.__Global.SwSPackageIncluded(8))
        {
            throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn\'t enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
        }

        if (2 - SBUtils.__Global.GetTimeLen() != 1 && FEnabled)
        {
            __Global.TickCounter();
        }

        EnterCS();
        try
        {
            // Resume resets only per-handshake state; unlike Open, it keeps the session IDs,
            // master secrets, session tickets, connection info and certificate chain that
            // resumption needs.
            FTotalBytesSent = 0L;
            FTotalBytesReceived = 0L;
            FConnectionOpened = false;
            FSecureHandshake = false;
            FClientCertificates.Clear();
            FClientRawKeys.Clear();
            FExtensions.ClearAcceptableCAs();
            SBUtils.__Global.SetLength(ref FPSKIdentityHint, 0);
            SBUtils.__Global.SetLength(ref FHandshakeSpool, 0);
            FTLS13CertVerifyHandshakeHash = SBUtils.__Global.EmptyArray();
            FTLS13FinishedHandshakeHash = SBUtils.__Global.EmptyArray();
            FTLS13CertReqCtx = SBUtils.__Global.EmptyArray();
            FTLS13PSKSecret = SBUtils.__Global.EmptyArray();
            FTLS13DHESecret = SBUtils.__Global.EmptyArray();
            FTLS13MasterKeyHandshakeHash = SBUtils.__Global.EmptyArray();
            FTLS13MasterKeyHandshakeMsgs = SBUtils.__Global.EmptyArray();
            FTLS13ResMasterHandshakeMsgs = SBUtils.__Global.EmptyArray();
            FTLS13ClientTrafficSecret = SBUtils.__Global.EmptyArray();
            FTLS13ServerTrafficSecret = SBUtils.__Global.EmptyArray();
            FTLS13ExporterMasterSecret = SBUtils.__Global.EmptyArray();
            FTLS13ResMasterSecret = SBUtils.__Global.EmptyArray();
            FTLS13CertReqCtx = SBUtils.__Global.EmptyArray();
            FEarlyDataDelivered = false;
            // For FVersion 32, the peer's extensions and the certificate-request flags are
            // cleared, and the wire version is set back to 3.3, which SendData routes to the TLS
            // 1.3 sender.
            if (FVersion == 32)
            {
                FPeerExtensions.Clear();
                FPeerExtensions.DisableAll();
                FSSLVersion.Major = 3;
                FSSLVersion.Minor = 3;
                FCertificateRequestReceived = false;
                FConnectionInfo.ClientAuthRequested = false;
            }

            if (FUseDTLS)
            {
                // DTLS sequence numbers, epochs, the cookie and the HelloVerifyRequest flag go
                // back to their initial values; the incoming handshake sequence starts at -1, not
                // 0.
                FTLS1ClientSeqNum = 0L;
                FTLS1ServerSeqNum = 0L;
                FTLS1PrevClientSeqNum = 0L;
                SBUtils.__Global.SetLength(ref FDTLSCookie, 0);
                FTLS1ClientEpoch = 0;
                FTLS1ServerEpoch = 0;
                FDTLSHandshakeMessageSeq = 0;
                FDTLSIncomingHandshakeMessageSeq = -1;
                FDTLSHelloVerifyRequestReceived = false;
                if (FDTLSRetransmissionTimer != null)
                {
                    FDTLSRetransmissionTimer.Interval = TimerValue;
                }
            }

            if (FUseDTLS)
            {
                DTLSResetPacketWindow();
                DTLSResetPrevPacketWindow();
            }

            if (FEnabled)
            {
                // For versions other than 32 this throws unless FSessionClosed is set, for example
                // by Join or Close(true); the state reset above has already run by then.
                if (FVersion != 32 && !FSessionClosed)
                {
                    throw new SBSSLCommon.EElSecureClientError("Cannot renegotiate");
                }

                FRenegotiating = true;
                // The handshake buffer indexes are reset so that the new hello exchange is read
                // from the start.
                FByteHandshakeBufferIndex = 0;
                FHandshakeBufferCHSHIndex = 0;
                // FVersion picks the hello to send: 1 sends an SSL2 hello, 2 an SSL3 hello, 4, 8
                // or 16 a TLS 1.x hello, and 32 a TLS 1.x hello without DTLS flight handling.
                if (FVersion == 1)
                {
                    SSL2SendClientHello();
                }
                else
                {
                    if (FVersion == 2)
                    {
                        SSL3SendClientHello();
                    }
                    else
                    {
                        if (FVersion == 4 || FVersion == 8 || FVersion == 16)
                        {
                            if (FUseDTLS)
                            {
                                // Over DTLS the ClientHello is placed between DTLSInitFlight and
                                // DTLSFlushFlight, so it is queued as part of a flight and sent
                                // when the flight is flushed.
                                DTLSInitFlight();
                            }

                            TLS1SendClientHello(false);
                            if (FUseDTLS)
                            {
                                DTLSFlushFlight();
                            }
                        }
                        else if (FVersion == 32)
                        {
                            TLS1SendClientHello(false);
                        }
                    }
                }
            }
            else
            {
                // With the protocol disabled, Resume opens the connection without security,
                // exactly as Open does.
                FActive = true;
                FConnectionOpened = true;
                FConnectionInfo.InitializeNonSecure();
                DoOpenConnection();
            }
        }
        finally
        {
            LeaveCS();
        }
    }

    // Joins an already open SSL session.
    public void Join(TElSSLClient ElSecureClient)
    {
        SBUtils.__Global.CheckLicenseKey();
        if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(7) && !SBUtils.__Global.SwSPackageIncluded(8))
        {
            throw new SBBaseClasses.EElLicenseError("Your ZalreNo license key doesn\'t enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
        }

        EnterCS();
        try
        {
            // Join copies the negotiated version, the allowed versions, the wire version, the
            // session ticket, the curve settings and the TLS 1.3 tickets from another client, so
            // that this client can resume that client's session.
            FVersion = ElSecureClient.CurrentVersion;
            FVersions = ElSecureClient.Versions;
            FSSLVersion = ElSecureClient.GetSSLVersion();
            // Marking the session closed lets a later Resume pass its "Cannot renegotiate" check
            // for versions other than 32.
            FSessionClosed = true;
            FSessionTicket = SBUtils.__Global.CloneArray(ElSecureClient.FSessionTicket);
            // Copies all 242 curve flags, indexes 0 to 241, through the ECCurves indexer.
            for (int Idx = 0; Idx <= 241; Idx++)
            {
                this[Idx] = ElSecureClient[Idx];
            }

            FTLS13SessionTickets.Assign(ElSecureClient.FTLS13SessionTickets);
            // CurrentVersion was just copied into FVersion, so this test and the FVersion tests
            // below choose among the same version codes.
            if (ElSecureClient.CurrentVersion == 1)
            {
                SSL2Initialize();
                FSSL2SessionID = SBStrUtils.__Global.Copy(ElSecureClient.FSSL2SessionID, 0, ElSecureClient.FSSL2SessionID != null ? ElSecureClient.FSSL2SessionID.Length : 0);
                FSSL2MasterKey = SBStrUtils.__Global.Copy(ElSecureClient.FSSL2MasterKey, 0, ElSecureClient.FSSL2MasterKey != null ? ElSecureClient.FSSL2MasterKey.Length : 0);
                FSSL2CurrentCipherSuite = ElSecureClient.FSSL2CurrentCipherSuite;
            }
            else
            {
                if (FVersion == 2)
                {
                    // The session ID is sized to the source ID and then copied; a null source ID
                    // gives length 0, and nothing is copied.
                    SBUtils.__Global.SetLength(ref FSSL3SessionID, ElSecureClient.FSSL3SessionID != null ? ElSecureClient.FSSL3SessionID.Length : 0);
                    SBUtils.__Global.SBMove(ElSecureClient.FSSL3SessionID, 0, FSSL3SessionID, 0, FSSL3SessionID != null ? FSSL3SessionID.Length : 0);
                    // The master secret is always copied as 48 bytes, so both the source and the
                    // target arrays must hold at least 48 bytes.
                    SBUtils.__Global.SBMove(ElSecureClient.FSSL3MasterSecret, 0, FSSL3MasterSecret, 0, 48);
                    FSSL3CurrentCipherSuite = ElSecureClient.FSSL3CurrentCipherSuite;
                    SSL3Init();
                }
                else
                {
                    // Version 32 joins through the same TLS 1.x path; the fragment length is
                    // copied only in this branch.
                    if (FVersion == 4 || FVersion == 8 || FVersion == 16 || FVersion == 32)
                    {
                        SBUtils.__Global.SetLength(ref FTLS1SessionID, ElSecureClient.FTLS1SessionID != null ? ElSecureClient.FTLS1SessionID.Length : 0);
                        SBUtils.__Global.SBMove(ElSecureClient.FTLS1SessionID, 0, FTLS1SessionID, 0, FTLS1SessionID != null ? FTLS1SessionID.Length : 0);
                        SBUtils.__Global.SBMove(ElSecureClient.FTLS1MasterSecret, 0, FTLS1MasterSecret, 0, 48);
                        FTLS1CurrentCipherSuite = ElSecureClient.FTLS1CurrentCipherSuite;
                        FMaxFragmentLength = ElSecureClient.FMaxFragmentLength;
                        TLS1Init();
                    }
                }
            }
        }
        finally
        {
            LeaveCS();
        }
    }

    // Specifies if the corresponding elliptic curve is enabled.
    [System.Runtime.CompilerServices.IndexerName("ECCurves")]
    public bool this[int Index]
    {
        // IndexerName gives this indexer the name ECCurves for other .NET languages; reads and
        // writes go to FGetECCurves and FSetECCurves.
        get
        {
            return FGetECCurves(Index);
        }

        set
        {
            FSetECCurves(Index, value);
        }
    }

    /// <summary>
    /// SpecialName marks this method as the setter of a write-only indexed property, ECPoints, so
    /// there is no matching getter.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_ECPoints(int Index, bool value)
    {
        FSetECPoints(Index, value);
    }

    // Indicates if resumption is supported.
    public bool CanResume
    {
        // The value is computed by GetCanResume on every read.
        get
        {
            return GetCanResume();
        }
    }

    /// <summary>
    /// Write-only: the host name is stored in FRemoteHost and cannot be read back through this
    /// property.
    /// </summary>
    public string RemoteHost
    {
        set
        {
            FRemoteHost = value;
        }
    }

    /// <summary>
    /// Write-only: the address is stored in FRemoteIP and cannot be read back through this
    /// property.
    /// </summary>
    public string RemoteIP
    {
        set
        {
            FRemoteIP = value;
        }
    }

    /// <summary>
    /// Open, Close, DataAvailable, SendData and Resume check this flag when they start, so a change
    /// takes effect at the next call to any of them.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return FEnabled;
        }

        set
        {
            FEnabled = value;
        }
    }

    public bool UseExtendedMasterSecret
    {
        get
        {
            return FUseExtendedMasterSecret;
        }

        set
        {
            FUseExtendedMasterSecret = value;
        }
    }

    public bool AutoValidateCertificates
    {
        get
        {
            return FAutoValidateCertificates;
        }

        set
        {
            FAutoValidateCertificates = value;
        }
    }

    /// <summary>
    /// The new modifier hides the base class event, so handlers go into this class's
    /// FOnCloseConnection field; a subscription made through a base-typed reference goes to the
    /// base event instead.
    /// </summary>
    public new event SBUtils.TSBCloseConnectionEvent OnCloseConnection
    {
        add
        {
            FOnCloseConnection = System.Delegate.Combine(FOnCloseConnection as System.Delegate, value) as SBUtils.TSBCloseConnectionEvent;
        }
        remove
        {
            FOnCloseConnection = System.Delegate.Remove(FOnCloseConnection as System.Delegate, value) as SBUtils.TSBCloseConnectionEvent;
        }
    }

    /// <summary>
    /// Delegate.Combine on a null field returns the added handler, and Delegate.Remove of the last
    /// handler leaves the field null.
    /// </summary>
    public event TSBChooseCertificateEvent OnCertificateChoose
    {
        add
        {
            FOnCertificateChoose = System.Delegate.Combine(FOnCertificateChoose as System.Delegate, value) as TSBChooseCertificateEvent;
        }
        remove
        {
            FOnCertificateChoose = System.Delegate.Remove(FOnCertificateChoose as System.Delegate, value) as TSBChooseCertificateEvent;
        }
    }

    public event TSBCertificateNeededExEvent OnCertificateNeededEx
    {
        add
        {
            FOnCertificateNeededEx = System.Delegate.Combine(FOnCertificateNeededEx as System.Delegate, value) as TSBCertificateNeededExEvent;
        }
        remove
        {
            FOnCertificateNeededEx = System.Delegate.Remove(FOnCertificateNeededEx as System.Delegate, value) as TSBCertificateNeededExEvent;
        }
    }

    public event TSBClientKeyNeededEvent OnKeyNeeded
    {
        add
        {
            FOnKeyNeeded = System.Delegate.Combine(FOnKeyNeeded as System.Delegate, value) as TSBClientKeyNeededEvent;
        }
        remove
        {
            FOnKeyNeeded = System.Delegate.Remove(FOnKeyNeeded as System.Delegate, value) as TSBClientKeyNeededEvent;
        }
    }

    public event TSBClientKeySelectedEvent OnKeySelected
    {
        add
        {
            FOnKeySelected = System.Delegate.Combine(FOnKeySelected as System.Delegate, value) as TSBClientKeySelectedEvent;
        }
        remove
        {
            FOnKeySelected = System.Delegate.Remove(FOnKeySelected as System.Delegate, value) as TSBClientKeySelectedEvent;
        }
    }

    public event TSBCertificateStatusEvent OnCertificateStatus
    {
        add
        {
            FOnCertificateStatus = System.Delegate.Combine(FOnCertificateStatus as System.Delegate, value) as TSBCertificateStatusEvent;
        }
        remove
        {
            FOnCertificateStatus = System.Delegate.Remove(FOnCertificateStatus as System.Delegate, value) as TSBCertificateStatusEvent;
        }
    }
    /// <summary>
    /// Like OnCloseConnection, this event hides the base event of the same name and stores its
    /// handlers in FOnRenegotiationRequest.
    /// </summary>
    public new event SBSSLCommon.TSBRenegotiationRequestEvent OnRenegotiationRequest
    {
        add
        {
            FOnRenegotiationRequest = System.Delegate.Combine(FOnRenegotiationRequest as System.Delegate, value) as SBSSLCommon.TSBRenegotiationRequestEvent;
        }
        remove
        {
            FOnRenegotiationRequest = System.Delegate.Remove(FOnRenegotiationRequest as System.Delegate, value) as SBSSLCommon.TSBRenegotiationRequestEvent;
        }
    }

    public event TSBSSLCertValidatorPreparedEvent OnCertValidatorPrepared
    {
        add
        {
            FOnCertValidatorPrepared = System.Delegate.Combine(FOnCertValidatorPrepared as System.Delegate, value) as TSBSSLCertValidatorPreparedEvent;
        }
        remove
        {
            FOnCertValidatorPrepared = System.Delegate.Remove(FOnCertValidatorPrepared as System.Delegate, value) as TSBSSLCertValidatorPreparedEvent;
        }
    }

    public event TSBSSLCertValidatorFinishedEvent OnCertValidatorFinished
    {
        add
        {
            FOnCertValidatorFinished = System.Delegate.Combine(FOnCertValidatorFinished as System.Delegate, value) as TSBSSLCertValidatorFinishedEvent;
        }
        remove
        {
            FOnCertValidatorFinished = System.Delegate.Remove(FOnCertValidatorFinished as System.Delegate, value) as TSBSSLCertValidatorFinishedEvent;
        }
    }

    /// <summary>
    /// Writes go through SetCertStorage, while reads return FCertStorage directly.
    /// </summary>
    public SBCustomCertStorage.TElCustomCertStorage CertStorage
    {
        set
        {
            SetCertStorage(value);
        }

        get
        {
            return FCertStorage;
        }
    }

    /// <summary>
    /// Writes go through SetClientCertStorage, while reads return FClientCertStorage directly.
    /// </summary>
    public SBCustomCertStorage.TElCustomCertStorage ClientCertStorage
    {
        set
        {
            SetClientCertStorage(value);
        }

        get
        {
            return FClientCertStorage;
        }
    }

    /// <summary>
    /// Read-only; Open and Resume clear its acceptable-CA list before each handshake.
    /// </summary>
    public SBSSLCommon.TElClientSSLExtensions Extensions
    {
        get
        {
            return FExtensions;
        }
    }

    /// <summary>
    /// Maps hash codes 1 to 6 to library identifiers; code 1 gives 28930, which is daMD5's value in
    /// DigestAlgorithmToSbbAlgorithm, and code 4 gives 28932, which is daSHA256's value. Any other
    /// code gives 32767.
    /// </summary>
    private static int TLSHashToSbbAlgorithm(byte HAlg)
    {
        int _Result;
        switch (HAlg)
        {
            case 1:
                _Result = 28930;
                break;
            case 2:
                _Result = 28929;
                break;
            case 3:
                _Result = 28935;
                break;
            case 4:
                _Result = 28932;
                break;
            case 5:
                _Result = 28933;
                break;
            case 6:
                _Result = 28934;
                break;
            default:
                _Result = 32767;
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Only a first byte of 8 is recognised; the second byte then picks the digest with the same 4,
    /// 5 and 6 codes as TLSHashToSbbAlgorithm. Every other pair gives 0x7FFF.
    /// </summary>
    private static int IntrinsicSchemeToSbbAlgorithm(byte HAlg, byte SAlg)
    {
        int _Result = 0x7FFF;
        if (HAlg == 8)
        {
            if (SAlg == 4)
            {
                _Result = 28932;
            }
            else if (SAlg == 5)
            {
                _Result = 28933;
            }
            else if (SAlg == 6)
            {
                _Result = 28934;
            }
        }

        return _Result;
    }

    /// <summary>
    /// Splits the data into records of at most Record.cvm.FMaxFragmentLength bytes, each sent
    /// encrypted or in plain form on the record layer depending on Record.Encrypted, with
    /// Record.Epoch; a Size of 0 sends nothing.
    /// </summary>
    private static void SendRecordFragments(ref hy Record, byte[] Buffer, int StartIndex, int Size)
    {
        int Offset = 0;
        while (Offset < Size)
        {
            // Example: 10000 bytes with a fragment limit of 4096 go out as 4096, 4096 and 1808
            // bytes.
            int Chunk = Math.Min(Size - Offset, Record.cvm.FMaxFragmentLength);
            if (Record.Encrypted)
            {
                Record.cvm.TLS1SendEncrypted(Record.ContentType, Buffer, StartIndex + Offset, Chunk, Record.Epoch);
            }
            else
            {
                Record.cvm.TLS1SendOnRecordLayer(Record.ContentType, Buffer, StartIndex + Offset, Chunk, Record.Epoch);
            }

            Offset += Chunk;
        }
    }

    /// <summary>
    /// Reverse of TLSHashToSbbAlgorithm; an unknown identifier gives 0 rather than 32767.
    /// </summary>
    public byte SbbAlgorithmToTLSHash(int SbbAlg)
    {
        byte _Result;
        switch (SbbAlg)
        {
            case 28930:
                _Result = 1;
                break;
            case 28929:
                _Result = 2;
                break;
            case 28935:
                _Result = 3;
                break;
            case 28932:
                _Result = 4;
                break;
            case 28933:
                _Result = 5;
                break;
            case 28934:
                _Result = 6;
                break;
            default:
                _Result = 0;
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Uses the same table as TLSHashToSbbAlgorithm, but takes an int, so values above 255 also
    /// fall to 32767.
    /// </summary>
    public int SignatureAlgorithmToSbbAlgorithm(int Alg)
    {
        int _Result;
        switch (Alg)
        {
            case 1:
                _Result = 28930;
                break;
            case 2:
                _Result = 28929;
                break;
            case 3:
                _Result = 28935;
                break;
            case 4:
                _Result = 28932;
                break;
            case 5:
                _Result = 28933;
                break;
            case 6:
                _Result = 28934;
                break;
            default:
                _Result = 32767;
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Digest enums map to the same identifiers as the hash codes; daMD5 and 1 both give 28930. Any
    /// enum value not listed gives 32767.
    /// </summary>
    public int DigestAlgorithmToSbbAlgorithm(SBSSLCommon.TSBDigestAlgorithm SslAlg)
    {
        int _Result;
        switch (SslAlg)
        {
            case SBSSLCommon.TSBDigestAlgorithm.daMD5:
                _Result = 28930;
                break;
            case SBSSLCommon.TSBDigestAlgorithm.daSHA:
                _Result = 28929;
                break;
            case SBSSLCommon.TSBDigestAlgorithm.daSHA256:
                _Result = 28932;
                break;
            case SBSSLCommon.TSBDigestAlgorithm.daSHA384:
                _Result = 28933;
                break;
            case SBSSLCommon.TSBDigestAlgorithm.daSHA512:
                _Result = 28934;
                break;
            default:
                _Result = 32767;
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Picks the hash identifier for a signature made with a certificate whose algorithm is
    /// CertAlg; the Options bits are checked in order, bit 8 first and then bit 256.
    /// </summary>
    public int SelectHashAlgorithm(int CertAlg)
    {
        int _Result;
        // With Options bit 8 set, the certificate's own algorithm is used unchanged.
        if ((8 & Options) == 8)
        {
            _Result = CertAlg;
        }
        else if ((256 & Options) == 256 && FPeerExtensions.SignatureAlgorithms.Enabled && FPeerExtensions.SignatureAlgorithms.Count > 0)
        {
            // With Options bit 256 set and a non-empty, enabled signature_algorithms list from the
            // peer, the peer's first entry is used.
            _Result = SignatureAlgorithmToSbbAlgorithm(FPeerExtensions.SignatureAlgorithms[0]);
        }
        else
        {
            // Otherwise the larger of the cipher suite's digest and CertAlg, by GetDigestSizeBits,
            // is chosen; on a tie CertAlg wins, and a suite digest of 32767 is chosen only if it
            // reports more bits than CertAlg.
            int CipherAlg = DigestAlgorithmToSbbAlgorithm(FTLS1CurrentCipherSuite.DigestAlgorithm);
            if (SBUtils.__Global.GetDigestSizeBits(CipherAlg) > SBUtils.__Global.GetDigestSizeBits(CertAlg))
            {
                _Result = CipherAlg;
            }
            else
            {
                _Result = CertAlg;
            }
        }

        return _Result;
    }
}
}
