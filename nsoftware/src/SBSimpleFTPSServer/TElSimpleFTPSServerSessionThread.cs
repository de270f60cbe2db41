/*
 * Runs one client session of the simple FTPS server on its own thread by driving a TElFTPSServer
 * protocol object whose events all come back to the Handle methods below. Execute polls the
 * protocol object and sends the queued control and data bytes to their sockets without blocking.
 * It also enforces the handshake and session timeouts. The protocol object pulls incoming bytes
 * through the receive handlers and pushes replies and file data into the spools through the send
 * handlers. Each file-system request is denied, passed to user events (fapUserDefined) or carried
 * out on a per-session clone of the owner's adapter, with paths resolved against a virtual current
 * directory. State such as FOpenedFile, FDirList, FRestartAt and the data sockets is shared across
 * handlers, so a transfer or listing opened by one request is fed, read and closed by later
 * callbacks on the same thread.
 */
using System;
using System.IO;

using SBSSLCommon;
using SBCustomCertStorage;
using SBFTPSCommon;
using SBFTPSServer;
using SBSimpleFTPSServer;
using SBSSLServer;
using SBSocket;
using SBConstants;
using SBUtils;
using SBBaseClasses;
using SBCustomFSAdapter;
using SBStringList;
using SBVFSAdapter;
using SBDumper;
using SBThreading;
using SBStrUtils;
using SBTypes;
using SBX509;
using System.Threading;
using static SBUtils.__Global;
using static SBStrUtils.__Global;
using static SBBaseClasses.__Global;
using static SBDumper.__Global;
using static SBSimpleFTPSServer.__Global;
namespace SBSimpleFTPSServer
{
    public class TElSimpleFTPSServerSessionThread : TElThread
    {
        #region Protected fields

        protected internal bool FDisposed;

        /// <summary>
        /// Protocol engine for this session, created in the constructor and wired to every Handle
        /// method; its Active flag keeps Execute's loop running.
        /// </summary>
        protected internal TElFTPSServer FFTPSServer;
        /// <summary>
        /// Owning server, consulted for socket settings and timeout, the user list, the read-only
        /// flag, security options and the template file system adapter.
        /// </summary>
        protected internal TElSimpleFTPSServer FOwner;
        /// <summary>
        /// Control-channel socket handed in for this client; its connected state decides whether
        /// the loop keeps the protocol object open.
        /// </summary>
        protected internal TElSocket FSocket;
        /// <summary>
        /// Data-channel socket, either connected out to the client in active mode or accepted from
        /// FDataListeningSocket in passive mode; null whenever no data connection exists.
        /// </summary>
        protected internal TElSocket FDataSocket;

        /// <summary>
        /// Control bytes waiting to be sent; the array length itself is the pending count, so it
        /// grows with each reply and shrinks after each partial send.
        /// </summary>
        protected internal byte[] FCmdSpool;
        /// <summary>
        /// Outgoing data buffer with spare capacity; only the first FDataSpoolLen bytes are valid,
        /// unlike FCmdSpool, whose length is its content.
        /// </summary>
        protected internal byte[] FDataSpool;
        protected internal int FDataSpoolLen;

        /// <summary>
        /// Passive-mode listener created for each passive request; it is freed by
        /// CloseDataConnection or, when the global quick-disposal flag is set, as soon as one
        /// client connects.
        /// </summary>
        protected internal TElSocket FDataListeningSocket;
        /// <summary>
        /// Directory entries being handed out one per item request, with FDirListIndex as the next
        /// one; FDirListEntry is used instead when the listing target is a single file.
        /// </summary>
        protected internal TElVFSEntryInformationList FDirList;
        protected internal TElVFSEntryInformation FDirListEntry;
        protected internal int FDirListIndex;
        /// <summary>
        /// Policy chosen for the current file transfer; it decides whether reads, writes and closes
        /// go to the user events or to the adapter.
        /// </summary>
        protected internal int FFileAction;
        /// <summary>
        /// Adapter file handle for a default-policy transfer, or a bare placeholder object for a
        /// user-defined one; non-null means a transfer is open.
        /// </summary>
        protected internal object FOpenedFile;

        /// <summary>
        /// Policy chosen for the current listing; the item, completion and abort handlers route by
        /// it while FListStarted says a listing is active.
        /// </summary>
        protected internal int FListAction;
        protected internal bool FListStarted;

        /// <summary>
        /// Limits compared with TickDiff against FLastActivityTime; zero disables a check, and the
        /// handshake limit only applies until the first command arrives.
        /// </summary>
        protected internal uint FSessionTimeout;
        protected internal uint FHandshakeTimeout;
        /// <summary>
        /// Set by the first received command, which ends the handshake timeout check in Execute.
        /// </summary>
        protected internal bool FCmdReceived;
        protected internal uint FSocketTimeout;
        protected internal bool FAllowAnonymous;
        /// <summary>
        /// True after an accepted anonymous password step; every named login resets it to false.
        /// </summary>
        protected internal bool FAnonymousLogin;
        /// <summary>
        /// Local interface for plain passive listeners, and an address to advertise in passive
        /// replies instead of the bound one; empty means unset.
        /// </summary>
        protected internal string FListenAddress;
        protected internal string FPassiveModeAddress;
        /// <summary>
        /// Active-mode target from the client's data address request; initialised to the control
        /// peer's address and port 20.
        /// </summary>
        protected internal string FDataAddress;
        protected internal int FDataPort;
        protected internal long FSessionId;

        protected internal string FRemoteAddress;
        protected internal int FRemotePort;

        protected internal TSBSimpleFTPSServerAuthAttemptEvent FOnAuthAttempt;
        protected internal TSBFTPSServerBeforeSendReplyEvent FOnBeforeSendReply;
        protected internal TSBFTPSServerCommandReceivedEvent FOnCommandReceived;
        protected internal TSBFTPSServerCommandProcessedEvent FOnCommandProcessed;
        protected internal TSBFTPSServerTransferProgressEvent FOnTransferProgress;
        protected internal TSBFTPSServerSiteCommandEvent FOnSiteCommand;
        protected internal TSBFTPSServerExceptionEvent FOnException;
        protected internal TNotifyEvent FOnClose;
        protected internal TSBFTPSServerFileAllocateEvent FOnFileAllocate;
        protected internal TSBFTPSServerBeforeMakeDirectoryEvent FOnBeforeMakeDirectory;
        protected internal TSBFTPSServerBeforeRemoveDirectoryEvent FOnBeforeRemoveDirectory;
        protected internal TSBFTPSServerBeforeChangeDirectoryEvent FOnBeforeChangeDirectory;
        protected internal TSBFTPSServerBeforeFileListEvent FOnBeforeFileList;
        protected internal TSBFTPSServerBeforeRequestFileInfoEvent FOnBeforeRequestFileInfo;
        protected internal TSBFTPSServerBeforeFileRetrieveEvent FOnBeforeFileRetrieve;
        protected internal TSBFTPSServerBeforeFileStoreEvent FOnBeforeFileStore;
        protected internal TSBFTPSServerBeforeRemoveFileEvent FOnBeforeRemoveFile;
        protected internal TSBFTPSServerBeforeFileRenameEvent FOnBeforeFileRename;
        protected internal TSBFTPSServerMakeDirectoryEvent FOnMakeDirectory;
        protected internal TSBFTPSServerRemoveDirectoryEvent FOnRemoveDirectory;
        protected internal TSBFTPSServerChangeDirectoryEvent FOnChangeDirectory;
        protected internal TSBFTPSServerFileListEvent FOnFileList;
        protected internal TSBFTPSServerFileListItemEvent FOnFileListItem;
        protected internal TSBFTPSServerFileListCloseEvent FOnFileListClose;
        protected internal TSBFTPSServerRequestFileInfoEvent FOnRequestFileInfo;
        protected internal TSBFTPSServerFileRetrieveEvent FOnFileRetrieve;
        protected internal TSBFTPSServerFileStoreEvent FOnFileStore;
        protected internal TSBFTPSServerReadFileEvent FOnReadFile;
        protected internal TSBFTPSServerWriteFileEvent FOnWriteFile;
        protected internal TSBFTPSServerTransferCompletedEvent FOnTransferCompleted;
        protected internal TSBFTPSServerRemoveFileEvent FOnRemoveFile;
        protected internal TSBFTPSServerFileRenameEvent FOnFileRename;
        protected internal TSBFTPSServerMakeDirectoryResultEvent FOnMakeDirectoryResult;
        protected internal TSBFTPSServerRemoveDirectoryResultEvent FOnRemoveDirectoryResult;
        protected internal TSBFTPSServerChangeDirectoryResultEvent FOnChangeDirectoryResult;
        protected internal TSBFTPSServerRequestFileInfoResultEvent FOnRequestFileInfoResult;
        protected internal TSBFTPSServerFileRetrieveResultEvent FOnFileRetrieveResult;
        protected internal TSBFTPSServerFileStoreResultEvent FOnFileStoreResult;
        protected internal TSBFTPSServerRemoveFileResultEvent FOnRemoveFileResult;
        protected internal TSBFTPSServerFileRenameResultEvent FOnFileRenameResult;

        /// <summary>
        /// Tick count of the last connect, successful send or receive; both timeouts in Execute
        /// measure from here.
        /// </summary>
        protected internal uint FLastActivityTime;

        /// <summary>
        /// Virtual current directory, '/'-separated and starting with '/' under default handling;
        /// relative client paths are resolved against it before being mapped for the adapter.
        /// </summary>
        protected internal string FCurrentDirectory;
        /// <summary>
        /// Trimmed base path handed to the file system adapter; a user's BasePath can replace it at
        /// login.
        /// </summary>
        protected internal string FRootDirectory;
        /// <summary>
        /// Offset from a restart request; most other requests reset it to zero, so it normally
        /// affects only the next retrieve or store.
        /// </summary>
        protected internal long FRestartAt;

        /// <summary>
        /// Speed limits copied onto each data socket when it is created; a named user's nonzero
        /// limits replace them at login.
        /// </summary>
        protected internal int FIncomingSpeedLimit;
        protected internal int FOutgoingSpeedLimit;

        /// <summary>
        /// Set when the protocol object closes the data connection; Execute closes the sockets only
        /// once FDataSpoolLen reaches zero, so spooled bytes still go out.
        /// </summary>
        protected internal bool FCloseDataConnection;

        /// <summary>
        /// Per-session clone of the owner's adapter, created on the first accepted login; null
        /// before that.
        /// </summary>
        protected internal TElCustomFileSystemAdapter FFileSystemAdapter;
        /// <summary>
        /// Marks that the adapter in FFileSystemAdapter was cloned by this session during login.
        /// </summary>
        protected internal bool FReleaseFileSystemAdapter;
        /// <summary>
        /// Port range copied into the listen binding of every passive listener this session
        /// creates.
        /// </summary>
        protected internal int FDataPortRangeFrom = 0;
        protected internal int FDataPortRangeTo = 0;
        /// <summary>
        /// When true, active-mode data connections ignore the client's requested address and go to
        /// the control peer's IP.
        /// </summary>
        protected internal bool FAutoAdjustPortAddress = false;
        protected internal TSBFTPSServerCommandUnhandledEvent FOnCommandUnhandled;

        /// <summary>
        /// Binding applied to outgoing active-mode data sockets; created in the constructor and
        /// updated in place by SetLocalBinding.
        /// </summary>
        protected internal TElClientSocketBinding FLocalBinding;

        /// <summary>
        /// True only while an append request runs, so the store path skips truncation and the
        /// before-store event sees the append flag.
        /// </summary>
        protected internal bool FAppend;

        #endregion

        /// <summary>
        /// Error codes handed back to the protocol object through the handlers' ErrorCode
        /// arguments; the result events may still replace them.
        /// </summary>
        private const int FTPS_ER_FILE_NOT_FOUND = 103426;
        private const int FTPS_ER_DIRECTORY_NOT_FOUND = 103427;
        private const int FTPS_ER_OPERATION_FAILED = 103474;
        private const int FTPS_ER_INTERNAL_ERROR = 104448;
        private const int FTPS_ER_PERMISSION_DENIED = 104449;

        /// <summary>
        /// Gate for debug dumps: true when a dumper is installed and its level isn't ddlNone.
        /// Callers test it before building dump strings, so no formatting happens when dumping is
        /// off.
        /// </summary>
        private static bool DumpCondition(TSBDumperDetailLevel Level)
        {
            return Dumper != null && Dumper.Level != TSBDumperDetailLevel.ddlNone;
        }

        /// <summary>
        /// Writes one text line to the dumper; Dumper is dereferenced without a null test, so
        /// callers must check DumpCondition first.
        /// </summary>
        private static void Dump(TSBDumperDetailLevel Level, string Method, string Text)
        {
            Dumper.WriteString(Level, "FTPSServer", "SBSimpleFTPSServer", "TElSimpleFTPSServer", Method, Text);
        }

        /// <summary>
        /// Binary counterpart of Dump; callers pass the buffer length computed with a null check,
        /// so a null buffer is dumped as zero bytes.
        /// </summary>
        private static void DumpBinary(TSBDumperDetailLevel Level, string Method, byte[] Buffer, int Start, int Count)
        {
            Dumper.WriteBinary(Level, "FTPSServer", "SBSimpleFTPSServer", "TElSimpleFTPSServer", Method, Buffer, Start, Count);
        }

        /// <summary>
        /// Adapts the library FreeAndNil, which takes a ref object, to typed fields: the value goes
        /// through an object local, and whatever the helper leaves there is cast back into the
        /// caller's variable.
        /// </summary>
        private static void FreeAndNil<T>(ref T Obj) where T : class
        {
            object Temp = Obj;
            SBUtils.__Global.FreeAndNil(ref Temp);
            Obj = (T)Temp;
        }

        /// <summary>
        /// Drops directory entries from a listing; walking backwards keeps the indices of unvisited
        /// entries valid as items are removed. Example: [d1, f1, d2] visits index 2 (removed), 1
        /// (kept), 0 (removed), leaving [f1].
        /// </summary>
        private static void RemoveDirectoryEntries(TElVFSEntryInformationList List)
        {
            for (int Index = List.Count - 1; Index >= 0; Index--)
            {
                if (List[Index].FileType == TSBVFSEntryType.etDirectory)
                    List.Remove(Index);
            }
        }

