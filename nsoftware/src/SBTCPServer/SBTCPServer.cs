/*
 * Runs a multithreaded TCP server. HandleNewConnection takes each newly accepted socket, applies
 * the socket settings and builds a per-connection session thread through the abstract
 * CreateSessionThread. It registers that thread in both an ordered list and a map keyed by the
 * decimal thread id, and only then resumes it. Each session thread polls its socket, feeds data to
 * a transport and enforces handshake and idle timeouts; its OnSessionTerminate event is wired to a
 * handler that drops it from both collections. One reader/writer resource guards the collections,
 * and deactivation stops the listener before waiting for every session to deregister. The SSL
 * variant drives a TElSSLServer configured from its owner, an environment class keeps
 * Diffie-Hellman parameters behind its own write lock, and a struct holds session secrets that
 * Cleanup releases.
 */
using System;
using System.Threading;

using SBBaseClasses;
using SBCustomCertStorage;
using SBDictionary;
using SBDumper;
using SBEncoding;
using SBLists;
using SBPublicKeyCrypto;
using SBSharedResource;
using SBSocket;
using SBSSLCommon;
using SBSSLServer;
using SBStringList;
using SBStrUtils;
using SBTCPServer;
using SBThreading;
using SBTypes;
using SBUtils;
using SBX509;

namespace SBTCPServer
{
	// ---------------------------------------------------------
	// TCP server
	// ---------------------------------------------------------

	public abstract class TElTCPServer : TSBDisposableBase
	{

		// ------------------------------------------------------------------------------
		protected internal TElTCPListeningThread FListeningThread;

		// ------------------------------------------------------------------------------
		protected internal ArrayList FConnections;

		// ------------------------------------------------------------------------------
		protected internal TElDictionary FConnectionsMap;

		// ------------------------------------------------------------------------------
		protected internal TElSharedResource FConnectionsAccess;

		// ------------------------------------------------------------------------------
		protected internal long FCurrentThreadId;

		// ------------------------------------------------------------------------------
		protected internal string FHost;

		// ------------------------------------------------------------------------------
		protected internal int FPort;

		// ------------------------------------------------------------------------------
		protected internal int FPortRangeFrom;

		// ------------------------------------------------------------------------------
		protected internal int FPortRangeTo;

		// ------------------------------------------------------------------------------
		protected internal TElSocketSettings FSocketSettings;

		// ------------------------------------------------------------------------------
		protected internal int FSessionTimeout;

		// ------------------------------------------------------------------------------
		protected internal int FHandshakeTimeout;

		// ------------------------------------------------------------------------------
		protected internal int FSocketTimeout;

		// ------------------------------------------------------------------------------
		protected internal bool FUseIPv6;

		// ------------------------------------------------------------------------------
		protected internal int FIncomingSpeedLimit;

		// ------------------------------------------------------------------------------
		protected internal int FOutgoingSpeedLimit;

        // ------------------------------------------------------------------------------
        protected internal TSBOpenConnectionEvent FOnOpenConnection;
        // ----------------------------------------------------------------------------
        protected internal TSBCloseConnectionEvent FOnCloseConnection;

		// ------------------------------------------------------------------------------
		protected internal TSBTCPServerAcceptEvent FOnAccept;
		// ------------------------------------------------------------------------------
        protected internal TSBTCPServerConnectEvent FOnConnect;
        // ------------------------------------------------------------------------------
        protected internal TSBTCPServerDisconnectEvent FOnDisconnect;
		// ------------------------------------------------------------------------------
		protected internal TSBTCPServerInternalExceptionEvent FOnException;

		// ------------------------------------------------------------------------------
		protected internal abstract TElTCPServerClientThread CreateSessionThread();

		// ------------------------------------------------------------------------------
		protected internal void TerminateConnectionThreads()
		{

			// Terminates every session thread, then blocks until all of them have deregistered.
			// Nothing here removes entries; the wait relies on each thread's OnSessionTerminate
			// handler, HandleTerminateConnection, taking it out of FConnections.
			int i;
			object O;
			int C;

			// A read lock is enough for this first pass because Terminate only flags each thread
			// and does not change the list. Entries that are not TElThread are skipped.
			FConnectionsAccess.WaitToRead();
			try
			{
				for (int stop_1 = (FConnections.Count) - 1, i_ = 0; i_ <= stop_1; i_++)
				{
					i = i_;
					O = FConnections[i];
					if (O is TElThread)
						(O as TElThread).Terminate();
				}
			}
			finally
			{
				FConnectionsAccess.Done();
			}
			// The count is read under a short read lock on each pass so that exiting threads can
			// take the write lock in HandleTerminateConnection between checks. Holding the lock
			// across the whole wait would block them, and the count would never reach zero.
			do
			{
				FConnectionsAccess.WaitToRead();
				try
				{
					C = FConnections.Count;
				}
				finally
				{
					FConnectionsAccess.Done();
				}

				// Pauses 1 ms between polls only while sessions remain; with an empty list the
				// loop exits after a single check.
				if (C > 0)
					Thread.Sleep(1);
			} while (C != 0);
		}

