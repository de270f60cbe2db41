/*
 * Runs one accepted SSH connection on its own thread, driving a TElSSHServer over a TElSocket and
 * passing the server's events to the matching hooks on the owning TElSimpleSSHServer. SetupServer
 * attaches the Do* handlers and copies the owner's settings; InternalExecute then opens the server
 * and polls the socket, while DoSrvReceive and DoSrvSend move the bytes and stamp the
 * last-activity tick that both timeouts measure. Subsystem and client-forwarding threads, and
 * server-forwarding listener threads, sit in two lists, each guarded by its own shared resource.
 * Each thread removes itself through a terminate callback, and InternalExecute waits for both
 * lists to empty before it returns.
 */
using System;

using SBSocket;
using SBSSHCommon;
using SBSSHKeyStorage;
using SBSSHPubKeyCommon;
using SBSSHPubKeyHandler;
using SBSSHServer;
using SBSSHHandlers;
using SBSSHForwardingHandlers;
using SBStringList;
using SBUtils;
using SBLists;
using SBSharedResource;

namespace SBSimpleSSHServer
{
	public class TElSimpleSSHServerSessionThread  : TElCustomSessionThread
	{
		/// <summary>
		/// Value of FSocket.State that the loops in this class treat as a live connection; any
		/// other state ends the main loop.
		/// </summary>
		private const int SocketStateConnected = 4;
		private const int SocketErrorSuccess = 0;
		
		/// <summary>
		/// Server component whose settings and event hooks this session reads; most Do* handlers
		/// call into it, so it must be set before the session runs.
		/// </summary>
		protected internal TElSimpleSSHServer FOwner;
		protected internal TElSocket FSocket;
		protected internal TElSSHServer FSSHServer;
		/// <summary>
		/// Running subsystem and client-forwarding threads; they are added and removed only while
		/// holding FSubsystemThreadsAccess for writing.
		/// </summary>
		protected internal ArrayList FSubsystemThreads;
		protected internal TElSharedResource FSubsystemThreadsAccess;
		protected internal TElSharedResource FServerForwardingsAccess;
		/// <summary>
		/// Listener threads for accepted server (remote) forwardings, guarded by
		/// FServerForwardingsAccess.
		/// </summary>
		protected internal ArrayList FServerForwardings;
		/// <summary>
		/// Tick of the last successful send or receive, or of the start of InternalExecute; both
		/// timeout checks measure idle time from here.
		/// </summary>
		protected internal uint FLastActivityTime;
		/// <summary>
		/// Idle limit for the whole session in GetTickCount units; 0 turns the check off.
		/// </summary>
		protected internal int FSessionTimeout;
		/// <summary>
		/// Idle limit that applies only until the first authentication attempt; 0 turns it off.
		/// </summary>
		protected internal int FHandshakeTimeout;
		/// <summary>
		/// Set by DoSrvAuthAttempt; once true, the handshake timeout is no longer checked.
		/// </summary>
		protected internal bool FAuthAttempt;
		protected internal long FSessionId;
		/// <summary>
		/// Remote address and port copied by SetSocket, so GetConnectionInfo can report them
		/// without reading the socket.
		/// </summary>
		protected internal string FAddress;
		protected internal int FPort;
		
