using System;
using SBCryptoProv;
using SBSocket;
using SBTypes;
using SBUtils;
using SBSharedResource;
using SBLists;
using System.Text;
using SBSSHKeyStorage;
using SBSSHCommon;
using SBStringList;
using SBBaseClasses;
using SBStrUtils;
using SBSSHPubKeyCommon;
using SBSSHServer;
/**
 * @file SBSimpleSSHServer.cs
 * The file contains implementation of TElSimpleSSHServer component.
 */
namespace SBSimpleSSHServer
{
	/// <summary>
	/// This component represents an SSH server. It works as a wrapper over TElSSHServer component.
	/// </summary>
	public class TElSimpleSSHServer : SBBaseClasses.TSBComponentBase
	{
	protected internal bool FAllowShell;
	protected internal bool FAllowCommand;
	protected internal bool FAllowClientForwarding;
	protected internal bool FAllowServerForwarding;
	protected internal bool FForceCompression;
	protected internal TElSimpleSSHServerListeningThread FListeningThread;
	protected internal int FDataPortRangeTo;
	protected internal int FSessionTimeout;
	protected internal int FHandshakeTimeout;
	protected internal int FSocketTimeout;
	protected internal int FIncomingSpeedLimit;
	protected internal int FOutgoingSpeedLimit;
	protected internal int FPort;
	protected internal int FDataPortRangeFrom;
	protected internal string FHost;
	protected internal TElSSHCustomKeyStorage FKeyStorage;
	protected internal TElSSHUsers FUsers;
	protected internal TElSSHCustomKeyStorage FInternalKeyStorage;
	protected internal ArrayList FConnections;
	protected internal TElSharedResource FConnectionsAccess;
	protected internal bool FUseIPv6;
	protected internal TSBSSHAuthOrder FSSHAuthOrder;
	protected internal string FSoftwareName;
	protected internal int FCompressionLevel;
	protected internal int FAuthenticationTypes;
	protected internal bool FCloseIfNoActiveTunnels;
	protected internal bool FUseUTF8;
	protected internal TElCustomCryptoProviderManager FCryptoProviderManager;
	protected internal System.Text.Encoding FCustomEncoding;
	protected internal string FRemoteCharset;
	protected internal bool FObfuscateHandshake;
	protected internal string FObfuscationPassword;
	protected internal TElSocketSettings FSocketSettings;