		// ------------------------------------------------------------------------------
		protected internal void HandleNewConnection(TElSocket NewSocket, ref bool Reject)
		{
			TElTCPServer Self = this;
			// Reject is cleared first, so it ends up true only when an OnAccept handler sets
			// Accept to false. In that case nothing else happens: no id is consumed, no thread is
			// created, and the socket is left to the caller.
			Reject = false;
			if (FOnAccept != null)
			{
				bool Accept = true;
				FOnAccept(this, NewSocket, ref Accept);
				if (!Accept)
				{
					Reject = true;
					return;
				}
			}

			// The id counter advances only for accepted sockets and starts from 0, so the first
			// session gets id 1, the second id 2, and so on. A rejected socket leaves the counter
			// unchanged.
			FCurrentThreadId++;

			// The socket settings and both speed limits are applied to each socket at accept time,
			// so later changes to them affect only connections accepted afterwards.
			NewSocket.ApplySettings(FSocketSettings);
			NewSocket.IncomingSpeedLimit = FIncomingSpeedLimit;
			NewSocket.OutgoingSpeedLimit = FOutgoingSpeedLimit;
#pragma warning disable 219
            TElTCPServerClientThread SessionThread;
#pragma warning restore 219
			// The subclass supplies the concrete session thread. It is fully configured here and
			// only started by Resume at the very end.
			SessionThread = CreateSessionThread();

			// Owner must be set before Setup, because the SSL session's Setup reads all of its TLS
			// options from the owner.
			SessionThread.Owner = this;
			SessionThread.Socket = NewSocket;

			// Timeouts are copied into each session, so changing the server's values later does
			// not reach sessions that already exist.
			SessionThread.SessionTimeout = Self.SessionTimeout;
			SessionThread.HandshakeTimeout = Self.HandshakeTimeout;

			SessionThread.ThreadId = FCurrentThreadId;

			// The session's OnSessionTerminate event is routed to HandleTerminateConnection, which
			// removes the session from both the list and the map.
			SessionThread.OnSessionTerminate += HandleTerminateConnection;

			SessionThread.Setup();

			// The thread is registered under the write lock before it runs, so
			// TerminateConnectionThreads and CloseClient can see it from the moment it starts.
			FConnectionsAccess.WaitToWrite();
			try
			{
				FConnections.Add(SessionThread);

				// The map key is the decimal text of the id; for example, id 12 is stored under
				// "12". CloseClient and GetClientThreadByIDNoLock build the same key to find it.
				FConnectionsMap.Add(SBStrUtils.__Global.IntToStr(FCurrentThreadId), SessionThread);
			}
			finally
			{
				FConnectionsAccess.Done();
			}

			// OnConnect fires after registration but before Resume, so the handler runs on the
			// calling thread before the session processes any data.
			if (FOnConnect != null)
				FOnConnect(this, FCurrentThreadId, NewSocket);

			// Resume is the last step, after Setup, registration and OnConnect have all completed.
			SessionThread.Resume();
		}


		// ------------------------------------------------------------------------------
		protected internal void HandleTerminateConnection(object Sender)
		{

			// OnDisconnect is raised before the write lock is taken. The handler can therefore
			// still find the session in the list and map, and it runs without this method holding
			// the lock.
			if (FOnDisconnect != null)
				FOnDisconnect(Sender);

			FConnectionsAccess.WaitToWrite();
			try
			{
				FConnections.Remove(Sender);

				// Sender is cast to the session type to read its id, which rebuilds the map key in
				// the same decimal form used at registration.
				long T = (Sender as TElTCPServerClientThread).ThreadId;

				FConnectionsMap.Remove(SBStrUtils.__Global.IntToStr(T));
			}
			finally
			{
				FConnectionsAccess.Done();
			}
		}

		// ------------------------------------------------------------------------------
		protected internal void HandleException(Exception Ex)
		{

			// Reports exceptions that session threads catch; with no handler attached, they are
			// dropped here.
			if (FOnException != null)
				FOnException(this, Ex);
		}

		// ------------------------------------------------------------------------------
		protected internal TElTCPServerClientThread GetClientThreadByIDNoLock(int ID)
		{
			// Takes no lock of its own, so the map must not change while this runs; the caller
			// holds FConnectionsAccess. An unknown id, or an entry that is not a session thread,
			// yields null.
			object O = null;
			TElTCPServerClientThread Result;
			
			if (FConnectionsMap.TryGetValue(SBStrUtils.__Global.IntToStr(ID), ref O))
				Result = O as TElTCPServerClientThread;
			else
				Result = null;
			return Result;
		}

		// ------------------------------------------------------------------------------
		protected internal bool GetActive()
		{
			// The server counts as active exactly while a listening thread object exists;
			// SetActive creates and frees it.
			bool Result = FListeningThread != null;

			return Result;
		}

		// ------------------------------------------------------------------------------
		protected internal virtual void SetActive(bool Value)
		{
			TElTCPServer Self = this;

			// Switching on when already active, or off when already inactive, does nothing.
			if (Value && !Self.Active)
			{
				FListeningThread = new TElTCPListeningThread(true);
				// Owner is assigned before Resume, so the listening thread never runs without its
				// server.
				FListeningThread.Owner = this;

				FListeningThread.Resume();
			}
			else if (!Value && Self.Active)
			{
				// Shutdown order: stop the listener and wait for it so no new sessions arrive,
				// free it so Active reads false, then terminate and wait out the existing
				// sessions.
				FListeningThread.Terminate();
				FListeningThread.WaitFor();
				// FreeAndNil works through a ref object, so the field is copied out and the nulled
				// value is copied back.
				object __tmpObject8 = FListeningThread;
				SBUtils.__Global.FreeAndNil(ref __tmpObject8);
				FListeningThread = (TElTCPListeningThread)__tmpObject8;
				Self.TerminateConnectionThreads();
			}
		}

		// ------------------------------------------------------------------------------
		protected internal int GetBoundPort()
		{
			int Result;
			// Returns the listener's bound port while active, and 0 when inactive.
			if (FListeningThread != null)
				Result = FListeningThread.BoundPort;
			else
				Result = 0;
			return Result;
		}


		// ------------------------------------------------------------------------------
		// ---------------------------------------------------------
		// TElTCPServer methods
		// ---------------------------------------------------------
		public TElTCPServer()
			: base()
		{
			FHost = "0.0.0.0";
			FPort = 80;
			FSessionTimeout = 360000;
			FHandshakeTimeout = 30000;
			FCurrentThreadId = 0;
			FSocketTimeout = 60000;
			FUseIPv6 = false;

			FConnections = new ArrayList();
			FConnectionsMap = new TElDictionary();

			// One reader/writer resource guards both FConnections and FConnectionsMap. Every add
			// and remove in this class updates the two together under the write lock.
			FConnectionsAccess = new TElSharedResource();

			// The settings object starts from a null argument and is applied to each accepted
			// socket in HandleNewConnection.
			FSocketSettings = new TElSocketSettings(null);
		}

		// ------------------------------------------------------------------------------
		public override void Destroy()
		{
			TElTCPServer Self = this;
			// Deactivating stops the listener and waits out the sessions; the following
			// TerminateConnectionThreads call also covers sessions present while the server was
			// not active.
			if (Self.Active)
				Self.Active = false;

			Self.TerminateConnectionThreads();
			// The collections, the settings and finally the lock are freed only after all sessions
			// have deregistered, because exiting sessions still take FConnectionsAccess and touch
			// both collections.
			object __tmpObject0 = FConnections;
			SBUtils.__Global.FreeAndNil(ref __tmpObject0);
			FConnections = (ArrayList)__tmpObject0;
			object __tmpObject1 = FConnectionsMap;
			SBUtils.__Global.FreeAndNil(ref __tmpObject1);
			FConnectionsMap = (TElDictionary)__tmpObject1;
			SBUtils.__Global.ReleaseString(ref FHost);
			object __tmpObject2 = FSocketSettings;
			SBUtils.__Global.FreeAndNil(ref __tmpObject2);
			FSocketSettings = (TElSocketSettings)__tmpObject2;
			object __tmpObject3 = FConnectionsAccess;
			SBUtils.__Global.FreeAndNil(ref __tmpObject3);
			FConnectionsAccess = (TElSharedResource)__tmpObject3;

			base.Destroy();
		}