		protected internal override void  InternalExecute()
		{
			
			uint tick;
			int i;
			
			// Starts the idle clock before Open, so a client that never sends anything still hits
			// the handshake timeout.
			FLastActivityTime = SBUtils.__Global.GetTickCount();
			FSSHServer.Open();
			
			// The loop ends on Terminate, when the socket leaves the connected state (DoSrvReceive
			// and DoSrvSend close it on failure), on a timeout, or on any exception.
			while ((!Terminated) && (FSocket.State == SocketStateConnected))
			{
				try
				{
					// Waits up to 50 for readable data; DataAvailable makes the server pull the
					// bytes through DoSrvReceive.
					if (FSocket.CanReceive(50))
						FSSHServer.DataAvailable();
					else
						SBThreading.__Global.Sleep(1);
					
					// Example: with FHandshakeTimeout 30000, last activity at tick 1000 and no
					// auth attempt yet, a check at tick 31500 gives a difference of 30500, which
					// is over the limit, so the connection is dropped.
					if ((!FAuthAttempt) && (FHandshakeTimeout != 0))
					{
						tick = SBUtils.__Global.GetTickCount();
						if (SBUtils.__Global.TickDiff(FLastActivityTime, tick) > (uint) FHandshakeTimeout)
						{
							// Handshake expiry passes true to Close, while the session timeout
							// below passes false; otherwise the two paths are the same.
							FSSHServer.Close(true);
							FSocket.Close(true);
							break;
						}
					}
					
					// Checked on every pass, before and after authentication, against the same
					// last-activity tick.
					if (FSessionTimeout != 0)
					{
						tick = SBUtils.__Global.GetTickCount();
						if (SBUtils.__Global.TickDiff(FLastActivityTime, tick) > (uint) FSessionTimeout)
						{
                            FSSHServer.Close(false);
							FSocket.Close(true);
							break;
						}
					}
				}
				catch (Exception e)
				{
					// Exceptions are written only when a dumper exists and its level is not
					// ddlNone; in every case the loop then stops and shutdown begins.
					if (SBDumper.__Global.Dumper != null)
						if (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
							SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSHServer", "SBSimpleSSHServer", "TElSimpleSSHServerSessionThread", "InternalExecute", e);
					break;
				}
			}
			
			try
			{
				// Closes the SSH layer if the socket already dropped or the server is still
				// active, passing whether the socket is gone; then closes a socket that is still
				// connected.
				if ((FSocket.State != SocketStateConnected) || (FSSHServer.Active))
					FSSHServer.Close((FSocket.State != SocketStateConnected));
				
				if (FSocket.State == SocketStateConnected)
					FSocket.Close(false);
			}
			catch (Exception e)
			{
				if (SBDumper.__Global.Dumper != null)
					if (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
						SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSHServer", "SBSimpleSSHServer", "TElSimpleSSHServerSessionThread", "InternalExecute", e);
			}
			
			// Waits until every subsystem thread has left the list through OnThreadTerminate. The
			// read lock is released before each sleep so that callback can take the write lock.
			while(true)
			{
				FSubsystemThreadsAccess.WaitToRead();
				try
				{
					if (FSubsystemThreads.Count == 0)
						break;
				}
				finally
				{
					FSubsystemThreadsAccess.Done();
				}
				SBThreading.__Global.Sleep(1);
			}
			
			// Asks each forwarding listener to stop; the listeners leave the list on their own
			// through OnForwardingListenerTerminate, which the loop after this one waits for.
			FServerForwardingsAccess.WaitToRead();
			try
			{
				for (i = 0; i <= FServerForwardings.Count - 1; i++)
					((TElSimpleSSHServerForwardingListeningThread) FServerForwardings[i]).Terminate();
			}
			finally
			{
				FServerForwardingsAccess.Done();
			}
			
			while(true)
			{
				FServerForwardingsAccess.WaitToRead();
				try
				{
					if (FServerForwardings.Count == 0)
						break;
				}
				finally
				{
					FServerForwardingsAccess.Done();
				}
				SBThreading.__Global.Sleep(1);
			}
		}
		
		protected internal void  DoSrvAuthAttempt(object Sender, string Username, int AuthType, ref bool Accept)
		{
			// Accept defaults to true, so an owner without a hook allows every attempt to
			// continue. Setting FAuthAttempt here ends the handshake-timeout window.
			Accept = true;
			FAuthAttempt = true;
			if (FOwner.FOnAuthAttempt != null)
				FOwner.FOnAuthAttempt(this, Username, AuthType, ref Accept);
		}
		
		protected internal void  DoSrvAuthFailed(object Sender, int AuthenticationType)
		{
			if (FOwner.FOnAuthFailed != null)
				FOwner.FOnAuthFailed(this, AuthenticationType);
		}
		
		protected internal void  DoSrvAuthSucceeded(object Sender, int AuthenticationType)
		{
			if (FOwner.FOnAuthSucceeded != null)
				FOwner.FOnAuthSucceeded(this, AuthenticationType);
		}
		
		protected internal void  DoSrvAuthPublicKey(object Sender, string Username, TElSSHKey Key, ref bool Accept)
		{
			// Default verdict comes from the owner's user list; the owner hook sees it and may
			// override it.
			Accept = FOwner.Users.IsValidSSHKey(Username, Key);
			if (FOwner.FOnAuthPublicKey != null)
				FOwner.FOnAuthPublicKey(this, Username, Key, ref Accept);
		}
		
		protected internal void  DoSrvAuthHostbased(object Sender, string Username, string ClientUsername, string ClientHostname, TElSSHKey Key, ref bool Accept)
		{
			// Host-based login is refused unless the owner hook sets Accept.
			Accept = false;
			if (FOwner.FOnAuthHostbased != null)
				FOwner.FOnAuthHostbased(this, Username, ClientUsername, ClientHostname, Key, ref Accept);
		}
		
		protected internal void  DoSrvAuthPassword(object Sender, string Username, string Password, ref bool Accept, ref bool ForceChangePassword)
		{
			// Default verdict comes from the owner's user list; the hook may override Accept and
			// may also ask for a password change.
			Accept = FOwner.Users.IsValidPassword(Username, Password);
			if (FOwner.FOnAuthPassword != null)
				FOwner.FOnAuthPassword(this, Username, Password, ref Accept, ref ForceChangePassword);
		}
		
		protected internal void  DoSrvAuthKeyboard(object Sender, string Username, TElStringList Submethods, ref string Name, ref string Instruction, TElStringList Requests, TElBits Echoes)
		{
			if (FOwner.FOnAuthKeyboard != null)
				FOwner.FOnAuthKeyboard(this, Username, Submethods, ref Name, ref Instruction, Requests, Echoes);
		}
		
		protected internal void  DoSrvAuthKeyboardResponse(object Sender, TElStringList Requests, TElStringList Responses, ref string Name, ref string Instruction, TElStringList NewRequests, TElBits Echoes, ref bool Accept)
		{
			// Keyboard-interactive responses are refused unless the owner hook accepts them.
			Accept = false;
			if (FOwner.FOnAuthKeyboardResponse != null)
				FOwner.FOnAuthKeyboardResponse(this, Requests, Responses, ref Name, ref Instruction, NewRequests, Echoes, ref Accept);
		}
		
		protected internal void  DoSrvAuthBanner(object Sender, string Username, int AuthType, ref string Banner, ref byte[] LanguageTag)
		{
			if (FOwner.FOnAuthBanner != null)
				FOwner.FOnAuthBanner(this, Username, AuthType, ref Banner, ref LanguageTag);
		}

		protected internal void DoSrvSend(object Sender, byte[] Buffer)
		{
			// Example: a 100-byte buffer sent as 60 bytes, then 40, moves offset 0→60→100 and
			// toSend 100→40→0, refreshing the activity tick after each chunk.
			int sent = 0;
			int lastSent = 0;
			int toSend;
			int offset;
			
			// A null buffer gives toSend 0, so nothing is sent.
			toSend = Buffer != null ? Buffer.Length : 0;
			offset = 0;
			
			// The loop runs until every byte is out or the socket stops being connected, and
			// sleeps 1 whenever the socket is not writable.
			if (FSocket != null)
			{
				while (toSend > 0 && FSocket.State == SocketStateConnected)
				{
					if (FSocket.CanSend(0))
					{
						if (FSocket.Send(Buffer, offset, toSend, Owner.SocketTimeout, ref sent) != SocketErrorSuccess)
						{
							// On a send error with nothing sent, the socket is closed, which also
							// ends InternalExecute's loop.
							if (lastSent == 0 || sent == 0)
							{
								FSocket.Close(true);
								break;
							}
						}
						
						offset += sent;
						toSend -= sent;
						FLastActivityTime = SBUtils.__Global.GetTickCount();
					}
					else
						SBThreading.__Global.Sleep(1);
				}
			}
		}
		
		protected internal void  DoSrvReceive(object Sender, ref byte[] Buffer, int MaxSize, out int Written)
		{
			// Written stays 0 when the socket has nothing ready, so a call with no pending data
			// returns without blocking.
			Written = 0;
			if (FSocket.CanReceive(0))
			{
				int wnRes = FSocket.Receive(ref Buffer, MaxSize, Owner.SocketTimeout, ref Written);
				// A receive error or a zero-byte read closes the socket. Only a successful read
				// counts as activity for the timeouts.
				if (wnRes != SocketErrorSuccess || Written == 0)
					FSocket.Close(true);
				else
					FLastActivityTime = SBUtils.__Global.GetTickCount();
			}
		}
		
		protected internal void  DoSrvOpen(object Sender)
		{
			if (FOwner.FOnOpenConnection != null)
				FOwner.FOnOpenConnection(this);
		}
		
		protected internal void  DoSrvClose(object Sender)
		{
			// Closes a still-connected socket before the owner is told, so the owner hook runs
			// after the transport is down.
			if ((FSocket != null) && (FSocket.State == SocketStateConnected))
				FSocket.Close(false);
			
			if (FOwner.FOnCloseConnection != null)
				FOwner.FOnCloseConnection(this);
		}
		
		protected internal void  DoSrvError(object Sender, int ErrCode)
		{
			if (FOwner.FOnError != null)
				FOwner.FOnError(this, ErrCode);
		}

		protected internal void DoSrvOpenShell(object Sender, TElSSHTunnelConnection Conn)
		{
		}

		protected internal void DoSrvOpenCommand(object Sender, TElSSHTunnelConnection Conn, string Command)
		{
		}

		protected internal virtual void DoSrvOpenSubsystem(object Sender, TElSSHTunnelConnection Conn, string Subsystem)
		{
			// Built-in subsystems come from GetInternalSubsystem; for any other name the owner
			// hook must handle the channel.
			TElSSHSubsystemThread subsystemThread = GetInternalSubsystem(Conn, Subsystem);
			if (subsystemThread != null)
			{
				// The thread gets its terminate hook and is placed in the list before Resume. If
				// it started first, it could finish and call Remove before Add, leaving an entry
				// that InternalExecute would wait on.
				subsystemThread.OnTerminateSubsystem += OnThreadTerminate;
				FSubsystemThreadsAccess.WaitToWrite();
				try
				{
					FSubsystemThreads.Add(subsystemThread);
				}
				finally
				{
					FSubsystemThreadsAccess.Done();
				}
				subsystemThread.Resume();
			}
			else
			{
				if (FOwner.FOnOpenSubsystem != null)
					FOwner.FOnOpenSubsystem(this, Conn, Subsystem);
			}
		}
		
		protected internal void  DoSrvBeforeOpenClientForwarding(object Sender, string DestHost, int DestPort, string SrcHost, int SrcPort, ref bool Accept)
		{
			// Default comes from the owner's AllowClientForwarding flag; the hook may change it.
			Accept = FOwner.AllowClientForwarding;
			if (FOwner.FOnBeforeOpenClientForwarding != null)
				FOwner.FOnBeforeOpenClientForwarding(this, DestHost, DestPort, SrcHost, SrcPort, ref Accept);
		}
		
		protected internal void  DoSrvBeforeOpenShell(object Sender, TElSSHTunnelConnection Connection, ref bool Accept)
		{
			// Default comes from the owner's AllowShell flag; the hook may change it.
			Accept = FOwner.AllowShell;
			if (FOwner.FOnBeforeOpenShell != null)
				FOwner.FOnBeforeOpenShell(this, Connection, ref Accept);
		}
		
		protected internal void  DoSrvOpenClientForwarding(object Sender, TElSSHTunnelConnection Connection, string DestHost, int DestPort, string SrcHost, int SrcPort)
		{
			TElSSHSubsystemThread SubsystemThread;
			
			// Each accepted client forwarding gets its own thread running a TCP forwarding handler
			// aimed at DestHost:DestPort. It is registered before Resume for the same reason as in
			// DoSrvOpenSubsystem.
			SubsystemThread = new TElSSHSubsystemThread(new TElClientTCPForwardingSSHSubsystemHandler(Connection, true), Connection, true);
			((TElClientTCPForwardingSSHSubsystemHandler) SubsystemThread.Handler).Host = DestHost;
			((TElClientTCPForwardingSSHSubsystemHandler) SubsystemThread.Handler).Port = DestPort;
			SubsystemThread.OnTerminateSubsystem += OnThreadTerminate;
			
			FSubsystemThreadsAccess.WaitToWrite();
			try
			{
				FSubsystemThreads.Add(SubsystemThread);
			}
			finally
			{
				FSubsystemThreadsAccess.Done();
			}
			
			SubsystemThread.Resume();
			
			// The owner hook runs after the forwarding thread has started.
			if (FOwner.FOnOpenClientForwarding != null)
				FOwner.FOnOpenClientForwarding(this, Connection, DestHost, DestPort, SrcHost, SrcPort);
		}
		
		/// <summary>
		/// Connection.Data must hold a suspended TElSimpleSSHServerForwardingSessionThread; it gets
		/// the opened channel and is resumed, so the cast throws for any other Data.
		/// </summary>
		protected internal void  DoSrvOpenServerForwarding(object Sender, TElSSHTunnelConnection Connection)
		{
			((TElSimpleSSHServerForwardingSessionThread) Connection.Data).Connection = Connection;
			((TElSimpleSSHServerForwardingSessionThread) Connection.Data).Resume();
			if (FOwner.FOnOpenServerForwarding != null)
				FOwner.FOnOpenServerForwarding(this, Connection);
		}
		
		/// <summary>
		/// Data is cast to the forwarding session thread, and its handler is stopped before the
		/// owner hook is told of the failure.
		/// </summary>
		protected internal void  DoSrvServerForwardingFailed(object Sender, object Data)
		{
			((TElSimpleSSHServerForwardingSessionThread) Data).Handler.Terminate();
			if (FOwner.FOnServerForwardingFailed != null)
				FOwner.FOnServerForwardingFailed(this, Data);
		}
		
		protected internal void  DoSrvServerForwardingRequest(object Sender, string Address, int Port, ref bool Accept, ref int RealPort)
		{
			TElSimpleSSHServerForwardingListeningThread ServerForwardingThread;
			
			// Accept defaults to the owner's AllowServerForwarding flag, and RealPort to the
			// requested port; the hook may change either, and the listener binds to whatever
			// RealPort ends up as.
			Accept = FOwner.AllowServerForwarding;
			RealPort = Port;
			if (FOwner.FOnServerForwardingRequest != null)
				FOwner.FOnServerForwardingRequest(this, Address, Port, ref Accept, ref RealPort);
			
			if (Accept)
			{
				// Only an accepted request creates a listener, bound to Address and RealPort with
				// the owner's dual-stack setting and sharing this session's SSH server.
				ServerForwardingThread = new TElSimpleSSHServerForwardingListeningThread();
				try
				{
					ServerForwardingThread.Owner = Owner;
					ServerForwardingThread.Socket.ListenBinding.LocalIntfAddress = Address;
					ServerForwardingThread.Socket.ListenBinding.Port = RealPort;
					ServerForwardingThread.Socket.ListenBinding.DualStack = Owner.SocketSettings.DualStack;
					ServerForwardingThread.SSHServer = FSSHServer;
					ServerForwardingThread.OnSessionTerminate += OnForwardingListenerTerminate;
					
					FServerForwardingsAccess.WaitToWrite();
					try
					{
						FServerForwardings.Add(ServerForwardingThread);
					}
					finally
					{
						FServerForwardingsAccess.Done();
					}
					// The listener is listed before it is resumed, so its terminate callback
					// always finds it.
					ServerForwardingThread.Resume();
				}
				catch(Exception e)
				{
					if (SBDumper.__Global.Dumper != null)
						if (SBDumper.__Global.Dumper.Level != SBDumper.TSBDumperDetailLevel.ddlNone)
							SBDumper.__Global.Dumper.WriteException(SBDumper.TSBDumperDetailLevel.ddlDebug, "SSHServer", "SBSimpleSSHServer", "TElSimpleSSHServerSessionThread", "DoSrvServerForwardingRequest", e);
					// On any setup failure the listener is freed and the request is refused
					// through Accept.
					object thread = ServerForwardingThread;
					SBUtils.__Global.FreeAndNil(ref thread);
					ServerForwardingThread = (TElSimpleSSHServerForwardingListeningThread) thread;
					Accept = false;
				}
			}
		}
		
		protected internal void  DoSrvServerForwardingCancel(object Sender, string Address, int Port)
		{
			int i;
			
			FServerForwardingsAccess.WaitToRead();
			try
			{
				// Only the first listener whose socket address and port both match is terminated;
				// it leaves the list later through OnForwardingListenerTerminate. The owner hook
				// runs whether or not a match was found.
				for (i = 0; i <= FServerForwardings.Count - 1; i++)
					if (((TElSimpleSSHServerForwardingListeningThread) FServerForwardings[i]).Socket.Address == Address && ((TElSimpleSSHServerForwardingListeningThread) FServerForwardings[i]).Socket.Port == Port)
					{
						((TElSimpleSSHServerForwardingListeningThread) FServerForwardings[i]).Terminate();
						break;
					}
			}
			finally
			{
				FServerForwardingsAccess.Done();
			}
			
			if (FOwner.FOnServerForwardingCancel != null)
				FOwner.FOnServerForwardingCancel(this, Address, Port);
		}
		
		protected internal void  DoSrvFurtherAuthNeeded(object Sender, string Username, ref bool Needed)
		{
			if (FOwner.FOnFurtherAuthNeeded != null)
				FOwner.FOnFurtherAuthNeeded(this, Username, ref Needed);
		}
		
		protected internal void  DoSrvBeforeOpenSubsystem(object Sender, string Subsystem, TElSSHTunnelConnection Connection, ref bool Accept)
		{
			// Subsystems are allowed by default; the owner hook may refuse.
			Accept = true;
			if (FOwner.FOnBeforeOpenSubsystem != null)
				FOwner.FOnBeforeOpenSubsystem(this, Subsystem, Connection, ref Accept);
		}

		protected internal void DoSrvBeforeOpenCommand(object Sender, TElSSHTunnelConnection Connection, string Command, ref bool Accept)
		{
			// Default comes from the owner's AllowCommand flag; the hook may change it.
			Accept = FOwner.AllowCommand;
			if (FOwner.FOnBeforeOpenCommand != null)
				FOwner.FOnBeforeOpenCommand(this, Connection, Command, ref Accept);
		}
		
		protected internal void  DoSrvOpenSession(object Sender, TElSSHTunnelConnection Connection)
		{
			if (FOwner.FOnOpenSession != null)
				FOwner.FOnOpenSession(this, Connection);
		}
		
		protected internal void  DoSrvAuthPasswordChange(object Sender, string Username, string OldPassword, string NewPassword, ref bool Accept)
		{
			// Password changes are refused unless the owner hook accepts them.
			Accept = false;
			if (FOwner.FOnAuthPasswordChange != null)
				FOwner.FOnAuthPasswordChange(this, Username, OldPassword, NewPassword, ref Accept);
		}
		
		protected internal void  DoSrvSpecialMessage(object Sender, int Code, byte[] Buffer, int Size)
		{
			if (FOwner.FOnSpecialMessageReceived != null)
				FOwner.FOnSpecialMessageReceived(this, Code, Buffer, Size);
		}
		
		protected internal void  DoSrvBeforeOpenSession(object Sender, ref bool Accept)
		{
			// Accept keeps the value the server passed in when the owner has no hook.
			if (FOwner.FOnBeforeOpenSession != null)
				FOwner.FOnBeforeOpenSession(this, ref Accept);
		}
		
		protected internal void  DoSrvKexInitReceived(object Sender, TElStringList KexLines)
		{
			if (FOwner.FOnKexInitReceived != null)
				FOwner.FOnKexInitReceived(this, KexLines);
		}
		
		protected internal void  DoSrvEnvironmentVariableReceived(object Sender, TElSSHTunnelConnection Conn, string VarName, string VarValue)
		{
			if (FOwner.FOnEnvironmentVariableReceived != null)
				FOwner.FOnEnvironmentVariableReceived(this, Conn, VarName, VarValue);
		}
		
		protected internal void  OnThreadTerminate(object Sender)
		{
			// Called from a subsystem thread as it terminates; removing it here is what lets
			// InternalExecute's wait loop finish.
			FSubsystemThreadsAccess.WaitToWrite();
			try
			{
				FSubsystemThreads.Remove(Sender);
			}
			finally
			{
				FSubsystemThreadsAccess.Done();
			}
		}
		
		protected internal void  OnForwardingListenerTerminate(object Sender)
		{
			// Called from a listener thread as it terminates; removing it here is what lets
			// InternalExecute's final loop finish.
			FServerForwardingsAccess.WaitToWrite();
			try
			{
				FServerForwardings.Remove(Sender);
			}
			finally
			{
				FServerForwardingsAccess.Done();
			}
		}
		
		protected internal void  SetSocket(TElSocket Value)
		{
			FSocket = Value;
			// Address and port are captured when the socket is assigned; a null socket resets them
			// to empty and 0.
			if (Value != null)
			{
				FAddress = Value.RemoteIPAddress;
				FPort = Value.Port;
			}
			else
			{
				FAddress = "";
				FPort = 0;
			}
		}

		protected internal virtual TElSSHSubsystemThread GetInternalSubsystem(TElSSHTunnelConnection Conn, string Subsystem)
		{
			TElSSHSubsystemThread result = null;
			try
			{
				// Only the two public-key subsystem names produce a thread; any other name returns
				// null.
				if ((SBUtils.__Global.CompareStr(Subsystem, "publickey") == 0) || (SBUtils.__Global.CompareStr(Subsystem, "publickey@vandyke.com") == 0))
				{
					// The thread's public-key server events are wired to the DoPubKey* handlers,
					// which pass them to the owner.
					result = new TElSSHSubsystemThread(new TElPublicKeySSHSubsystemHandler(Conn, true), Conn, true);
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnOpen += DoPubKeyOpen;
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnClose += DoPubKeyClose;
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnStatus += DoPubKeyStatus;
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnAdd += DoPubKeyAdd;
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnRemove += DoPubKeyRemove;
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnList += DoPubKeyList;
					((TElPublicKeySSHSubsystemHandler)result.Handler).Server.OnListAttributes += DoPubKeyListAttributes;
				}
			}
			catch(Exception)
			{
				// If wiring fails, the partly built thread is freed and the exception is rethrown
				// to the caller.
				object thread = result;
				SBUtils.__Global.FreeAndNil(ref thread);
				result = (TElSSHSubsystemThread) thread;
				throw;
			}
			return result;
		}
		
		protected internal virtual void  SetupServer()
		{
			// Default name, replaced later in this method when the owner provides a non-empty
			// SoftwareName.
			FSSHServer.SoftwareName = "ZalreNo";
			
			/* Server events */
			FSSHServer.OnAuthAttempt += DoSrvAuthAttempt;
			FSSHServer.OnAuthFailed += DoSrvAuthFailed;
			FSSHServer.OnAuthSucceeded += DoSrvAuthSucceeded;
			FSSHServer.OnAuthPassword += DoSrvAuthPassword;
			FSSHServer.OnAuthPublicKey += DoSrvAuthPublicKey;
			FSSHServer.OnAuthKeyboard += DoSrvAuthKeyboard;
			FSSHServer.OnAuthKeyboardResponse += DoSrvAuthKeyboardResponse;
			FSSHServer.OnAuthBanner += DoSrvAuthBanner;
			FSSHServer.OnAuthHostbased += DoSrvAuthHostbased;
			FSSHServer.OnAuthPasswordChange += DoSrvAuthPasswordChange;
			FSSHServer.OnFurtherAuthNeeded += DoSrvFurtherAuthNeeded;
			FSSHServer.OnSend += DoSrvSend;
			FSSHServer.OnReceive += DoSrvReceive;
			FSSHServer.OnOpenConnection += DoSrvOpen;
			FSSHServer.OnCloseConnection += DoSrvClose;
			FSSHServer.OnError += DoSrvError;
			FSSHServer.OnOpenShell += DoSrvOpenShell;
			FSSHServer.OnOpenCommand += DoSrvOpenCommand;
			FSSHServer.OnOpenSubsystem += DoSrvOpenSubsystem;
			FSSHServer.OnBeforeOpenClientForwarding += DoSrvBeforeOpenClientForwarding;
			FSSHServer.OnOpenClientForwarding += DoSrvOpenClientForwarding;
			FSSHServer.OnOpenServerForwarding += DoSrvOpenServerForwarding;
			FSSHServer.OnServerForwardingFailed += DoSrvServerForwardingFailed;
			FSSHServer.OnServerForwardingRequest += DoSrvServerForwardingRequest;
			FSSHServer.OnServerForwardingCancel += DoSrvServerForwardingCancel;
			FSSHServer.OnBeforeOpenShell += DoSrvBeforeOpenShell;
			FSSHServer.OnBeforeOpenSubsystem += DoSrvBeforeOpenSubsystem;
			FSSHServer.OnBeforeOpenCommand += DoSrvBeforeOpenCommand;
			FSSHServer.OnOpenSession += DoSrvOpenSession;
			FSSHServer.OnSpecialMessageReceived += DoSrvSpecialMessage;
			FSSHServer.OnBeforeOpenSession += DoSrvBeforeOpenSession;
			FSSHServer.OnKexInitReceived += DoSrvKexInitReceived;
			FSSHServer.OnEnvironmentVariableReceived += DoSrvEnvironmentVariableReceived;
			
			/* Server properties */
			FSSHServer.KeyStorage = (FOwner.KeyStorage != null && FOwner.KeyStorage.Count > 0) ? FOwner.KeyStorage : FOwner.InternalKeyStorage;
			// Both public-key subsystem names are allowed so that the built-in handler in
			// GetInternalSubsystem can be reached.
			FSSHServer.AllowedSubsystems.Add("publickey");
			FSSHServer.AllowedSubsystems.Add("publickey@vandyke.com");

			// Only when ForceCompression is set: compression entry 0 is disabled and entries 1 and
			// 2 are enabled; otherwise the server's defaults stay.
			if (FOwner.ForceCompression)
			{
				FSSHServer.set_CompressionAlgorithms(0, false);
				FSSHServer.set_CompressionAlgorithms(1, true);
				FSSHServer.set_CompressionAlgorithms(2, true);
			}
			
			FSSHServer.SSHAuthOrder = FOwner.SSHAuthOrder;
			if (!SBStrUtils.__Global.StringIsEmpty(FOwner.SoftwareName))
				FSSHServer.SoftwareName = FOwner.SoftwareName;
			FSSHServer.CompressionLevel = FOwner.CompressionLevel;
			FSSHServer.AuthenticationTypes = FOwner.AuthenticationTypes;
			FSSHServer.CloseIfNoActiveTunnels = FOwner.CloseIfNoActiveTunnels;
			
			FSSHServer.UseUTF8 = FOwner.UseUTF8;
			FSSHServer.CryptoProviderManager = FOwner.CryptoProviderManager;
			FSSHServer.CustomEncoding = FOwner.CustomEncoding;
			FSSHServer.RemoteCharset = FOwner.RemoteCharset;
			FSSHServer.ObfuscateHandshake = FOwner.ObfuscateHandshake;
			FSSHServer.ObfuscationPassword = FOwner.ObfuscationPassword; 
		}
		
		protected internal void  DoPubKeyOpen(object Sender)
		{
			if (FOwner.FOnPubKeyOpen != null)
				FOwner.FOnPubKeyOpen(this);
		}
		
		protected internal void  DoPubKeyClose(object Sender)
		{
			if (FOwner.FOnPubKeyClose != null)
				FOwner.FOnPubKeyClose(this);
		}
		
		protected internal void  DoPubKeyStatus(object Sender, int Status, string Descr, string Tag)
		{
			if (FOwner.FOnPubKeyStatus != null)
				FOwner.FOnPubKeyStatus(this, Status, Descr, Tag);
		}
		
		protected internal void  DoPubKeyAdd(object Sender, TElSSHKey Key, TElSSHPublicKeyAttributes Attrs, bool Overwrite, ref int ErrCode, ref string ErrComment)
		{
			if (FOwner.FOnPubKeyAdd != null)
				FOwner.FOnPubKeyAdd(this, Key, Attrs, Overwrite, ref ErrCode, ref ErrComment);
			else
			{
				// Without an owner hook, every public-key operation reports error code 1 with the
				// text "Unsupported".
				ErrCode = 1;
				ErrComment = "Unsupported";
			}
		}
		
		protected internal void  DoPubKeyRemove(object Sender, TElSSHKey Key, ref int ErrCode, ref string ErrComment)
		{
			if (FOwner.FOnPubKeyRemove != null)
				FOwner.FOnPubKeyRemove(this, Key, ref ErrCode, ref ErrComment);
			else
			{
				ErrCode = 1;
				ErrComment = "Unsupported";
			}
		}
		
		protected internal void  DoPubKeyList(object Sender, ArrayList Keys, ArrayList Attrs, ref int ErrCode, ref string ErrComment)
		{
			if (FOwner.FOnPubKeyList != null)
				FOwner.FOnPubKeyList(this, Keys, Attrs, ref ErrCode, ref ErrComment);
			else
			{
				ErrCode = 1;
				ErrComment = "Unsupported";
			}
		}
		
		protected internal void  DoPubKeyListAttributes(object Sender, TElStringList Names, TElBits Compulsories, ref int ErrCode, ref string ErrComment)
		{
			if (FOwner.FOnPubKeyListAttributes != null)
				FOwner.FOnPubKeyListAttributes(this, Names, Compulsories, ref ErrCode, ref ErrComment);
			else
			{
				ErrCode = 1;
				ErrComment = "Unsupported";
			}
		}

		/// <summary>
		/// Creates the SSH server component and both guarded lists; the owner and socket are
		/// assigned later through the properties.
		/// </summary>
		public TElSimpleSSHServerSessionThread() : base(true)
		{
			FSSHServer = new TElSSHServer();
			FSubsystemThreads = new ArrayList();
			FSubsystemThreadsAccess = new TElSharedResource();
			FServerForwardings = new ArrayList();
			FServerForwardingsAccess = new TElSharedResource();
			FAuthAttempt = false;
			FAddress = "";
			FPort = 0;
		}

		public void GetConnectionInfo(TElSimpleSSHServerConnectionInfo Info)
		{
			// Address and port are filled in even when there is no SSH server; the remaining
			// fields are set only when one exists.
			Info.FAddress = FAddress;
			Info.FPort = FPort;

			if (FSSHServer == null)
				return;

			Info.FEncryptionAlgorithmCS = FSSHServer.EncryptionAlgorithmClientToServer;
			Info.FEncryptionAlgorithmSC = FSSHServer.EncryptionAlgorithmServerToClient;

			// The algorithm value is used as an index into SSH2CipherKeyLengths only when it falls
			// within 0 to 36; any other value reports 0 key bits.
			if (Info.FEncryptionAlgorithmCS >= 0 &&
			    Info.FEncryptionAlgorithmCS <= 36)
			    Info.FEncryptionKeyBitsCS = SBSSHConstants.__Global.SSH2CipherKeyLengths[Info.FEncryptionAlgorithmCS];
			else
				Info.FEncryptionKeyBitsCS = 0;

			if (Info.FEncryptionAlgorithmSC >= 0 &&
			    Info.FEncryptionAlgorithmSC <= 36)
			    Info.FEncryptionKeyBitsSC = SBSSHConstants.__Global.SSH2CipherKeyLengths[Info.FEncryptionAlgorithmSC];
			else
				Info.FEncryptionKeyBitsSC = 0;

			Info.FMacAlgorithmCS = FSSHServer.MacAlgorithmClientToServer;
			Info.FMacAlgorithmSC = FSSHServer.MacAlgorithmServerToClient;

			Info.FCompressionAlgorithmCS = FSSHServer.CompressionAlgorithmClientToServer;
			Info.FCompressionAlgorithmSC = FSSHServer.CompressionAlgorithmServerToClient;

			Info.FKexAlgorithm = FSSHServer.KexAlgorithm;
			Info.FKexBits = FSSHServer.KexBits;

			Info.FPublicKeyAlgorithm = FSSHServer.PublicKeyAlgorithm;

			// The protocol version is reported as 2 regardless of the session.
			Info.FVersion = 2;

			Info.FClientSoftwareName = FSSHServer.ClientSoftwareName;

			Info.FKexLines = FSSHServer.KexLines;

			Info.FTotalBytesSent = FSSHServer.TotalBytesSent;
			Info.FTotalBytesReceived = FSSHServer.TotalBytesReceived;
		}

		public TElSimpleSSHServer Owner
		{
			get
			{
				return FOwner;
			}
			set
			{
				FOwner = value;
			}
		}
		
		public TElSocket Socket
		{
			get
			{
				return FSocket;
			}
			set
			{
				// Goes through SetSocket so the cached address and port stay in step with the
				// socket.
				SetSocket(value);
			}
		}
		
		public TElSSHServer SSHServer
		{
			get
			{
				return FSSHServer;
			}
		}
		
		/// <summary>
		/// Write-only; read by InternalExecute on each pass, and 0 disables the check.
		/// </summary>
		public int SessionTimeout
		{
			set
			{
				FSessionTimeout = value;
			}
		}
		
		/// <summary>
		/// Write-only; matters only until the first authentication attempt, and 0 disables it.
		/// </summary>
		public int HandshakeTimeout
		{
			set
			{
				FHandshakeTimeout = value;
			}
		}
		
		public long SessionId
		{
			get
			{
				return FSessionId;
			}
			set
			{
				FSessionId = value;
			}
		}
	}
}
