/*
 * Threads for a simple SSH server that report their end through a shared terminate notification.
 * The main listening thread binds a socket from the owner's settings, polls for connections and
 * hands each one to the owner, which can flag it for rejection. The forwarding listening thread
 * accepts connections on its own socket, wraps each in a forwarding session thread and records it
 * in a list guarded by a shared lock. It then asks the SSH server to open a server forwarding for
 * it. Each session thread removes itself from that list when it ends, which is what lets
 * TerminateThreadList's wait loop finish when the listener shuts down.
 */
using System;
using System.Threading;
using SBBaseClasses;
using SBDumper;
using SBLists;
using SBSharedResource;
using SBSocket;
using SBSSHCommon;
using SBSSHForwardingHandlers;
using SBSSHHandlers;
using SBSSHServer;
using SBThreading;
using SBTypes;
using SBUtils;

namespace SBSimpleSSHServer
{
    /// <summary>
    /// Base for all the server's threads: subclasses put their work in InternalExecute, and Execute
    /// wraps it.
    /// </summary>
    public abstract class TElCustomSessionThread: TElThread
    {
        protected internal TNotifyEvent FOnSessionTerminate;

        protected internal abstract void InternalExecute();

        /// <summary>
        /// The finally raises OnSessionTerminate whether InternalExecute returns or throws, so
        /// listeners such as OnConnectionThreadTerminate always get to unregister the thread.
        /// </summary>
        protected override void Execute()
        {
            try 
            {
                InternalExecute();
            } 
            finally
            {
                if(  FOnSessionTerminate != null  )
                    FOnSessionTerminate(this);
            }
        }

        public event TNotifyEvent OnSessionTerminate
        {
            add
            {
                // Delegate.Remove returns null once the last handler is gone, and the null check
                // in Execute handles that.
                FOnSessionTerminate = System.Delegate.Combine(FOnSessionTerminate, value) as TNotifyEvent;
            }
            remove
            {
                FOnSessionTerminate = System.Delegate.Remove(FOnSessionTerminate, value) as TNotifyEvent;
            }
        }

        public TElCustomSessionThread(bool CreateSuspended): base(CreateSuspended)
        {
        }
    }

    /// <summary>
    /// Only Address and Port are exposed; the constructor sets them to an empty string and 0, and
    /// the other fields keep their default zero or null values here.
    /// </summary>
    public class TElSimpleSSHServerConnectionInfo: TSBDisposableBase
    {
        protected internal string FAddress;
        protected internal int FPort;
        protected internal int FEncryptionAlgorithmCS;
        protected internal int FEncryptionAlgorithmSC;
        protected internal int FEncryptionKeyBitsCS;
        protected internal int FEncryptionKeyBitsSC;
        protected internal int FMacAlgorithmCS;
        protected internal int FMacAlgorithmSC;
        protected internal int FCompressionAlgorithmCS;
        protected internal int FCompressionAlgorithmSC;
        protected internal int FKexAlgorithm;
        protected internal int FKexBits;
        protected internal int FPublicKeyAlgorithm;
        protected internal short FVersion;
        protected internal string FClientSoftwareName;
        protected internal string FKexLines;
        protected internal long FTotalBytesSent;
        protected internal long FTotalBytesReceived;

        public TElSimpleSSHServerConnectionInfo(): base()
        {
            FAddress = "";
            FPort = 0;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public string Address
        {
            get { return FAddress; }
        }

        public int Port
        {
            get { return FPort; }
        }
    }

    public class TElSimpleSSHServerListeningThread: TElCustomSessionThread
    {
        protected internal TElSimpleSSHServer FOwner;
        protected internal TElSocket FSocket;
        /// <summary>
        /// Copies host, port, data port range, IPv6 and dual-stack settings from the owner into the
        /// listen binding, so Owner must be set first; a nonzero result from Bind or Listen throws
        /// with the same message.
        /// </summary>
        protected internal void InitSocket()
        {
            FSocket.ListenBinding.LocalIntfAddress = FOwner.Host;
            FSocket.ListenBinding.Port = FOwner.Port;
            FSocket.ListenBinding.PortRangeFrom = FOwner.DataPortRangeFrom;
            FSocket.ListenBinding.PortRangeTo = FOwner.DataPortRangeTo;
            FSocket.UseIPv6 = FOwner.UseIPv6;
            FSocket.ListenBinding.DualStack = FOwner.SocketSettings.DualStack;
            if (FSocket.Bind() != 0)
                throw new EElSSHError("Failed to bind server socket");
            if (FSocket.Listen() != 0)
                throw new EElSSHError("Failed to bind server socket");
        }