		// ---------------------------------------------------------
		public bool CloseClient(int ThreadId, bool Forced)
		{
			object O = null;
			bool Result;
			// Builds the same decimal key as HandleNewConnection, so ThreadId 5 is looked up as
			// "5". Returns false when no session has that id.
			string Key = SBStrUtils.__Global.IntToStr(ThreadId);
			// A write lock is needed because the session is removed from both collections right
			// here, rather than waiting for its own termination handler.
			FConnectionsAccess.WaitToWrite();
			try
			{
				if (FConnectionsMap.TryGetValue(Key, ref O))
				{
					// The session thread closes its own transport when it leaves its loop.
					(O as TElTCPServerClientThread).FCloseForced = Forced;
					(O as TElTCPServerClientThread).Terminate();

					// Terminate only flags the thread, so the entry is removed while the thread
					// may still be running. FCloseForced is read when the thread exits to choose
					// between a forced and a graceful close.
					FConnections.Remove(O);
					FConnectionsMap.Remove(Key);

					Result = true;
				}
				else
					Result = false;
			}
			finally
			{
				FConnectionsAccess.Done();
			}
			return Result;
		}

		// ---------------------------------------------------------
		public void ListClients(TElStringList SL)
		{
			// Appends one line per session in list order, without clearing SL first, in the form
			// id|address|port. For example, id 3 on port 51234 gives "3|" followed by the address
			// and "|51234".
			FConnectionsAccess.WaitToRead();
			int i;
			TElTCPServerClientThread T;
			try
			{
				for (int stop_1 = (FConnections.Count) - 1, i_ = 0; i_ <= stop_1; i_++)
				{
					i = i_;
					T = FConnections[i] as TElTCPServerClientThread;
					SL.Add(SBStrUtils.__Global.IntToStr(T.ThreadId) + "|" + T.Address + "|" + SBStrUtils.__Global.IntToStr(T.Port));
				}
			}
			finally
			{
				FConnectionsAccess.Done();
			}
		}

		// ---------------------------------------------------------
		// TElTCPServer properties
		// ---------------------------------------------------------

		// ------------------------------------------------------------------------------
		public TElSocketSettings SocketSettings
		{
			// Returns the live settings object, so changes made to it apply to sockets accepted
			// afterwards.
			get { return FSocketSettings; }
		}

		// ------------------------------------------------------------------------------
		public bool Active
		{
			get
			{
				TElTCPServer Self = this;
				return Self.GetActive(); 
			}

			set
			{
				// Setting this starts or stops the server through SetActive. When stopping, it
				// blocks until the listener and all sessions have finished.
				SetActive(value);
			}
		}

		public event TSBTCPServerAcceptEvent OnAccept
		{
			// Handlers are combined into a multicast delegate. HandleNewConnection passes one
			// Accept variable by ref through all of them, so later handlers see earlier choices
			// and the last value written decides.
			add { FOnAccept = Delegate.Combine(FOnAccept, value) as TSBTCPServerAcceptEvent; }
			remove { FOnAccept = Delegate.Remove(FOnAccept, value) as TSBTCPServerAcceptEvent; }
		}

		public event TSBTCPServerConnectEvent OnConnect
		{
			// Raised from HandleNewConnection with the new id and socket, before the session
			// thread starts.
			add { FOnConnect = Delegate.Combine(FOnConnect, value) as TSBTCPServerConnectEvent; }
			remove { FOnConnect = Delegate.Remove(FOnConnect, value) as TSBTCPServerConnectEvent; }
		}

		public event TSBTCPServerDisconnectEvent OnDisconnect
		{
			// Raised from HandleTerminateConnection with the session thread as the only argument.
			add { FOnDisconnect = Delegate.Combine(FOnDisconnect, value) as TSBTCPServerDisconnectEvent; }
			remove { FOnDisconnect = Delegate.Remove(FOnDisconnect, value) as TSBTCPServerDisconnectEvent; }
		}

        public event TSBOpenConnectionEvent OnOpenConnection
        {
            // Raised by each session's DoSrvOpen once its transport reports the connection open.
            add { FOnOpenConnection = Delegate.Combine(FOnOpenConnection, value) as TSBOpenConnectionEvent; }
            remove { FOnOpenConnection = Delegate.Remove(FOnOpenConnection, value) as TSBOpenConnectionEvent; }
        }

        public event TSBCloseConnectionEvent OnCloseConnection
        {
            // Raised by each session's DoSrvClose with the close reason, after the socket has been
            // closed gracefully if it was still connected.
            add { FOnCloseConnection = Delegate.Combine(FOnCloseConnection, value) as TSBCloseConnectionEvent; }
			remove { FOnCloseConnection = Delegate.Remove(FOnCloseConnection, value) as TSBCloseConnectionEvent; }
		}


		// ------------------------------------------------------------------------------
		public event TSBTCPServerInternalExceptionEvent OnException
		{
			// Receives exceptions that session threads catch in their loop or in their cleanup.
			add { FOnException = Delegate.Combine(FOnException, value) as TSBTCPServerInternalExceptionEvent; }
			remove { FOnException = Delegate.Remove(FOnException, value) as TSBTCPServerInternalExceptionEvent; }
		}


		// ------------------------------------------------------------------------------
		public int Port
		{
			get { return FPort; }
			set { FPort = value; }
		}

		// ------------------------------------------------------------------------------
		public int BoundPort
		{
			get 
			{ 
				TElTCPServer Self = this;
				return Self.GetBoundPort(); 
			}
		}

		// ------------------------------------------------------------------------------
		public string Host
		{
			get { return FHost; }
			set { FHost = value; }
		}

		// ------------------------------------------------------------------------------
		public int PortRangeFrom
		{
			get { return FPortRangeFrom; }
			set { FPortRangeFrom = value; }
		}

		// ------------------------------------------------------------------------------

        public int PortRangeTo
        {
            set { FPortRangeTo = value; }
            get { return FPortRangeTo; }
        }


