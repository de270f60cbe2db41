/*
 * Handles the channel and global messages an SSH client sends to this server: channel open, open
 * failure, EOF, close, per-channel requests, window growth and global requests. Each handler reads
 * fields from the raw packet, starting after the first byte. Each offset is computed from the
 * lengths of the length-prefixed fields before it. Unless DefaultExceptionHandler asks for a
 * rethrow, a failed read counts as a bad packet: error 6 is raised and the connection closed.
 * Channels are TElSSHServerTunnelConnection objects looked up by local channel number; opening
 * creates one, closing destroys one, and requests move it through flags such as FSessionRequested
 * and FSessionCompleted. DoBefore hooks decide whether to accept, and the matching On events fire
 * only after the reply to the client has been sent.
 */
using System;
using SBSSHCommon;
namespace SBSSHServer
{
	public partial class TElSSHServer : TElSSHClass
	{
		/// <summary>
		/// Parses a channel-open message and lets the hook for its type accept or refuse it. On
		/// acceptance it creates a channel and sends a confirmation; any unmatched type gets a
		/// failure with code 3. The type name is a length-prefixed string at offset 1, so every
		/// later offset shifts by its length.
		/// </summary>
		protected internal void SSH2ParseClientChannelOpen(byte[] Buffer, int Size)
		{
			string ChannelType = null;
			uint RemoteChannel;
			uint WindowSize;
			uint MaxPacketSize;
			int Index = 0;
			string RemoteHost = null;
			string OriginatorHost = null;
			int Port = 0;
			int OriginatorPort = 0;
			TElSSHServerTunnelConnection Connection;
			// Trace output is written only when a global dumper exists and its level is not
			// lvlNone.
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientChannelOpen", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelOpen()");
			}
			try
			{
				try
				{
					ChannelType = SBUtils.__Global.StringOfBytes(SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size));
					// With the type "session" (7 bytes), the name fills offsets 1 to 11. The
					// sender's channel number is then read at 12, the window at 16 and the maximum
					// packet size at 20, leaving Index at 24 for type-specific fields.
					RemoteChannel = SBSSHUtils.__Global.ReadLength(Buffer, 5 + ((ChannelType != null) ? ChannelType.Length : 0), Size);
					WindowSize = SBSSHUtils.__Global.ReadLength(Buffer, 9 + ((ChannelType != null) ? ChannelType.Length : 0), Size);
					Index = 13 + ((ChannelType != null) ? ChannelType.Length : 0);
					MaxPacketSize = SBSSHUtils.__Global.ReadLength(Buffer, Index, Size);
					Index += 4;
				}
				catch (Exception E)
				{
					// A truncated or malformed packet makes a read throw. Unless
					// DefaultExceptionHandler says to rethrow, the error is reported, the
					// connection closed, and the return skips all channel creation.
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					else
					{
						DoError(6);
						CloseByError(2, "Invalid packet");
						return;
					}
				}
				// The type is matched exactly against three names with CompareStr; any other name
				// falls through to the failure with code 3.
				if (SBUtils.__Global.CompareStr(ChannelType, "session") == 0)
				{
					// The refusal code and text are set before the hook runs and read only after
					// it returns. A hook that refuses without touching them yields code 1 and
					// "Forbidden"; whatever the hook stores in FAdditionalSettings is what the
					// failure carries.
					FAdditionalSettings.FOperationStatusCode = 1;
					FAdditionalSettings.FOperationStatusString = "Forbidden";
					if (DoBeforeOpenSession())
					{
						Connection = null;
						// SSH2CreateChannel fills Connection with a new channel whose LocalChannel
						// is the number sent back to the client. The sender's channel number,
						// window and packet limit are then copied onto it.
						SSH2CreateChannel(null, ref Connection);
						Connection.RemoteChannel = RemoteChannel;
						Connection.WindowSize = WindowSize;
						Connection.MaxPacketSize = (int)MaxPacketSize;
						// Only session channels get this flag, and the shell, exec, subsystem and
						// pty requests handled below fail on channels without it.
						Connection.FSessionRequested = true;
						// The confirmation is sent before FOnOpenSession fires, so the handler
						// only ever sees a channel already confirmed to the client.
						SSH2SendChannelOpenConfirmation(Connection.RemoteChannel, Connection.LocalChannel, (int)Connection.WindowSize, Connection.MaxPacketSize);
						if (FOnOpenSession != null)
							FOnOpenSession(this, Connection);
					}
					else
						SSH2SendChannelOpenFailure(RemoteChannel, FAdditionalSettings.FOperationStatusCode, SBStrUtils.__Global.StrToUTF8(FAdditionalSettings.FOperationStatusString), SBUtils.__Global.EmptyArray());
				}
				else if (SBUtils.__Global.CompareStr(ChannelType, "direct-tcpip") == 0)
				{
					try
					{
						// For "direct-tcpip" (12 bytes) Index is 29. The target host string starts
						// there, the target port is at 33 plus the host length, and the originator
						// host and its port follow in the same pattern.
						RemoteHost = SBSSHUtils.__Global.ReadString(Buffer, Index, Size);
						Index += 4 + ((RemoteHost != null) ? RemoteHost.Length : 0);
						Port = (int)SBSSHUtils.__Global.ReadLength(Buffer, Index, Size);
						Index += 4;
						OriginatorHost = SBSSHUtils.__Global.ReadString(Buffer, Index, Size);
						Index += 4 + ((OriginatorHost != null) ? OriginatorHost.Length : 0);
						OriginatorPort = (int)SBSSHUtils.__Global.ReadLength(Buffer, Index, Size);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					FAdditionalSettings.FOperationStatusCode = 1;
					FAdditionalSettings.FOperationStatusString = "Forbidden";
					// Unlike the session branch, an accepted forwarding channel does not get
					// FSessionRequested, so session-only requests on it later fail.
					if (DoBeforeOpenClientForwarding(RemoteHost, Port, OriginatorHost, OriginatorPort))
					{
						Connection = null;
						SSH2CreateChannel(null, ref Connection);
						Connection.RemoteChannel = RemoteChannel;
						Connection.WindowSize = WindowSize;
						Connection.MaxPacketSize = (int)MaxPacketSize;
						SSH2SendChannelOpenConfirmation(Connection.RemoteChannel, Connection.LocalChannel, (int)Connection.WindowSize, Connection.MaxPacketSize);
						if (FOnOpenClientForwarding != null)
							FOnOpenClientForwarding(this, Connection, RemoteHost, Port, OriginatorHost, OriginatorPort);
					}
					else
						SSH2SendChannelOpenFailure(RemoteChannel, FAdditionalSettings.FOperationStatusCode, SBStrUtils.__Global.StrToUTF8(FAdditionalSettings.FOperationStatusString), SBUtils.__Global.EmptyArray());
				}
				else if (SBUtils.__Global.CompareStr(ChannelType, "x11") == 0)
				{
					try
					{
						// An x11 channel carries only the originator host and port after the
						// common fields.
						OriginatorHost = SBSSHUtils.__Global.ReadString(Buffer, Index, Size);
						Index += 4 + ((OriginatorHost != null) ? OriginatorHost.Length : 0);
						OriginatorPort = (int)SBSSHUtils.__Global.ReadLength(Buffer, Index, Size);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					FAdditionalSettings.FOperationStatusCode = 1;
					FAdditionalSettings.FOperationStatusString = "Forbidden";
					if (DoBeforeOpenX11Forwarding(OriginatorHost, OriginatorPort))
					{
						Connection = null;
						SSH2CreateChannel(null, ref Connection);
						Connection.RemoteChannel = RemoteChannel;
						Connection.WindowSize = WindowSize;
						Connection.MaxPacketSize = (int)MaxPacketSize;
						SSH2SendChannelOpenConfirmation(Connection.RemoteChannel, Connection.LocalChannel, (int)Connection.WindowSize, Connection.MaxPacketSize);
						if (FOnOpenX11Forwarding != null)
							FOnOpenX11Forwarding(this, Connection, OriginatorHost, OriginatorPort);
					}
					else
						SSH2SendChannelOpenFailure(RemoteChannel, FAdditionalSettings.FOperationStatusCode, SBStrUtils.__Global.StrToUTF8(FAdditionalSettings.FOperationStatusString), SBUtils.__Global.EmptyArray());
				}
				else
					SSH2SendChannelOpenFailure(RemoteChannel, 3, SBStrUtils.__Global.StrToUTF8("Unknown channel type"), SBUtils.__Global.EmptyArray());
			}
			finally
			{
				// The finally block runs on every exit, including the early returns after a bad
				// packet; strings that were never read are still null here.
				SBUtils.__Global.ReleaseString(ref ChannelType);
				SBUtils.__Global.ReleaseString(ref RemoteHost);
				SBUtils.__Global.ReleaseString(ref OriginatorHost);
			}
		}
		