        protected internal override void InternalExecute()
        {
            // The socket is created for each run and freed in the outer finally, even when
            // InitSocket throws.
            FSocket = new TElSocket();
            try
            {
                try {
                    InitSocket();
                    try
                    {
                        while (!Terminated)
                        {
                            TElSocket Accepted = null;
                            // The loop depends on Accepted staying null when no connection
                            // arrives, so Terminated is checked again on each pass.
                            FSocket.Accept(1, ref Accepted);
                            if (Accepted != null)
                            {
                                // HandleNewConnection sets this flag to refuse the connection; a
                                // refused socket is closed and freed here, while an accepted one
                                // is left to the owner.
                                bool ConnectionDoesntPassMinerThreadsRestrictions = false;
                                FOwner.HandleNewConnection(Accepted, ref ConnectionDoesntPassMinerThreadsRestrictions);
                                try
                                {
                                    if (ConnectionDoesntPassMinerThreadsRestrictions)
                                    {
                                        Accepted.Close(true);
                                        object tempObject;
                                        tempObject = Accepted;
                                        SBUtils.__Global.FreeAndNil(ref tempObject);
                                        Accepted = (TElSocket)tempObject;
                                    }
                                }
                                catch (Exception E)
                                {
                                    // DefaultExceptionHandler decides whether the error is
                                    // rethrown; if it returns false, the error is dropped and the
                                    // accept loop goes on.
                                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                                        throw;
                                }
                            }
                            Thread.Sleep(1);
                        }
                    }
                    finally
                    {
                        FSocket.Close(true);
                    }
                }
                catch (Exception E)
                {
                    // An error that is swallowed here ends the thread quietly, and Execute still
                    // raises the terminate notification.
                    if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                        throw;
                }
            }
            finally
            {
                object tempObject;
                tempObject = FSocket;
                SBUtils.__Global.FreeAndNil(ref tempObject);
                FSocket = (TElSocket)tempObject;
            }
        }

        /// <summary>
        /// Must be assigned before the thread runs, since InitSocket and the accept loop read it.
        /// </summary>
        public TElSimpleSSHServer Owner
        {
            set { FOwner = value; }
        }

        public TElSimpleSSHServerListeningThread(bool CreateSuspended): base(CreateSuspended)
        {
        }
    }

    public class TElSimpleSSHServerForwardingListeningThread: TElCustomSessionThread
    {
        protected internal TElSocket FSocket;
        protected internal TElSSHServer FSSHServer;
        protected internal TElSharedResource FForwardingsAccess;
        protected internal ArrayList FForwardings;
        protected internal TElSimpleSSHServer FOwner;

        /// <summary>
        /// Attached to every session thread; taking the write lock to remove the thread keeps the
        /// list consistent with the locked reads in TerminateThreadList.
        /// </summary>
        protected internal void OnConnectionThreadTerminate(object Sender)
        {
            FForwardingsAccess.WaitToWrite();
            try
            {
                FForwardings.Remove(Sender);
            }
            finally
            {
                FForwardingsAccess.Done();
            }
        }
        protected internal override void InternalExecute()
        {
            // Bind and Listen run before the logging try, so a failure here leaves InternalExecute
            // as an exception; the forwarding list is still empty at that point.
            if (FSocket.Bind() != 0)
                throw new EElSSHError("Failed to bind server socket");
            if (FSocket.Listen() != 0)
                throw new EElSSHError("Failed to bind server socket");

            try
            {
                try
                {
                    while (!Terminated)
                    {
                        TElSocket Accepted = null;
                        FSocket.Accept(1, ref Accepted);
                        if (Accepted != null)
                        {
                            // Each accepted socket takes on the owner's socket settings before it
                            // is wrapped.
                            Accepted.ApplySettings(FOwner.SocketSettings);
                            TElSimpleSSHServerForwardingSessionThread ConnectionThread = new TElSimpleSSHServerForwardingSessionThread(Accepted);
                            // The terminate handler is attached and the thread is listed before
                            // OpenServerForwarding receives it, so the thread is tracked from the
                            // moment it is handed on.
                            ConnectionThread.OnSessionTerminate += new TNotifyEvent(OnConnectionThreadTerminate);
                            FForwardingsAccess.WaitToWrite();
                            try
                            {
                                FForwardings.Add(ConnectionThread);
                            }
                            finally
                            {
                                FForwardingsAccess.Done();
                            }
                            // Passes the accepted socket's bound and peer addresses and ports,
                            // with the session thread as the last argument.
                            FSSHServer.OpenServerForwarding(Accepted.BoundAddress, Accepted.BoundPort, 
                                Accepted.Address, Accepted.Port, 
                                ConnectionThread);
                        }
                        SBThreading.__Global.Sleep(1);
                    }
                }
                finally
                {
                    FSocket.Close(true);
                }
            }
            catch (Exception E)
            {
                // Errors are only logged, and only when a dumper exists with a level other than
                // none; otherwise they are dropped silently.
                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != TSBDumperDetailLevel.ddlNone)
                    SBDumper.__Global.Dumper.WriteException(TSBDumperDetailLevel.ddlDebug, "SSHServer", "SBSimpleSSHServer",
                        "TElSimpleSSHServerForwardingListeningThread", "InternalExecute", E);
            }
            // Reached on a normal exit and after a logged error; it blocks until every session
            // thread has removed itself from FForwardings.
            __Global.TerminateThreadList(FForwardings, FForwardingsAccess);
        }