        public int SessionTimeout
        {
            // Copied into each session at accept time by HandleNewConnection; 0 turns the idle
            // check off in the session loop.
            set { FSessionTimeout = value; }
            get { return FSessionTimeout; }
        }

        // ------------------------------------------------------------------------------
        public int HandshakeTimeout
        {
            // Copied into each new session at accept time; the session loop decides how it
            // applies.
            set { FHandshakeTimeout = value; }
            get { return FHandshakeTimeout; }
        }

        // ------------------------------------------------------------------------------
        public int SocketTimeout
        {
            // Read live by every send and receive through the session's Owner, so a change also
            // affects sessions already running.
            set { FSocketTimeout = value; }
            get { return FSocketTimeout; }
        }

        // ------------------------------------------------------------------------------
        public bool UseIPv6
        {
            set { FUseIPv6 = value; }
        }

        // ------------------------------------------------------------------------------
        public int IncomingSpeedLimit
        {
            // Write-only. The value is copied onto each socket when it is accepted, so connections
            // that are already open keep their old limit.
            set { FIncomingSpeedLimit = value; }
        }

        // ------------------------------------------------------------------------------
        public int OutgoingSpeedLimit
        {
            // Write-only, and applied like IncomingSpeedLimit: only sockets accepted after the
            // change receive the new value.
            set { FOutgoingSpeedLimit = value; }
        }
    }
}

// =====================================================================================
// TElSimpleSSLServerThread class
// =====================================================================================
namespace SBSSLServer
{
	/// <summary>
	/// Session thread that runs a TLS server over the accepted socket. Setup fills its TElSSLServer
	/// from the owning TElSimpleSSLServer. Raw bytes move through the inherited DoSrvSend and
	/// DoSrvReceive, and TLS callbacks are forwarded to the owner's handlers with this thread as
	/// sender.
	/// </summary>
	public class TElSimpleSSLServerThread : TElTCPServerClientThread
    {
        // ------------------------------------------------------------
        private TElSSLServer FServer;
        /// <summary>
        /// When set by this class's CreateTransport, this is the same object as FServer. Close
        /// frees it and sets it to null, after which Active returns false.
        /// </summary>
        protected internal TElTransportControlBase FTransport;
        /// <summary>
        /// Collects the certificates passed to DoCertificateValidate during the current handshake;
        /// DoRenegotiationStart clears it.
        /// </summary>
        protected internal TElMemoryCertStorage FClientChain;
		// ------------------------------------------------------------

		// ------------------------------------------------------------
		private TElSimpleSSLServer GetOwner()
		{
			// Null when the owner is not a TElSimpleSSLServer.
			TElSimpleSSLServer Result = FOwner as TElSimpleSSLServer;
			return Result;
		}

		// ---------------------------------------------------------
		protected internal void DoSSLError(object Sender, int ErrorCode, bool Fatal, bool Remote)
		{
            // Each forwarding handler passes this thread, not the TElSSLServer, as sender, so
            // owner handlers can reach the session's id, address and client chain.
            TElSimpleSSLServerThread Self = this;
			if (Self.GetOwner().FOnSSLError != null)
				Self.GetOwner().FOnSSLError(this, ErrorCode, Fatal, Remote);
		}

		// ---------------------------------------------------------
		protected internal void DoExtensionsReceived(object Sender, TSBSSLExtensionDisposition Disp)
		{
            TElSimpleSSLServerThread Self = this;
			if (Self.GetOwner().FOnExtensionsReceived != null)
				Self.GetOwner().FOnExtensionsReceived(this, Disp);
		}

		// ---------------------------------------------------------
		protected internal void DoExtensionsPrepared(object Sender, TSBSSLExtensionDisposition Disp)
		{
            TElSimpleSSLServerThread Self = this;
			if (Self.GetOwner().FOnExtensionsPrepared != null)
				Self.GetOwner().FOnExtensionsPrepared(this, Disp);
		}

		// ---------------------------------------------------------
		protected internal void DoRenegotiationStart(object Sender, bool Safe, ref bool Allow)
		{
            TElSimpleSSLServerThread Self = this;
			// The chain is cleared before the handler runs, so certificates from the previous
			// handshake do not mix with those validated during renegotiation. This happens even if
			// the handler then refuses by setting Allow to false.
			FClientChain.Clear();
			if (Self.GetOwner().FOnRenegotiationStart != null)
				Self.GetOwner().FOnRenegotiationStart(this, Safe, ref Allow);
		}

		// ---------------------------------------------------------
		protected internal void DoCertificateURLs(object Sender, TElClientCertURLsSSLExtension URLs, TElMemoryCertStorage Certificates)
		{
            TElSimpleSSLServerThread Self = this;
			if (Self.GetOwner().FOnCertificateURLs != null)
				Self.GetOwner().FOnCertificateURLs(this, URLs, Certificates);
		}

		// ---------------------------------------------------------
		protected internal void DoCiphersNegotiated(object Sender)
		{
            TElSimpleSSLServerThread Self = this;
			if (Self.GetOwner().FOnCiphersNegotiated != null)
				Self.GetOwner().FOnCiphersNegotiated(this);
		}

		// ---------------------------------------------------------
		protected internal void DoKeyNeeded(object Sender, byte[] Identity, ref byte[] Key, ref int CipherSuite)
		{
            TElSimpleSSLServerThread Self = this;
			if (Self.GetOwner().FOnKeyNeeded != null)
				Self.GetOwner().FOnKeyNeeded(this, Identity, ref Key, ref CipherSuite);
		}

		// ---------------------------------------------------------
		protected internal void DoCertificateValidate(object Sender, TElX509Certificate Certificate, ref TSBCertificateValidity Validity,
            ref int Reason)
		{
            TElSimpleSSLServerThread Self = this;
			// Validity defaults to invalid and Reason to 0, so with no handler attached every
			// client certificate is rejected; a handler must set Validity itself to accept one.
			Validity = TSBCertificateValidity.cvInvalid;
			Reason = 0;

			// Each certificate is stored before the handler sees it, so the chain also holds
			// certificates the handler then marks invalid.
			FClientChain.Add(Certificate, false);

			if (Self.GetOwner().FOnCertificateValidate != null)
				Self.GetOwner().FOnCertificateValidate(this, Certificate, ref Validity, ref Reason);
		}