		/// <summary>
		/// Handles a channel-open failure from the client for a channel held here. It finds the
		/// channel by the recipient number, fires FOnServerForwardingFailed with that channel's
		/// Data, then drops it.
		/// </summary>
		protected internal void SSH2ParseClientChannelOpenFailure(byte[] Buffer, int Size)
		{
			uint Channel;
			byte[] Desc = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientChannelOpenFailure", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelOpenFailure()");
			}
			try
			{
				try
				{
					Channel = SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
					// The reason code at offset 5 is read and discarded. The description string
					// that follows at 9 is only handed to DoDataDebug, and only when it is
					// non-empty.
					SBSSHUtils.__Global.ReadLength(Buffer, 5, Size);
					Desc = SBSSHUtils.__Global.ReadBuffer(Buffer, 9, Size);
					if (Desc != null && Desc.Length > 0)
						DoDataDebug(Desc);
					TElSSHServerTunnelConnection Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					if (Connection != null)
					{
						if (FOnServerForwardingFailed != null)
							FOnServerForwardingFailed(this, Connection.Data);
						// The channel leaves FChannels first. If FLockFlag is set it is only
						// marked with FDirtyFlag instead of being freed here; otherwise it is
						// freed and the local reference nulled.
						FChannels.Remove(Connection);
						if (Connection.FLockFlag)
							Connection.FDirtyFlag = true;
						else
						{
							object ConnectionObj = Connection;
							SBUtils.__Global.FreeAndNil(ref ConnectionObj);
							Connection = (TElSSHServerTunnelConnection)ConnectionObj;
						}
					}
					else
					{
						// An unknown channel number is handled like a failed read.
						DoError(6);
						CloseByError(2, "Invalid packet");
						return;
					}
				}
				finally
				{
					SBUtils.__Global.ReleaseArray(ref Desc);
				}
			}
			catch (Exception E)
			{
				// This outer handler also covers exceptions from the event handler and from
				// freeing the channel; these too count as a bad packet unless rethrown.
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				else
				{
					DoError(6);
					CloseByError(2, "Invalid packet");
				}
			}
		}
		
		/// <summary>
		/// Handles end of data from the client on a channel. Nothing happens once the local side is
		/// closed; otherwise the channel's DoEOF decides, through DataPending, whether this side
		/// closes at once.
		/// </summary>
		protected internal void SSH2ParseClientChannelEOF(byte[] Buffer, int Size)
		{
			uint Channel;
			TElSSHServerTunnelConnection Connection;
			bool DataPending = false;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientChannelEOF", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelEOF()");
			}
			try
			{
				Channel = SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				else
				{
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
			}
			// An unknown channel is a protocol error here, and the connection is closed.
			Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
			if (Connection == null)
			{
				DoError(6);
				CloseByError(2, "Invalid packet");
				return;
			}
			if (!Connection.LocalChannelClosed)
			{
				// When DoEOF sets DataPending, a close goes to the client's channel number and
				// LocalChannelClosed is set. That flag keeps the close handler below from sending
				// a second close.
				Connection.DoEOF(ref DataPending);
				if (DataPending)
				{
					SSH2SendChannelClose(Connection.RemoteChannel);
					Connection.LocalChannelClosed = true;
				}
			}
		}
		
		/// <summary>
		/// Handles the client closing a channel. Both sides are marked closed, a close is sent back
		/// only if one was not sent already, and the channel is then destroyed in every case.
		/// </summary>
		protected internal void SSH2ParseClientChannelClose(byte[] Buffer, int Size)
		{
			uint Channel;
			TElSSHServerTunnelConnection Connection;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientChannelClose", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelClose()");
			}
			try
			{
				Channel = SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				else
				{
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
			}
			Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
			if (Connection == null)
			{
				DoError(6);
				CloseByError(2, "Invalid packet");
				return;
			}
			Connection.RemoteChannelClosed = true;
			if (!Connection.LocalChannelClosed)
			{
				SSH2SendChannelClose(Connection.RemoteChannel);
				Connection.LocalChannelClosed = true;
			}
			SSH2DestroyChannel(Connection);
		}
		
		/// <summary>
		/// Parses a per-channel request and dispatches on its name. Each branch reads its own
		/// fields and sets AlwaysSucceed to the answer. A shared tail then sends success or failure
		/// when a reply is wanted, and for accepted shell, exec and subsystem requests fires the
		/// open event and marks the session completed.
		/// </summary>
		protected internal void SSH2ParseClientChannelRequest(byte[] Buffer, int Size)
		{
			uint Channel;
			bool AlwaysSucceed;
			byte[] Request = null;
			byte[] Data = null;
			byte[] VarData;
			byte[] SignalData = null;
			bool WantReply;
			int i;
			bool SingleConnection;
			string AuthenticationProtocol = null;
			string AuthenticationCookie = null;
			string VarName;
			string VarVal;
			string Target = null;
			uint ScreenNumber;
			int Cols;
			int Rows;
			int Width;
			int Height;
			TElSSHServerTunnelConnection Connection;
			TChannelType ChannelType = TChannelType.ctNone;
			byte[] TerminalType = null;
			byte[] PtyModes = null;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientChannelRequest", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelRequest()");
			}
			try
			{
				try
				{
					// The request name is a length-prefixed string at offset 5, after the 4-byte
					// channel number. The want-reply byte is therefore at 9 plus the name length
					// and request data starts at 10 plus it; for "exec" (4 bytes) these are 13 and
					// 14.
					Channel = SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
					Request = SBSSHUtils.__Global.ReadBuffer(Buffer, 5, Size);
					WantReply = SBSSHUtils.__Global.ReadBoolean(Buffer, 9 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length)), Size);
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					else
					{
						DoError(6);
						CloseByError(2, "Invalid packet");
						return;
					}
				}
				// isRequest is set only where a DoBeforeOpen hook was consulted, and that is the
				// condition for firing an open event in the tail.
				bool isRequest = false;
				Connection = null;
				if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_ENV))
				{
					// Name and value are decoded with DecodeString. A variable for an unknown
					// channel is dropped, but the request still counts as a success.
					i = 10 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length));
					try
					{
						VarData = SBSSHUtils.__Global.ReadBuffer(Buffer, i, Size);
						VarName = DecodeString((byte[])VarData);
						i += 4 + ((int) ((VarData) == null ? 0 : ((System.Array) VarData).Length));
						VarData = SBSSHUtils.__Global.ReadBuffer(Buffer, i, Size);
						VarVal = DecodeString((byte[])VarData);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					if (Connection != null)
						DoEnvironmentVariableReceived(Connection, VarName, VarVal);
					AlwaysSucceed = true;
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_SHELL))
				{
					// A shell goes to DoBeforeOpenShell only on a session channel that has not
					// completed yet. A completed session gets a failure; any other case, including
					// an unknown channel, closes the connection with "Invalid channel ID".
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					AlwaysSucceed = false;
					ChannelType = TChannelType.ctShell;
					if (Connection != null && (!Connection.FSessionCompleted) && Connection.FSessionRequested)
					{
						isRequest = true;
						AlwaysSucceed = DoBeforeOpenShell(Connection);
					}
					else if (Connection != null && Connection.FSessionCompleted)
						AlwaysSucceed = false;
					else
						CloseByError(2, "Invalid channel ID");
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_EXEC))
				{
					i = 10 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length));
					try
					{
						Data = SBSSHUtils.__Global.ReadBuffer(Buffer, i, Size);
						Target = DecodeString((byte[])Data);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					// Unlike shell, exec on an unknown or non-session channel only sets
					// AlwaysSucceed to false in this branch; it is not closed here.
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					ChannelType = TChannelType.ctCommand;
					if (Connection != null && (!Connection.FSessionCompleted) && Connection.FSessionRequested)
					{
						isRequest = true;
						AlwaysSucceed = DoBeforeOpenCommand(Connection, Target);
					}
					else
						AlwaysSucceed = false;
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_SUBSYSTEM))
				{
					try
					{
						Data = SBSSHUtils.__Global.ReadBuffer(Buffer, 10 + ((int)((Request) == null ? 0 : ((System.Array) Request).Length)), Size);
						Target = DecodeString((byte[])Data);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					AlwaysSucceed = false;
					if (Connection != null && (!Connection.FSessionCompleted) && Connection.FSessionRequested)
					{
						ChannelType = TChannelType.ctSubsystem;
						// Only names listed in FAllowedSubsystems reach DoBeforeOpenSubsystem;
						// others fail without consulting the hook. ChannelType is set only for a
						// valid session channel.
						if (FAllowedSubsystems.IndexOf(Target) >= 0)
						{
							isRequest = true;
							AlwaysSucceed = DoBeforeOpenSubsystem(Connection, Target);
						}
						else
							AlwaysSucceed = false;
					}
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_WINDOW_CHANGE))
				{
					i = 10 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length));
					try
					{
						Cols = (int)SBSSHUtils.__Global.ReadLength(Buffer, i, Size);
						Rows = (int)SBSSHUtils.__Global.ReadLength(Buffer, i + 4, Size);
						Width = (int)SBSSHUtils.__Global.ReadLength(Buffer, i + 8, Size);
						Height = (int)SBSSHUtils.__Global.ReadLength(Buffer, i + 12, Size);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					if (Connection != null)
						Connection.DoWindowChanged(Cols, Rows, Width, Height);
					// WantReply is cleared, so no reply is sent for a window change even if the
					// client asked for one. The four sizes, read at i through i+12, go to
					// DoWindowChanged when the channel is known.
					WantReply = false;
					AlwaysSucceed = true;
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_SIGNAL))
				{
					try
					{
						if (WantReply)
							dez();
						SignalData = SBSSHUtils.__Global.ReadBuffer(Buffer, 10 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length)), Size);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					// The signal data is read but not passed anywhere; the request succeeds
					// whenever the channel exists.
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					if (Connection != null)
						AlwaysSucceed = true;
					else
						AlwaysSucceed = false;
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_X11_REQ))
				{
					i = 10 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length));
					try
					{
						SingleConnection = SBSSHUtils.__Global.ReadBoolean(Buffer, i, Size);
						i++;
						AuthenticationProtocol = SBSSHUtils.__Global.ReadString(Buffer, i, Size);
						i += 4 + ((AuthenticationProtocol != null) ? AuthenticationProtocol.Length : 0);
						AuthenticationCookie = SBSSHUtils.__Global.ReadString(Buffer, i, Size);
						i += 4 + ((AuthenticationCookie != null) ? AuthenticationCookie.Length : 0);
						ScreenNumber = SBSSHUtils.__Global.ReadLength(Buffer, i, Size);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					// The X11 parameters go to DoX11ForwardingRequest without a channel lookup;
					// the channel is checked only when a reply is sent.
					AlwaysSucceed = DoX11ForwardingRequest(SingleConnection, AuthenticationProtocol, AuthenticationCookie, (int)ScreenNumber);
				}
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_KEEPALIVE))
					AlwaysSucceed = false;
				else if (SBUtils.__Global.CompareContent(Request, SBSSHConstants.__Global.SSH_CONST_BUF_PTY_REQ))
				{
					i = 10 + ((int) ((Request) == null ? 0 : ((System.Array) Request).Length));
					try
					{
						// The terminal type, four sizes and encoded modes are read in that order.
						// The modes are decoded into FTermInfo and the sizes and type stored there
						// before any channel lookup, so this one field of the server is
						// overwritten by each pty request.
						TerminalType = SBSSHUtils.__Global.ReadBuffer(Buffer, i, Size);
						i += 4 + ((int) ((TerminalType) == null ? 0 : ((System.Array) TerminalType).Length));
						Cols = (int)SBSSHUtils.__Global.ReadLength(Buffer, i, Size);
						Rows = (int)SBSSHUtils.__Global.ReadLength(Buffer, i + 4, Size);
						Width = (int)SBSSHUtils.__Global.ReadLength(Buffer, i + 8, Size);
						Height = (int)SBSSHUtils.__Global.ReadLength(Buffer, i + 12, Size);
						i += 16;
						PtyModes = SBSSHUtils.__Global.ReadBuffer(Buffer, i, Size);
						SSH2DecodePtyModes(PtyModes, FTermInfo);
						FTermInfo.Cols = Cols;
						FTermInfo.Rows = Rows;
						FTermInfo.Width = Width;
						FTermInfo.Height = Height;
						FTermInfo.TerminalType = SBUtils.__Global.StringOfBytes(TerminalType);
					}
					catch (Exception E)
					{
						if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
							throw;
						else
						{
							DoError(6);
							CloseByError(2, "Invalid packet");
							return;
						}
					}
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					// Only a session channel passes FTermInfo to DoTerminalRequest; on any other
					// channel the request fails.
					if (Connection != null && Connection.FSessionRequested)
						AlwaysSucceed = DoTerminalRequest(Connection, FTermInfo);
					else
						AlwaysSucceed = false;
				}
				else
					AlwaysSucceed = false;
				// Every branch that did not return ends here. With WantReply the channel is looked
				// up again: a known channel gets success or failure at its RemoteChannel number,
				// and a missing one raises error 102 and closes the connection.
				if (WantReply)
				{
					Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
					if (Connection != null)
					{
						if (AlwaysSucceed)
							SSH2SendChannelSuccess(Connection.RemoteChannel);
						else
							SSH2SendChannelFailure(Connection.RemoteChannel);
					}
					else
					{
						DoError(102);
						CloseByError(2, "Invalid packet");
					}
				}
				// Open events fire only after the reply. FSessionCompleted is set even with no
				// event handler attached, so any later shell, exec or subsystem request on this
				// channel fails.
				if (isRequest && Connection != null && AlwaysSucceed)
				{
					if (ChannelType == TChannelType.ctShell && FOnOpenShell != null)
						FOnOpenShell(this, Connection);
					else if (ChannelType == TChannelType.ctCommand && FOnOpenCommand != null)
						FOnOpenCommand(this, Connection, Target);
					else if (ChannelType == TChannelType.ctSubsystem && FOnOpenSubsystem != null)
						FOnOpenSubsystem(this, Connection, Target);
					Connection.FSessionCompleted = true;
				}
			}
			finally
			{
				// All buffers and strings are released on every exit, including the early returns
				// after a bad packet.
				SBUtils.__Global.ReleaseArray(ref SignalData);
				SBUtils.__Global.ReleaseArray(ref Data);
				SBUtils.__Global.ReleaseArray(ref Request);
				SBUtils.__Global.ReleaseString(ref AuthenticationProtocol);
				SBUtils.__Global.ReleaseString(ref AuthenticationCookie);
				SBUtils.__Global.ReleaseString(ref Target);
				SBUtils.__Global.ReleaseArray(ref TerminalType);
				SBUtils.__Global.ReleaseArray(ref PtyModes);
			}
		}
		
		/// <summary>
		/// Adds the client's window increment to the channel's send window, then calls
		/// SendExtendedData and SendData with empty arrays, in that order. An unknown channel
		/// number is ignored here instead of closing the connection.
		/// </summary>
		protected internal void SSH2ParseClientChannelWindowAdjust(byte[] Buffer, int Size)
		{
			uint Channel;
			uint Length;
			TElSSHServerTunnelConnection Connection;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientChannelWindowAdjust", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientChannelWindowAdjust()");
			}
			try
			{
				Channel = SBSSHUtils.__Global.ReadLength(Buffer, 1, Size);
				Length = SBSSHUtils.__Global.ReadLength(Buffer, 5, Size);
				Connection = SSH2GetTunnelConnectionByLocalChannel(Channel);
				if (Connection != null)
				{
					// The sum saturates instead of wrapping. With WindowSize 4294967000 and Length
					// 1000, uint.MaxValue minus 1000 is 4294966295, which is smaller, so the
					// window becomes uint.MaxValue.
					if (Connection.WindowSize > uint.MaxValue - Length)
						Connection.WindowSize = uint.MaxValue;
					else
						Connection.WindowSize = Connection.WindowSize + Length;
					Connection.SendExtendedData(SBUtils.__Global.EmptyArray());
					Connection.SendData(SBUtils.__Global.EmptyArray());
				}
			}
			catch (Exception E)
			{
				if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
					throw;
				else
				{
					DoError(6);
					CloseByError(2, "Invalid packet");
					return;
				}
			}
		}
		
		/// <summary>
		/// Parses a global request. Forwarding requests read a host and port and go to
		/// DoServerForwardingRequest or DoServerForwardingCancel. The two keep-alive names are
		/// answered at once, one with success and one with failure, whatever WantReply says; any
		/// other name gets no reply.
		/// </summary>
		protected internal void SSH2ParseClientGlobalRequest(byte[] Buffer, int Size)
		{
			bool WantReply;
			string RequestName = null;
			string RemoteHost = null;
			int RemotePort;
			int AssignedPort = 0;
			if (SBDumper.__Global.Dumper != null && SBDumper.__Global.Dumper.Level != SBDumper.TSBDumpLevel.lvlNone)
			{
				DoDebug("Executing SSH2ParseClientGlobalRequest", 2);
				if (SBDumper.__Global.Dumper != null)
					SBDumper.__Global.Dumper.WriteString("TElSSHServer.SSH2ParseClientGlobalRequest()");
			}
			try
			{
				// RemotePort and WantReply are preset so they have values on every path out of the
				// inner try.
				RemotePort = 0;
				WantReply = false;
				try
				{
					RequestName = SBUtils.__Global.StringOfBytes(SBSSHUtils.__Global.ReadBuffer(Buffer, 1, Size));
					WantReply = SBSSHUtils.__Global.ReadBoolean(Buffer, 5 + ((RequestName != null) ? RequestName.Length : 0), Size);
					if ((RequestName == "tcpip-forward") || (RequestName == "cancel-tcpip-forward"))
					{
						// For "tcpip-forward" (13 bytes) the want-reply byte is at 18, the host
						// string at 19 and the port at 23 plus the host length.
						RemoteHost = SBUtils.__Global.StringOfBytes(SBSSHUtils.__Global.ReadBuffer(Buffer, 6 + ((RequestName != null) ? RequestName.Length : 0), Size));
						RemotePort = (int)SBSSHUtils.__Global.ReadLength(Buffer, 10 + ((RequestName != null) ? RequestName.Length : 0) + ((RemoteHost != null) ? RemoteHost.Length : 0), Size);
					}
					else if (RequestName == "keep-alive@bitvise.com")
						SSH2SendRequestSuccess(SBUtils.__Global.EmptyArray());
					else if (RequestName == "keepalive@openssh.com")
						SSH2SendRequestFailure();
				}
				catch (Exception E)
				{
					if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
						throw;
					else
					{
						DoError(6);
						CloseByError(2, "Invalid packet");
						return;
					}
				}
				// AssignedPort starts at 0 and only the hook fills it. A cancel request is passed
				// to DoServerForwardingCancel and gets no reply, even when WantReply is set.
				if (RequestName == "tcpip-forward")
				{
					bool tSsGlobalResult = DoServerForwardingRequest(RemoteHost, RemotePort, ref AssignedPort);
					// When a reply is wanted, a success reply carries the assigned port only when
					// the client asked for port 0; a refusal by the hook sends a failure.
					if (WantReply)
					{
						if (!tSsGlobalResult)
							SSH2SendRequestFailure();
						else if (RemotePort == 0)
							SSH2SendRequestSuccess(SBUtils.__Global.GetBytes32((uint)AssignedPort));
						else
							SSH2SendRequestSuccess(SBUtils.__Global.EmptyArray());
					}
				}
				else if (RequestName == "cancel-tcpip-forward")
					DoServerForwardingCancel(RemoteHost, RemotePort);
			}
			finally
			{
				// Both strings are released on every exit, including the return after a bad
				// packet.
				SBUtils.__Global.ReleaseString(ref RequestName);
				SBUtils.__Global.ReleaseString(ref RemoteHost);
			}
		}
	}
}