	protected internal long FCurrentSessionId;
	protected internal TSSHAuthPasswordEvent FOnAuthPassword;
	protected internal TSSHAuthenticationFailedEvent FOnAuthFailed;
	protected internal TSSHAuthenticationSucceededEvent FOnAuthSucceeded;
	protected internal TSSHServerForwardingRequestEvent FOnServerForwardingRequest;
	protected internal TSSHOpenSubsystemEvent FOnOpenSubsystem;
	protected internal TSSHAuthKeyboardEvent FOnAuthKeyboard;
	protected internal TSSHAuthKeyboardResponseEvent FOnAuthKeyboardResponse;
	protected internal TSSHAuthBannerEvent FOnAuthBanner;
	protected internal TSSHAuthHostbasedEvent FOnAuthHostbased;
	protected internal TSSHBeforeOpenSubsystemEvent FOnBeforeOpenSubsystem;
	protected internal TSSHBeforeOpenShellEvent FOnBeforeOpenShell;
	protected internal TSSHBeforeOpenCommandEvent FOnBeforeOpenCommand;
	protected internal TSSHOpenServerForwardingEvent FOnOpenServerForwarding;
	protected internal TSSHOpenClientForwardingEvent FOnOpenClientForwarding;
	protected internal TSSHOpenSessionEvent FOnOpenSession;
	protected internal TSSHAuthPasswordChangeEvent FOnAuthPasswordChange;
	protected internal TSSHServerForwardingCancelEvent FOnServerForwardingCancel;
	protected internal TSSHFurtherAuthNeededEvent FOnFurtherAuthNeeded;
	protected internal TSSHSpecialMessageEvent FOnSpecialMessageReceived;
	protected internal TSSHAuthPublicKeyEvent FOnAuthPublicKey;
	protected internal TSSHAuthAttemptEvent FOnAuthAttempt;
	protected internal TSSHServerForwardingFailedEvent FOnServerForwardingFailed;
	protected internal TSSHBeforeOpenClientForwardingEvent FOnBeforeOpenClientForwarding;
	protected internal TSSHBeforeOpenSessionEvent FOnBeforeOpenSession;
	protected internal TSSHOpenConnectionEvent FOnOpenConnection;
	protected internal TSSHCloseConnectionEvent FOnCloseConnection;
	protected internal TSSHErrorEvent FOnError;
	protected internal TSBSSHPublicKeyListEvent FOnPubKeyList;
	protected internal TSBSSHPublicKeyListAttributesEvent FOnPubKeyListAttributes;
	protected internal TSBSSHPublicKeyAddEvent FOnPubKeyAdd;
	protected internal TNotifyEvent FOnPubKeyOpen;
	protected internal TSBSSHPublicKeyStatusEvent FOnPubKeyStatus;
	protected internal TNotifyEvent FOnPubKeyClose;
	protected internal TSBSSHPublicKeyRemoveEvent FOnPubKeyRemove;
	protected internal TSSHKexInitReceivedEvent FOnKexInitReceived;
	protected internal TSSHEnvironmentVariableReceivedEvent FOnEnvironmentVariableReceived;
	protected internal TSBSimpleSSHServerBeforeNewConnectionEvent FOnBeforeNewConnection;
	protected internal TSBSimpleSSHServerNewConnectionEvent FOnNewConnection;
	protected internal TSSHDisconnectEvent FOnDisconnect;
	/// <summary>
	/// @exclude
	/// Create a session thread instance of an appropriate type.
	/// </summary>
	protected internal virtual TElSimpleSSHServerSessionThread CreateSessionThread()
	{
		TElSimpleSSHServerSessionThread result = new TElSimpleSSHServerSessionThread()	;
		return result;
	}

	protected internal void EnsureKeysReady()
	{
		// A host key is generated only when no external storage is set, or when the set storage
		// holds no keys, and an internal storage does not already exist. The check on
		// FInternalKeyStorage means the key is generated at most once per component, so restarting
		// the server reuses the same internal key.
		if ((FKeyStorage != null ? FKeyStorage.Count == 0 : true) && FInternalKeyStorage == null)
		{
			FInternalKeyStorage = new TElSSHMemoryKeyStorage(null);
			TElSSHKey k = new TElSSHKey()			;
			try
			{
				// The internal storage keeps the key after Add, so the local key object is freed
				// in the finally block whether or not Add succeeds.
				k.Generate(1, 1024);
				FInternalKeyStorage.Add(k);
			}
			finally
			{
				object __tmpk = k;
				SBUtils.__Global.FreeAndNil(ref __tmpk);
				k = (TElSSHKey)(__tmpk);
			}
		}
	}

	protected internal bool GetActive()
	{
		bool result = FListeningThread != null;
		return result;
	}

	protected internal void HandleNewConnection(TElSocket NewSocket, ref bool Reject)
	{
		TElSimpleSSHServerSessionThread session = null	;
		// Reject is reset to false before the event runs, so a connection is accepted unless an
		// OnBeforeNewConnection handler sets Reject.
		DoBeforeNewConnection(NewSocket, ref Reject);
		if (!Reject)
		{
			// Session IDs come from a counter that only increases, so IDs are not reused while
			// this component lives. For example, the third accepted connection gets ID 3 even if
			// the first two have already closed. The increment is not locked, so it depends on new
			// connections being handled one at a time.
			FCurrentSessionId++;
			long newSessionId = FCurrentSessionId;
			// Socket settings, speed limits, timeouts and the terminate handler are all applied
			// before the session is added and resumed. The session thread therefore never runs
			// with default settings.
			NewSocket.ApplySettings(FSocketSettings);
			session = CreateSessionThread();
			session.Owner = this;
			session.SetupServer();
			session.Socket = NewSocket;
			session.SessionTimeout = SessionTimeout;
			session.HandshakeTimeout = HandshakeTimeout;
			session.OnSessionTerminate += new TNotifyEvent(HandleTerminateConnection);
			NewSocket.IncomingSpeedLimit = FIncomingSpeedLimit;
			NewSocket.OutgoingSpeedLimit = FOutgoingSpeedLimit;
			session.SessionId = newSessionId;
			FConnectionsAccess.WaitToWrite();
			try
			{
				// The session is put into FConnections under the write lock before OnNewConnection
				// fires and before the thread resumes. This lets a handler already find it with
				// GetConnectionInfo or DropClient. It also means a session that ends immediately
				// still finds itself in the list when HandleTerminateConnection removes it.
				FConnections.Add(session);
			}
			finally
			{
				FConnectionsAccess.Done();
			}
			DoNewConnection(session);
			// The session thread is resumed only after everything else is set up. Until then it is
			// not running.
			session.Resume();
		}
	}