		// ---------------------------------------------------------
		protected internal bool DoGetSrpDb(object Sender, string UserName, ref byte[] N, ref byte[] G, ref byte[] S, ref byte[] V)
		{
            TElSimpleSSLServerThread Self = this;
			// Returns false when the owner has no handler, leaving the ref values untouched;
			// otherwise the handler's result is returned.
			if (Self.GetOwner().FSRPDbNeeded != null)
				return (Self.GetOwner().FSRPDbNeeded(this, UserName, ref N, ref G, ref S, ref V));
			else
				return false;
		}

		// ---------------------------------------------------------
		protected internal virtual void DoData(object Sender, byte[] Buffer)
		{
            TElSimpleSSLServerThread Self = this;
			// When both handlers are set, both run for each block of data. The second one also
			// receives the session id, so a single handler can tell sessions apart.
			if (Self.GetOwner().FOnData != null)
				Self.GetOwner().FOnData(this, Buffer);

			if (Self.GetOwner().FOnDataFromClient != null)
				Self.GetOwner().FOnDataFromClient(this, Self.ThreadId, Buffer);
		}


		// --------------------------------------------------------------------
		protected internal virtual TElTransportControlBase CreateTransport()
		{
			// Creates the TLS engine and keeps it in FServer. The constructor stores the returned
			// object as FTransport, so both fields refer to it.
			FServer = new TElSSLServer();
			TElTransportControlBase Result = FServer;
			return Result;
		}

		// -----------------------------------------------------------
		protected internal virtual TElSSLServer GetSSLServer()
		{
			TElSSLServer Result = FServer;
			return Result;
		}


        // ---------------------------------------------------------------
        // Open
        // ---------------------------------------------------------------
        protected internal override void Open()
        {
            // Delegates to the transport, whose OnReceive and OnSend are wired in Setup to
            // DoSrvReceive and DoSrvSend.
            FTransport.Open();
        }

        // ---------------------------------------------------------------
        // DataAvailable
        // ---------------------------------------------------------------
        protected internal override void DataAvailable()
        {
            // Called by the session loop whenever the socket reports readable data; the transport
            // does the actual reading.
            FTransport.DataAvailable();
        }

        // ---------------------------------------------------------------
        // Setup
        // ---------------------------------------------------------------
        protected internal override void Setup()
        {
            // Runs once per session, after Owner is set and before the thread is resumed. It reads
            // the owner's settings at this moment, so later changes on the owner reach only
            // sessions set up afterwards.
            TElSimpleSSLServerThread Self = this;

            FServer.Enabled = Self.GetOwner().UseTLS;
            FServer.CertStorage = Self.GetOwner().CertStorage;
            FServer.Versions = Self.GetOwner().Versions;
            FServer.Options = Self.GetOwner().Options;
            FServer.RenegotiationAttackPreventionMode = Self.GetOwner().RenegotiationAttackPreventionMode;
            FServer.ClientAuthentication = Self.GetOwner().ClientAuthentication;
            FServer.AuthenticationLevel = Self.GetOwner().AuthenticationLevel;
            FServer.ForceCertificateChain = Self.GetOwner().ForceCertificateChain;
            FServer.IgnoreServerNameExtension = Self.GetOwner().IgnoreServerNameExtension;
            FServer.AllowPSKOnly = Self.GetOwner().AllowPSKOnly;
            FServer.ForceFullAuthWithPSK = Self.GetOwner().ForceFullAuthWithPSK;
            FServer.SessionTicketLifetime = Self.GetOwner().SessionTicketLifetime;
            FServer.KeyStorage = Self.GetOwner().KeyStorage;
            FServer.SessionPool = Self.GetOwner().SessionPool;
            FServer.ClientCertStorage = Self.GetOwner().ClientCertStorage;
            FServer.OnlyWithExtendedMasterSecret = Self.GetOwner().OnlyWithExtendedMasterSecret;

            FServer.Configure(Self.GetOwner().FConfiguration);
            FServer.Extensions.Assign(Self.GetOwner().Extensions);

            // Copies the owner's short-indexed entries 0 through 240 inclusive, 241 in all, one at
            // a time.
            for (int stop_1 = (int) (240), i_ = (int) (0); i_ <= stop_1; i_++)
            {
                FServer[(short) (i_)] = Self.GetOwner()[(short) (i_)];
            }

#pragma warning disable 219
            int i;
#pragma warning restore 219
            // Copies get_ECCurves for indices 1 through 30, since stop_2 is 31 and the test is
            // strict.
            for (int stop_2 = 30 + 1, i_ = 1; i_ < stop_2; i_++)
            {
                i = i_;
                FServer[i] = Self.GetOwner().get_ECCurves(i);
            }

            // Copies ECPoints for indices 0 and 1.
            for (int stop_3 = 1 + 1, i_ = 0; i_ < stop_3; i_++)
            {
                i = i_;
                FServer.set_ECPoints(i, Self.GetOwner().get_ECPoints(i));
            }
            FServer.ECCurveType = Self.GetOwner().ECCurveType;

            // These int indices use the same indexer as the curve loop, so they override the
            // values it just copied for entries 29 and 30, whatever the owner held.
            FServer[29] = false;
            FServer[30] = false;
            FServer.SRPCredentialStore = Self.GetOwner().SRPCredentialStore;

            // Handlers are attached here and nowhere else, so Setup must run only once per thread;
            // a second call would attach every handler again and each event would fire twice.
            FServer.OnGetSrpDb += DoGetSrpDb;
            FServer.OnSend += DoSrvSend;
            FServer.OnReceive += DoSrvReceive;
            FServer.OnOpenConnection += DoSrvOpen;
            FServer.OnCloseConnection += DoSrvClose;
            FServer.OnData += DoData;
            FServer.OnError += DoSSLError;
            FServer.OnCertificateValidate += DoCertificateValidate;
            FServer.OnCiphersNegotiated += DoCiphersNegotiated;
            FServer.OnExtensionsReceived += DoExtensionsReceived;
            FServer.OnExtensionsPrepared += DoExtensionsPrepared;
            FServer.OnKeyNeeded += DoKeyNeeded;
            FServer.OnRenegotiationStart += DoRenegotiationStart;
            FServer.OnCertificateURLs += DoCertificateURLs;
        }

        // ---------------------------------------------------------
        // TElSimpleSSLServerThread methods
        // ---------------------------------------------------------
        public TElSimpleSSLServerThread()
			: base()
		{
			// CreateTransport is virtual and is called from the constructor, so an override runs
			// before any subclass constructor body has run.
			FTransport = CreateTransport();

			FClientChain = new TElMemoryCertStorage();
		}