        /// <summary>
        /// Thread body: opens the protocol object and polls it until the thread is terminated or
        /// the protocol object goes inactive. Each pass lets the protocol object consume input,
        /// sends queued control and data bytes without waiting, applies deferred data closes,
        /// checks both timeouts and then sleeps briefly.
        /// </summary>
        protected override void Execute()
        {
            try
            {
                uint currentTime;

                // Start the idle clock at connect time so the handshake timeout counts from the
                // moment the session begins.
                FLastActivityTime = GetTickCount();
                FFTPSServer.Open();

                while (!Terminated && FFTPSServer.Active)
                {
                    // Lets the protocol object read and process input; the receive handlers pull
                    // bytes from the sockets, and replies or file data land in the spools through
                    // the send handlers.
                    FFTPSServer.DataAvailable();

                    // Queued control bytes are sent only when the socket is connected and
                    // CanSend(0) reports it writable, so a slow client never stalls the loop.
                    if ((FCmdSpool == null ? 0 : FCmdSpool.Length) > 0 && FSocket.State == TElSocketState.issConnected && FSocket.CanSend(0))
                    {
                        int len = (FCmdSpool == null ? 0 : FCmdSpool.Length);

                        // len goes in as the number of bytes to send and comes back as the number
                        // actually sent.
                        int ret = FSocket.Send(FCmdSpool, 0, len, FOwner.SocketTimeout, ref len);
                        // A control send error ends the whole session: the protocol object is
                        // closed and the loop left.
                        if (ret != 0)
                        {
                            FFTPSServer.Close();
                            break;
                        }
                        else if (len > 0)
                        {
                            FLastActivityTime = GetTickCount();
                            
                            // Partial send: shift the unsent tail to the front, then shrink.
                            // Example: with 100 bytes queued and 60 sent, bytes 60..99 move to
                            // 0..39 and the spool length becomes 40.
                            if (len < (FCmdSpool == null ? 0 : FCmdSpool.Length))
                                SBMove(FCmdSpool, len, FCmdSpool, 0, (FCmdSpool == null ? 0 : FCmdSpool.Length) - len);

                            SetLength(ref FCmdSpool, (FCmdSpool == null ? 0 : FCmdSpool.Length) - len);
                        }
                    }

                    // Data bytes go out the same way, but only while a data connection is open and
                    // writable.
                    if (FDataSpoolLen > 0 && DataConnectionOpened && FDataSocket.CanSend(0))
                    {
                        int len = FDataSpoolLen;

                        // A data send failure ends only the transfer: the protocol object is told
                        // the data connection closed and the transfer finished, then both data
                        // sockets are dropped along with any unsent bytes.
                        if (FDataSocket.Send(FDataSpool, 0, len, FOwner.SocketTimeout, ref len) != 0)
                        {
                            FFTPSServer.CloseDataConnection();
                            FFTPSServer.TransferDataFinished();
                            CloseDataConnection();
                        }
                        else if (len > 0)
                        {
                            FLastActivityTime = GetTickCount();

                            // Same tail shift as the control spool, but the buffer keeps its
                            // capacity and only FDataSpoolLen shrinks.
                            if (len < FDataSpoolLen)
                                SBMove(FDataSpool, len, FDataSpool, 0, FDataSpoolLen - len);

                            FDataSpoolLen -= len;
                        }
                    }

                    // A close requested by HandleFTPSServerDataConnectionClose waits until every
                    // spooled byte is sent, so the tail of a download reaches the client.
                    if (DataConnectionOpened && FCloseDataConnection && FDataSpoolLen == 0)
                        CloseDataConnection();

                    // Until the first command arrives the handshake limit applies in addition to
                    // the session limit.
                    if (!FCmdReceived && FHandshakeTimeout != 0)
                    {
                        currentTime = GetTickCount();
                        if (TickDiff(FLastActivityTime, currentTime) > FHandshakeTimeout)
                        {
                            FFTPSServer.Close();

                            FSocket.Close(true);
                            break;
                        }
                    }

                    // Either timeout closes both the protocol object and the control socket and
                    // ends the session.
                    if (FSessionTimeout != 0)
                    {
                        currentTime = GetTickCount();
                        if (TickDiff(FLastActivityTime, currentTime) > FSessionTimeout)
                        {
                            FFTPSServer.Close();

                            FSocket.Close(true);
                            break;
                        }
                    }

                    // A dropped control socket closes the protocol object; the inactive check
                    // below then ends the loop on the same pass.
                    if (FSocket.State != TElSocketState.issConnected && FFTPSServer.Active)
                        FFTPSServer.Close();

                    // A termination request seen in the middle of a pass closes the protocol
                    // object and the socket before leaving.
                    if (Terminated)
                    {
                        FFTPSServer.Close();

                        FSocket.Close(true);
                        break;
                    }

                    // The protocol object may have closed itself during this pass, for example
                    // when the receive handler saw the peer disconnect; the control socket is then
                    // closed too.
                    if (!FFTPSServer.Active)
                    {
                        FSocket.Close(true);
                        break;
                    }

                    // Keeps the polling loop from busy-spinning while the session is idle.
                    Thread.Sleep(1);
                }
            }
            catch (Exception E)
            {
                // When DefaultExceptionHandler returns true the exception propagates out of the
                // thread; otherwise it goes to OnException and the control socket is closed.
                if (DefaultExceptionHandler(E))
                    throw;
                
                if (FOnException != null)
                    FOnException(this, E);

                FSocket.Close(true);
            }
            finally
            {
                // OnClose runs on every exit, normal or exceptional, so the owner is told once per
                // session.
                if (FOnClose != null)
                    FOnClose(this);
            }
        }

        /// <summary>
        /// Establishes the data connection for the current mode; on failure FDataSocket stays null
        /// so DataConnectionOpened is false. Active mode connects out synchronously, while passive
        /// mode tries one Accept on the listener and is called again later, for instance from
        /// HandleFTPSServerDataReceive, until a client connects.
        /// </summary>
        protected internal void OpenDataConnection()
        {
            int ret;

            if (!FFTPSServer.PassiveMode)
            {
                // Active mode builds a fresh socket for each connection, using the owner's socket
                // settings and IP version.
                FDataSocket = new TElSocket();
                FDataSocket.ApplySettings(FOwner.SocketSettings);

                FDataSocket.UseIPv6 = FOwner.UseIPv6;
                // The client's requested address is used unless it is empty or
                // AutoAdjustPortAddress forces the control peer's IP, which keeps the data
                // connection on the same host as the control connection.
                if (FDataAddress != null && FDataAddress.Length > 0 && !AutoAdjustPortAddress)
                    FDataSocket.Address = FDataAddress;
                else
                    FDataSocket.Address = FSocket.RemoteIPAddress;

                // Each data socket inherits the session's current speed limits and outgoing local
                // binding.
                FDataSocket.Port = FDataPort;
                FDataSocket.IncomingSpeedLimit = FIncomingSpeedLimit;
                FDataSocket.OutgoingSpeedLimit = FOutgoingSpeedLimit;
                FDataSocket.OutgoingLocalBinding = FLocalBinding;

                // An exception from Connect is treated like a nonzero result, so either failure
                // frees the socket and leaves FDataSocket null.
                try
                {
                    ret = FDataSocket.Connect((int)FSocketTimeout);
                }
                catch (Exception)
                {
                    ret = -1;
                }

                if (ret != 0)
                    FreeAndNil(ref FDataSocket);
            }
            else if (FDataListeningSocket != null)
            {
                // FDataSocket is filled only if a client has already connected to the listener.
                FDataListeningSocket.Accept(1, ref FDataSocket);
                if (FDataSocket != null)
                {
                    FDataSocket.IncomingSpeedLimit = FIncomingSpeedLimit;
                    FDataSocket.OutgoingSpeedLimit = FOutgoingSpeedLimit;
                    FDataSocket.ApplySettings(FOwner.SocketSettings);

                    // With the global quick-disposal flag the listener is freed as soon as one
                    // data connection is accepted; otherwise it lives until CloseDataConnection.
                    if (G_FTPQuickListeningSocketDisposal)
                        FreeAndNil(ref FDataListeningSocket);
                }
            }

            // Any pending close request belonged to the previous data connection and is cleared
            // here.
            FCloseDataConnection = false;
        }

        /// <summary>
        /// Tears down both data sockets; each is checked for null first, so the method may be
        /// called when only one or neither exists.
        /// </summary>
        protected internal void CloseDataConnection()
        {
            // Resetting the length drops bytes still queued, which is why the normal end of a
            // transfer defers the close through FCloseDataConnection instead of calling this
            // directly.
            FDataSpoolLen = 0;

            if (FDataListeningSocket != null)
            {
                FDataListeningSocket.Close(true);
                FreeAndNil(ref FDataListeningSocket);
            }

            if (FDataSocket != null)
            {
                FDataSocket.Close(true);
                FreeAndNil(ref FDataSocket);
            }
        }

        /// <summary>
        /// Returns the owner's read-only flag and writes the read-only error code into ErrCode only
        /// when that flag is set; otherwise ErrCode is left untouched, so callers assign their own
        /// code after a false result.
        /// </summary>
        protected internal bool CheckReadOnly(ref int ErrCode)
        {
            bool Frozen = FOwner.ReadOnly;

            if (Frozen)
                ErrCode = 103443;

            return Frozen;
        }

        /// <summary>
        /// Resolves a client path against FCurrentDirectory into a normalised virtual path starting
        /// with '/', treating '/' and '\\' alike, collapsing empty segments, dropping '.' and
        /// applying '..'. It returns FCurrentDirectory for an empty path, '/' when everything
        /// cancels out, and an empty string when '..' would climb above the root. Example: current
        /// '/a/b' and path '../c' give segments [a, b, .., c]; the '..' removes itself and 'b', and
        /// the result is '/a/c'.
        /// </summary>
        protected internal string AppendToCurrentDirectory(string Path)
        {
            TElStringList Segments;
            int FirstOffset;
            int SecondOffset;
            string result;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "AppendToCurrentDirectory", string.Format("Path: {0}", Path));            

            // An empty path means the current directory itself.
            if ((Path == null ? 0 : Path.Length) == 0)
                return FCurrentDirectory;

            // Three steps:
            //    1) Normalize current directory
            //    2) Parse out the target path, automatically converting to absolute path
            //    3) Convert the result to a valid path by trimming any extra resulting ".."s and '.'s.
            
            Segments = new TElStringList();
            try
            {
                // Relative paths start from the current directory's segments; a leading '/' or
                // '\\' makes the path absolute and skips them.
                if (Path[0] != '/' && Path[0] != '\\')
                {
                    FirstOffset = 0;
                    while (FirstOffset < (FCurrentDirectory == null ? 0 : FCurrentDirectory.Length))
                    {
                        // Skip runs of separators so that 'a//b' yields no empty segment.
                        while (FirstOffset < (FCurrentDirectory == null ? 0 : FCurrentDirectory.Length) &&
                            (FCurrentDirectory[FirstOffset] == '/' || FCurrentDirectory[FirstOffset] == '\\'))
                            FirstOffset++;

                        SecondOffset = FirstOffset;
                        // Scan to the next separator or the end of the string; the text in between
                        // is one segment.
                        while ((SecondOffset <= (FCurrentDirectory == null ? 0 : FCurrentDirectory.Length) - 1) &&
                            FCurrentDirectory[SecondOffset] != '/' && FCurrentDirectory[SecondOffset] != '\\')
                            SecondOffset++;

                        if (SecondOffset > FirstOffset)
                            Segments.Add(FCurrentDirectory.Substring(FirstOffset, SecondOffset - FirstOffset));

                        FirstOffset = SecondOffset;
                    }
                }

                // The client path is split the same way and its segments are appended after the
                // current-directory ones.
                FirstOffset = 0;
                while (FirstOffset < (Path == null ? 0 : Path.Length))
                {
                    while (FirstOffset < (Path == null ? 0 : Path.Length) && (Path[FirstOffset] == '/' || Path[FirstOffset] == '\\'))
                        FirstOffset++;

                    SecondOffset = FirstOffset;
                    while (SecondOffset <= (Path == null ? 0 : Path.Length) - 1 && Path[SecondOffset] != '/' && Path[SecondOffset] != '\\')
                        SecondOffset++;

                    if (SecondOffset > FirstOffset)
                        Segments.Add(Path.Substring(FirstOffset, SecondOffset - FirstOffset));

                    FirstOffset = SecondOffset;
                }

                FirstOffset = 0;
                while (FirstOffset < Segments.Count)
                {
                    // A '..' removes itself and the segment before it, and the index steps back
                    // one to revisit the slot that moved in. Example: [a, .., b] at index 1
                    // removes '..' and 'a', leaving [b] with the index back at 0.
                    if (Segments[FirstOffset] == "..")
                    {     
                        // A '..' with nothing before it would climb above the root; the empty
                        // string signals that, and the finally block still frees Segments, though
                        // the result dump is skipped.
                        if (FirstOffset == 0)
                            return "";
                
                        Segments.RemoveAt(FirstOffset);
                        Segments.RemoveAt(FirstOffset - 1);
                        FirstOffset--;
                    }
                    else if (Segments[FirstOffset] == ".")
                    {
                        Segments.RemoveAt(FirstOffset);
                    }
                    else
                    {
                        FirstOffset++;
                    }
                }

                // All segments cancelled, as with '/a' plus '..', so the result is the root.
                if (Segments.Count == 0)
                    result = "/";
                else
                {
                    // Rebuild with a '/' before every segment, giving '/a/c' for [a, c].
                    result = "";
                    int h = Segments.Count - 1;
                    FirstOffset = 0;
                    if (FirstOffset <= h)
                    do
                    {
                        result +=  "/" + Segments[FirstOffset];
                        FirstOffset++;
                    } while (FirstOffset != h + 1);
                }
            }
            finally
            {
                // Segments is freed on every exit, including the early return for '..' above the
                // root.
                FreeAndNil(ref Segments);
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "AppendToCurrentDirectory", string.Format("Result: {0}", result));

            return result;
        }

        /// <summary>
        /// Maps a client path to the adapter's form: normalise through AppendToCurrentDirectory,
        /// then swap '/' for the adapter's PathSeparator. Callers often pass an already normalised
        /// path, which passes through unchanged because it starts with '/'; an empty argument
        /// yields the current directory. Example: '/a/c' with a '\\' separator becomes '\\a\\c'.
        /// </summary>
        protected internal string LocalPathForPath(string Path)
        {
            string result;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "LocalPathForPath", string.Format("Path: {0}", Path));