	/// <summary>
	/// @exclude
	/// </summary>
	protected internal void HandleTerminateConnection(object Sender)
	{
		// OnDisconnect runs before the session leaves FConnections, so during the handler the
		// session can still be found through ListClients or GetConnectionInfo.
		if (FOnDisconnect != null)
		{
			FOnDisconnect(Sender);
		}
		FConnectionsAccess.WaitToWrite();
		try
		{
			// Remove on an ArrayList does nothing if Sender is not present, so a session that
			// terminates twice does no harm here.
			FConnections.Remove(Sender);
		}
		finally
		{
			FConnectionsAccess.Done();
		}
	}

	protected internal void DoBeforeNewConnection(TElSocket Socket, ref bool Reject)
	{
		Reject = false;
		if (FOnBeforeNewConnection != null)
		{
			FOnBeforeNewConnection(this, Socket.RemoteIPAddress, Socket.Port, ref Reject);
		}
	}

	protected internal void DoNewConnection(TElSimpleSSHServerSessionThread Session)
	{
		if (FOnNewConnection != null)
		{
			FOnNewConnection(this, Session);
		}
	}

	protected internal void SetActive(bool Value)
	{
		// Setting Active to its current value does nothing, because only a change between on and
		// off is acted upon.
		if (Value && !Active)
		{
			// Host keys are made ready before the listening thread starts, so the first client
			// always finds at least one key.
			EnsureKeysReady();
			FListeningThread = new TElSimpleSSHServerListeningThread(true);
			FListeningThread.Owner = this;
			FListeningThread.Resume();
		}
		else if (!Value && Active)
		{
			// The listener is stopped and waited for before the sessions are terminated. This
			// stops new sessions from being added to FConnections while they are being shut down.
			FListeningThread.Terminate();
			FListeningThread.WaitFor();
			object __tmpFListeningThread = FListeningThread;
			SBUtils.__Global.FreeAndNil(ref __tmpFListeningThread);
			FListeningThread = (TElSimpleSSHServerListeningThread)(__tmpFListeningThread);
			__Global.TerminateThreadList(FConnections, FConnectionsAccess);
		}
	}

	protected internal TElSSHCustomKeyStorage GetKeyStorage()
	{
		TElSSHCustomKeyStorage result = FKeyStorage;
		return result;
	}

	protected internal void SetKeyStorage(TElSSHCustomKeyStorage Value)
	{
		// KeyStorage can only be replaced while the server is stopped.
		if (Active)
		{
			throw new EElSSHError("Can not change KeyStorage on active server");
		}
		FKeyStorage = Value;
	}

	protected internal TElSSHCustomKeyStorage InternalKeyStorage
	{
		get
		{
			return FInternalKeyStorage;
		}
	}