		// ---------------------------------------------------------
		public void SendData(byte[] Buffer, int StartIndex, int Size)
		{
			// Throws EElSimpleSSLServerError once the transport is closed or freed, since Active
			// then returns false.
			if (!Active())
				throw new EElSimpleSSLServerError("Can not send or receive data on closed connection");		 
			
			FServer.SendData(Buffer, StartIndex, Size);
		}

		// ----------------------------------------------------------
		public bool SendKeepAlive()
		{
			if (!Active())
				throw new EElSimpleSSLServerError("Can not send or receive data on closed connection");		 

			// Returns whatever the TLS engine reports for the keep-alive, after the same
			// closed-connection check as SendData.
			bool Result = FServer.SendKeepAlive();
			return Result;
		}

		// ---------------------------------------------------------
		public void GetConnectionInfo(TElSimpleSSLServerConnectionInfo Info, TElMemoryCertStorage CertChain)
		{
            TElSimpleSSLServerThread Self = this;

			// Fills the caller's objects. The certificates are exported from ClientChain, so they
			// reflect the latest handshake as gathered by DoCertificateValidate.
			Info.Address = Self.Address;
			Info.Port = Self.Port;
			Self.ClientChain.ExportTo(CertChain);
		}


		// ------------------------------------------------------------
		public override void Close(bool Silent)
		{
			try
			{
				// The finally block frees the transport even when Close throws, so FTransport is
				// null afterwards and Active reports false.
				FTransport.Close(Silent);
			}
			finally
			{
				object __tmpObject4 = FTransport;
				SBUtils.__Global.FreeAndNil(ref __tmpObject4);
				FTransport = (TElTransportControlBase)__tmpObject4;
			}
		}


		// ---------------------------------------------------------
		// Active
		// ---------------------------------------------------------
		public override bool Active()
		{
			// Becomes false once Close has freed the transport, which makes SendData and
			// SendKeepAlive refuse to run.
			bool Result = FTransport != null && FTransport.GetActive();
			return Result;
		}
		// ------------------------------------------------------------
		public TElMemoryCertStorage ClientChain
		{
			get { return FClientChain; }
		}

        // ------------------------------------------------------------
        public TElSSLServer SSLServer
        {
            get { return GetSSLServer(); }
        }
    }
}

// =====================================================================================
// TElTCPServerClientThread class
// =====================================================================================


// ---------------------------------------------------------------------
namespace SBTCPServer
{
	/// <summary>
	/// Base for per-connection threads. InternalExecute drives Open, DataAvailable and both
	/// timeouts. DoSrvSend and DoSrvReceive move bytes over FSocket for the subclass's transport
	/// and refresh the activity time. DoSrvOpen and DoSrvClose report the transport's state changes
	/// to the owning server.
	/// </summary>
	public abstract class TElTCPServerClientThread : TElCustomTCPServerThread
    {
        // --------------------------------------------------------------
		protected internal uint FLastActivityTime;

		// --------------------------------------------------------------
		protected internal int FSessionTimeout;

		// --------------------------------------------------------------
		protected internal int FHandshakeTimeout;

		// --------------------------------------------------------------
		protected internal long FThreadId;

		// --------------------------------------------------------------
		private bool FConnectionOpened;

		// --------------------------------------------------------------
		protected internal bool FCloseForced;

		// ----------------------------------------------------------------------------
		// Open
		// ----------------------------------------------------------------------------
		protected internal abstract void Open();

		// ----------------------------------------------------------------------------
		// DataAvailable
		// ----------------------------------------------------------------------------
		protected internal abstract void DataAvailable();

		// ----------------------------------------------------------------------------
		// Setup
		// ----------------------------------------------------------------------------
		protected internal abstract void Setup();

		// ----------------------------------------------------------------------------
		// Active
		// ----------------------------------------------------------------------------
		public abstract bool Active();

		// ----------------------------------------------------------------------------
		// Close the client connection
		// ----------------------------------------------------------------------------
		public abstract void Close(bool Forced);

		// ----------------------------------------------------------------------------
		// InternalExecute (thread execution method)
		// ----------------------------------------------------------------------------
		protected internal override void InternalExecute()
		{
            TElTCPServerClientThread Self = this;

            // Runs on the session thread. FLastActivityTime is set on entry, so both timeouts
            // count from the moment the thread starts until the first send or receive.
            FLastActivityTime = SBUtils.__Global.GetTickCount();

            // Open is called once before the loop. The loop then runs while the thread is not
            // terminated and the socket stays connected.
            Open();
            uint T;
            Exception E;
            while (Self.Terminated == false && FSocket.State == TSBSocketState.wsConnected)
            {
                try
                {
                    // Waits up to 50 in CanReceive's units for readable data before handing over
                    // to the transport; otherwise it pauses 1 so an idle session does not spin.
                    // The timeout checks run on every pass either way.
                    if (FSocket.CanReceive(50))
                        DataAvailable();
                    else
                        SBThreading.__Global.Sleep(1);

                    // This counts from the last activity and applies only until the connection has
                    // opened; afterwards only SessionTimeout ends an idle session. A value of 0
                    // turns the check off.
                    if (FHandshakeTimeout != 0 && !FConnectionOpened)
                    {
                        T = SBUtils.__Global.GetTickCount();

                        // Example: with a handshake timeout of 30000 and last activity at tick
                        // 1000, a check at tick 31001 gives a difference of 30001. That exceeds
                        // the limit, so the transport and the socket are both closed forcibly and
                        // the loop ends.
                        if (SBUtils.__Global.TickDiff(FLastActivityTime, T) > (uint) (FHandshakeTimeout))
                        {
                            Close(true);
                            FSocket.Close(true);
                            break;
                        }
                    }
                    // Measured from the last successful send or receive rather than from the
                    // start, so a session is not timed out as long as each gap between transfers
                    // stays below the limit.
                    if (FSessionTimeout != 0)
                    {
                        T = SBUtils.__Global.GetTickCount();

                        if (SBUtils.__Global.TickDiff(FLastActivityTime, T) > (uint) (FSessionTimeout))
                        {
                            // Same forced shutdown as for the handshake timeout: the transport
                            // first, then the socket.
                            Close(true);
                            FSocket.Close(true);
                            break;
                        }
                    }
                }
                catch (Exception __tmpException0)
                {
                    E = __tmpException0;
                    // An exception from the transport or the timeout code is logged when a dumper
                    // is set and its level is not dpNone, passed to the owner's OnException, and
                    // ends the loop. The cleanup below still runs.
                    if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dpNone)
                        SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "TCPServer", "SBTCPServer",
                            "TElTCPServerClientThread", "InternalExecute", E);

                    Self.FOwner.HandleException(E);
                    break;
                }
            }

