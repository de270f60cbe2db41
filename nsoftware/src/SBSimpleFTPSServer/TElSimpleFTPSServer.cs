/*
 * Runs an FTP/FTPS server that listens on one port and serves each accepted client on its own
 * session thread. Start binds and listens on a socket, then hands it to a listening thread. That
 * thread's new-connection callback asks OnBeforeNewConnection whether to reject. If not, it builds
 * a session thread, copies in the server's settings, TLS template, message table and current event
 * handlers, registers the session in FSessionThreads and resumes it. When a session closes,
 * HandleSessionThreadClose raises OnCloseConnection and drops it from the list. Code that reads or
 * changes that list takes FSharedResource around it. Stop terminates everything and waits for the
 * list to empty; Dispose stops first, then frees what it owns.
 */
using System;
using System.Threading;
using SBConstants;
using SBUtils;
using SBX509;
using SBSimpleSSLServer;
using SBSessionPool;
using SBSSLCommon;
using SBSSLServer;
using SBCustomCertStorage;
using SBPKCS11CertStorage;
using SBLists;
using SBWinCertStorage;
using System.Collections.Generic;
using SBDiskFSAdapter;
using SBFTPSServer;
using SBStringList;
using SBCustomFSAdapter;
using SBSocket;
using SBFTPSCommon;
using SBBaseClasses;
using SBSharedResource;

namespace SBSimpleFTPSServer
{
    /// <summary>
    /// Holds the server's configuration and the registry of live sessions. Most settings are copied
    /// into a session only when its connection is accepted. A later change to a plain value such as
    /// RootDirectory, the speed limits or the timeouts reaches only sessions accepted after the
    /// change. Host, Port and UseIPv6 are read only by Start.
    /// </summary>
    public class TElSimpleFTPSServer : TSBComponentBase
    {

        /// <summary>
        /// Guards Dispose so its cleanup body runs at most once, even if Dispose is called again.
        /// </summary>
        protected internal bool FDisposed;
        protected internal string FHost;
        /// <summary>
        /// Passed unchanged to every new session as its PassiveModeAddress. The constructor sets it
        /// to an empty string.
        /// </summary>
        protected internal string FPassiveModeHost;
        /// <summary>
        /// Chooses each session's ListenAddress. When non-empty it wins; when empty or null, the
        /// session uses the address its control socket is bound to.
        /// </summary>
        protected internal string FDataHost;
        protected internal int FPort;
        protected internal bool FUseIPv6;
        /// <summary>
        /// The two range bounds are copied to each session as they are; both start at 0 in the
        /// constructor.
        /// </summary>
        protected internal int FDataPortRangeFrom;
        protected internal int FDataPortRangeTo;
        protected internal bool FAutoAdjustPortAddress;
        /// <summary>
        /// Defaults come from the constructor. SessionTimeout and HandshakeTimeout are cast to uint
        /// when copied into a session.
        /// </summary>
        protected internal int FSessionTimeout;
        protected internal int FHandshakeTimeout;
        protected internal int FSocketTimeout;
        /// <summary>
        /// Set to true only after Start has bound, listened and resumed the listener. Stop clears
        /// it only after every session has left FSessionThreads.
        /// </summary>
        protected internal bool FActive;
        protected internal bool FUseUTF8;
        protected internal bool FImplicitSSL;
        protected internal bool FAllowAnonymous;
        /// <summary>
        /// Created by Start with FreeOnTerminate set, so the thread frees itself. Stop calls
        /// Terminate and then simply drops this reference.
        /// </summary>
        protected internal TElSimpleFTPSServerListeningThread FListeningThread;
        /// <summary>
        /// Live session threads. Entries are added on accept and removed by the close callback or
        /// by Stop. The methods that touch the list take FSharedResource around it.
        /// </summary>
        protected internal ArrayList FSessionThreads;
        protected internal TElFTPSServerMessageTable FMessageTable;
        /// <summary>
        /// Reader/writer lock. Adding and removing sessions use WaitToWrite; the lookup and listing
        /// methods use WaitToRead. Each wait is paired with Done in a finally block.
        /// </summary>
        protected internal TElSharedResource FSharedResource;
        protected internal string FRootDirectory;
        protected internal int FIncomingSpeedLimit;
        protected internal int FOutgoingSpeedLimit;
        protected internal bool FReadOnly;
        protected internal TElFTPSUsers FUsers;
        /// <summary>
        /// Template for TLS parameters. The certificate storage, session pool and client
        /// authentication setters write into it. Each new session copies from it through
        /// AssignTLSParamsFromTemplate.
        /// </summary>
        protected internal TElSSLServer FTplServer;
        /// <summary>
        /// Last session id handed out. It is incremented before use under the write lock, so the
        /// first session gets 1, the next 2, and so on.
        /// </summary>
        protected internal long FCurSessionId;
        /// <summary>
        /// Only stored and returned by the accessors below; the constructor sets its starting
        /// value.
        /// </summary>
        protected internal int FSecurityOptions;
        /// <summary>
        /// CurrentFSAdapter returns FFileSystemAdapter when it is set, and otherwise falls back to
        /// this disk adapter, which the server creates and frees.
        /// </summary>
        protected internal TElCustomFileSystemAdapter FDefaultFSAdapter;
        protected internal TElCustomFileSystemAdapter FFileSystemAdapter;