	/// <summary>
	/// Creates an instance of the TElSimpleSSHServer component.
	/// </summary>
	/// <param name="AOwner">
	/// The component owner. It is generally a form that hosts the 
	/// component.
	/// </param>
	public TElSimpleSSHServer(TSBComponentBase AOwner)
	{
		FHost = "0.0.0.0";
		FPort = 22;
		FAllowShell = true;
		FAllowCommand = true;
		// The default timeouts are in milliseconds: 360000 ms (6 minutes) for a session, 30000 ms
		// (30 seconds) for the handshake, and 60000 ms (60 seconds) for socket activity.
		FSessionTimeout = 360000;
		FHandshakeTimeout = 30000;
		FSocketTimeout = 60000;
		FConnections = new ArrayList();
		FConnectionsAccess = new TElSharedResource();
		CompressionLevel = 9;
		FSSHAuthOrder = TSBSSHAuthOrder.aoDefault;
		// AuthenticationTypes is a set of SB_SSH_AUTH flags packed into one int. The default value
		// 30 is a combination of those flags.
		FAuthenticationTypes = 30;
		CloseIfNoActiveTunnels = true;
		FUsers = new TElSSHUsers(null);
		FSocketSettings = new TElSocketSettings(null);
		FCurrentSessionId = 0;
	}

	public override void Destroy()
	{
		// The server is stopped first, so the listener and all sessions are ended before the
		// lists, the lock and the internal key storage they use are freed.
		Active = false;
		object __tmpFSocketSettings = FSocketSettings;
		SBUtils.__Global.FreeAndNil(ref __tmpFSocketSettings);
		FSocketSettings = (TElSocketSettings)(__tmpFSocketSettings);
		object __tmpFUsers = FUsers;
		SBUtils.__Global.FreeAndNil(ref __tmpFUsers);
		FUsers = (TElSSHUsers)(__tmpFUsers);
		object __tmpFConnectionsAccess = FConnectionsAccess;
		SBUtils.__Global.FreeAndNil(ref __tmpFConnectionsAccess);
		FConnectionsAccess = (TElSharedResource)(__tmpFConnectionsAccess);
		// FConnections is freed after FConnectionsAccess because nothing takes the lock once
		// Active is false. The external FKeyStorage is not freed here, since only the internal
		// storage belongs to this component.
		object __tmpFConnections = FConnections;
		SBUtils.__Global.FreeAndNil(ref __tmpFConnections);
		FConnections = (ArrayList)(__tmpFConnections);
		object __tmpFInternalKeyStorage = FInternalKeyStorage;
		SBUtils.__Global.FreeAndNil(ref __tmpFInternalKeyStorage);
		FInternalKeyStorage = (TElSSHCustomKeyStorage)(__tmpFInternalKeyStorage);
		base.Destroy();
	}

	/// <summary>
	/// This method allows to obtain information about specified client connection.
	/// </summary>
	/// <param name="ConnID">
	/// ID of the client connection.
	/// </param>
	/// <param name="Info">
	/// Contains connection information when the method completes.
	/// </param>
	public void GetConnectionInfo(long ConnID, TElSimpleSSHServerConnectionInfo Info)
	{
		FConnectionsAccess.WaitToRead();
		try
		{
			bool found = false;
			for (int i = 0; i < FConnections.Count; i++)
			{
				if ((FConnections[i] as TElSimpleSSHServerSessionThread).SessionId == ConnID)
				{
					(FConnections[i] as TElSimpleSSHServerSessionThread).GetConnectionInfo(Info);
					found = true;
					// Returns the details of only the first session whose SessionId equals ConnID.
					// The loop runs under the read lock, so no session can be added or removed
					// while Info is being filled.
					break;
				}
			}
			// An ID that matches no live session throws instead of leaving Info empty. This also
			// covers a session that has already terminated and removed itself from the list.
			if (!found)
			{
				throw new EElSSHError("Wrong connection ID");
			}
		}
		finally
		{
			FConnectionsAccess.Done();
		}
	}

	/// <summary>
	/// This method allows to obtain information about all connected clients in a list of strings.
	/// </summary>
	/// <param name="SL">
	/// The string list where the information is output.
	/// </param>
	public void ListClients(TElStringList SL)
	{
		FConnectionsAccess.WaitToRead();
		try
		{
			for (int i = 0; i < FConnections.Count; i++)
			{
				TElSimpleSSHServerSessionThread thr = FConnections[i] as TElSimpleSSHServerSessionThread;
				SL.Add(SBStrUtils.__Global.IntToStr(thr.FSessionId) + "|" + thr.FAddress + "|" + SBStrUtils.__Global.IntToStr(thr.FPort));
			}
		}
		finally
		{
			FConnectionsAccess.Done();
		}
	}