            // Cleanup runs after every way out of the loop: termination, disconnection, timeout or
            // exception.
            try
            {
                // Closing is forced when CloseClient asked for it, or if the socket has already
                // dropped, since a graceful close could not send anything.
                if (FSocket.State == TSBSocketState.wsConnected || Active())
                    Close(FCloseForced || FSocket.State != TSBSocketState.wsConnected);

                // If the socket is still connected after the transport has been closed, it is
                // closed gracefully.
                if (FSocket.State == TSBSocketState.wsConnected)
                    FSocket.Close(false);
            }
            catch (Exception __tmpException1)
            {
                // Errors during cleanup are reported to the owner like loop errors and are not
                // rethrown from the thread method.
                E = __tmpException1;
                if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperLevel.dpNone)
                    SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "TCPServer", "SBTCPServer",
                        "TElTCPServerClientThread", "InternalExecute", E);

                Self.FOwner.HandleException(E);
            }
        }

        // ----------------------------------------------------------------------------
        // DoSrvSend (Thread-secure)
        // ----------------------------------------------------------------------------
        protected internal void DoSrvSend(object Sender, byte[] Buffer)
		{
            // Called by the transport with bytes to write. It loops until the whole buffer is sent
            // or the socket stops being connected.
            TElTCPServerClientThread Self = this;
			
			int Wr = 0;
			int WrAll = 0;
			// A null buffer counts as length 0, so nothing is sent.
			int ToSend_ = (Buffer != null ? (Buffer).Length : 0);
            int BufPointer = 0;

            if (FSocket != null)
            {
                while ((ToSend_ > 0) && (FSocket.State == TSBSocketState.wsConnected))
                {
                    // CanSend(0) polls without waiting; when the socket is not writable, the loop
                    // pauses 1 and tries again.
                    if (FSocket.CanSend(0))
                    {
                        // Because WrAll stays 0, any nonzero result from Send closes the socket
                        // forcibly and ends the send.
                        if (FSocket.Send(Buffer, BufPointer, ToSend_, Self.Owner.SocketTimeout, ref Wr) != 0)
                            if (WrAll == 0 || Wr == 0)
                            {
                                FSocket.Close(true);
                                break;
                            }

                        // Partial writes advance the offset. For example, a 1000-byte buffer with
                        // 600 bytes written on the first call sets BufPointer to 600 and ToSend_
                        // to 400 for the next pass. Each write refreshes the activity time used by
                        // the session timeout.
                        BufPointer = BufPointer + Wr;
                        ToSend_ = (int) (ToSend_ - Wr);
                        FLastActivityTime = SBUtils.__Global.GetTickCount();
                    }
                    else
                        SBThreading.__Global.Sleep(1);
                }
            }
        }

        // ----------------------------------------------------------------------------
        // DoSrvReceive (Thread-secure)
        // ----------------------------------------------------------------------------
        protected internal void DoSrvReceive(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
		{
            // Called by the transport to fetch bytes. It does not wait for data: Written is 0 when
            // nothing is readable at the moment of the call.
            TElTCPServerClientThread Self = this;
            Written = 0;
            if (FSocket.CanReceive(0))
            {
                int Rd = FSocket.Receive(ref Buffer, MaxSize, Self.Owner.SocketTimeout, ref Written);

                // A receive error, or a read of zero bytes, closes the socket forcibly, and the
                // session loop then ends on its next connection check. Only a read that returns
                // data refreshes the activity time.
                if ((Rd != 0) || (Written == 0))
                    FSocket.Close(true);
                else
                    FLastActivityTime = SBUtils.__Global.GetTickCount();
            }
        }

        // ----------------------------------------------------------------------------
        // DoSrvOpen
        // ----------------------------------------------------------------------------
        protected internal void DoSrvOpen(object Sender)
		{
            // Marking the connection open turns off the handshake timeout for the rest of the
            // session.
            FConnectionOpened = true;
            if (FOwner.FOnOpenConnection != null)
                FOwner.FOnOpenConnection(this);
        }

        // ----------------------------------------------------------------------------
        // DoSrvClose
        // ----------------------------------------------------------------------------
        protected internal void DoSrvClose(object Sender, TSBCloseReason CloseReason)
		{
            // Closes the socket gracefully only if it is still connected, then reports the reason
            // to the owner with this thread as sender.
            if (FSocket != null && FSocket.State == TSBSocketState.wsConnected)
                FSocket.Close(false);

            if (FOwner.FOnCloseConnection != null)
                FOwner.FOnCloseConnection(this, CloseReason);
        }

        // ----------------------------------------------------------------------------
        // TElTCPServerClientThread methods
        // ----------------------------------------------------------------------------
        public TElTCPServerClientThread()
			: base(true)
		{
		}


		// ----------------------------------------------------------------------------
		// SessionTimeout
		// ----------------------------------------------------------------------------
		public int SessionTimeout
		{
			// Set by the server before the thread is resumed; there is no getter.
			set { FSessionTimeout = value; }
		}

		// ----------------------------------------------------------------------------
		// HandshakeTimeout
		// ----------------------------------------------------------------------------
		public int HandshakeTimeout
		{
			set { FHandshakeTimeout = value; }
		}

		// ----------------------------------------------------------------------------
		// ThreadId
		// ----------------------------------------------------------------------------
		public long ThreadId
		{
			// Assigned by the server from its counter, and used in decimal form as the map key.
			get { return FThreadId; }
			set { FThreadId = value; }
		}
	}
}

// ---------------------------------------------------------------------------
namespace SBSSLServer
{
	/// <summary>
	/// Thrown by SendData and SendKeepAlive when the connection is closed; it adds no members of
	/// its own.
	/// </summary>
	public class EElSimpleSSLServerError : EElSSLServerError
	{

		public EElSimpleSSLServerError(string AMessage)
			: base(AMessage)
		{
		}
	}

	// ---------------------------------------------------------------------------
	public class EElSSLServerError : EZalreNoError
	{

		/// <summary>
		/// Message-only form; the other constructor also passes an error code to the base.
		/// </summary>
		public EElSSLServerError(string AMessage)
			: base(AMessage)
		{
		}


		// -------------------------------------------------------
		public EElSSLServerError(int AErrorCode, string AMessage)
			: base(AErrorCode, AMessage)
		{
		}
	}