        /// <summary>
        /// Handler fields for the public events below. The connection events are raised by this
        /// class; the others are attached to each session at accept time.
        /// </summary>
        protected internal TSBSimpleFTPSServerBeforeNewConnectionEvent FOnBeforeNewConnection;
        protected internal TSBSimpleFTPSServerNewConnectionEvent FOnNewConnection;
        protected internal TSBSimpleFTPSServerCloseConnectionEvent FOnCloseConnection;
        protected internal TSBSimpleFTPSServerAuthAttemptEvent FOnAuthAttempt;
        protected internal TSBFTPSServerCommandReceivedEvent FOnCommandReceived;
        protected internal TSBFTPSServerCommandProcessedEvent FOnCommandProcessed;
        protected internal TSBFTPSServerTransferProgressEvent FOnTransferProgress;
        protected internal TSBFTPSServerExceptionEvent FOnSessionException;
        protected internal TSBFTPSServerCommandUnhandledEvent FOnCommandUnhandled;
        protected internal TSBFTPSServerSiteCommandEvent FOnSiteCommand;
        protected internal TSBFTPSServerBeforeSendReplyEvent FOnBeforeSendReply;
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
        /// Consulted by CreateServerObject, which lets a handler supply the server object.
        /// </summary>
        protected internal TSBSimpleFTPSServerGetServerObjectEvent FOnGetServerObject;

        /// <summary>
        /// Handed to each session as OutgoingLocalBinding. Created in the constructor and freed in
        /// Dispose.
        /// </summary>
        protected internal TElClientSocketBinding FLocalBinding;
        /// <summary>
        /// Applied to every accepted socket before its session is built. Start also reads its
        /// DualStack flag for the listening socket.
        /// </summary>
        protected internal TElSocketSettings FSocketSettings;