	/// <summary>
	/// This method terminates connection with a specified client.
	/// </summary>
	/// <param name="ConnectionID">
	/// ID of the connection to terminate
	/// </param>
	/// <param name="Forced">
	/// Reserved.
	/// </param>
	public void DropClient(long ConnectionID, bool Forced)
	{
		bool found = false;
		// Only a read lock is taken while terminating. A session that removes itself must wait for
		// the write lock, so its removal happens after this method returns.
		FConnectionsAccess.WaitToRead();
		try
		{
			for (int i = 0; i < FConnections.Count; i++)
			{
				if (ConnectionID == (FConnections[i] as TElSimpleSSHServerSessionThread).SessionId)
				{
					(FConnections[i] as TElSimpleSSHServerSessionThread).Terminate();
					found = true;
					break;
				}
			}
			// An unknown or already closed ID throws. Forced is not used.
			if (!found)
			{
				throw new EElSSHError("Wrong connection ID");
			}
		}
		finally
		{
			FConnectionsAccess.Done();
		}
	}

	/// <summary>
	/// Contains the socket settings that will be applied to sockets
	/// that are opened to serve incoming connections.
	/// </summary>
	public TElSocketSettings SocketSettings
	{
		get
		{
			return FSocketSettings;
		}
	}

	/// <summary>
	/// This property indicates whether an SSH server is on.
	/// </summary>
	public bool Active
	{
		get
		{
			return GetActive();
		}
		set
		{
			SetActive(value);
		}
	}

	/// <summary>
	/// This property allows to enable or disable providing shell services to clients.
	/// </summary>
	public bool AllowShell
	{
		get
		{
			return FAllowShell;
		}
		set
		{
			FAllowShell = value;
		}
	}

	/// <summary>
	/// This property allows to enable or disable executing commands initiated by client.
	/// </summary>
	public bool AllowCommand
	{
		get
		{
			return FAllowCommand;
		}
		set
		{
			FAllowCommand = value;
		}
	}

	/// <summary>
	/// This property indicates whether client port forwarding is available on this server.
	/// </summary>
	public bool AllowClientForwarding
	{
		get
		{
			return FAllowClientForwarding;
		}
	}

	/// <summary>
	/// This property indicates whether server port forwarding services are available
	/// on this server.
	/// </summary>
	public bool AllowServerForwarding
	{
		get
		{
			return FAllowServerForwarding;
		}
	}

	/// <summary>
	/// This property allows to force the server to use compression, if it is
	/// supported by the client.
	/// </summary>
	public bool ForceCompression
	{
		get
		{
			return FForceCompression;
		}
		set
		{
			FForceCompression = value;
		}
	}

	/// <summary>
	/// This property contains the host name or IP address to bind on to listen for incoming connections.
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
	/// This property contains the port number that the server listens on.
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
	/// This property contains the beginning of data port range.
	/// </summary>
	public int DataPortRangeFrom
	{
		get
		{
			return FDataPortRangeFrom;
		}
	}

	/// <summary>
	/// This property contains the ending of data port range.
	/// </summary>
	public int DataPortRangeTo
	{
		get
		{
			return FDataPortRangeTo;
		}
	}

	/// <summary>
	/// Set this property to <b>True</b> to enable support for IPv6.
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
	/// This property contains the timeout (in milliseconds) for waiting
	/// for an operation such as opening a shell or executing a command.
	/// </summary>
	public int SessionTimeout
	{
		get
		{
			return FSessionTimeout;
		}
	}

	/// <summary>
	/// This property contains the timeout (in milliseconds) for waiting
	/// for a handshake with a client to complete.
	/// </summary>
	public int HandshakeTimeout
	{
		get
		{
			return FHandshakeTimeout;
		}
	}