	// ---------------------------------------------------------------------------
	// TElSSLServerEnvironment class
	// ---------------------------------------------------------------------------
	public class TElSSLServerEnvironment : TSBDisposableBase
	{


		// ---------------------------------------------------------------------
		protected internal TElDHKeyMaterial FDHParams;

		// ---------------------------------------------------------------------
		protected internal TElSharedResource FSharedResource;

		// ---------------------------------------------------------------------
		protected internal int FBits;

        // ---------------------------------------------------------------------
        protected internal bool FUseUniqueDHKeys;


        // ---------------------------------------------------------------------
        // TElSSLServerEnvironment methods
        // ---------------------------------------------------------------------
        public TElSSLServerEnvironment()
            : base()
        {
            // Parameters are generated during construction, so a new instance already holds key
            // material of the default length.
            TElSSLServerEnvironment Self = this;
            FSharedResource = new TElSharedResource();

            FDHParams = new TElDHKeyMaterial();
            FBits = 0;

            // UseUniqueDHKeys starts true and has only a getter in this class.
            FUseUniqueDHKeys = true;

            Self.RegenerateDH();
        }


        // ---------------------------------------------------------------------
        public override void Destroy()
        {
            // The parameters are freed under the write lock, so a RegenerateDH running on another
            // thread finishes first. The lock itself is freed last, outside its own protection.
            FSharedResource.WaitToWrite();
            try
            {
                object __tmpObject5 = FDHParams;
                SBUtils.__Global.FreeAndNil(ref __tmpObject5);
                FDHParams = (TElDHKeyMaterial)__tmpObject5;
            }
            finally
            {
                FSharedResource.Done();
            }

            object __tmpObject6 = FSharedResource;
            SBUtils.__Global.FreeAndNil(ref __tmpObject6);
            FSharedResource = (TElSharedResource)__tmpObject6;
            base.Destroy();
        }

        // ---------------------------------------------------------------------
        public bool RegenerateDH()
        {
            TElSSLServerEnvironment Self = this;
            // Uses the global default length G_SSLDHKeyLength.
            bool Result = Self.RegenerateDH(SBSSLServer.__Global.G_SSLDHKeyLength);
            return Result;
        }

        // ---------------------------------------------------------------------
        public bool RegenerateDH(int Bits)
        {
            // Searches the first five entries of the group-size table for Bits and keeps the index
            // of the first exact match, or -1 when there is none.
            int i;
            int max = -1;
            int stop_1 = 4 + 1;
            for (int i_ = 0; i_ < stop_1; i_++)
            {
                i = i_;
                if (SBSSLCommon.__Global.SB_TLS13_FFDHE_GROUP_BITS[i] == Bits)
                {
                    max = i;
                    break;
                }
            }

            FSharedResource.WaitToWrite();
            try
            {
                // On a match, the prime at that index is hex-decoded into P, its generator byte
                // becomes G, and PreserveGroupParameters is set to true. Without a match, the flag
                // is set to false before Generate runs with the requested Bits.
                if (max >= 0)
                {
                    FDHParams.P = SBEncoding.__Global.Base16DecodeString(SBSSLCommon.__Global.SB_TLS13_FFDHE_PRIMES[max]);
                    FDHParams.G = SBUtils.__Global.GetByteArrayFromByte(SBSSLCommon.__Global.SB_TLS13_FFDHE_GENERATORS[max]);
                    FDHParams.PreserveGroupParameters = true;
                }
                else
                    FDHParams.PreserveGroupParameters = false;

                FDHParams.Generate(Bits);
                // FBits changes only after Generate returns. If Generate throws, the finally block
                // releases the lock, the exception propagates, and Bits keeps its previous value.
                FBits = Bits;
            }
            finally
            {
                FSharedResource.Done();
            }

            // The result is true on every normal return; failure shows only as an exception.
            bool Result = true;
            return Result;
        }

        // ------------------------------------------------------------------
        public int Bits
        {
            // The size passed to the last RegenerateDH that completed.
            get { return FBits; }
        }

        // ------------------------------------------------------------------
        public bool UseUniqueDHKeys
        {
            // Read-only here; set to true by the constructor.
            get { return FUseUniqueDHKeys; }
        }
    }
}
// ---------------------------------------------------------------------------
namespace SBSSLServer
{
	
	// ---------------------------------------------------------------------------
	// TSSL2SecureParams structure
	// ---------------------------------------------------------------------------
	public struct TSSL2SecureParams
    {

		// ---------------------------------------------------------------------
	    public byte[] SessionID;

	    // ---------------------------------------------------------------------
	    public byte[] Challenge;

	    // ---------------------------------------------------------------------
	    public byte[] ConnectionID;

	    // ---------------------------------------------------------------------
	    public TSSLCipherSuite CipherSuite;

	    // ---------------------------------------------------------------------
	    public byte[] MasterKey;

	    // ---------------------------------------------------------------------
	    public byte[] ClientWriteMACSecret;

	    // ---------------------------------------------------------------------
	    public byte[] ServerWriteMACSecret;

	    // ---------------------------------------------------------------------
	    public byte[] ClientWriteKey;

	    // ---------------------------------------------------------------------
	    public byte[] ServerWriteKey;

	    // ---------------------------------------------------------------------
	    public byte[] ClientWriteIV;

	    // ---------------------------------------------------------------------
	    public byte[] ServerWriteIV;

	    // ---------------------------------------------------------------------
	    public byte[] CertificateChallenge;


        // ---------------------------------------------------------------------
        public void Cleanup()
        {
            // Releases every byte-array field; CipherSuite is not an array and is left as it is.
            // Because this is a struct, calling Cleanup on a copy resets only that copy's fields.
            SBUtils.__Global.ReleaseArray(ref SessionID);
            SBUtils.__Global.ReleaseArray(ref Challenge);
            SBUtils.__Global.ReleaseArray(ref ConnectionID);

            SBUtils.__Global.ReleaseArray(ref MasterKey);
            SBUtils.__Global.ReleaseArray(ref ClientWriteMACSecret);
            SBUtils.__Global.ReleaseArray(ref ServerWriteMACSecret);

            SBUtils.__Global.ReleaseArray(ref ClientWriteKey);
            SBUtils.__Global.ReleaseArray(ref ServerWriteKey);

            SBUtils.__Global.ReleaseArray(ref ClientWriteIV);
            SBUtils.__Global.ReleaseArray(ref ServerWriteIV);

            SBUtils.__Global.ReleaseArray(ref CertificateChallenge);
        }
    }
}