            result = AppendToCurrentDirectory(Path);

            // An empty result from '..' above the root is returned as is, without touching the
            // adapter.
            if ((result == null ? 0 : result.Length) > 0)
                result = result.Replace('/', FFileSystemAdapter.PathSeparator);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "LocalPathForPath", string.Format("Result: {0}", result));

            return result;
        }

        /// <summary>
        /// Copies a VFS entry into the protocol object's file info, filling only the attributes the
        /// caller marked as wanted. The name is always copied, and IncludedAttributes ends up as
        /// fsaHardLinks plus exactly the attributes filled here. Example: a request for size and
        /// type on a directory yields its size, fstDirectory and the mask hardlinks|size|type.
        /// </summary>
        protected internal void ConvertFileAttributes(TElVFSEntryInformation VFSEntry, TElFTPSServerFileInfo FTPSAttributes)
        {
            int Attributes = (int)TSBFTPSServerFileInformationAttribute.fsaHardLinks;

            FTPSAttributes.Name = VFSEntry.Name;

            if (FTPSAttributes.AttributeIncluded((int)TSBFTPSServerFileInformationAttribute.fsaSize))
            {
                FTPSAttributes.Size = VFSEntry.Size;
                Attributes |= (int)TSBFTPSServerFileInformationAttribute.fsaSize;
            }

            if (FTPSAttributes.AttributeIncluded((int)TSBFTPSServerFileInformationAttribute.fsaFileType))
            {
                // Anything other than a directory entry is reported as a plain file.
                if (VFSEntry.FileType == TSBVFSEntryType.etDirectory)
                    FTPSAttributes.FileType = TSBFTPSServerFileType.fstDirectory;
                else
                    FTPSAttributes.FileType = TSBFTPSServerFileType.fstFile;

                Attributes |= (int)TSBFTPSServerFileInformationAttribute.fsaFileType;
            }

            if (FTPSAttributes.AttributeIncluded((int)TSBFTPSServerFileInformationAttribute.fsaModificationDate))
            {
                FTPSAttributes.ModificationDate = VFSEntry.DateModified;
                Attributes |= (int)TSBFTPSServerFileInformationAttribute.fsaModificationDate;
            }

            if (FTPSAttributes.AttributeIncluded((int)TSBFTPSServerFileInformationAttribute.fsaCreationDate))
            {
                FTPSAttributes.CreationDate = VFSEntry.DateCreated;
                Attributes |= (int)TSBFTPSServerFileInformationAttribute.fsaCreationDate;
            }

            FTPSAttributes.IncludedAttributes = Attributes;
        }

        /// <summary>
        /// Receives upload data from the protocol object and writes it to the open file, through
        /// OnWriteFile for user-defined transfers or the adapter otherwise. Data arriving with no
        /// file open is ignored. Any nonzero error code, including the one set when no OnWriteFile
        /// handler exists, is thrown as EElSimpleFTPSServerError.
        /// </summary>
        protected internal void HandleFTPSServerTransferDataAvailable(object Sender, byte[] Buffer)
        {
            if (FOpenedFile != null)
            {
                if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                {
                    Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerTransferDataAvailable", "Buffer:");
                    DumpBinary(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerTransferDataAvailable", Buffer, 0, (Buffer == null ? 0 : Buffer.Length));
                }

                int ErrCode = 0;

                // FFileAction was fixed by the store request that opened the file.
                if (FFileAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    if (FOnWriteFile != null)
                        FOnWriteFile(this, Buffer, ref ErrCode);
                    else
                        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Write operation failed due to error %d", ErrCode);
                }
                else
                {
                    // The adapter writes the whole buffer at the file's current position, which
                    // the store or append request set up.
                    FFileSystemAdapter.FileWrite(FOpenedFile, Buffer, 0, (Buffer == null ? 0 : Buffer.Length), ref ErrCode);
                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Write operation failed due to error %d", ErrCode);
                }
            }
        }

        /// <summary>
        /// Queues outgoing data bytes for Execute to send; the buffer keeps spare capacity so it
        /// isn't resized for every chunk. Growth adds at least 16384 bytes: with capacity 263168,
        /// 260000 bytes queued and an 8000-byte chunk, the need is 268000 and the new capacity is
        /// max(268000, 279552) = 279552.
        /// </summary>
        protected internal void HandleFTPSServerDataSend(object Sender, byte[] Buffer)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataSend", "Buffer:");
                DumpBinary(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataSend", Buffer, 0, (Buffer == null ? 0 : Buffer.Length));
            }

            int SpoolOldLen = FDataSpoolLen;
            int SpoolNewLen = SpoolOldLen + (Buffer == null ? 0 : Buffer.Length);

            if ((FDataSpool == null ? 0 : FDataSpool.Length) < SpoolNewLen)
                SetLength(ref FDataSpool, (int)Max(SpoolNewLen, (FDataSpool == null ? 0 : FDataSpool.Length) + 16384));

            // Append after the bytes still waiting; FDataSpoolLen then covers both old and new.
            SBMove(Buffer, 0, FDataSpool, SpoolOldLen, (Buffer == null ? 0 : Buffer.Length));
            FDataSpoolLen = SpoolNewLen;
        }

        /// <summary>
        /// Queues a control reply for Execute by growing FCmdSpool to exactly its old length plus
        /// the new bytes and copying them onto the end.
        /// </summary>
        protected internal void HandleFTPSServerCmdSend(object Sender, byte[] Buffer)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerCmdSend", "Buffer:");
                DumpBinary(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerCmdSend", Buffer, 0, (Buffer == null ? 0 : Buffer.Length));
            }

            int SpoolOldLen = (FCmdSpool == null ? 0 : FCmdSpool.Length);
            SetLength(ref FCmdSpool, SpoolOldLen + (Buffer == null ? 0 : Buffer.Length));
            SBMove(Buffer, 0, FCmdSpool, SpoolOldLen, (Buffer == null ? 0 : Buffer.Length));
        }

        /// <summary>
        /// Closes the file once a transfer finishes. For user-defined transfers the placeholder is
        /// dropped before OnTransferCompleted runs, so the session counts the file as closed even
        /// when the handler reports an error, which is then thrown; a missing handler counts as an
        /// error. Default transfers close the adapter handle.
        /// </summary>
        protected internal void HandleFTPSServerTransferCompleted(object Sender)
        {
            int ErrCode;

            if (FOpenedFile != null)
            {
                if (FFileAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    FOpenedFile = null;
                    ErrCode = 0;
                    if (FOnTransferCompleted != null)
                        FOnTransferCompleted(this, ref ErrCode);
                    else
				        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Close operation failed due to error %d", ErrCode);
                }
                else
                {
                    FFileSystemAdapter.FileClose(FOpenedFile);
                    FOpenedFile = null;
                }
            }
        }

        /// <summary>
        /// Opening and closing the protocol object both clear any pending restart offset.
        /// </summary>
        protected internal void HandleFTPSServerOpen(object Sender)
        {
            FRestartAt = 0;
        }

        protected internal void HandleFTPSServerClose(object Sender)
        {
            FRestartAt = 0;
        }

        /// <summary>
        /// Called when the protocol object ends the data connection. The socket close is deferred
        /// through FCloseDataConnection so Execute can drain the data spool first; any open file is
        /// closed exactly as in HandleFTPSServerTransferCompleted.
        /// </summary>
        protected internal void HandleFTPSServerDataConnectionClose(object Sender)
        {
            int ErrCode;

            if (DataConnectionOpened)
                FCloseDataConnection = true;

            if (FOpenedFile != null)
            {
                if (FFileAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    FOpenedFile = null;
                    ErrCode = 0;
                    if (FOnTransferCompleted != null)
                        FOnTransferCompleted(this, ref ErrCode);
                    else
                        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Close operation failed due to error %d", ErrCode);
                }
                else
                {
                    FFileSystemAdapter.FileClose(FOpenedFile);
                    FOpenedFile = null;
                }
            }
        }

        /// <summary>
        /// Ends a listing. User-defined listings call OnFileListClose and throw on its error;
        /// default listings free whichever of FDirListEntry or FDirList is still held and reset the
        /// index. Nothing happens when no listing is active, for example after
        /// HandleFTPSServerFileListItemRequest already ended it at the last entry.
        /// </summary>
        protected internal void HandleFTPSServerFileListCompleted(object Sender)
        {
            int ErrCode;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListCompleted", string.Format("ListStarted: {0}", SBBoolToStr(FListStarted)));

            // A finished listing also ends any restart offset.
            FRestartAt = 0;
            if (FListStarted)
            {
                if (FListAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    ErrCode = 0;
                    FListStarted = false;
                    if (FOnFileListClose != null)
                        FOnFileListClose(this, ref ErrCode);
                    else
				        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Close operation failed due to error %d", ErrCode);
                }
                else
                {
                    // A single-file listing holds FDirListEntry; otherwise the directory list may
                    // already have been freed by the item handler, hence the null test.
                    if (FDirListEntry != null)
                        FreeAndNil(ref FDirListEntry);
                    else if (FDirList != null)
                        FreeAndNil(ref FDirList);

                    FDirListIndex = 0;
                    FListStarted = false;
                }
            }
        }

        /// <summary>
        /// Abort cleanup: clears the restart offset, closes any open file and ends any active
        /// listing, following the same branches as the completed-transfer and completed-listing
        /// handlers.
        /// </summary>
        protected internal void HandleFTPSServerAbortTransfer(object Sender)
        {
            int ErrCode;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerAbortTransfer", string.Format("ListStarted: {0}", SBBoolToStr(FListStarted)));

            FRestartAt = 0;
            if (FOpenedFile != null)
            {
                if (FFileAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    FOpenedFile = null;
                    ErrCode = 0;
                    if (FOnTransferCompleted != null)
                        FOnTransferCompleted(this, ref ErrCode);
                    else
				        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Close operation failed due to error %d", ErrCode);
                }
                else
                {
                    FFileSystemAdapter.FileClose(FOpenedFile);
                    FOpenedFile = null;
                }
            }

            if (FListStarted)
            {
                if (FListAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    ErrCode = 0;
                    FListStarted = false;
                    if (FOnFileListClose != null)
                        FOnFileListClose(this, ref ErrCode);
                    else
				        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Close operation failed due to error %d", ErrCode);
                }
                else
                {
                    if (FDirListEntry != null)
                        FreeAndNil(ref FDirListEntry);
                    else 
                        FreeAndNil(ref FDirList);

                    FListStarted = false;
                    FDirListIndex = 0;
                }
            }
        }
        
        /// <summary>
        /// Forwards the processed command and its reply code to OnCommandProcessed after an
        /// optional debug dump.
        /// </summary>
        protected internal void HandleFTPSServerCommandProcessed(object Sender, string Command, int ReplyCode)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer", "TElSimpleFTPSServerSessionThread", "HandleFTPSServerCommandReceived", string.Format("Input: {0} {1}", Command, IntToStr(ReplyCode)));

            if (FOnCommandProcessed != null)
                FOnCommandProcessed(this, Command, ReplyCode);
        }

        /// <summary>
        /// Reports the data connection state to the protocol object, first trying to open it if
        /// needed. It returns fcsConnected when the socket is connected, fcsPending when a passive
        /// listener is still waiting or an active socket exists but isn't connected, and
        /// fcsDisconnected otherwise, such as after a failed active connect left FDataSocket null.
        /// </summary>
        protected internal void HandleFTPSServerDataConnectionNeeded(object Sender, ref TSBFTPSConnectionStatus Status)
        {
            // An already open connection is reported without touching the sockets.
            if (DataConnectionOpened)
                Status = TSBFTPSConnectionStatus.fcsConnected;
            else
            {
                OpenDataConnection();

                Status = TSBFTPSConnectionStatus.fcsDisconnected;
                if (DataConnectionOpened)
                    Status = TSBFTPSConnectionStatus.fcsConnected;
                else if (FFTPSServer.PassiveMode && FDataListeningSocket != null)
                    Status = TSBFTPSConnectionStatus.fcsPending;
                else if (!FFTPSServer.PassiveMode && FDataSocket != null && FDataSocket.State != TElSocketState.issNotASocket)
                    Status = TSBFTPSConnectionStatus.fcsPending;
            }
        }

        /// <summary>
        /// Hands the command, its parameters and the Ignore flag to OnCommandUnhandled; without a
        /// handler Ignore keeps the value the protocol object passed in.
        /// </summary>
        protected internal void HandleFTPSServerCommandUnhandled(object Sender, string Command, string Parameters, ref bool Ignore)
        {
            if (FOnCommandUnhandled != null)
                FOnCommandUnhandled(this, Command, Parameters, ref Ignore);
        }

        /// <summary>
        /// Marks that the client has sent a command, which switches off the handshake timeout in
        /// Execute, then forwards it to OnCommandReceived, which may change Ignore.
        /// </summary>
        protected internal void HandleFTPSServerCommandReceived(object Sender, string Command, string Parameters, ref bool Ignore)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dumper.WriteString(TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer", "TElSimpleFTPSServerSessionThread", "HandleFTPSServerCommandReceived", string.Format("Input: {0} {1}", Command, Parameters));

            FCmdReceived = true;
            if (FOnCommandReceived != null)
                FOnCommandReceived(this, Command, Parameters, ref Ignore);
        }

        /// <summary>
        /// Forwards transfer progress; a handler may set Abort, which is handed back to the
        /// protocol object.
        /// </summary>
        protected internal void HandleFTPSServerTransferProgress(object Sender, long Progress, long Total, ref bool Abort)
        {
            if (FOnTransferProgress != null)
                FOnTransferProgress(this, Progress, Total, ref Abort);
        }

        /// <summary>
        /// Supplies control-channel bytes to the protocol object without waiting: it reads only
        /// when the socket is connected and reports readable, otherwise Written is 0. A socket
        /// error is thrown; a successful read of zero bytes means the peer closed, so the protocol
        /// object is closed and Execute ends the session. Received bytes refresh the activity time.
        /// </summary>
        protected internal void HandleFTPSServerCmdReceive(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
        {
            int ret;
            int Received = 0;

            if (FSocket.State == TElSocketState.issConnected && FSocket.CanReceive(0))
            {
                ret = FSocket.Receive(ref Buffer, MaxSize, FOwner.SocketTimeout, ref Received);
                if (ret != 0)
                    throw new EElSimpleFTPSServerError("Control channel transfer error");

                if (Received > 0)
                    FLastActivityTime = GetTickCount();
                else if (Received == 0)
                    FFTPSServer.Close();

                Written = Received;
            }
            else
                Written = 0;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerCmdReceive", "Buffer:");
                // The dump covers MaxSize bytes of the buffer, not only the Written bytes just
                // received.
                DumpBinary(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerCmdReceive", Buffer, 0, MaxSize);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerCmdReceive", string.Format("MaxSize: {0}", IntToStr(MaxSize)));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerCmdReceive", string.Format("Written: {0}", IntToStr(Written)));
            }
        }

        /// <summary>
        /// Supplies upload bytes from the data socket. A zero-byte read marks the end of the upload
        /// and closes the protocol object's data connection; a socket error is thrown. Bytes
        /// received refresh the activity time.
        /// </summary>
        protected internal void HandleFTPSServerDataReceive(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
        {
            int ret;

            Written = 0;

            // Passive uploads can be requested before the client has connected, so each receive
            // retries the accept until FDataSocket appears.
            if (FFTPSServer.PassiveMode && FDataListeningSocket != null && FDataSocket == null)
                OpenDataConnection();

            if (FDataSocket != null && FDataSocket.State == TElSocketState.issConnected && FDataSocket.CanReceive(0))
            {
                ret = FDataSocket.Receive(ref Buffer, MaxSize, FOwner.SocketTimeout, ref Written);
                if (ret != 0)
                    throw new EElSimpleFTPSServerError("Data channel transfer error");

                if (Written > 0)
                    FLastActivityTime = GetTickCount();
                else if (Written == 0)
                    FFTPSServer.CloseDataConnection();
            }
            else
                Written = 0;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataReceive", "Buffer:");
                DumpBinary(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataReceive", Buffer, 0, MaxSize);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataReceive", "MaxSize: " + IntToStr(MaxSize));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataReceive", "Written: " + IntToStr(Written));
            }
        }

        /// <summary>
        /// Fills Buffer with download data for the protocol object. User-defined transfers read
        /// through OnReadFile and finish when it returns 0 bytes; default transfers read from the
        /// adapter and finish once the file position reaches the file size. Written stays 0 when no
        /// file is open.
        /// </summary>
        protected internal void HandleFTPSServerTransferDataNeeded(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
        {
            int ErrCode = 0;

            Written = 0;

            if (FOpenedFile != null)
            {
                if (FFileAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    ErrCode = 0;
                    if (FOnReadFile != null)
                        FOnReadFile(this, ref Buffer, MaxSize, out Written, ref ErrCode);
                    else
				        ErrCode = FTPS_ER_OPERATION_FAILED;

                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Read operation failed due to error %d", ErrCode);
                    // A zero-byte read from the handler is the end-of-file signal.
                    if (Written == 0)
                        FFTPSServer.TransferDataFinished();
                }
                else if (FDataSpoolLen < 1048576)
                {
                    // Default reads happen only while fewer than 1048576 bytes wait in the data
                    // spool; otherwise Written is 0 and the spool drains first, which bounds
                    // memory when the client reads slowly.
                    Written = FFileSystemAdapter.FileRead(FOpenedFile, Buffer, 0, MaxSize, ref ErrCode);
                    if (ErrCode != 0)
                        throw new EElSimpleFTPSServerError(ErrCode, "Read operation failed due to error %d", ErrCode);
                    // Finishing when the position equals the size sends the finish signal with the
                    // last chunk; an empty file finishes on the first call because 0 equals 0.
                    if (FFileSystemAdapter.FileGetPosition(FOpenedFile) == FFileSystemAdapter.FileGetSize(FOpenedFile))
                        FFTPSServer.TransferDataFinished();
                }
                else
                    Written = 0;
            } // if (FOpenedFile != null)
            else
                Written = 0;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerTransferDataNeeded", "Buffer:");
                DumpBinary(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerTransferDataNeeded", Buffer, 0, MaxSize);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerTransferDataNeeded", "MaxSize: " + IntToStr(MaxSize));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerTransferDataNeeded", "Written: " + IntToStr(Written));
            }
        }

        /// <summary>
        /// First login step: the name 'anonymous', in any letter case, is accepted only when
        /// AllowAnonymous is set, every other name is accepted here and checked at the password
        /// step, and a password is always required.
        /// </summary>
        protected internal void HandleFTPSServerUsernameReceived(object Sender, string Login, ref bool Allow, ref bool NeedsPassword)
        {
            if (CompareStr(LowerCase(Login), "anonymous") == 0)
                Allow = AllowAnonymous;
            else
            {
                Allow = true;
            }

            NeedsPassword = true;
        }

        /// <summary>
        /// Second login step. Anonymous logins are allowed unless OnAuthAttempt vetoes; named
        /// logins are checked against the owner's user list, which also supplies the user's base
        /// path and speed limits. On success the session gets its own clone of the owner's adapter
        /// rooted at FRootDirectory. Example: a user with a base path and incoming limit 0 changes
        /// the root but keeps the session's incoming limit.
        /// </summary>
        protected internal void HandleFTPSServerPasswordAuth(object Sender, string Login, string Password, ref bool Allow)
        {
            TElFTPSUser User;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPasswordAuth", "Login: " + Login);
                // The password is logged only as asterisks of the same length.
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPasswordAuth", "Password: " + new string('*', (Password == null ? 0 : Password.Length)));
            }

            // With AllowAnonymous off, a login named 'anonymous' falls through to the ordinary
            // user lookup.
            if (AllowAnonymous && CompareStr(LowerCase(Login), "anonymous") == 0)
            {
                Allow = true;
                if (FOnAuthAttempt != null)
                    FOnAuthAttempt(this, Login, Password, ref Allow);

                if (Allow)
                    FAnonymousLogin = true;
            }
            else
            {
                // The user list is shared with other sessions, so it is locked while read and
                // unlocked in finally even if the lookup throws.
                FOwner.Users.Lock();

                try
                {
                    User = FOwner.Users.FindFTPSUser(Login);
                    if (User != null)
                    {
                        // The base path and limits come from the found user before OnAuthAttempt
                        // has its say.
                        Allow = User.IsValidPassword(Password);
                        if (!StringIsEmpty(User.BasePath))
                            RootDirectory = User.BasePath;
                        if (User.IncomingSpeedLimit != 0)
                            FIncomingSpeedLimit = User.IncomingSpeedLimit;
                        if (User.OutgoingSpeedLimit != 0)
                            FOutgoingSpeedLimit = User.OutgoingSpeedLimit;
                    }
                    else
                    {
                        Allow = false;
                    }
                }
                finally
                {
                    FOwner.Users.Unlock();
                }

                // OnAuthAttempt sees the user-list verdict and may reverse it either way.
                if (FOnAuthAttempt != null)
                    FOnAuthAttempt(this, Login, Password, ref Allow);

                // A named login always clears the anonymous flag, even when it is refused.
                FAnonymousLogin = false;
            } // else

            // The adapter is cloned once per session and its BasePath set after the root may have
            // changed above, so a user's base path takes effect; on a later login SetRootDirectory
            // updates the existing clone instead.
            if (Allow && FFileSystemAdapter == null)
            {
                FFileSystemAdapter = FOwner.CurrentFSAdapter().Clone();
                FFileSystemAdapter.BasePath = FRootDirectory;
                FReleaseFileSystemAdapter = true;
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPasswordAuth", "Allow: " + SBBoolToStr(Allow));
        }

        /// <summary>
        /// Returns the virtual current directory, not the adapter path.
        /// </summary>
        protected internal void HandleFTPSServerWorkingDirectoryRequest(object Sender, ref string Directory, ref int ErrorCode)
        {
            FRestartAt = 0;
            Directory = FCurrentDirectory;
            ErrorCode = 0;
        }

        /// <summary>
        /// Creates a directory. A before-event may deny, in which case nothing else runs, not even
        /// the result event; it may pick user-defined handling through OnMakeDirectory; or it may
        /// leave the default, where the adapter creates the normalised path. In the default path
        /// Directory is rewritten to the normalised virtual path, so 'new' requested in '/a' is
        /// reported as '/a/new'. OnMakeDirectoryResult can still change ErrorCode.
        /// </summary>
        protected internal void HandleFTPSServerMakeDirectoryRequest(object Sender, ref string Directory, ref int ErrorCode)
        {
            string LocalPath;
            int Action;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerMakeDirectoryRequest", string.Format("Directory: {0}", Directory));

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeMakeDirectory != null)
            {
                FOnBeforeMakeDirectory(this, Directory, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            // The restart offset is cleared only once the request gets past the before-event.
            FRestartAt = 0;

            // Read-only servers refuse with the code set by CheckReadOnly, which still reaches the
            // result event.
            if (!CheckReadOnly(ref ErrorCode))
            {
                ErrorCode = 0;
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    if (FOnMakeDirectory != null)
                        FOnMakeDirectory(this, ref Directory, ref ErrorCode);
				    else
					    ErrorCode = FTPS_ER_OPERATION_FAILED;
                }
                else
                {
                    // The normalised virtual path is computed first so it can be reported back;
                    // the adapter path is then derived from it.
                    LocalPath = AppendToCurrentDirectory(Directory);
                    if ((LocalPath == null ? 0 : LocalPath.Length) > 0)
                    {
                        Directory = LocalPath;

                        LocalPath = LocalPathForPath(LocalPath);
                        if ((LocalPath == null ? 0 : LocalPath.Length) > 0)
                            ErrorCode = FFileSystemAdapter.DirectoryMake(LocalPath);
                    }
                }
            }

            if (FOnMakeDirectoryResult != null)
                FOnMakeDirectoryResult(this, Directory, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerMakeDirectoryRequest", "Directory: " + Directory);                
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerMakeDirectoryRequest", "ErrorCode: " + IntToStr(ErrorCode));
            }
        }

        /// <summary>
        /// Removes a directory with the same deny, read-only and user-defined flow as
        /// HandleFTPSServerMakeDirectoryRequest, except that Directory is not rewritten. In the
        /// default path the adapter's DirectoryRemove result becomes the error code.
        /// </summary>
        protected internal void HandleFTPSServerRemoveDirectoryRequest(object Sender, ref string Directory, ref int ErrorCode)
        {
            string LocalPath;
            int Action;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerRemoveDirectoryRequest", string.Format("Directory: {0}", Directory));

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeRemoveDirectory != null)
            {
                FOnBeforeRemoveDirectory(this, Directory, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                   ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            FRestartAt = 0;

            if (!CheckReadOnly(ref ErrorCode))
            {
                ErrorCode = 0;
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    if (FOnRemoveDirectory != null)
                        FOnRemoveDirectory(this, ref Directory, ref ErrorCode);
				    else
					    ErrorCode = FTPS_ER_OPERATION_FAILED;
                }
                else
                {
                    LocalPath = AppendToCurrentDirectory(Directory);
                    if ((LocalPath == null ? 0 : LocalPath.Length) > 0)
                    {
                        LocalPath = LocalPathForPath(LocalPath);
                        // The target must exist as a directory on the adapter; otherwise the
                        // directory-not-found code is returned without calling DirectoryRemove.
                        if ((LocalPath == null ? 0 : LocalPath.Length) > 0 && FFileSystemAdapter.DirectoryExists(LocalPath))
                            ErrorCode = FFileSystemAdapter.DirectoryRemove(LocalPath);
                        else
                            ErrorCode = FTPS_ER_DIRECTORY_NOT_FOUND;
                    }
                }
            }

            if (FOnRemoveDirectoryResult != null)
                FOnRemoveDirectoryResult(this, Directory, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerRemoveDirectoryRequest", "Directory: " + Directory);                
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerRemoveDirectoryRequest", "ErrorCode: " + IntToStr(ErrorCode));
            }
        }

        /// <summary>
        /// Stores the restart offset for the next retrieve or store and always accepts it; most
        /// other requests reset it, so it only survives until the following transfer request.
        /// </summary>
        protected internal void HandleFTPSServerRestartTransferRequest(object Sender, long Position, ref bool Success)
        {
            FRestartAt = Position;
            Success = true;
        }

        /// <summary>
        /// Changes the virtual current directory. User-defined handling takes whatever directory
        /// string OnChangeDirectory returns as the new current directory when its error is 0.
        /// Default handling normalises the target and checks that it exists on the adapter.
        /// Example: in '/a', '../b' gives '/b', which becomes current if the adapter reports that
        /// directory.
        /// </summary>
        protected internal void HandleFTPSServerChangeDirectoryRequest(object Sender, ref string Directory, ref int ErrorCode)
        {
            string LocalPath;
            int Action;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerChangeDirectoryRequest", string.Format("Directory: {0}", Directory));

            // Unlike the other directory handlers, this one clears the restart offset even when
            // the request is then denied.
            FRestartAt = 0;

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeChangeDirectory != null)
            {
                FOnBeforeChangeDirectory(this, Directory, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
            {
                if (FOnChangeDirectory != null)
                {
                    FOnChangeDirectory(this, ref Directory, ref ErrorCode);
                    if (ErrorCode == 0)
                        FCurrentDirectory = Directory;
                }
                else
                    ErrorCode = FTPS_ER_OPERATION_FAILED;
            }
            else
            {
                // When '..' climbs above the root the normalised path is empty; LocalPathForPath
                // then maps the current directory itself, and if that exists the empty result sets
                // the current directory to '/'. Example: in '/a', '../..' ends at '/'.
                LocalPath = AppendToCurrentDirectory(Directory);
                if (!FFileSystemAdapter.DirectoryExists(LocalPathForPath(LocalPath)))
                    ErrorCode = FTPS_ER_DIRECTORY_NOT_FOUND;
                else
                {
                    if ((LocalPath == null ? 0 : LocalPath.Length) > 0)
                        FCurrentDirectory = LocalPath;
                    else
                        FCurrentDirectory = "/";

                    ErrorCode = 0;
                }
            }

            if (FOnChangeDirectoryResult != null)
                FOnChangeDirectoryResult(this, Directory, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerChangeDirectoryRequest", "Directory: " + Directory);                
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerChangeDirectoryRequest", "ErrorCode: " + IntToStr(ErrorCode));
            }
        }

        /// <summary>
        /// Records the client's data address and port and connects to it at once. Success is always
        /// reported; whether the connection came up shows later through
        /// HandleFTPSServerDataConnectionNeeded.
        /// </summary>
        protected internal void HandleFTPSServerDataPortChange(object Sender, string Address, int Port, ref bool Success)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataPortChange", string.Format("Address: {0}", Address));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerDataPortChange", string.Format("Port: {0}", IntToStr(Port)));
            }

            // A new data address voids any restart offset.
            FRestartAt = 0;
            FDataAddress = Address;
            FDataPort = Port;
            OpenDataConnection();
            Success = true;
        }

        protected internal void HandleFTPSServerPassiveModeRequest(object Sender, ref string Address, ref int Port, ref bool Success)
        {
            Success = false;

            // A listener from an earlier passive request is freed before the new one is made.
            if (FDataListeningSocket != null)
                FreeAndNil(ref FDataListeningSocket);

            FDataListeningSocket = new TElSocket();
            FDataListeningSocket.ListenBinding.LocalIntfAddress = FListenAddress;
            FDataListeningSocket.ListenBinding.Port = 0;
            FDataListeningSocket.ListenBinding.PortRangeFrom = FDataPortRangeFrom;
            FDataListeningSocket.ListenBinding.PortRangeTo = FDataPortRangeTo;

            // This plain passive path always listens on IPv4, with dual-stack taken from the
            // owner's settings.
            FDataListeningSocket.UseIPv6 = false;
            FDataListeningSocket.ListenBinding.DualStack = FOwner.FSocketSettings.DualStack;
            
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPassiveModeRequest", string.Format("ListenAddress: {0}", FListenAddress));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPassiveModeRequest", string.Format("DataPort Range From: {0}", IntToStr(FDataPortRangeFrom)));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPassiveModeRequest", string.Format("DataPort Range To: {0}", IntToStr(FDataPortRangeTo)));
            }

            try
            {
                if (FDataListeningSocket.Bind() != 0)
                    throw new EElSimpleFTPSServerError("Failed to bind server socket");

                if (FDataListeningSocket.Listen() != 0)
                    throw new EElSimpleFTPSServerError("Failed to bind server socket");

                // The actual port comes from the bound socket, whatever the range settings
                // allowed.
                Port = FDataListeningSocket.BoundPort;

                if (FPassiveModeAddress != null && FPassiveModeAddress.Length > 0)
                    Address = FPassiveModeAddress;
                else if (FDataListeningSocket.BoundAddress == "0.0.0.0")
                    Address = FSocket.BoundAddress;
                else
                    Address = FDataListeningSocket.BoundAddress;                    

                Success = true;
            }
            catch (Exception E)
            {
                if (DefaultExceptionHandler(E))
                    throw;

                Terminate();
                return;
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPassiveModeRequest", "Address: " + Address);                
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPassiveModeRequest", "Port: " + IntToStr(Port));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerPassiveModeRequest", "Success: " + SBBoolToStr(Success));
            }
        }

        /// <summary>
        /// Extended passive variant: only the port is returned, and the listener binds to the
        /// control socket's local address. A protocol of '1' on an IPv6 control connection or '2'
        /// on an IPv4 one returns Success false with the old listener already freed; otherwise '2'
        /// selects IPv6 and any other value follows the control socket. Bind and listen errors are
        /// handled as in HandleFTPSServerPassiveModeRequest.
        /// </summary>
        protected internal void HandleFTPSServerExtPassiveModeRequest(object Sender, string Protocol, ref int Port, ref bool Success)
        {
            Success = false;

            if (FDataListeningSocket != null)
                FreeAndNil(ref FDataListeningSocket);

            if ((Protocol == "1" && FSocket.UsingIPv6) || (Protocol == "2" && !FSocket.UsingIPv6))
                return;

            FDataListeningSocket = new TElSocket();
            FDataListeningSocket.ListenBinding.LocalIntfAddress = FSocket.BoundAddress;
            FDataListeningSocket.ListenBinding.Port = 0;
            FDataListeningSocket.ListenBinding.PortRangeFrom = FDataPortRangeFrom;
            FDataListeningSocket.ListenBinding.PortRangeTo = FDataPortRangeTo;

            FDataListeningSocket.UseIPv6 = Protocol == "2" ? true : FSocket.UsingIPv6;
            if (FDataListeningSocket.UseIPv6)
                FDataListeningSocket.ListenBinding.DualStack = FOwner.SocketSettings.DualStack;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", string.Format("Protocol: {0}", Protocol));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", string.Format("BoundAddress: {0}", FSocket.BoundAddress));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", string.Format("DataPort Range From: {0}", IntToStr(FDataPortRangeFrom)));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", string.Format("DataPort Range To: {0}", IntToStr(FDataPortRangeTo)));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", string.Format("UseIPv6: {0}", SBBoolToStr(FDataListeningSocket.UseIPv6)));
            }

            try
            {
                if (FDataListeningSocket.Bind() != 0)
                    throw new EElSimpleFTPSServerError("Failed to bind server socket");

                if (FDataListeningSocket.Listen() != 0)
                    throw new EElSimpleFTPSServerError("Failed to bind server socket");

                Port = FDataListeningSocket.BoundPort;

                Success = true;
            }
            catch (Exception E)
            {
                if (DefaultExceptionHandler(E))
                    throw;

                Terminate();
                return;
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", "Port: " + IntToStr(Port));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerExtPassiveModeRequest", "Success: " + SBBoolToStr(Success));
            }
        }

        /// <summary>
        /// Starts a listing and saves the chosen policy in FListAction so the item and close
        /// handlers follow it. Default handling strips a leading '-l', treats a target containing
        /// '*' as a pattern over the current directory, and otherwise lists the normalised path
        /// with '*.*'. A directory or pattern is enumerated into FDirList, while a plain file
        /// becomes a single FDirListEntry. Example: '-l *.txt' becomes pattern '*.txt' over the
        /// current directory with subdirectories removed.
        /// </summary>
        protected internal void HandleFTPSServerFileListRequest(object Sender, ref string Directory, ref int ErrorCode)
        {
            string LocalPath;
            string Pattern;
            bool PatternStripped;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListRequest", string.Format("Directory: {0}", Directory));

            FRestartAt = 0;

            int Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeFileList != null)
            {
                FOnBeforeFileList(this, Directory, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            // The request was not denied, so ErrorCode starts at success.
            ErrorCode = 0;

            FListAction = Action;
            if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
            {
                if (FOnFileList != null)
                {
                    FOnFileList(this, ref Directory, ref ErrorCode);
                    if (ErrorCode == 0)
                        FListStarted = true;
                }
				else
					ErrorCode = FTPS_ER_OPERATION_FAILED;
            }
            else
            {
                Pattern = "*.*";
                PatternStripped = false;
                // Strips a '-l' option at the start of the target, together with any leading
                // spaces left after it.
                if (StringStartsWith(Directory, "-l"))
                {
                    Directory = StringReplace(Directory, "-l", "");
                    if (StringStartsWith(Directory, " "))
                        Directory = StringTrimStart(Directory);
                }

                // The whole target string becomes the pattern and the current directory is
                // enumerated.
                if (StringIndexOf(Directory, '*') >= 0)
                {
                    LocalPath = LocalPathForPath(FCurrentDirectory);
                    Pattern = Directory;
                    PatternStripped = true;
                }
                else
                    LocalPath = LocalPathForPath(AppendToCurrentDirectory(Directory));

                // With a pattern the enumeration runs even though no directory of that name
                // exists.
                if (FFileSystemAdapter.DirectoryExists(LocalPath) || PatternStripped)
                {
                    ErrorCode = FFileSystemAdapter.EnumDirectoryEntries(LocalPath, Pattern, false, out FDirList);
                    if (ErrorCode == 0)
                    {
                        // Pattern listings keep only files.
                        if (PatternStripped && FDirList.Count > 0)
                            RemoveDirectoryEntries(FDirList);

                        FListStarted = true;
                        FDirListIndex = 0;
                    }
                }

                else if (FFileSystemAdapter.FileExists(LocalPath))
                {
                    // A file target gets a one-entry listing; if its information can't be read the
                    // entry is freed and the listing doesn't start.
                    FDirListEntry = new TElVFSEntryInformation();
                    ErrorCode = FFileSystemAdapter.GetEntryInformation(LocalPath, FDirListEntry);
                    if (ErrorCode != 0)
                        FreeAndNil(ref FDirListEntry);
                    else
                        FListStarted = true;
                }

                ReleaseString(ref LocalPath);
                ReleaseString(ref Pattern);
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListRequest", "Directory: " + Directory);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListRequest", "ErrorCode: " + IntToStr(ErrorCode));
            }
        }

        /// <summary>
        /// Fills FileInfo with the next listing entry. ErrorCode starts as the internal-error code
        /// and becomes 0 only when an entry is filled, so a call after the listing has ended
        /// reports that code. The last entry both fills FileInfo and ends the listing, freeing the
        /// list.
        /// </summary>
        protected internal void HandleFTPSServerFileListItemRequest(object Sender, TElFTPSServerFileInfo FileInfo, ref int ErrorCode)
        {
            FRestartAt = 0;
            ErrorCode = FTPS_ER_INTERNAL_ERROR;

            if (FListStarted)
            {
                if (FListAction == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    if (FOnFileListItem != null)
                        FOnFileListItem(this, FileInfo, ref ErrorCode);
                    else
                        ErrorCode = FTPS_ER_OPERATION_FAILED;
                }
                else
                {
                    // A single-file listing emits its one entry and ends at once.
                    if (FDirListEntry != null)
                    {
                        ConvertFileAttributes(FDirListEntry, FileInfo);

                        FreeAndNil(ref FDirListEntry);

                        FListStarted = false;
                        ErrorCode = 0;
                    }
                    else
                    {
                        // Only the LIST command shows '.' and '..'; for other listings runs of
                        // them at the current index are skipped. Example: [., .., a] skips to
                        // index 2, fills 'a', and ends because the index then equals the count of
                        // 3.
                        bool includeDotEntry = FFTPSServer.LastTransferCommand == "LIST";

                        while (!includeDotEntry && FDirListIndex < FDirList.Count && (FDirList[FDirListIndex].Name == "." || FDirList[FDirListIndex].Name == ".."))
                            FDirListIndex++;

                        if (FDirListIndex < FDirList.Count)
                        {
                            ConvertFileAttributes(FDirList[FDirListIndex], FileInfo);
                        
                            FDirListIndex++;
                            ErrorCode = 0;
                        }

                        // Reaching the end ends the listing; when only '.' and '..' remained,
                        // ErrorCode stays the internal-error code for this call.
                        if (FDirListIndex >= FDirList.Count)
                        {
                            FListStarted = false;
                            
                            FreeAndNil(ref FDirList);
                        }
                    }
                }
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Name: "+ FileInfo.Name);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Size: " + IntToStr(FileInfo.Size));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo UnixPermissions: " + IntToStr(FileInfo.UnixPermissions));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo FileType: " + IntToStr((int)FileInfo.FileType));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo CreationDate: " + DateTimeToString(FileInfo.CreationDate));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo ModificationDate: " + DateTimeToString(FileInfo.ModificationDate));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Owner: " + FileInfo.Owner);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Group: " + FileInfo.Group);                
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "ErrorCode: " + IntToStr(ErrorCode));
            }
        }

        /// <summary>
        /// Opens a file for download. The before-event sees the restart offset and may deny;
        /// FFileAction records the policy for the read and close handlers. User-defined success
        /// stores a placeholder in FOpenedFile so those handlers know a transfer is open. The
        /// default path opens the adapter file read-only with writers denied and seeks to the
        /// restart offset when it lies inside the file.
        /// </summary>
        protected internal void HandleFTPSServerFileRetrieveRequest(object Sender, string Path, ref int ErrorCode)
        {
            string LocalPath;
            int Action;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRetrieveRequest", string.Format("Path: {0}", Path));

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeFileRetrieve != null)
            {
                FOnBeforeFileRetrieve(this, Path, FRestartAt, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            // Allowed requests start from the internal-error code, which stays if the path maps to
            // nothing or the open throws and the exception is absorbed.
            ErrorCode = FTPS_ER_INTERNAL_ERROR;

            FFileAction = Action;
            if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
            {
                if (FOnFileRetrieve != null)
                {
                    FOnFileRetrieve(this, Path, FRestartAt, ref ErrorCode);
                    if (ErrorCode == 0)
                    {
                        // The placeholder carries nothing; it only makes FOpenedFile non-null for
                        // the data and close handlers.
                        FOpenedFile = new object();
                        FRestartAt = 0;
                    }
                }
                else
                    ErrorCode = FTPS_ER_OPERATION_FAILED;
            }
            else
            {
                LocalPath = LocalPathForPath(AppendToCurrentDirectory(Path));
                if ((LocalPath == null ? 0 : LocalPath.Length) > 0)
                {
                    try
                    {
                        // Opened read-only with write sharing denied while the download runs.
                        ErrorCode = FFileSystemAdapter.FileOpen(LocalPath, (uint)TSBFileOpenModes.fomReadOnly,
                            TSBFileShareMode.ssmDenyWrite, ref FOpenedFile);

                        if (ErrorCode == 0)
                        {
                            // Offsets of 0 or at or past the end are ignored, so the download
                            // starts at byte 0. Example: offset 400 in a 1000-byte file starts at
                            // 400, offset 1000 starts at 0.
                            if (FRestartAt > 0 && FRestartAt < FFileSystemAdapter.FileGetSize(FOpenedFile))
                                FFileSystemAdapter.FileSeek(FOpenedFile, FRestartAt, TSBFileSeekOrigin.sfsoBegin);

                            // The offset is consumed by this open whether or not it was used.
                            FRestartAt = 0;
                        }
                    }
                    catch (Exception E)
                    {
                        if (DefaultExceptionHandler(E))
                            throw;
                    }
                }
            }

            if (FOnFileRetrieveResult != null)
                FOnFileRetrieveResult(this, Path, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRetrieveRequest", "ErrorCode: " + IntToStr(ErrorCode));
        }

        /// <summary>
        /// Supplies size, type and dates for one path through OnRequestFileInfo or the adapter, and
        /// unlike most handlers leaves the restart offset untouched. ErrorCode stays the
        /// internal-error code unless information was obtained, and the result event may still
        /// change it. The default path uses the FDirListEntry field for a temporary entry and frees
        /// it in finally.
        /// </summary>
        protected internal void HandleFTPSServerFileInfoNeeded(object Sender, string Path, TElFTPSServerFileInfo FileInfo, ref int ErrorCode)
        {
            int Action;
            string LocalPath;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileInfoNeeded", string.Format("Path: {0}", Path));

            ErrorCode = FTPS_ER_INTERNAL_ERROR;

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeRequestFileInfo != null)
            {
                FOnBeforeRequestFileInfo(this, Path, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
            {
                if (FOnRequestFileInfo != null)
                    FOnRequestFileInfo(this, Path, FileInfo, ref ErrorCode);
                else
                    ErrorCode = FTPS_ER_OPERATION_FAILED;
            }
            else
            {
                LocalPath = LocalPathForPath(AppendToCurrentDirectory(Path));

                FDirListEntry = new TElVFSEntryInformation();
                try
                {
                    if (FFileSystemAdapter.GetEntryInformation(LocalPath, FDirListEntry) == 0)
                    {
                        ConvertFileAttributes(FDirListEntry, FileInfo);
                        ErrorCode = 0;
                    }
                }
                finally
                {
                    FreeAndNil(ref FDirListEntry);
                }
            }

            if (FOnRequestFileInfoResult != null)
                FOnRequestFileInfoResult(this, Path, FileInfo, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Name: " + FileInfo.Name);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Size: " + IntToStr(FileInfo.Size));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo UnixPermissions: " + IntToStr(FileInfo.UnixPermissions));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo FileType: " + IntToStr((int)FileInfo.FileType));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo CreationDate: " + DateTimeToString(FileInfo.CreationDate));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo ModificationDate: " + DateTimeToString(FileInfo.ModificationDate));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Owner: " + FileInfo.Owner);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "FileInfo Group: " + FileInfo.Group);
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileListItemRequest", "ErrorCode: " + IntToStr(ErrorCode));
            }
        }

        /// <summary>
        /// Lets OnFileAllocate refuse space for an upload of Size bytes; without a handler
        /// allocation always succeeds.
        /// </summary>
        protected internal void HandleFTPSServerFileAllocate(object Sender, long Size, ref bool Success)
        {
            FRestartAt = 0;
            if (FOnFileAllocate != null)
                FOnFileAllocate(this, Size, ref Success);
            else
                Success = true;
        }

        /// <summary>
        /// Opens a file for upload. The flow matches the retrieve request, with the read-only check
        /// added and the append flag passed to the events. The default path opens an existing file
        /// read-write and exclusive, truncating it only for a plain store without restart offset,
        /// or creates a new file, then positions the handle for writing.
        /// </summary>
        protected internal void HandleFTPSServerFileStoreRequest(object Sender, string Path, ref int ErrorCode)
        {
            int Action;
            string LocalPath;
            uint OpenMode;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileStoreRequest", string.Format("Path: {0}", Path));

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeFileStore != null)
            {
                FOnBeforeFileStore(this, Path, FRestartAt, FAppend, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            // Read-only servers refuse the store with CheckReadOnly's code; the result event still
            // runs.
            if (!CheckReadOnly(ref ErrorCode))
            {
                ErrorCode = FTPS_ER_INTERNAL_ERROR;

                FFileAction = Action;
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    if (FOnFileStore != null)
                    {
                        FOnFileStore(this, Path, FRestartAt, FAppend, ref ErrorCode);
                        if (ErrorCode == 0)
                        {
                            FOpenedFile = new object();
                            FRestartAt = 0;
                        }
                    }
                    else
                        ErrorCode = FTPS_ER_OPERATION_FAILED;
                }
                else
                {
                    LocalPath = LocalPathForPath(AppendToCurrentDirectory(Path));
                    if ((LocalPath == null ? 0 : LocalPath.Length) > 0)
                    {
                        try
                        {
                            if (FFileSystemAdapter.FileExists(LocalPath))
                            {
                                OpenMode = (uint)TSBFileOpenModes.fomReadWrite;
                                // Appends and restarts keep the existing content; a plain store
                                // empties the file.
                                if (!FAppend && FRestartAt == 0)
                                    OpenMode |= (uint)TSBFileOpenModes.fomTruncate;

                                ErrorCode = FFileSystemAdapter.FileOpen(LocalPath, OpenMode, TSBFileShareMode.ssmExclusive, ref FOpenedFile);
                            }
                            else
                                ErrorCode = FFileSystemAdapter.FileOpen(LocalPath,
                                    (uint)TSBFileOpenModes.fomCreate, TSBFileShareMode.ssmExclusive, ref FOpenedFile);

                            if (ErrorCode == 0)
                            {
                                // Offsets inside the file are honoured, otherwise writing
                                // continues at the end. Example: in a 1000-byte file offset 400
                                // writes from 400; after truncation offset 0 seeks to the end,
                                // which is 0. An append with offset 0 lands at 0 here, which
                                // HandleFTPSServerFileAppendRequest moves to the end afterwards.
                                if (FRestartAt < FFileSystemAdapter.FileGetSize(FOpenedFile))
                                    FFileSystemAdapter.FileSeek(FOpenedFile, FRestartAt, TSBFileSeekOrigin.sfsoBegin);
                                else
                                    FFileSystemAdapter.FileSeek(FOpenedFile, 0, TSBFileSeekOrigin.sfsoEnd);

                                FRestartAt = 0;
                            }
                        }
                        catch (Exception E)
                        {
                            if (DefaultExceptionHandler(E))
                                throw;

                            // An absorbed exception reports the internal-error code to the result
                            // event and the protocol object.
                            ErrorCode = FTPS_ER_INTERNAL_ERROR;
                        }
                    }
                }
            }

            if (FOnFileStoreResult != null)
                FOnFileStoreResult(this, Path, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileStoreRequest", "ErrorCode: " + IntToStr(ErrorCode));
        }

        /// <summary>
        /// Handles appends by running the store request with FAppend set, so no truncation happens
        /// and the before-event sees the flag. FAppend is cleared in finally so later stores
        /// truncate again.
        /// </summary>
        protected internal void HandleFTPSServerFileAppendRequest(object Sender, string Path, ref int ErrorCode)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileAppendRequest", string.Format("Path: {0}", Path));

            FRestartAt = 0;
            FAppend = true;

            try
            {
                HandleFTPSServerFileStoreRequest(Sender, Path, ref ErrorCode);
                // The store path leaves an append without restart offset at position 0; this moves
                // the default-policy handle to the end of the file.
                if (ErrorCode == 0 && FFileAction == (int)TSBFTPSServerFileActionPolicy.fapDefault)
                    FFileSystemAdapter.FileSeek(FOpenedFile, 0, TSBFileSeekOrigin.sfsoEnd);
            }
            finally
            {
                FAppend = false;
            }

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileAppendRequest", "ErrorCode: " + IntToStr(ErrorCode));
        }

        /// <summary>
        /// Deletes a file with the same deny, read-only and user-defined flow as the directory
        /// handlers; the default path reports the file-not-found code when the mapped path isn't an
        /// existing file, and otherwise the adapter's FileDelete result.
        /// </summary>
        protected internal void HandleFTPSServerFileRemoveRequest(object Sender, string Path, ref int ErrorCode)
        {
            int Action;
            string LocalPath;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRemoveRequest", string.Format("Path: {0}", Path));

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeRemoveFile != null)
            {
                FOnBeforeRemoveFile(this, Path, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            FRestartAt = 0;

            if (!CheckReadOnly(ref ErrorCode))
            {
                ErrorCode = FTPS_ER_INTERNAL_ERROR;
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    if (FOnRemoveFile != null)
                        FOnRemoveFile(this, Path, ref ErrorCode);
                    else
                        ErrorCode = FTPS_ER_OPERATION_FAILED;
                }
                else
                {
                    LocalPath = LocalPathForPath(AppendToCurrentDirectory(Path));
                    if (FFileSystemAdapter.FileExists(LocalPath))
                        ErrorCode = FFileSystemAdapter.FileDelete(LocalPath);
                    else
                        ErrorCode = FTPS_ER_FILE_NOT_FOUND;
                }
            }

            if (FOnRemoveFileResult != null)
                FOnRemoveFileResult(this, Path, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRemoveRequest", "ErrorCode: " + IntToStr(ErrorCode));
        }

        /// <summary>
        /// Renames through OnFileRename or the adapter's FileMove; existence of the source is left
        /// to FileMove to report. The result event receives the original client names, not the
        /// mapped ones.
        /// </summary>
        protected internal void HandleFTPSServerFileRenameRequest(object Sender, string OldName, string NewName, ref int ErrorCode)
        {
            string LocalOldName;
            string LocalNewName;
            int Action;

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRenameRequest", string.Format("OldName: {0}", OldName));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRenameRequest", string.Format("NewName: {0}", NewName));
            }

            Action = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            if (FOnBeforeFileRename != null)
            {
                FOnBeforeFileRename(this, OldName, NewName, ref Action);
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapDeny)
                {
                    ErrorCode = FTPS_ER_PERMISSION_DENIED;
                    return;
                }
            }

            FRestartAt = 0;

            if (!CheckReadOnly(ref ErrorCode))
            {
                if (Action == (int)TSBFTPSServerFileActionPolicy.fapUserDefined)
                {
                    ErrorCode = 0;
                    if (FOnFileRename != null)
                        FOnFileRename(this, OldName, NewName, ref ErrorCode);
                    else
                        ErrorCode = FTPS_ER_OPERATION_FAILED;
                }
                else
                {
                    // Both names are resolved against the same current directory, so a rename can
                    // also move a file between directories.
                    LocalOldName = LocalPathForPath(AppendToCurrentDirectory(OldName));
                    LocalNewName = LocalPathForPath(AppendToCurrentDirectory(NewName));
                    ErrorCode = FFileSystemAdapter.FileMove(LocalOldName, LocalNewName);
                }
            }

            if (FOnFileRenameResult != null)
                FOnFileRenameResult(this, OldName, NewName, ref ErrorCode);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerFileRenameRequest", "ErrorCode: " + IntToStr(ErrorCode));
        }

        /// <summary>
        /// Status requests are always answered with 'OK' and clear the restart offset.
        /// </summary>
        protected internal void HandleFTPSServerStatusRequest(object Sender, ref string Status)
        {
            FRestartAt = 0;
            Status = "OK";
        }

        /// <summary>
        /// Site parameters go to OnSiteCommand; without a handler ErrorCode and Response keep the
        /// values the protocol object passed in.
        /// </summary>
        protected internal void HandleFTPSServerSiteCommand(object Sender, string Parameters, ref int ErrorCode, ref string Response)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerSiteCommand", "Parameters: " + Parameters);

            FRestartAt = 0;

            if (FOnSiteCommand != null)
                FOnSiteCommand(this, Parameters, ref ErrorCode, ref Response);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerSiteCommand", "ErrorCode: " + IntToStr(ErrorCode));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerSiteCommand", "Response: " + Response);
            }
        }

        /// <summary>
        /// Lets OnBeforeSendReply rewrite the reply code and text before they are queued through
        /// HandleFTPSServerCmdSend.
        /// </summary>
        protected internal void HandleFTPSServerBeforeSendReply(object Sender, ref int Code, ref string Reply, string Command)
        {
            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerBeforeSendReply", "Command: " + Command);

            if (FOnBeforeSendReply != null)
                FOnBeforeSendReply(this, ref Code, ref Reply, Command);

            if (DumpCondition(SBDumper.TSBDumperDetailLevel.ddlDebug))
            {
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerBeforeSendReply", "Code: " + IntToStr(Code));
                Dump(TSBDumperDetailLevel.ddlDebug, "HandleFTPSServerBeforeSendReply", "Reply: " + Reply);
            }
        }

        /// <summary>
        /// A data connection counts as open only when the socket exists and is connected; a pending
        /// active connect or a passive listener alone doesn't count.
        /// </summary>
        protected internal bool GetDataConnectionOpened()
        {
            bool result = (FDataSocket != null) && (FDataSocket.State == TElSocketState.issConnected);
            return result;
        }

        /// <summary>
        /// Stores the trimmed root and pushes it into the adapter if one exists; before login it
        /// takes effect only when the adapter is cloned.
        /// </summary>
        protected internal void SetRootDirectory(string Directory)
        {
            FRootDirectory = PathTrim(Directory);
            if (FFileSystemAdapter != null)
                FFileSystemAdapter.BasePath = FRootDirectory;
        }

        /// <summary>
        /// Assigns the given binding's values into FLocalBinding instead of keeping the caller's
        /// object; FLocalBinding exists only after the constructor has run.
        /// </summary>
        protected internal void SetLocalBinding(TElClientSocketBinding Binding)
        {
            FLocalBinding.Assign(Binding);
        }

        /// <summary>
        /// Sets session defaults, creates the protocol object, through the owner's factory when
        /// there is an owner, and subscribes every Handle method to it. Defaults include session
        /// and handshake limits of 360000 and 20000, an active-mode target of the peer's address on
        /// port 20, '/' as current directory and default policies for files and listings.
        /// </summary>
        public TElSimpleFTPSServerSessionThread(TElSocket Socket, TElSimpleFTPSServer Owner) :
            base(true)
        {
            FOwner = Owner;
            FDisposed = false;

            FSessionTimeout = 360000;
            FSocketTimeout = 5000;
            FHandshakeTimeout = 20000;

            FSocket = Socket;

            FIncomingSpeedLimit = 0;
            FOutgoingSpeedLimit = 0;

            FDataPortRangeFrom = 0;
            FDataPortRangeTo = 0;
            FAutoAdjustPortAddress = false;

            FAllowAnonymous = false;
            FAnonymousLogin = false;

            // Until the client sends its own data address, active mode targets the control peer on
            // port 20.
            FDataAddress = Socket.RemoteIPAddress;
            FListenAddress = "";
            FPassiveModeAddress = "";
            FDataPort = 20;
            FDataSocket = null;
            FDataListeningSocket = null;

            FOnAuthAttempt = null;
            FOnCommandReceived = null;
            FOnCommandProcessed = null;
            FOnCommandUnhandled = null;
            FOnTransferProgress = null;
            FOnSiteCommand = null;
            FOnFileAllocate = null;
            FOnBeforeMakeDirectory = null;
            FOnBeforeRemoveDirectory = null;
            FOnBeforeChangeDirectory = null;
            FOnBeforeFileList = null;
            FOnBeforeRequestFileInfo = null;
            FOnBeforeFileRetrieve = null;
            FOnBeforeFileStore = null;
            FOnBeforeRemoveFile = null;
            FOnBeforeFileRename = null;
            FOnMakeDirectory = null;
            FOnRemoveDirectory = null;
            FOnChangeDirectory = null;
            FOnFileList = null;
            FOnFileListItem = null;
            FOnFileListClose = null;
            FOnRequestFileInfo = null;
            FOnFileRetrieve = null;
            FOnFileStore = null;
            FOnReadFile = null;
            FOnWriteFile = null;
            FOnTransferCompleted = null;
            FOnRemoveFile = null;
            FOnFileRename = null;
            FOnMakeDirectoryResult = null;
            FOnRemoveDirectoryResult = null;
            FOnChangeDirectoryResult = null;
            FOnRequestFileInfoResult = null;
            FOnFileRetrieveResult = null;
            FOnFileStoreResult = null;
            FOnRemoveFileResult = null;
            FOnFileRenameResult = null;

            FOnClose = null;

            FFileAction = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            FOpenedFile = null;

            FRootDirectory = "";
            FCurrentDirectory = "/";
            FRestartAt = 0;

            FListAction = (int)TSBFTPSServerFileActionPolicy.fapDefault;
            FListStarted = false;

            SetLength(ref FCmdSpool, 0);
            // The data spool starts with 263168 bytes of capacity so typical chunks fit without
            // resizing; the control spool starts empty.
            SetLength(ref FDataSpool, 263168);
            FDataSpoolLen = 0;

            FCloseDataConnection = false;

            FFileSystemAdapter = null;
            FReleaseFileSystemAdapter = false;

            FRemoteAddress = Socket.RemoteIPAddress;
            FRemotePort = Socket.Port;

            FLocalBinding = new TElClientSocketBinding();

            // With no owner, or a factory result of null, a standalone protocol object is created.
            if (FOwner != null)
                FFTPSServer = FOwner.CreateServerObject();
            
            if (FFTPSServer == null)
                FFTPSServer = new TElFTPSServer(null);

            // From here the protocol object drives the session: all its socket I/O and file
            // requests come back through these handlers.
            FFTPSServer.OnCmdReceive += this.HandleFTPSServerCmdReceive;
            FFTPSServer.OnCmdSend += this.HandleFTPSServerCmdSend;
            FFTPSServer.OnDataReceive += this.HandleFTPSServerDataReceive;
            FFTPSServer.OnDataSend += this.HandleFTPSServerDataSend;            
            FFTPSServer.OnCommandReceived += this.HandleFTPSServerCommandReceived;
            FFTPSServer.OnCommandProcessed += this.HandleFTPSServerCommandProcessed;
            FFTPSServer.OnCommandUnhandled += this.HandleFTPSServerCommandUnhandled;
            FFTPSServer.OnTransferProgress += this.HandleFTPSServerTransferProgress;
            FFTPSServer.OnTransferCompleted += this.HandleFTPSServerTransferCompleted;
            FFTPSServer.OnTransferDataNeeded += this.HandleFTPSServerTransferDataNeeded;
            FFTPSServer.OnTransferDataAvailable += this.HandleFTPSServerTransferDataAvailable;
            FFTPSServer.OnOpen += this.HandleFTPSServerOpen;
            FFTPSServer.OnClose += this.HandleFTPSServerClose;
            FFTPSServer.OnUsernameReceived += this.HandleFTPSServerUsernameReceived;
            FFTPSServer.OnPasswordAuth += this.HandleFTPSServerPasswordAuth;
            FFTPSServer.OnBeforeSendReply += this.HandleFTPSServerBeforeSendReply;
            FFTPSServer.OnWorkingDirectoryRequest += this.HandleFTPSServerWorkingDirectoryRequest;
            FFTPSServer.OnMakeDirectoryRequest += this.HandleFTPSServerMakeDirectoryRequest;
            FFTPSServer.OnRemoveDirectoryRequest += this.HandleFTPSServerRemoveDirectoryRequest;
            FFTPSServer.OnRestartTransferRequest += this.HandleFTPSServerRestartTransferRequest;
            FFTPSServer.OnChangeDirectoryRequest += this.HandleFTPSServerChangeDirectoryRequest;
            FFTPSServer.OnDataPortChange += this.HandleFTPSServerDataPortChange;
            FFTPSServer.OnPassiveModeRequest += this.HandleFTPSServerPassiveModeRequest;
            FFTPSServer.OnDataConnectionNeeded += this.HandleFTPSServerDataConnectionNeeded;
            FFTPSServer.OnDataConnectionClose += this.HandleFTPSServerDataConnectionClose;
            FFTPSServer.OnFileListRequest += this.HandleFTPSServerFileListRequest;
            FFTPSServer.OnFileListItemRequest += this.HandleFTPSServerFileListItemRequest;
            FFTPSServer.OnFileListCompleted += this.HandleFTPSServerFileListCompleted;
            FFTPSServer.OnFileRetrieveRequest += this.HandleFTPSServerFileRetrieveRequest;
            FFTPSServer.OnFileInfoNeeded += this.HandleFTPSServerFileInfoNeeded;
            FFTPSServer.OnAbortTransfer += this.HandleFTPSServerAbortTransfer;
            FFTPSServer.OnFileAllocate += this.HandleFTPSServerFileAllocate;
            FFTPSServer.OnFileStoreRequest += this.HandleFTPSServerFileStoreRequest;
            FFTPSServer.OnFileAppendRequest += this.HandleFTPSServerFileAppendRequest;
            FFTPSServer.OnFileRemoveRequest += this.HandleFTPSServerFileRemoveRequest;
            FFTPSServer.OnFileRenameRequest += this.HandleFTPSServerFileRenameRequest;
            FFTPSServer.OnStatusRequest += this.HandleFTPSServerStatusRequest;
            FFTPSServer.OnExtPassiveModeRequest += this.HandleFTPSServerExtPassiveModeRequest;
            FFTPSServer.OnSiteCommand += this.HandleFTPSServerSiteCommand;

            // The owner's security options are applied last, after the handlers are wired.
            if (FOwner != null)
                FFTPSServer.SecurityOptions = FOwner.SecurityOptions;
        }

        /// <summary>
        /// Returns basic information about the session
        /// </summary>
        /// <param name="Info">A reference to #TElSimpleSSLServerConnectionInfo object
        ///  to store the info to</param>
        /// <param name="CertChain">A reference to #TElMemoryCertStorage object to save the certificate chain to</param>
        public void GetConnectionInfo(TElSimpleSSLServerConnectionInfo Info, TElMemoryCertStorage CertChain)
        {
            // Fills Info from the remote endpoint recorded at construction and from the control
            // channel's SSL state; the client chain is exported only when CertChain is given.
            Info.Address = FRemoteAddress;
            Info.Port = FRemotePort;
            Info.ConnectionInfo.Assign(FFTPSServer.ControlChannelSSLConnectionInfo);
            if (CertChain != null)
                Info.ConnectionInfo.ClientChain.ExportTo(CertChain);
        }

        /// <summary>
        /// Allows you to get the socket that this thread is working on
        /// </summary>
        public TElSocket Socket { get { return FSocket; } }        
        /// <summary>
        /// Underlying FTPS server component
        /// </summary>
        public TElFTPSServer FTPSServer { get { return FFTPSServer; } }

        /// <summary>
        /// Write-only settings that just store values; later handlers read them, so a change
        /// applies to the next request that uses it.
        /// </summary>
        public string ListenAddress { set { FListenAddress = value; } }        
        public string PassiveModeAddress { set { FPassiveModeAddress = value; } }
        
        /// <summary>
        /// Timeout setters read by Execute on every pass; zero disables the check.
        /// </summary>
        public uint SessionTimeout { set { FSessionTimeout = value; } }
        public uint HandshakeTimeout { set { FHandshakeTimeout = value; } }
        /// <summary>
        /// Limits applied when the next data socket is created; a named user's nonzero limits
        /// replace them at login.
        /// </summary>
        public int IncomingSpeedLimit { set { FIncomingSpeedLimit = value; } }
        public int OutgoingSpeedLimit { set { FOutgoingSpeedLimit = value; } }
        /// <summary>
        /// Port range copied into the next passive listener's binding.
        /// </summary>
        public int DataPortRangeFrom { set { FDataPortRangeFrom = value; } }
        public int DataPortRangeTo { set { FDataPortRangeTo = value; } }
        /// <summary>
        /// Indicates whether active-mode data connections go to the control connection's remote address instead of the client-specified data address.
        /// </summary>
        /// <remarks>
        /// <para>Default value: FALSE</para>
        /// </remarks>
        public bool AutoAdjustPortAddress { get { return FAutoAdjustPortAddress; } set { FAutoAdjustPortAddress = value; } }
        /// <summary>
        /// Indicates whether (1) or not (0) anonymous connections are allowed.
        /// </summary>
        public bool AllowAnonymous { get { return FAllowAnonymous; } set { FAllowAnonymous = value; } }

        /// <summary>
        /// Sets the root directory that users will be able to access.
        /// </summary>
        public string RootDirectory { set { SetRootDirectory(value); } }
        /// <summary>
        /// Current directory for this client session. Read-only.
        /// </summary>
        public string CurrentDirectory { get { return FCurrentDirectory; } }

        /// <summary>
        /// Execute and the data handlers read this to decide whether spooled data can be sent and
        /// whether a connection must be opened.
        /// </summary>
        public bool DataConnectionOpened { get { return GetDataConnectionOpened(); } }                
         
        /// <summary>
        /// Specifies the values to bind the outbound data channel socket to.
        /// </summary>
        public TElClientSocketBinding OutgoingLocalBinding { set { SetLocalBinding(value); } }
        
        /// <summary>
        /// This property can be read by the session instance to obtain its ID
        /// </summary>
        public long SessionId { get { return FSessionId; } set { FSessionId = value; } }

        /// <summary>
        /// All events follow one pattern: handlers are combined into a multicast delegate field,
        /// and the Handle methods invoke that field directly after a null check. For OnAuthAttempt,
        /// a handler can change Allow after the built-in check, for anonymous and named logins
        /// alike.
        /// </summary>
        public event TSBSimpleFTPSServerAuthAttemptEvent OnAuthAttempt
        {
            add
            {
                FOnAuthAttempt = (TSBSimpleFTPSServerAuthAttemptEvent)Delegate.Combine(FOnAuthAttempt, value);
            }
            remove
            {
                FOnAuthAttempt = (TSBSimpleFTPSServerAuthAttemptEvent)Delegate.Remove(FOnAuthAttempt, value);
            }
        }
        /// <summary>
        /// OnCommandReceived sees each command and its parameters after the handshake flag has been
        /// set.
        /// </summary>
        public event TSBFTPSServerCommandReceivedEvent OnCommandReceived
        {
            add
            {
                FOnCommandReceived = (TSBFTPSServerCommandReceivedEvent)Delegate.Combine(FOnCommandReceived, value);
            }
            remove
            {
                FOnCommandReceived = (TSBFTPSServerCommandReceivedEvent)Delegate.Remove(FOnCommandReceived, value);
            }
        }
        public event TSBFTPSServerCommandProcessedEvent OnCommandProcessed
        {
            add
            {
                FOnCommandProcessed = (TSBFTPSServerCommandProcessedEvent)Delegate.Combine(FOnCommandProcessed, value);
            }
            remove
            {
                FOnCommandProcessed = (TSBFTPSServerCommandProcessedEvent)Delegate.Remove(FOnCommandProcessed, value);
            }
        }
        public event TSBFTPSServerBeforeSendReplyEvent OnBeforeSendReply
        {
            add
            {
                FOnBeforeSendReply = (TSBFTPSServerBeforeSendReplyEvent)Delegate.Combine(FOnBeforeSendReply, value);
            }
            remove
            {
                FOnBeforeSendReply = (TSBFTPSServerBeforeSendReplyEvent)Delegate.Remove(FOnBeforeSendReply, value);
            }
        }
        public event TSBFTPSServerTransferProgressEvent OnTransferProgress
        {
            add
            {
                FOnTransferProgress = (TSBFTPSServerTransferProgressEvent)Delegate.Combine(FOnTransferProgress, value);
            }
            remove
            {
                FOnTransferProgress = (TSBFTPSServerTransferProgressEvent)Delegate.Remove(FOnTransferProgress, value);
            }
        }
        /// <summary>
        /// OnClose fires from Execute's finally block on the session thread, once per session.
        /// </summary>
        public event TNotifyEvent OnClose
        {
            add
            {
                FOnClose = (TNotifyEvent)Delegate.Combine(FOnClose, value);
            }
            remove
            {
                FOnClose = (TNotifyEvent)Delegate.Remove(FOnClose, value);
            }
        }
        /// <summary>
        /// OnException receives exceptions that DefaultExceptionHandler did not rethrow; the
        /// control socket is closed afterwards.
        /// </summary>
        public event TSBFTPSServerExceptionEvent OnException
        {
            add
            {
                FOnException = (TSBFTPSServerExceptionEvent)Delegate.Combine(FOnException, value);
            }
            remove
            {
                FOnException = (TSBFTPSServerExceptionEvent)Delegate.Remove(FOnException, value);
            }
        }
        public event TSBFTPSServerCommandUnhandledEvent OnCommandUnhandled
        {
            add
            {
                FOnCommandUnhandled = (TSBFTPSServerCommandUnhandledEvent)Delegate.Combine(FOnCommandUnhandled, value);
            }
            remove
            {
                FOnCommandUnhandled = (TSBFTPSServerCommandUnhandledEvent)Delegate.Remove(FOnCommandUnhandled, value);
            }
        }
        public event TSBFTPSServerSiteCommandEvent OnSiteCommand
        {
            add
            {
                FOnSiteCommand = (TSBFTPSServerSiteCommandEvent)Delegate.Combine(FOnSiteCommand, value);
            }
            remove
            {
                FOnSiteCommand = (TSBFTPSServerSiteCommandEvent)Delegate.Remove(FOnSiteCommand, value);
            }
        }
        public event TSBFTPSServerFileAllocateEvent OnFileAllocate
        {
            add
            {
                FOnFileAllocate = (TSBFTPSServerFileAllocateEvent)Delegate.Combine(FOnFileAllocate, value);
            }
            remove
            {
                FOnFileAllocate = (TSBFTPSServerFileAllocateEvent)Delegate.Remove(FOnFileAllocate, value);
            }
        }
        /// <summary>
        /// Before-events choose a policy: fapDeny returns the permission-denied code at once and
        /// skips the result event, fapUserDefined routes the operation to the matching user event,
        /// and any other value keeps the adapter path.
        /// </summary>
        public event TSBFTPSServerBeforeMakeDirectoryEvent OnBeforeMakeDirectory
        {
            add
            {
                FOnBeforeMakeDirectory = (TSBFTPSServerBeforeMakeDirectoryEvent)Delegate.Combine(FOnBeforeMakeDirectory, value);
            }
            remove
            {
                FOnBeforeMakeDirectory = (TSBFTPSServerBeforeMakeDirectoryEvent)Delegate.Remove(FOnBeforeMakeDirectory, value);
            }
        }
        public event TSBFTPSServerBeforeRemoveDirectoryEvent OnBeforeRemoveDirectory
        {
            add
            {
                FOnBeforeRemoveDirectory = (TSBFTPSServerBeforeRemoveDirectoryEvent)Delegate.Combine(FOnBeforeRemoveDirectory, value);
            }
            remove
            {
                FOnBeforeRemoveDirectory = (TSBFTPSServerBeforeRemoveDirectoryEvent)Delegate.Remove(FOnBeforeRemoveDirectory, value);
            }
        }
        public event TSBFTPSServerBeforeChangeDirectoryEvent OnBeforeChangeDirectory
        {
            add
            {
                FOnBeforeChangeDirectory = (TSBFTPSServerBeforeChangeDirectoryEvent)Delegate.Combine(FOnBeforeChangeDirectory, value);
            }
            remove
            {
                FOnBeforeChangeDirectory = (TSBFTPSServerBeforeChangeDirectoryEvent)Delegate.Remove(FOnBeforeChangeDirectory, value);
            }
        }
        public event TSBFTPSServerBeforeFileListEvent OnBeforeFileList
        {
            add
            {
                FOnBeforeFileList = (TSBFTPSServerBeforeFileListEvent)Delegate.Combine(FOnBeforeFileList, value);
            }
            remove
            {
                FOnBeforeFileList = (TSBFTPSServerBeforeFileListEvent)Delegate.Remove(FOnBeforeFileList, value);
            }
        }
        public event TSBFTPSServerBeforeRequestFileInfoEvent OnBeforeRequestFileInfo
        {
            add
            {
                FOnBeforeRequestFileInfo = (TSBFTPSServerBeforeRequestFileInfoEvent)Delegate.Combine(FOnBeforeRequestFileInfo, value);
            }
            remove
            {
                FOnBeforeRequestFileInfo = (TSBFTPSServerBeforeRequestFileInfoEvent)Delegate.Remove(FOnBeforeRequestFileInfo, value);
            }
        }
        public event TSBFTPSServerBeforeFileRetrieveEvent OnBeforeFileRetrieve
        {
            add
            {
                FOnBeforeFileRetrieve = (TSBFTPSServerBeforeFileRetrieveEvent)Delegate.Combine(FOnBeforeFileRetrieve, value);
            }
            remove
            {
                FOnBeforeFileRetrieve = (TSBFTPSServerBeforeFileRetrieveEvent)Delegate.Remove(FOnBeforeFileRetrieve, value);
            }
        }
        public event TSBFTPSServerBeforeFileStoreEvent OnBeforeFileStore
        {
            add
            {
                FOnBeforeFileStore = (TSBFTPSServerBeforeFileStoreEvent)Delegate.Combine(FOnBeforeFileStore, value);
            }
            remove
            {
                FOnBeforeFileStore = (TSBFTPSServerBeforeFileStoreEvent)Delegate.Remove(FOnBeforeFileStore, value);
            }
        }
        public event TSBFTPSServerBeforeRemoveFileEvent OnBeforeRemoveFile
        {
            add
            {
                FOnBeforeRemoveFile = (TSBFTPSServerBeforeRemoveFileEvent)Delegate.Combine(FOnBeforeRemoveFile, value);
            }
            remove
            {
                FOnBeforeRemoveFile = (TSBFTPSServerBeforeRemoveFileEvent)Delegate.Remove(FOnBeforeRemoveFile, value);
            }
        }
        public event TSBFTPSServerBeforeFileRenameEvent OnBeforeFileRename
        {
            add
            {
                FOnBeforeFileRename = (TSBFTPSServerBeforeFileRenameEvent)Delegate.Combine(FOnBeforeFileRename, value);
            }
            remove
            {
                FOnBeforeFileRename = (TSBFTPSServerBeforeFileRenameEvent)Delegate.Remove(FOnBeforeFileRename, value);
            }
        }
        public event TSBFTPSServerMakeDirectoryEvent OnMakeDirectory
        {
            add
            {
                FOnMakeDirectory = (TSBFTPSServerMakeDirectoryEvent)Delegate.Combine(FOnMakeDirectory, value);
            }
            remove
            {
                FOnMakeDirectory = (TSBFTPSServerMakeDirectoryEvent)Delegate.Remove(FOnMakeDirectory, value);
            }
        }
        public event TSBFTPSServerRemoveDirectoryEvent OnRemoveDirectory
        {
            add
            {
                FOnRemoveDirectory = (TSBFTPSServerRemoveDirectoryEvent)Delegate.Combine(FOnRemoveDirectory, value);
            }
            remove
            {
                FOnRemoveDirectory = (TSBFTPSServerRemoveDirectoryEvent)Delegate.Remove(FOnRemoveDirectory, value);
            }
        }
        public event TSBFTPSServerChangeDirectoryEvent OnChangeDirectory
        {
            add
            {
                FOnChangeDirectory = (TSBFTPSServerChangeDirectoryEvent)Delegate.Combine(FOnChangeDirectory, value);
            }
            remove
            {
                FOnChangeDirectory = (TSBFTPSServerChangeDirectoryEvent)Delegate.Remove(FOnChangeDirectory, value);
            }
        }
        /// <summary>
        /// OnFileList, OnFileListItem and OnFileListClose together make a user-defined listing: a 0
        /// result from OnFileList starts it, items are requested one at a time, and the close event
        /// runs once on completion or abort.
        /// </summary>
        public event TSBFTPSServerFileListEvent OnFileList
        {
            add
            {
                FOnFileList = (TSBFTPSServerFileListEvent)Delegate.Combine(FOnFileList, value);
            }
            remove
            {
                FOnFileList = (TSBFTPSServerFileListEvent)Delegate.Remove(FOnFileList, value);
            }
        }
        public event TSBFTPSServerFileListItemEvent OnFileListItem
        {
            add
            {
                FOnFileListItem = (TSBFTPSServerFileListItemEvent)Delegate.Combine(FOnFileListItem, value);
            }
            remove
            {
                FOnFileListItem = (TSBFTPSServerFileListItemEvent)Delegate.Remove(FOnFileListItem, value);
            }
        }
        public event TSBFTPSServerFileListCloseEvent OnFileListClose
        {
            add
            {
                FOnFileListClose = (TSBFTPSServerFileListCloseEvent)Delegate.Combine(FOnFileListClose, value);
            }
            remove
            {
                FOnFileListClose = (TSBFTPSServerFileListCloseEvent)Delegate.Remove(FOnFileListClose, value);
            }
        }
        public event TSBFTPSServerRequestFileInfoEvent OnRequestFileInfo
        {
            add
            {
                FOnRequestFileInfo = (TSBFTPSServerRequestFileInfoEvent)Delegate.Combine(FOnRequestFileInfo, value);
            }
            remove
            {
                FOnRequestFileInfo = (TSBFTPSServerRequestFileInfoEvent)Delegate.Remove(FOnRequestFileInfo, value);
            }
        }
        /// <summary>
        /// OnFileRetrieve and OnFileStore open user-defined transfers; after a 0 result the session
        /// treats a file as open and calls OnReadFile or OnWriteFile for data and
        /// OnTransferCompleted at the end.
        /// </summary>
        public event TSBFTPSServerFileRetrieveEvent OnFileRetrieve
        {
            add
            {
                FOnFileRetrieve = (TSBFTPSServerFileRetrieveEvent)Delegate.Combine(FOnFileRetrieve, value);
            }
            remove
            {
                FOnFileRetrieve = (TSBFTPSServerFileRetrieveEvent)Delegate.Remove(FOnFileRetrieve, value);
            }
        }
        public event TSBFTPSServerFileStoreEvent OnFileStore
        {
            add
            {
                FOnFileStore = (TSBFTPSServerFileStoreEvent)Delegate.Combine(FOnFileStore, value);
            }
            remove
            {
                FOnFileStore = (TSBFTPSServerFileStoreEvent)Delegate.Remove(FOnFileStore, value);
            }
        }
        /// <summary>
        /// OnReadFile must set Written; returning 0 bytes ends the download, and a nonzero error
        /// code is thrown.
        /// </summary>
        public event TSBFTPSServerReadFileEvent OnReadFile
        {
            add
            {
                FOnReadFile = (TSBFTPSServerReadFileEvent)Delegate.Combine(FOnReadFile, value);
            }
            remove
            {
                FOnReadFile = (TSBFTPSServerReadFileEvent)Delegate.Remove(FOnReadFile, value);
            }
        }
        /// <summary>
        /// OnWriteFile receives each uploaded chunk; a nonzero error code is thrown as
        /// EElSimpleFTPSServerError.
        /// </summary>
        public event TSBFTPSServerWriteFileEvent OnWriteFile
        {
            add
            {
                FOnWriteFile = (TSBFTPSServerWriteFileEvent)Delegate.Combine(FOnWriteFile, value);
            }
            remove
            {
                FOnWriteFile = (TSBFTPSServerWriteFileEvent)Delegate.Remove(FOnWriteFile, value);
            }
        }
        /// <summary>
        /// OnTransferCompleted runs when a user-defined transfer completes, its data connection
        /// closes or it is aborted, always after FOpenedFile has been cleared.
        /// </summary>
        public event TSBFTPSServerTransferCompletedEvent OnTransferCompleted
        {
            add
            {
                FOnTransferCompleted = (TSBFTPSServerTransferCompletedEvent)Delegate.Combine(FOnTransferCompleted, value);
            }
            remove
            {
                FOnTransferCompleted = (TSBFTPSServerTransferCompletedEvent)Delegate.Remove(FOnTransferCompleted, value);
            }
        }
        public event TSBFTPSServerRemoveFileEvent OnRemoveFile
        {
            add
            {
                FOnRemoveFile = (TSBFTPSServerRemoveFileEvent)Delegate.Combine(FOnRemoveFile, value);
            }
            remove
            {
                FOnRemoveFile = (TSBFTPSServerRemoveFileEvent)Delegate.Remove(FOnRemoveFile, value);
            }
        }
        public event TSBFTPSServerFileRenameEvent OnFileRename
        {
            add
            {
                FOnFileRename = (TSBFTPSServerFileRenameEvent)Delegate.Combine(FOnFileRename, value);
            }
            remove
            {
                FOnFileRename = (TSBFTPSServerFileRenameEvent)Delegate.Remove(FOnFileRename, value);
            }
        }
        /// <summary>
        /// Result events run after the operation for every policy except deny and may change
        /// ErrorCode before it goes back to the protocol object.
        /// </summary>
        public event TSBFTPSServerMakeDirectoryResultEvent OnMakeDirectoryResult
        {
            add
            {
                FOnMakeDirectoryResult = (TSBFTPSServerMakeDirectoryResultEvent)Delegate.Combine(FOnMakeDirectoryResult, value);
            }
            remove
            {
                FOnMakeDirectoryResult = (TSBFTPSServerMakeDirectoryResultEvent)Delegate.Remove(FOnMakeDirectoryResult, value);
            }
        }
        public event TSBFTPSServerRemoveDirectoryResultEvent OnRemoveDirectoryResult
        {
            add
            {
                FOnRemoveDirectoryResult = (TSBFTPSServerRemoveDirectoryResultEvent)Delegate.Combine(FOnRemoveDirectoryResult, value);
            }
            remove
            {
                FOnRemoveDirectoryResult = (TSBFTPSServerRemoveDirectoryResultEvent)Delegate.Remove(FOnRemoveDirectoryResult, value);
            }
        }
        public event TSBFTPSServerChangeDirectoryResultEvent OnChangeDirectoryResult
        {
            add
            {
                FOnChangeDirectoryResult = (TSBFTPSServerChangeDirectoryResultEvent)Delegate.Combine(FOnChangeDirectoryResult, value);
            }
            remove
            {
                FOnChangeDirectoryResult = (TSBFTPSServerChangeDirectoryResultEvent)Delegate.Remove(FOnChangeDirectoryResult, value);
            }
        }
        public event TSBFTPSServerRequestFileInfoResultEvent OnRequestFileInfoResult
        {
            add
            {
                FOnRequestFileInfoResult = (TSBFTPSServerRequestFileInfoResultEvent)Delegate.Combine(FOnRequestFileInfoResult, value);
            }
            remove
            {
                FOnRequestFileInfoResult = (TSBFTPSServerRequestFileInfoResultEvent)Delegate.Remove(FOnRequestFileInfoResult, value);
            }
        }
        public event TSBFTPSServerFileRetrieveResultEvent OnFileRetrieveResult
        {
            add
            {
                FOnFileRetrieveResult = (TSBFTPSServerFileRetrieveResultEvent)Delegate.Combine(FOnFileRetrieveResult, value);
            }
            remove
            {
                FOnFileRetrieveResult = (TSBFTPSServerFileRetrieveResultEvent)Delegate.Remove(FOnFileRetrieveResult, value);
            }
        }
        public event TSBFTPSServerFileStoreResultEvent OnFileStoreResult
        {
            add
            {
                FOnFileStoreResult = (TSBFTPSServerFileStoreResultEvent)Delegate.Combine(FOnFileStoreResult, value);
            }
            remove
            {
                FOnFileStoreResult = (TSBFTPSServerFileStoreResultEvent)Delegate.Remove(FOnFileStoreResult, value);
            }
        }
        public event TSBFTPSServerRemoveFileResultEvent OnRemoveFileResult
        {
            add
            {
                FOnRemoveFileResult = (TSBFTPSServerRemoveFileResultEvent)Delegate.Combine(FOnRemoveFileResult, value);
            }
            remove
            {
                FOnRemoveFileResult = (TSBFTPSServerRemoveFileResultEvent)Delegate.Remove(FOnRemoveFileResult, value);
            }
        }
        public event TSBFTPSServerFileRenameResultEvent OnFileRenameResult
        {
            add
            {
                FOnFileRenameResult = (TSBFTPSServerFileRenameResultEvent)Delegate.Combine(FOnFileRenameResult, value);
            }
            remove
            {
                FOnFileRenameResult = (TSBFTPSServerFileRenameResultEvent)Delegate.Remove(FOnFileRenameResult, value);
            }
        }
    }
}