	/// <summary>
	/// This property allows to set the timeout (in milliseconds) for waiting
	/// for activity on a socket.
	/// </summary>
	public int SocketTimeout
	{
		get
		{
			return FSocketTimeout;
		}
		set
		{
			FSocketTimeout = value;
		}
	}

	/// <summary>
	/// This property allows to set the incoming speed limit (in bytes per second) for a single connection.
	/// </summary>
	public int IncomingSpeedLimit
	{
		set
		{
			FIncomingSpeedLimit = value;
		}
	}

	/// <summary>
	/// This property allows to set the outgoing speed limit (in bytes per second) for a single connection.
	/// </summary>
	public int OutgoingSpeedLimit
	{
		set
		{
			FOutgoingSpeedLimit = value;
		}
	}

	/// <summary>
	/// This property indicates a key storage that contains keys which the server uses
	/// to authenticate itself to the connecting clients.
	/// </summary>
	public TElSSHCustomKeyStorage KeyStorage
	{
		get
		{
			return GetKeyStorage();
		}
		set
		{
			SetKeyStorage(value);
		}
	}

	/// <summary>
	/// This property contains the authentication order to use.
	/// </summary>
	public TSBSSHAuthOrder SSHAuthOrder
	{
		get
		{
			return FSSHAuthOrder;
		}
	}

	/// <summary>
	/// This property contains the server software name that is displayed to 
	/// clients on initial handshake.
	/// </summary>
	public string SoftwareName
	{
		get
		{
			return FSoftwareName;
		}
	}

	/// <summary>
	/// This property allows to set the compression level for protocols that support
	/// data compression. The value is a number between 0 (fastest)
	/// and 9 (default, best compression).
	/// </summary>
	public int CompressionLevel
	{
		get
		{
			return FCompressionLevel;
		}
		set
		{
			FCompressionLevel = value;
		}
	}

	/// <summary>
	/// This property allows to set which authentication types are supported.
	/// Refer to SB_SSH_AUTH constants for further details.
	/// </summary>
	public int AuthenticationTypes
	{
		get
		{
			return FAuthenticationTypes;
		}
		set
		{
			FAuthenticationTypes = value;
		}
	}

	/// <summary>
	/// This property controls whether the server close the connection when there are no
	/// active port forwarding tunnels and shell session. 
	/// </summary>
	public bool CloseIfNoActiveTunnels
	{
		get
		{
			return FCloseIfNoActiveTunnels;
		}
		set
		{
			FCloseIfNoActiveTunnels = value;
		}
	}

	/// <summary>
	/// This property controls whether the server uses the UTF-8 encoding for
	/// textual data that is transmitted and received from the remote side.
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
	/// This property contains a reference to a cryptographic provider
	/// instance that is used for all internal cryptographic operations.
	/// </summary>
	public TElCustomCryptoProviderManager CryptoProviderManager
	{
		get
		{
			return FCryptoProviderManager;
		}
	}

	/// <summary>
	/// This property contains a custom encoding object to be used until remote charset negotiation is performed 
	/// using the "charset" extension. This is most often used to select encoding for the remote username
	/// and user's password sent in plain text.
	/// </summary>
	public System.Text.Encoding CustomEncoding
	{
		get
		{
			return FCustomEncoding;
		}
	}

	/// <summary>
	/// This property contains a value of "charset" extension that standards compliant remote clients transmit.
	/// </summary>
	public string RemoteCharset
	{
		get
		{
			return FRemoteCharset;
		}
	}

	/// <summary>
	/// This property indicates whether the server uses protocol obfuscation.
	/// </summary>
	public bool ObfuscateHandshake
	{
		get
		{
			return FObfuscateHandshake;
		}
	}

	/// <summary>
	/// This property contains the password/shared secret used for protocol obfuscation.
	/// </summary>
	public string ObfuscationPassword
	{
		get
		{
			return FObfuscationPassword;
		}
	}

	/// <summary>
	/// This property provides access to the collection of server-side user account objects.
	/// </summary>
	public TElSSHUsers Users
	{
		get
		{
			return FUsers;
		}
	}