        /// <summary>
        /// Created suspended, so Socket must be configured and Owner and SSHServer assigned before
        /// the thread is resumed.
        /// </summary>
        public TElSimpleSSHServerForwardingListeningThread(): base(true)
        {
            FSocket = new TElSocket();
            FForwardingsAccess = new TElSharedResource();
            FForwardings = new ArrayList();
        }

        public TElSimpleSSHServer Owner
        {
            set { FOwner = value; }
        }

        public TElSocket Socket
        {
            get { return FSocket; }
        }

        public TElSSHServer SSHServer
        {
            set { FSSHServer = value; }
        }
    }

    public class TElSimpleSSHServerForwardingSessionThread: TElCustomSessionThread
    {
        protected internal TElBuiltinServerTCPForwardingSSHSubsystemHandler FHandler;
        protected internal TElSSHTunnelConnection FConnection;
        protected internal TElSocket FSocket;

        /// <summary>
        /// The handler polls this callback, so calling Terminate on the session thread makes the
        /// running handler stop.
        /// </summary>
        protected internal void OnHandlerTerminateCheck(object Sender, ref bool Terminate)
        {
            Terminate = Terminated;
        }

        protected internal override void InternalExecute()
        {
            // FConnection must already be set through Connection, because the handler is built
            // from it when the thread starts.
            FHandler = new TElBuiltinServerTCPForwardingSSHSubsystemHandler(FConnection, true);
            FHandler.Socket = FSocket;
            try
            {
                FHandler.OnTerminateRequest += new TSBSSHSubsystemHandlerTerminateRequest(OnHandlerTerminateCheck);
                FHandler.Run();
            }
            finally
            {
                // The handler is freed whether Run returns or throws.
                FHandler.Free();
            }
        }

        /// <summary>
        /// The socket given here is passed to the handler in InternalExecute.
        /// </summary>
        public TElSimpleSSHServerForwardingSessionThread(TElSocket Socket): base(true)
        {
            FSocket = Socket;
        }

        public TElSSHTunnelConnection Connection
        {
            set { FConnection = value; }
        }

        public TElBuiltinServerTCPForwardingSSHSubsystemHandler Handler
        {
            get { return FHandler; }
        }

        public TElSocket Socket
        {
            get { return FSocket; }
        }
    }

    public class __Global
    {

        /// <summary>
        /// Works in two phases: first it signals every listed thread under a read lock, then it
        /// polls the list's count every millisecond until it reaches zero. For example, with two
        /// listed session threads that each remove themselves on ending, the count goes 2, 1, 0 and
        /// the loop exits. A thread that never leaves the list keeps this method waiting forever.
        /// </summary>
        internal static void TerminateThreadList(ArrayList ThreadList, TElSharedResource Lock)
        {
            Lock.WaitToRead();
            try
            {
                // Holding the read lock blocks removals during this loop, so the indexes stay
                // valid. TElThread entries get Terminate, TElSSHSubsystemThread entries get Abort,
                // and any other entry is skipped.
                for (int i = 0; i <= ThreadList.Count - 1; i++)
                {
                    object tempObject;
                    tempObject = ThreadList[i];
                    if (tempObject is TElThread)
                        ((TElThread)tempObject).Terminate();
                    else if (tempObject is TElSSHSubsystemThread)
                        ((TElSSHSubsystemThread)tempObject).Abort();
                }
            }
            finally
            {
                Lock.Done();
            }

            int Count;
            while (true)
            {
                // The lock is released before each sleep so that terminating threads can take the
                // write lock and remove themselves.
                Lock.WaitToRead();
                try
                {
                    Count = ThreadList.Count;
                }
                finally
                {
                    Lock.Done();
                }
                if (Count > 0)
                {
                    Thread.Sleep(1);
                }
                else
                    break;
            }
        }
    }
}