        /// <summary>
        /// Callback from the listening thread for each accepted socket. Rejected sockets get no
        /// session. Otherwise a session is built and registered under the write lock, announced
        /// through OnNewConnection, and only then resumed.
        /// </summary>
        protected internal void HandleListenerNewConnection(System.Object Sender, TElSocket Socket, ref bool Reject)
        {
            TElSimpleFTPSServerSessionThread FTPSn = null;
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "HandleListenerNewConnection", "Calling DoBeforeNewConnection");
            }
            // DoBeforeNewConnection resets Reject to false first, so only an OnBeforeNewConnection
            // handler can turn a connection away.
            DoBeforeNewConnection(Socket, ref Reject);
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "HandleListenerNewConnection", "Reject: " + SBUtils.__Global.SBBoolToStr(Reject));
            }
            if (!(Reject))
            {
                // The write lock keeps the id increment and the list insert atomic, both against
                // other accepts and against the list readers.
                FSharedResource.WaitToWrite();
                try
                {
                    // Settings go onto the socket before the session thread wraps it, so the
                    // session starts with them already in place.
                    Socket.ApplySettings(FSocketSettings);
                    FTPSn = new TElSimpleFTPSServerSessionThread(Socket, this);
                    // The thread frees itself when it ends. The server only removes its reference,
                    // which happens in HandleSessionThreadClose.
                    FTPSn.FreeOnTerminate = true;
                    // This hook is what removes a finished session from FSessionThreads; Stop's
                    // final wait loop depends on it.
                    FTPSn.OnClose += HandleSessionThreadClose;
                    // Each += copies the server's current delegate, which may be null, into the
                    // session. A handler added to or removed from the server later does not change
                    // sessions that are already running.
                    FTPSn.OnAuthAttempt += FOnAuthAttempt;
                    FTPSn.OnCommandReceived += FOnCommandReceived;
                    FTPSn.OnCommandProcessed += FOnCommandProcessed;
                    FTPSn.OnCommandUnhandled += FOnCommandUnhandled;
                    FTPSn.OnTransferProgress += FOnTransferProgress;
                    FTPSn.OnException += FOnSessionException;
                    FTPSn.OnSiteCommand += FOnSiteCommand;
                    FTPSn.OnBeforeSendReply += FOnBeforeSendReply;
                    FTPSn.OnFileAllocate += FOnFileAllocate;
                    FTPSn.OnBeforeMakeDirectory += FOnBeforeMakeDirectory;
                    FTPSn.OnBeforeRemoveDirectory += FOnBeforeRemoveDirectory;
                    FTPSn.OnBeforeChangeDirectory += FOnBeforeChangeDirectory;
                    FTPSn.OnBeforeFileList += FOnBeforeFileList;
                    FTPSn.OnBeforeRequestFileInfo += FOnBeforeRequestFileInfo;
                    FTPSn.OnBeforeFileRetrieve += FOnBeforeFileRetrieve;
                    FTPSn.OnBeforeFileStore += FOnBeforeFileStore;
                    FTPSn.OnBeforeRemoveFile += FOnBeforeRemoveFile;
                    FTPSn.OnBeforeFileRename += FOnBeforeFileRename;
                    FTPSn.OnMakeDirectory += FOnMakeDirectory;
                    FTPSn.OnRemoveDirectory += FOnRemoveDirectory;
                    FTPSn.OnChangeDirectory += FOnChangeDirectory;
                    FTPSn.OnFileList += FOnFileList;
                    FTPSn.OnFileListItem += FOnFileListItem;
                    FTPSn.OnFileListClose += FOnFileListClose;
                    FTPSn.OnRequestFileInfo += FOnRequestFileInfo;
                    FTPSn.OnFileRetrieve += FOnFileRetrieve;
                    FTPSn.OnFileStore += FOnFileStore;
                    FTPSn.OnReadFile += FOnReadFile;
                    FTPSn.OnWriteFile += FOnWriteFile;
                    FTPSn.OnTransferCompleted += FOnTransferCompleted;
                    FTPSn.OnRemoveFile += FOnRemoveFile;
                    FTPSn.OnFileRename += FOnFileRename;
                    FTPSn.OnMakeDirectoryResult += FOnMakeDirectoryResult;
                    FTPSn.OnRemoveDirectoryResult += FOnRemoveDirectoryResult;
                    FTPSn.OnChangeDirectoryResult += FOnChangeDirectoryResult;
                    FTPSn.OnRequestFileInfoResult += FOnRequestFileInfoResult;
                    FTPSn.OnFileRetrieveResult += FOnFileRetrieveResult;
                    FTPSn.OnFileStoreResult += FOnFileStoreResult;
                    FTPSn.OnRemoveFileResult += FOnRemoveFileResult;
                    FTPSn.OnFileRenameResult += FOnFileRenameResult;
                    // Example: with DataHost set to a configured address, every session listens
                    // for data on it. With DataHost empty, a client that reached the server
                    // through one interface gets that interface as the data address.
                    if (FDataHost != null && FDataHost.Length > 0)
                    {
                        FTPSn.ListenAddress = FDataHost;
                    }
                    else
                    {
                        FTPSn.ListenAddress = Socket.BoundAddress;
                    }

                    FTPSn.PassiveModeAddress = FPassiveModeHost;
                    FTPSn.AllowAnonymous = AllowAnonymous;
                    // The casts to uint mean the int properties are passed through as unsigned
                    // values.
                    FTPSn.SessionTimeout = (uint)SessionTimeout;
                    FTPSn.HandshakeTimeout = (uint)HandshakeTimeout;
                    FTPSn.FTPSServer.MessageTable = FMessageTable;
                    FTPSn.FTPSServer.ImplicitSSL = FImplicitSSL;
                    // TLS settings are copied from the template at accept time, so later template
                    // changes affect only new sessions.
                    FTPSn.FTPSServer.AssignTLSParamsFromTemplate(FTplServer);
                    FTPSn.FTPSServer.UseUTF8 = FUseUTF8;
                    FTPSn.RootDirectory = RootDirectory;
                    FTPSn.IncomingSpeedLimit = FIncomingSpeedLimit;
                    FTPSn.OutgoingSpeedLimit = FOutgoingSpeedLimit;
                    FTPSn.DataPortRangeFrom = FDataPortRangeFrom;
                    FTPSn.DataPortRangeTo = FDataPortRangeTo;
                    FTPSn.AutoAdjustPortAddress = FAutoAdjustPortAddress;
                    FTPSn.OutgoingLocalBinding = FLocalBinding;
                    // Ids keep growing for the server's whole life. Stop does not reset them, so
                    // ids are never reused by a later Start.
                    FCurSessionId = FCurSessionId + 1;
                    FTPSn.SessionId = FCurSessionId;
                    FSessionThreads.Add(FTPSn);
                }
                finally
                {
                    // The lock is released before the user's OnNewConnection handler and before
                    // the thread resumes, so the handler runs without the lock held.
                    FSharedResource.Done();
                    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
                    {
                        SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                            , "TElSimpleFTPSServer", "HandleListenerNewConnection", "Calling DoNewConnection");
                    }
                    // Raised before Resume, so the handler sees the session before the thread is
                    // allowed to run.
                    DoNewConnection(FTPSn);
                    FTPSn.Resume();
                }
            }
        }

        /// <summary>
        /// Close callback of each session thread. OnCloseConnection is raised while the session is
        /// still listed; the session is then removed under the write lock. Stop polls for the list
        /// to reach zero, which relies on this method.
        /// </summary>
        protected internal void HandleSessionThreadClose(System.Object Sender)
        {
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "HandleSessionThreadClose", "Calling DoCloseConnection");
            }
            DoCloseConnection(Sender as TElSimpleFTPSServerSessionThread);
            FSharedResource.WaitToWrite();
            try
            {
                FSessionThreads.Remove(Sender);
            }
            finally
            {
                FSharedResource.Done();
            }

        }

        /// <summary>
        /// Raises OnBeforeNewConnection with the client's remote IP address and remote port. With
        /// no handler, every connection is accepted.
        /// </summary>
        protected internal void DoBeforeNewConnection(TElSocket Socket, ref bool Reject)
        {
            // Cleared first so that any earlier value passed in by the caller cannot reject a
            // connection.
            Reject = false;
            if (FOnBeforeNewConnection != null)
            {
                FOnBeforeNewConnection(this, Socket.RemoteIPAddress, Socket.Port, ref Reject);
            }
        }

        /// <summary>
        /// Raised once per accepted session, after registration and before the session thread
        /// resumes.
        /// </summary>
        protected internal void DoNewConnection(TElSimpleFTPSServerSessionThread Session)
        {
            if (FOnNewConnection != null)
            {
                FOnNewConnection(this, Session);
            }
        }

        /// <summary>
        /// Sender is cast with as, so a sender of another type reaches the handler as null.
        /// </summary>
        protected internal void DoCloseConnection(TElSimpleFTPSServerSessionThread Session)
        {
            if (FOnCloseConnection != null)
            {
                FOnCloseConnection(this, Session);
            }
        }

        /// <summary>
        /// Returns whatever an OnGetServerObject handler assigns to Result. With no handler, or one
        /// that leaves Result untouched, the result is null. Being virtual, a subclass can supply
        /// the object instead.
        /// </summary>
        protected internal virtual TElFTPSServer CreateServerObject()
        {
            TElFTPSServer Result = null;
            if (FOnGetServerObject != null)
            {
                FOnGetServerObject(this, ref Result);
            }
            return Result;
        }

        /// <summary>
        /// Example: with no adapter assigned this returns the disk adapter made in the constructor.
        /// Once FFileSystemAdapter is non-null, that adapter is returned instead.
        /// </summary>
        protected internal TElCustomFileSystemAdapter CurrentFSAdapter()
        {
            TElCustomFileSystemAdapter Result;
            if (FFileSystemAdapter == null)
            {
                Result = FDefaultFSAdapter;
            }
            else
            {
                Result = FFileSystemAdapter;
            }

            return Result;
        }

        /// <summary>
        /// Stops a running server before freeing anything. Stop returns only once FSessionThreads
        /// is empty, so no session still holds the list or the lock when they are freed.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            // Repeated Dispose calls skip both the cleanup and the base call.
            if (!(FDisposed))
            {
                try
                {
                    if (Disposing)
                    {
                        if (FActive)
                        {
                            Stop();
                        }

                        // FreeAndNil takes an object by ref, so each field is routed through
                        // ObjectToFree and cast back. Each field is left holding what FreeAndNil
                        // left in the variable.
                        object ObjectToFree = FUsers;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FUsers = (TElFTPSUsers)ObjectToFree;
                        ObjectToFree = FSessionThreads;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FSessionThreads = (ArrayList)ObjectToFree;
                        ObjectToFree = FDefaultFSAdapter;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FDefaultFSAdapter = (TElCustomFileSystemAdapter)ObjectToFree;
                        ObjectToFree = FLocalBinding;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FLocalBinding = (TElClientSocketBinding)ObjectToFree;
                        ObjectToFree = FMessageTable;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FMessageTable = (TElFTPSServerMessageTable)ObjectToFree;
                        ObjectToFree = FSocketSettings;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FSocketSettings = (TElSocketSettings)ObjectToFree;
                        ObjectToFree = FTplServer;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FTplServer = (TElSSLServer)ObjectToFree;
                        // The shared lock is freed last, after everything that could still be
                        // using it.
                        ObjectToFree = FSharedResource;
                        SBUtils.__Global.FreeAndNil(ref ObjectToFree);
                        FSharedResource = (TElSharedResource)ObjectToFree;
                        // SuppressFinalize is called only on the explicit-dispose path, after all
                        // owned objects are freed.
                        GC.SuppressFinalize(this);
                    }
                    // Set even when Disposing is false, so a later explicit Dispose does no
                    // cleanup.
                    FDisposed = true;
                }
                finally
                {
                    // In finally so the base class is disposed even if Stop or one of the frees
                    // throws.
                    base.Dispose(Disposing);
                }
            }
        }

        /// <summary>
        /// Read-only; only Start and Stop change it.
        /// </summary>
        public bool Active
        {
            get
            {
                return FActive;
            }
        }

        /// <summary>
        /// The same settings object is applied to every accepted socket. Changes made through it
        /// reach sockets accepted later.
        /// </summary>
        public TElSocketSettings SocketSettings
        {
            get
            {
                return FSocketSettings;
            }
        }

        /// <summary>
        /// Exposes the TLS template directly. Edits to it are picked up by sessions accepted
        /// afterwards.
        /// </summary>
        public TElSSLServer TplServer
        {
            get
            {
                return FTplServer;
            }
        }

        /// <summary>
        /// Write-only; forwards to the template, so it affects only sessions accepted afterwards.
        /// </summary>
        public bool ClientAuthentication
        {
            set
            {
                SetClientAuthentication(value);
            }
        }

        /// <summary>
        /// Write-only; forwards to the template in the same way as ClientAuthentication.
        /// </summary>
        public TSBAuthenticationLevel AuthenticationLevel
        {
            set
            {
                SetAuthenticationLevel(value);
            }
        }

        /// <summary>
        /// Backed by FSecurityOptions through the Get/Set pair below.
        /// </summary>
        public int SecurityOptions
        {
            get
            {
                return GetSecurityOptions();
            }
            set
            {
                SetSecurityOptions(value);
            }
        }

        /// <summary>
        /// Write-only; the storage object is handed to the template, not copied here.
        /// </summary>
        public TElCustomCertStorage CertStorage
        {
            set
            {
                SetCertStorage(value);
            }
        }

        /// <summary>
        /// Write-only pass-through to the template's SessionPool.
        /// </summary>
        public TElSessionPool SessionPool
        {
            set
            {
                SetSessionPool(value);
            }
        }

        /// <summary>
        /// Like the other template setters below, this writes straight into FTplServer. Running
        /// sessions keep the parameters they copied when they were accepted.
        /// </summary>
        public void SetClientAuthentication(bool Value)
        {
            FTplServer.ClientAuthentication = Value;
        }

        public void SetAuthenticationLevel(TSBAuthenticationLevel Value)
        {
            FTplServer.AuthenticationLevel = Value;
        }

        public void SetCertStorage(TElCustomCertStorage Value)
        {
            FTplServer.CertStorage = Value;
        }

        public void SetSessionPool(TElSessionPool Value)
        {
            FTplServer.SessionPool = Value;
        }

        /// <summary>
        /// Returns the stored value; the server adds no defaults or checks of its own here.
        /// </summary>
        public int GetSecurityOptions()
        {
            int Result = new int();
            Result = FSecurityOptions;
            return Result;
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public void SetSecurityOptions(int Value)
        {
            FSecurityOptions = Value;
        }

        /// <summary>
        /// Local interface address the listening socket binds to. Read only by Start, so a change
        /// needs a restart to take effect. The constructor sets it to an empty string.
        /// </summary>
        public string Host
        {
            get
            {
                return FHost;
            }
            set
            {
                FHost = value;
            }
        }

        /// <summary>
        /// Copied into each session as PassiveModeAddress when it is accepted.
        /// </summary>
        public string PassiveModeHost
        {
            get
            {
                return FPassiveModeHost;
            }
            set
            {
                FPassiveModeHost = value;
            }
        }

        /// <summary>
        /// See FDataHost: an empty value makes sessions fall back to the control socket's bound
        /// address.
        /// </summary>
        public string DataHost
        {
            get
            {
                return FDataHost;
            }
            set
            {
                FDataHost = value;
            }
        }

        /// <summary>
        /// Listening port, read only by Start. The constructor's default, 21, is the standard FTP
        /// control port.
        /// </summary>
        public int Port
        {
            get
            {
                return FPort;
            }
            set
            {
                FPort = value;
            }
        }

        /// <summary>
        /// Copied to each new session; no check is made that From is not greater than To.
        /// </summary>
        public int DataPortRangeFrom
        {
            get
            {
                return FDataPortRangeFrom;
            }
            set
            {
                FDataPortRangeFrom = value;
            }
        }

        public int DataPortRangeTo
        {
            get
            {
                return FDataPortRangeTo;
            }
            set
            {
                FDataPortRangeTo = value;
            }
        }

        /// <summary>
        /// Read only by Start when it configures the listening socket.
        /// </summary>
        public bool UseIPv6
        {
            get
            {
                return FUseIPv6;
            }
            set
            {
                FUseIPv6 = value;
            }
        }

        /// <summary>
        /// Stored as int, but cast to uint when a session is configured.
        /// </summary>
        public int SessionTimeout
        {
            get
            {
                return FSessionTimeout;
            }
            set
            {
                FSessionTimeout = value;
            }
        }

        public int HandshakeTimeout
        {
            get
            {
                return FHandshakeTimeout;
            }
            set
            {
                FHandshakeTimeout = value;
            }
        }

        /// <summary>
        /// Read-only here; its value comes from the constructor.
        /// </summary>
        public int SocketTimeout
        {
            get
            {
                return FSocketTimeout;
            }
        }

        /// <summary>
        /// Copied to each new session as its RootDirectory. The constructor sets it to an empty
        /// string.
        /// </summary>
        public string RootDirectory
        {
            get
            {
                return FRootDirectory;
            }
            set
            {
                FRootDirectory = value;
            }
        }

        /// <summary>
        /// Stored and returned as given.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return FReadOnly;
            }
            set
            {
                FReadOnly = value;
            }
        }

        /// <summary>
        /// Write-only; the value is copied to each new session's IncomingSpeedLimit. The default is
        /// 0.
        /// </summary>
        public int IncomingSpeedLimit
        {
            set
            {
                FIncomingSpeedLimit = value;
            }
        }

        /// <summary>
        /// Write-only; copied to each new session's OutgoingSpeedLimit. The default is 0.
        /// </summary>
        public int OutgoingSpeedLimit
        {
            set
            {
                FOutgoingSpeedLimit = value;
            }
        }

        /// <summary>
        /// Copied to each new session through this property when the session is accepted.
        /// </summary>
        public bool AllowAnonymous
        {
            get
            {
                return FAllowAnonymous;
            }
            set
            {
                FAllowAnonymous = value;
            }
        }

        /// <summary>
        /// Copied to each session's FTPSServer.ImplicitSSL when it is accepted; false by default.
        /// </summary>
        public bool ImplicitSSL
        {
            get
            {
                return FImplicitSSL;
            }
            set
            {
                FImplicitSSL = value;
            }
        }

        /// <summary>
        /// Copied to each session's FTPSServer.UseUTF8; the constructor turns it on.
        /// </summary>
        public bool UseUTF8
        {
            get
            {
                return FUseUTF8;
            }
            set
            {
                FUseUTF8 = value;
            }
        }

        /// <summary>
        /// The user list is owned by the server and freed in Dispose; callers edit it in place.
        /// </summary>
        public TElFTPSUsers Users
        {
            get
            {
                return FUsers;
            }
        }

        /// <summary>
        /// Sets every default, creates the owned helpers (session list, message table, lock,
        /// binding, disk adapter, users, TLS template, socket settings) and clears every handler.
        /// </summary>
        public TElSimpleFTPSServer(TSBComponentBase AOwner)
            : base()
        {
            FDisposed = false;
            FActive = false;
            FImplicitSSL = false;
            FAllowAnonymous = false;
            // UTF-8 is on by default, unlike ImplicitSSL and AllowAnonymous.
            FUseUTF8 = true;
            FPort = 21;
            FDataPortRangeFrom = 0;
            FDataPortRangeTo = 0;
            FPassiveModeHost = "";
            FAutoAdjustPortAddress = false;
            FUseIPv6 = false;
            FHost = "";
            FDataHost = "";
            // Default timeouts; they are passed to each session as is, apart from the uint cast.
            FSessionTimeout = 360000;
            FHandshakeTimeout = 20000;
            FSocketTimeout = 60000;
            FListeningThread = null;
            FSessionThreads = new ArrayList();
            FMessageTable = new TElFTPSServerMessageTable();
            // The message table is filled with its defaults at once, and every session shares this
            // one table.
            FMessageTable.SetDefaults();
            FSharedResource = new TElSharedResource();
            FRootDirectory = "";
            FIncomingSpeedLimit = 0;
            FOutgoingSpeedLimit = 0;
            FFileSystemAdapter = null;
            FCurSessionId = 0;
            // The starting value is stored only; this class does not interpret it.
            FSecurityOptions = 63;
            FLocalBinding = new TElClientSocketBinding();
            // The disk adapter is the fallback that CurrentFSAdapter returns while no other
            // adapter is assigned.
            FDefaultFSAdapter = new TElDiskFileSystemAdapter();
            FOnBeforeNewConnection = null;
            FOnNewConnection = null;
            FOnCloseConnection = null;
            FOnAuthAttempt = null;
            FOnCommandReceived = null;
            FOnCommandProcessed = null;
            FOnTransferProgress = null;
            FOnCommandUnhandled = null;
            FOnSiteCommand = null;
            FOnBeforeSendReply = null;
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
            // FUsers and FSocketSettings are created with a null owner; the server frees them
            // itself in Dispose.
            FUsers = new TElFTPSUsers(null);
            FTplServer = new TElSSLServer();
            FSocketSettings = new TElSocketSettings(null);
        }

        /// <summary>
        /// Parameterless form; delegates to the main constructor with a null owner.
        /// </summary>
        public TElSimpleFTPSServer()
            : this(null)
        {
        }

        /// <summary>
        /// Checks the licence, stops any running instance, then binds and listens before starting
        /// the listening thread. If Bind or Listen fails, it throws and the server stays inactive.
        /// </summary>
        public void Start()
        {
            SBUtils.__Global.CheckLicenseKey();
            // Throws a licence error only when a key is set and the package check fails. With no
            // key set, this test does not throw.
            if (SBUtils.__Global.SwSLicenseKeySet() && !SBUtils.__Global.SwSPackageIncluded(10))
            {
                throw new EElLicenseError("Your ZalreNo license key doesn\'t enable the requested functionality. Please check if you have a license for the components that you are trying to use.");
            }
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "Start", "Starting server");
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "Start", "Host: " + FHost);
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "Start", "Port: " + SBStrUtils.__Global.IntToStr(FPort));
            }
            // Calling Start on a running server restarts it, so at most one listener runs at a
            // time.
            if (Active)
            {
                Stop();
            }
            TElSocket S = new TElSocket();
            S.SocketType = 0;
            // An empty Host is passed to the binding unchanged.
            S.ListenBinding.LocalIntfAddress = FHost;
            S.ListenBinding.Port = FPort;
            S.UseIPv6 = FUseIPv6;
            S.ListenBinding.DualStack = FSocketSettings.DualStack;
            if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
            {
                SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                    , "TElSimpleFTPSServer", "Start", "UseIPv6: " + SBUtils.__Global.SBBoolToStr(UseIPv6));
            }

            // Bind and Listen report success as 0. Any other value raises an error before a
            // listening thread or FActive is touched.
            if (0 != (S.Bind()))
            {
                throw (new EElSimpleFTPSServerError("Failed to bind server socket"));
            }
            else if (0 != (S.Listen()))
            {
                throw (new EElSimpleFTPSServerError("Failed to listen on server socket"));
            }

            // The new-connection callback is wired before the socket is handed over and the thread
            // resumed, so no accepted socket can arrive without a handler.
            FListeningThread = new TElSimpleFTPSServerListeningThread(this);
            FListeningThread.FreeOnTerminate = true;
            FListeningThread.OnNewConnection += new TSBSimpleFTPSListenerNewConnectionEvent(HandleListenerNewConnection);
            FListeningThread.Socket = S;
            FListeningThread.Resume();
            // Set last, so a failure above leaves Active false.
            FActive = true;
        }

        /// <summary>
        /// Does nothing when inactive. Otherwise it terminates the listener, asks each session to
        /// terminate, removes entries that never ran, and polls until the close callbacks have
        /// emptied the list.
        /// </summary>
        public void Stop()
        {
            if (Active)
            {
                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != 0)
                {
                    SBDumper.__Global.Dumper.WriteString(SBDumper.TSBDumperDetailLevel.ddlDebug, "FTPSServer", "SBSimpleFTPSServer"
                        , "TElSimpleFTPSServer", "Stop", "Stoping server");
                }
                // Terminating the listener first stops new sessions being added while the loops
                // below run.
                FListeningThread.Terminate();
                FListeningThread = null;
                // First pass under the write lock: Terminate only signals each session. The
                // sessions remove themselves later through HandleSessionThreadClose.
                FSharedResource.WaitToWrite();
                int I;
                try
                {
                    int _stop = FSessionThreads.Count - 1;
                    I = 0;
                    if (I <= _stop)
                    {
                        int _stop_ = _stop + 1;
                        do
                        {
                            (FSessionThreads[I] as TElSimpleFTPSServerSessionThread).Terminate();
                            I = I + 1;
                        }
                        while (!(I == _stop_));
                    }
                }
                finally
                {
                    FSharedResource.Done();
                }
                FSharedResource.WaitToWrite();
                try
                {
                    I = 0;
                    while (I < FSessionThreads.Count)
                    {
                        if (!((FSessionThreads[I] as TElSimpleFTPSServerSessionThread).Executed))
                        {
                            FSessionThreads.Remove(FSessionThreads[I]);
                        }
                        else
                        {
                            I++;
                        }
                    }
                }
                finally
                {
                    FSharedResource.Done();
                }
                // Polls every 10 ms under the read lock. The lock is released before sleeping, so
                // closing sessions can take the write lock to remove themselves.
                for (; ; )
                {
                    FSharedResource.WaitToRead();
                    try
                    {
                        if (FSessionThreads.Count == 0)
                        {
                            break;
                        }
                    }
                    finally
                    {
                        FSharedResource.Done();
                    }
                    Thread.Sleep(10);
                }
                // Cleared only once every session has left the list.
                FActive = false;
            }
        }

        /// <summary>
        /// Finds the session whose SessionId matches and has it fill Info and CertChain. An unknown
        /// id, or an empty list, throws "Wrong connection ID". The throw happens inside the try, so
        /// the read lock is still released.
        /// </summary>
        public void GetConnectionInfo(long ConnectionID, SBSSLServer.TElSimpleSSLServerConnectionInfo Info, TElMemoryCertStorage CertChain)
        {
            int I;
            bool Found = false;
            FSharedResource.WaitToRead();
            try
            {
                int _stop = FSessionThreads.Count - 1;
                I = 0;
                if (I <= _stop)
                {
                    int _stop_ = _stop + 1;
                    do
                    {
                        if (ConnectionID == (FSessionThreads[I] as TElSimpleFTPSServerSessionThread).SessionId)
                        {
                            (FSessionThreads[I] as TElSimpleFTPSServerSessionThread).GetConnectionInfo(Info, CertChain);
                            Found = true;
                            break;
                        }
                        I = I + 1;
                    }
                    while (!(I == _stop_));
                }
                if (!(Found))
                {
                    throw (new EElSimpleFTPSServerError("Wrong connection ID"));
                }
            }
            finally
            {
                FSharedResource.Done();
            }
        }

        /// <summary>
        /// Appends one line per live session to SL without clearing it. Each line is the session
        /// id, remote address and remote port joined by "|". Example: session 3 whose client uses
        /// port 51234 gives "3|", then the address, then "|51234".
        /// </summary>
        public void ListClients(TElStringList SL)
        {
            FSharedResource.WaitToRead();
            try
            {
                int _stop = FSessionThreads.Count - 1;
                for (int I = 0;
                    I <= _stop; I++)
                {
                    TElSimpleFTPSServerSessionThread Client = FSessionThreads[I] as TElSimpleFTPSServerSessionThread;
                    SL.Add(SBStrUtils.__Global.IntToStr(Client.FSessionId) + "|" + Client.FRemoteAddress + "|"
                        + SBStrUtils.__Global.IntToStr(Client.FRemotePort));
                }
            }
            finally
            {
                FSharedResource.Done();
            }
        }

        /// <summary>
        /// Asks the session with the matching id to terminate and throws "Wrong connection ID" when
        /// none matches. It only takes the read lock because the list itself is not changed here;
        /// the session leaves the list later through its close callback.
        /// </summary>
        public void DropClient(long ConnectionID, bool Forced)
        {
            int I;
            bool Found = false;
            FSharedResource.WaitToRead();
            try
            {
                int _stop = FSessionThreads.Count - 1;
                I = 0;
                if (I <= _stop)
                {
                    int _stop_ = _stop + 1;
                    do
                    {
                        if (ConnectionID == (FSessionThreads[I] as TElSimpleFTPSServerSessionThread).SessionId)
                        {
                            (FSessionThreads[I] as TElSimpleFTPSServerSessionThread).Terminate();
                            Found = true;
                            break;
                        }
                        I = I + 1;
                    }
                    while (!(I == _stop_));
                }
                if (!(Found))
                {
                    throw (new EElSimpleFTPSServerError("Wrong connection ID"));
                }
            }
            finally
            {
                FSharedResource.Done();
            }
        }

        /// <summary>
        /// Raised on the accept path for every incoming socket, before any session exists. Setting
        /// Reject to true drops the connection.
        /// </summary>
        public event TSBSimpleFTPSServerBeforeNewConnectionEvent OnBeforeNewConnection
        {
            add
            {
                FOnBeforeNewConnection = (TSBSimpleFTPSServerBeforeNewConnectionEvent)Delegate.Combine(FOnBeforeNewConnection
                    , value);
            }
            remove
            {
                FOnBeforeNewConnection = (TSBSimpleFTPSServerBeforeNewConnectionEvent)Delegate.Remove(FOnBeforeNewConnection
                    , value);
            }
        }

        /// <summary>
        /// Raised with the new session after it is registered and before it starts running.
        /// </summary>
        public event TSBSimpleFTPSServerNewConnectionEvent OnNewConnection
        {
            add
            {
                FOnNewConnection = (TSBSimpleFTPSServerNewConnectionEvent)Delegate.Combine(FOnNewConnection, value);
            }
            remove
            {
                FOnNewConnection = (TSBSimpleFTPSServerNewConnectionEvent)Delegate.Remove(FOnNewConnection, value);
            }
        }

        /// <summary>
        /// Raised from the close callback while the session is still in FSessionThreads.
        /// </summary>
        public event TSBSimpleFTPSServerCloseConnectionEvent OnCloseConnection
        {
            add
            {
                FOnCloseConnection = (TSBSimpleFTPSServerCloseConnectionEvent)Delegate.Combine(FOnCloseConnection, value);
            }
            remove
            {
                FOnCloseConnection = (TSBSimpleFTPSServerCloseConnectionEvent)Delegate.Remove(FOnCloseConnection, value);
            }
        }

        /// <summary>
        /// Session-level event: the combined delegate is copied into each session when it is
        /// accepted. Adding or removing a handler here does not change sessions already running.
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
        /// Like OnAuthAttempt, attached to each session only at accept time.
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

        /// <summary>
        /// Copied into each new session as OnBeforeSendReply; running sessions keep the delegate
        /// they got.
        /// </summary>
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

        /// <summary>
        /// Copied into each new session as OnCommandProcessed at accept time.
        /// </summary>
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

        /// <summary>
        /// Each session gets this delegate as its OnException, so session errors surface here.
        /// </summary>
        public event TSBFTPSServerExceptionEvent OnSessionException
        {
            add
            {
                FOnSessionException = (TSBFTPSServerExceptionEvent)Delegate.Combine(FOnSessionException, value);
            }
            remove
            {
                FOnSessionException = (TSBFTPSServerExceptionEvent)Delegate.Remove(FOnSessionException, value);
            }
        }

        /// <summary>
        /// The Before* events below follow the same pattern: the delegate held here when a client
        /// connects is what that client's session uses.
        /// </summary>
        public event TSBFTPSServerBeforeMakeDirectoryEvent OnBeforeMakeDirectory
        {
            add
            {
                FOnBeforeMakeDirectory = (TSBFTPSServerBeforeMakeDirectoryEvent)Delegate.Combine(FOnBeforeMakeDirectory
                    , value);
            }
            remove
            {
                FOnBeforeMakeDirectory = (TSBFTPSServerBeforeMakeDirectoryEvent)Delegate.Remove(FOnBeforeMakeDirectory
                    , value);
            }
        }

        public event TSBFTPSServerBeforeRemoveDirectoryEvent OnBeforeRemoveDirectory
        {
            add
            {
                FOnBeforeRemoveDirectory = (TSBFTPSServerBeforeRemoveDirectoryEvent)Delegate.Combine(FOnBeforeRemoveDirectory
                    , value);
            }
            remove
            {
                FOnBeforeRemoveDirectory = (TSBFTPSServerBeforeRemoveDirectoryEvent)Delegate.Remove(FOnBeforeRemoveDirectory
                    , value);
            }
        }

        public event TSBFTPSServerBeforeChangeDirectoryEvent OnBeforeChangeDirectory
        {
            add
            {
                FOnBeforeChangeDirectory = (TSBFTPSServerBeforeChangeDirectoryEvent)Delegate.Combine(FOnBeforeChangeDirectory
                    , value);
            }
            remove
            {
                FOnBeforeChangeDirectory = (TSBFTPSServerBeforeChangeDirectoryEvent)Delegate.Remove(FOnBeforeChangeDirectory
                    , value);
            }
        }

        /// <summary>
        /// Copied to each new session as OnBeforeFileList.
        /// </summary>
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
                FOnBeforeRequestFileInfo = (TSBFTPSServerBeforeRequestFileInfoEvent)Delegate.Combine(FOnBeforeRequestFileInfo
                    , value);
            }
            remove
            {
                FOnBeforeRequestFileInfo = (TSBFTPSServerBeforeRequestFileInfoEvent)Delegate.Remove(FOnBeforeRequestFileInfo
                    , value);
            }
        }

        /// <summary>
        /// Copied to each new session as OnBeforeFileRetrieve.
        /// </summary>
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

        /// <summary>
        /// Copied to each new session as OnBeforeFileStore.
        /// </summary>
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

        /// <summary>
        /// The operation events from here on are also copied into each session at accept time.
        /// </summary>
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
        /// Copied with OnFileListItem and OnFileListClose; a session receives all three as they
        /// stood when it was accepted.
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
        /// Copied to each new session as OnReadFile; the server does not call it directly.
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
        /// Copied to each new session as OnWriteFile.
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
        /// Copied to each new session as OnTransferCompleted.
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
        /// The *Result events below are also copied into each session at accept time; the server
        /// never raises them itself.
        /// </summary>
        public event TSBFTPSServerMakeDirectoryResultEvent OnMakeDirectoryResult
        {
            add
            {
                FOnMakeDirectoryResult = (TSBFTPSServerMakeDirectoryResultEvent)Delegate.Combine(FOnMakeDirectoryResult, value);
            }
            remove
            {
                FOnMakeDirectoryResult = (TSBFTPSServerMakeDirectoryResultEvent)Delegate.Remove(FOnMakeDirectoryResult
                    , value);
            }
        }

        public event TSBFTPSServerRemoveDirectoryResultEvent OnRemoveDirectoryResult
        {
            add
            {
                FOnRemoveDirectoryResult = (TSBFTPSServerRemoveDirectoryResultEvent)Delegate.Combine(FOnRemoveDirectoryResult
                    , value);
            }
            remove
            {
                FOnRemoveDirectoryResult = (TSBFTPSServerRemoveDirectoryResultEvent)Delegate.Remove(FOnRemoveDirectoryResult
                    , value);
            }
        }

        public event TSBFTPSServerChangeDirectoryResultEvent OnChangeDirectoryResult
        {
            add
            {
                FOnChangeDirectoryResult = (TSBFTPSServerChangeDirectoryResultEvent)Delegate.Combine(FOnChangeDirectoryResult
                    , value);
            }
            remove
            {
                FOnChangeDirectoryResult = (TSBFTPSServerChangeDirectoryResultEvent)Delegate.Remove(FOnChangeDirectoryResult
                    , value);
            }
        }

        public event TSBFTPSServerRequestFileInfoResultEvent OnRequestFileInfoResult
        {
            add
            {
                FOnRequestFileInfoResult = (TSBFTPSServerRequestFileInfoResultEvent)Delegate.Combine(FOnRequestFileInfoResult
                    , value);
            }
            remove
            {
                FOnRequestFileInfoResult = (TSBFTPSServerRequestFileInfoResultEvent)Delegate.Remove(FOnRequestFileInfoResult
                    , value);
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

        /// <summary>
        /// The last session-level event; like the rest, it reaches only sessions accepted after a
        /// handler is added.
        /// </summary>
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