	/// <summary>
	/// This event is triggered when the client attempts for authentication method.
	/// </summary>
	public event TSSHAuthAttemptEvent OnAuthAttempt
	{
		add
		{
			FOnAuthAttempt = Delegate.Combine(FOnAuthAttempt, value) as TSSHAuthAttemptEvent;
		}
		remove
		{
			FOnAuthAttempt = Delegate.Remove(FOnAuthAttempt, value) as TSSHAuthAttemptEvent;
		}
	}

	/// <summary>
	/// This event is triggered when authentication fails.
	/// </summary>
	public event TSSHAuthenticationFailedEvent OnAuthFailed
	{
		add
		{
			FOnAuthFailed = Delegate.Combine(FOnAuthFailed, value) as TSSHAuthenticationFailedEvent;
		}
		remove
		{
			FOnAuthFailed = Delegate.Remove(FOnAuthFailed, value) as TSSHAuthenticationFailedEvent;
		}
	}

	/// <summary>
	/// This event is triggered when the client has completed an authentication successfully.
	/// </summary>
	public event TSSHAuthenticationSucceededEvent OnAuthSucceeded
	{
		add
		{
			FOnAuthSucceeded = Delegate.Combine(FOnAuthSucceeded, value) as TSSHAuthenticationSucceededEvent;
		}
		remove
		{
			FOnAuthSucceeded = Delegate.Remove(FOnAuthSucceeded, value) as TSSHAuthenticationSucceededEvent;
		}
	}

	/// <summary>
	/// This event is triggered when the client is attempting to authenticate with a password.
	/// </summary>
	public event TSSHAuthPasswordEvent OnAuthPassword
	{
		add
		{
			FOnAuthPassword = Delegate.Combine(FOnAuthPassword, value) as TSSHAuthPasswordEvent;
		}
		remove
		{
			FOnAuthPassword = Delegate.Remove(FOnAuthPassword, value) as TSSHAuthPasswordEvent;
		}
	}

	/// <summary>
	/// This event is triggered when the client is attempting public key authentication.
	/// </summary>
	public event TSSHAuthPublicKeyEvent OnAuthPublicKey
	{
		add
		{
			FOnAuthPublicKey = Delegate.Combine(FOnAuthPublicKey, value) as TSSHAuthPublicKeyEvent;
		}
		remove
		{
			FOnAuthPublicKey = Delegate.Remove(FOnAuthPublicKey, value) as TSSHAuthPublicKeyEvent;
		}
	}

	/// <summary>
	/// This event is triggered before a new connection is accepted by the server.
	/// </summary>
	public event TSBSimpleSSHServerBeforeNewConnectionEvent OnBeforeNewConnection
	{
		add
		{
			FOnBeforeNewConnection = Delegate.Combine(FOnBeforeNewConnection, value) as TSBSimpleSSHServerBeforeNewConnectionEvent;
		}
		remove
		{
			FOnBeforeNewConnection = Delegate.Remove(FOnBeforeNewConnection, value) as TSBSimpleSSHServerBeforeNewConnectionEvent;
		}
	}

	/// <summary>
	/// This event is triggered when a new connection from a SSH client is
	/// accepted.
	/// </summary>
	public event TSBSimpleSSHServerNewConnectionEvent OnNewConnection
	{
		add
		{
			FOnNewConnection = Delegate.Combine(FOnNewConnection, value) as TSBSimpleSSHServerNewConnectionEvent;
		}
		remove
		{
			FOnNewConnection = Delegate.Remove(FOnNewConnection, value) as TSBSimpleSSHServerNewConnectionEvent;
		}
	}

	/// <summary>
	/// This event is triggered after a connection from a client has been disconnected.
	/// </summary>
	public event TSSHDisconnectEvent OnDisconnect
	{
		add
		{
			FOnDisconnect = Delegate.Combine(FOnDisconnect, value) as TSSHDisconnectEvent;
		}
		remove
		{
			FOnDisconnect = Delegate.Remove(FOnDisconnect, value) as TSSHDisconnectEvent;
		}
	}
	}
}
