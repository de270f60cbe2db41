/*
 * Wraps a TElSimpleFTPSServer as a configurable component and forwards its session events to an
 * optional listener taken from the owner. Every forwarding handler follows one pattern: it takes
 * the session id from the sender (or -1), wraps in/out values in array holders, calls the matching
 * Fire method, then copies the listener's values back, converting result codes with
 * TSBFTPServerHelper. Data that cannot travel through those calls, such as listing entries and
 * transfer buffers, goes through per-session storages; the public SetClientFileEntry(long),
 * GetConnBuffer and SetConnBuffer methods fill or read them while an event runs, and the handlers
 * clear them afterwards. Certificates, users, socket and SSL settings are kept in this object and
 * copied into the server only when BeginServer runs, while host, port and similar properties are
 * set on the server directly.
 */
using System;

using SBSimpleFTPSServer;
using SBFTPSServer;
using SBX509;
using SBSessionPool;
using SBSSLServer;
using SBUtils;
using SBCustomCertStorage;
using SBStringList;




using ZalreNo.Base;



using TSBStringTransport = System.String;

namespace ZalreNo.FTPServer
{
	/// <summary>
	/// Owns the server, its session pool, the certificate and user lists and the settings objects,
	/// and frees them all in Cleanup.
	/// </summary>
	[SBXClass("FTPServer", 1029, "")]
	public class TSBFTPServer : TSBFTPServerTransport
	{
		/// <summary>
		/// Set only when the constructor's owner implements the listener type; while it is null,
		/// every forwarding handler does nothing and the server's own values stand.
		/// </summary>
		protected TSBCustomFTPServerEventListener FListener;
		/// <summary>
		/// Host, port, root directory and similar properties are read and written on this server
		/// directly, so they take effect at once; certificates, users and socket/SSL settings reach
		/// it only through BeginServer.
		/// </summary>
		protected TElSimpleFTPSServer FServer;
		protected TElSessionPool FSessionPool;
		/// <summary>
		/// Owned list that BeginServer loads into the certificate storage; it stays allocated for
		/// the object's life, even after SetCertificates(null) empties it.
		/// </summary>
		protected TSBBaseStringList FCertificates;
		/// <summary>
		/// What GetCertificates returns: FCertificates after a non-null assignment, null after
		/// SetCertificates(null).
		/// </summary>
		protected TSBBaseStringList FCertificatesRef;
		/// <summary>
		/// Built anew on each BeginServer from FCertificates and freed when the server stops or
		/// fails to start.
		/// </summary>
		protected TElMemoryCertStorage FCertStorage;
		/// <summary>
		/// Owned user list that BeginServer copies into the server's users.
		/// </summary>
		protected TSBFTPServerUsers FUsers;
		/// <summary>
		/// What GetUsers returns: FUsers after a non-null assignment, null after SetUsers(null).
		/// </summary>
		protected TSBFTPServerUsers FUsersRef;
		/// <summary>
		/// Per-session byte buffers keyed by session id and an empty name, used to pass transfer
		/// data between HandleReadFile/HandleWriteFile and the listener.
		/// </summary>
		protected TSBFTPServerAuxStorage FAuxStorage;
		/// <summary>
		/// Per-session file entries that the listener supplies while a listing item or file-info
		/// request is handled; the handler removes each entry when it finishes.
		/// </summary>
		protected TSBFTPServerAuxFileStorage FFileStorage;
		/// <summary>
		/// Connection snapshot made by PinClient; each call frees and replaces the previous one.
		/// </summary>
		protected TSBFTPServerClientEvent FPinnedClient;
		/// <summary>
		/// Certificates of the pinned client's chain, one TSBByteArray per certificate, in the
		/// order the connection reports them.
		/// </summary>
		protected TSBBaseStringList FPinnedClientChain;
		/// <summary>
		/// Limited to the six low bits by SetSecurityOptions and set to 63 (all six) by the
		/// constructor; copied into each new session, and separate from FServer.SecurityOptions,
		/// which ApplySSLSettings edits.
		/// </summary>
		protected int FSecurityOptions;
		protected TSBFTPServerSocketSettings FSocketSettings;
		protected TSBFTPServerSSLSettings FSSLSettings;
		/// <summary>
		/// Entry the listener fills in; SetClientFileEntry(long) hands it to FFileStorage for one
		/// session.
		/// </summary>
		protected TSBFTPServerClientFileEntry FClientFileEntry;
		protected TSBFTPServerLogSettings FLogSettings;
		protected bool FDualStack;
		/// <summary>
		/// 0 turns client certificate authentication off, 1 requests a certificate and any other
		/// value requires one; ApplySSLSettings applies it at start.
		/// </summary>
		protected int FClientAuth;
		/// <summary>
		/// Copies a listener-supplied entry into the server's file info. Entry type 1 or 6 becomes
		/// a directory, 5 the current directory, and every other value, unknown ones included, a
		/// plain file; IncludedAttributes is always set to the fixed value 23.
		/// </summary>
		protected void FillFileInfo(TSBFTPServerClientFileEntry entry, TElFTPSServerFileInfo info)
		{
			info.Name = entry.GetName();
			info.Size = entry.GetSize();
			switch (entry.GetFileType())
			{
				case 1:
				case 6:
					info.FileType = TSBFTPSServerFileType.fstDirectory;
					break;
				case 5:
					info.FileType = TSBFTPSServerFileType.fstCurrentDirectory;
					break;
				default:
					info.FileType = TSBFTPSServerFileType.fstFile;
					break;
			}
			info.CreationDate = TBaseUtils.ToDateTime(entry.GetDate());
			info.IncludedAttributes = 23;
		}

		/// <summary>
		/// Values 2 and 3 pass through unchanged and anything else, such as 0 or 4, becomes 1, so
		/// the listener only ever sees 1, 2 or 3.
		/// </summary>
		protected int ToEventAccess(int value)
		{
			int result;
			switch (value)
			{
				case 2:
					{
						result = 2;
						break;
					}
				case 3:
					{
						result = 3;
						break;
					}
				default:
					{
						result = 1;
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// Applies the same clamp to the listener's answer: a listener that writes 5 sends 1 back
		/// to the server, while 2 and 3 are kept.
		/// </summary>
		protected int FromEventAccess(int value)
		{
			int result;
			switch (value)
			{
				case 2:
					{
						result = 2;
						break;
					}
				case 3:
					{
						result = 3;
						break;
					}
				default:
					{
						result = 1;
						break;
					}
			}
			return result;
		}

		/// <summary>
		/// The server's reject flag is inverted into an accept flag and inverted back: with reject
		/// false the listener sees accept true, and if it sets accept to false the connection is
		/// rejected.
		/// </summary>
		protected void HandleBeforeNewConnection(object sender, string address, int port, ref bool reject)
		{
			if (FListener != null)
			{
				bool[] acceptRef = TBaseUtils.MakeBoolRef(!reject);
				FListener.FireAccept(address, port, acceptRef);
				reject = !TBaseUtils.GetBoolRef(acceptRef);
			}
		}

		protected void HandleNewConnection(object sender, SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread session)
		{
			// Runs even without a listener, so each session takes the options in effect when it
			// connects; later SetSecurityOptions calls only affect sessions that connect
			// afterwards.
			session.FTPSServer.SecurityOptions = FSecurityOptions;
			if (FListener != null)
			{
				FListener.FireConnect(session.SessionId, session.Socket.RemoteIPAddress, session.Socket.Port);
			}
		}

		/// <summary>
		/// The sender is the session thread for per-session events; when it is anything else the
		/// listener gets session id -1. The server's allow value is the default the listener may
		/// flip.
		/// </summary>
		protected void HandleAuthAttempt(object sender, string userName, string password, ref bool allow)
		{
			if (FListener != null)
			{
				bool[] allowRef = TBaseUtils.MakeBoolRef(allow);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireAuthAttempt(sessionId, userName, password, allowRef);
				allow = TBaseUtils.GetBoolRef(allowRef);
			}
		}

		/// <summary>
		/// The listener may set ignore; the command and its parameters are passed read-only.
		/// </summary>
		protected void HandleCommandReceived(object sender, string command, string parameters, ref bool ignore)
		{
			if (FListener != null)
			{
				bool[] ignoreRef = TBaseUtils.MakeBoolRef(ignore);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireCommandReceived(sessionId, command, parameters, ignoreRef);
				ignore = TBaseUtils.GetBoolRef(ignoreRef);
			}
		}

		/// <summary>
		/// The current directory is read from the session after the command has run, so it reflects
		/// any directory change the command made; with a foreign sender the listener gets -1 and an
		/// empty directory.
		/// </summary>
		protected void HandleCommandProcessed(object sender, string command, int replyCode)
		{
			if (FListener != null)
			{
				long sessionId = -1;
				string currentDirectory = "";
				if (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread)
				{
					sessionId = (sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId;
					currentDirectory = (sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).CurrentDirectory;
				}
				FListener.FireCommandProcessed(sessionId, currentDirectory, command, replyCode);
			}
		}

		/// <summary>
		/// The listener may rewrite both the numeric reply code and the reply text before the
		/// server sends them; the command is passed for context only.
		/// </summary>
		protected void HandleBeforeSendReply(object sender, ref int code, ref string reply, string command)
		{
			if (FListener != null)
			{
				int[] codeRef = TBaseUtils.MakeIntRef(code);
				string[] replyRef = TBaseUtils.MakeStringRef(reply);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireBeforeSendReply(sessionId, codeRef, replyRef, command);
				code = TBaseUtils.GetIntRef(codeRef);
				reply = TBaseUtils.GetStringRef(replyRef);
			}
		}

		protected void HandleCloseConnection(object sender, SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread session)
		{
			if (FListener != null)
			{
				FListener.FireDisconnect(session.SessionId);
			}
		}

		/// <summary>
		/// Reports only the exception message, with code 0 and no session id.
		/// </summary>
		protected void HandleSessionException(object sender, System.Exception error)
		{
			if (FListener != null)
			{
				FListener.FireError(0, error.Message);
			}
		}

		/// <summary>
		/// All Before* handlers share this shape: the server's access value is clamped by
		/// ToEventAccess, the listener may change it, and the answer is clamped again by
		/// FromEventAccess before the server acts. For example, access 3 reaches the listener as 3,
		/// and if the listener writes 0 the server gets 1.
		/// </summary>
		protected void HandleBeforeMakeDirectory(object sender, string path, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeCreateDirectory(sessionId, path, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		protected void HandleBeforeRemoveDirectory(object sender, string path, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeRemoveDirectory(sessionId, path, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		protected void HandleBeforeChangeDirectory(object sender, string path, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeChangeDirectory(sessionId, path, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		protected void HandleBeforeFileList(object sender, string path, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeFind(sessionId, path, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		protected void HandleBeforeRequestFileInfo(object sender, string path, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeRequestAttributes(sessionId, path, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		/// <summary>
		/// The restart offset is forwarded so the listener sees where a resumed download starts.
		/// </summary>
		protected void HandleBeforeFileRetrieve(object sender, string path, long restartAt, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeDownloadFile(sessionId, path, restartAt, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		/// <summary>
		/// Both the restart offset and the append flag are forwarded, so the listener can tell a
		/// fresh upload from a resumed or appended one.
		/// </summary>
		protected void HandleBeforeFileStore(object sender, string path, long restartAt, bool append, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeUploadFile(sessionId, path, restartAt, append, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		protected void HandleBeforeRemoveFile(object sender, string path, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeRemoveFile(sessionId, path, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		protected void HandleBeforeFileRename(object sender, string oldPath, string newPath, ref int access)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] accessRef = TBaseUtils.MakeIntRef(ToEventAccess(access));
				FListener.FireBeforeRenameFile(sessionId, oldPath, newPath, accessRef);
				access = FromEventAccess(TBaseUtils.GetIntRef(accessRef));
			}
		}

		/// <summary>
		/// The error code round-trips through ToEventResult and ToServerResult, and the listener
		/// may also replace the path the server will use, since both are written back after the
		/// call.
		/// </summary>
		protected void HandleMakeDirectory(object sender, ref string path, ref int errorCode)
		{
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				string[] pathRef = TBaseUtils.MakeStringRef(path);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireCreateDirectory(sessionId, pathRef, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
				path = TBaseUtils.GetStringRef(pathRef);
			}
		}

		protected void HandleRemoveDirectory(object sender, ref string path, ref int errorCode)
		{
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				string[] pathRef = TBaseUtils.MakeStringRef(path);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireRemoveDirectory(sessionId, pathRef, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
				path = TBaseUtils.GetStringRef(pathRef);
			}
		}

		protected void HandleChangeDirectory(object sender, ref string path, ref int errorCode)
		{
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				string[] pathRef = TBaseUtils.MakeStringRef(path);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireChangeDirectory(sessionId, pathRef, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
				path = TBaseUtils.GetStringRef(pathRef);
			}
		}

		/// <summary>
		/// Starts the listener's find sequence with FireFindInit; HandleFileListItem uses
		/// FireFindNext and HandleFileListClose uses FireFindClose. The listener may replace the
		/// listed path.
		/// </summary>
		protected void HandleFileList(object sender, ref string path, ref int errorCode)
		{
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				string[] pathRef = TBaseUtils.MakeStringRef(path);
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				FListener.FireFindInit(sessionId, pathRef, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
				path = TBaseUtils.GetStringRef(pathRef);
			}
		}

		/// <summary>
		/// For each item the listener is asked for the next entry and must store one for this
		/// session in FFileStorage, for example through SetClientFileEntry(long), before
		/// FireFindNext returns. If it reports success but stores nothing, the server gets the
		/// fixed code 103511.
		/// </summary>
		protected void HandleFileListItem(object sender, SBFTPSServer.TElFTPSServerFileInfo info, ref int errorCode)
		{
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				try
				{
					FListener.FireFindNext(sessionId, errorRef);
					errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
					// The stored entry is read only when the converted result is 0; on any other
					// result the info object is left untouched.
					if (errorCode == 0)
					{
						TSBFTPServerClientFileEntry entry = FFileStorage.GetEntry(sessionId);
						if (entry != null)
						{
							FillFileInfo(entry, info);
						}
						else
						{
							errorCode = 103511;
						}
					}
				}
				finally
				{
					// Runs on success, error and exception alike, so an entry left by one item can
					// never be read for the next.
					FFileStorage.RemoveEntry(sessionId);
				}
			}
		}

		protected void HandleFileListClose(object sender, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireFindClose(sessionId, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		/// <summary>
		/// Same entry exchange as HandleFileListItem: on success the listener must have stored an
		/// entry for this session, otherwise the code is 103511, and the entry is removed in every
		/// case.
		/// </summary>
		protected void HandleRequestFileInfo(object sender, string path, SBFTPSServer.TElFTPSServerFileInfo info, ref int errorCode)
		{
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				try
				{
					FListener.FireRequestAttributes(sessionId, path, errorRef);
					errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
					if (errorCode == 0)
					{
						TSBFTPServerClientFileEntry entry = FFileStorage.GetEntry(sessionId);
						if (entry != null)
						{
							FillFileInfo(entry, info);
						}
						else
						{
							errorCode = 103511;
						}
					}
				}
				finally
				{
					FFileStorage.RemoveEntry(sessionId);
				}
			}
		}

		/// <summary>
		/// Only asks the listener to open the download; the bytes themselves go through
		/// HandleReadFile.
		/// </summary>
		protected void HandleFileRetrieve(object sender, string path, long restartAt, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireDownloadFile(sessionId, path, restartAt, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		/// <summary>
		/// Only asks the listener to open the upload; the bytes themselves go through
		/// HandleWriteFile.
		/// </summary>
		protected void HandleFileStore(object sender, string path, long restartAt, bool append, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireUploadFile(sessionId, path, restartAt, append, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		/// <summary>
		/// Asks the listener for up to maxSize bytes. A listener result of 7 is taken as zero bytes
		/// with success code 0, and any stored data is ignored; otherwise the buffer the listener
		/// stored for this session through SetConnBuffer is copied to the start of buffer. For
		/// example, a stored 100-byte array gives written = 100, and no stored array gives written
		/// = 0.
		/// </summary>
		protected void HandleReadFile(object sender, ref byte[] buffer, int maxSize, out int written, ref int errorCode)
		{
			// The out parameter needs a value on every path; with no listener the server gets zero
			// bytes and its error code unchanged.
			written = 0;
			if (FListener != null)
			{
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				int eventResult;
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				try
				{
					FListener.FireReadFile(sessionId, maxSize, errorRef);
					eventResult = TBaseUtils.GetIntRef(errorRef);
					if (eventResult == 7)
					{
						written = 0;
						errorCode = 0;
					}
					else
					{
						byte[] data = FAuxStorage.GetData(sessionId, "");
						written = ((data != null) ? ((data).Length) : 0);
						SBUtils.__Global.SBMove(data, 0, buffer, 0, written);
						errorCode = TSBFTPServerHelper.ToServerResult(eventResult);
					}
				}
				finally
				{
					// Removing the buffer after each read means the next read starts with no
					// stored data, so the listener must supply fresh data every time.
					FAuxStorage.RemoveData(sessionId, "");
				}
			}
		}

		/// <summary>
		/// The incoming block is copied into a new array before it is stored, so the listener reads
		/// a copy through GetConnBuffer rather than the server's buffer; a null block gives size 0.
		/// </summary>
		protected void HandleWriteFile(object sender, byte[] buffer, ref int errorCode)
		{
			byte[] data = null;
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				int size = ((buffer != null) ? ((buffer).Length) : 0);
				SBUtils.__Global.SetLength(ref data, size);
				SBUtils.__Global.SBMove(buffer, 0, data, 0, size);
				FAuxStorage.SetData(sessionId, "", data);
				try
				{
					FListener.FireWriteFile(sessionId, errorRef);
				}
				finally
				{
					// The stored copy is removed even if the listener throws; errorCode is only
					// updated when FireWriteFile returns normally.
					FAuxStorage.RemoveData(sessionId, "");
				}
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleTransferCompleted(object sender, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireTransferCompleted(sessionId, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleRemoveFile(object sender, string path, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireRemoveFile(sessionId, path, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleFileRename(object sender, string oldPath, string newPath, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireRenameFile(sessionId, oldPath, newPath, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		/// <summary>
		/// The *Result handlers run after the server has acted and let the listener see or replace
		/// the outcome code.
		/// </summary>
		protected void HandleMakeDirectoryResult(object sender, string path, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireAfterCreateDirectory(sessionId, path, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleRemoveDirectoryResult(object sender, string path, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireAfterRemoveDirectory(sessionId, path, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleChangeDirectoryResult(object sender, string path, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireAfterChangeDirectory(sessionId, path, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleRequestFileInfoResult(object sender, string path, SBFTPSServer.TElFTPSServerFileInfo info, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireAfterRequestAttributes(sessionId, path, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		/// <summary>
		/// Subscribed but empty, so the server's error code for a finished download is passed
		/// through unchanged.
		/// </summary>
		protected void HandleFileRetrieveResult(object sender, string path, ref int errorCode)
		{
		}

		/// <summary>
		/// Subscribed but empty, so the server's error code for a finished upload is passed through
		/// unchanged.
		/// </summary>
		protected void HandleFileStoreResult(object sender, string path, ref int errorCode)
		{
		}

		protected void HandleRemoveFileResult(object sender, string path, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireAfterRemoveFile(sessionId, path, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		protected void HandleFileRenameResult(object sender, string oldPath, string newPath, ref int errorCode)
		{
			if (FListener != null)
			{
				long sessionId = (sender is SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread) ? ((sender as SBSimpleFTPSServer.TElSimpleFTPSServerSessionThread).SessionId) : ((long)(-1));
				int[] errorRef = TBaseUtils.MakeIntRef(TSBFTPServerHelper.ToEventResult(errorCode));
				FListener.FireAfterRenameFile(sessionId, oldPath, newPath, errorRef);
				errorCode = TSBFTPServerHelper.ToServerResult(TBaseUtils.GetIntRef(errorRef));
			}
		}

		/// <summary>
		/// Speed limits are copied only when positive, so 0 keeps whatever limit the server already
		/// has; the IPv6 and dual-stack flags are always copied.
		/// </summary>
		protected void ApplySocketSettings()
		{
			if (FSocketSettings.GetIncomingSpeedLimit() > 0)
			{
				FServer.IncomingSpeedLimit = FSocketSettings.GetIncomingSpeedLimit();
			}
			if (FSocketSettings.GetOutgoingSpeedLimit() > 0)
			{
				FServer.OutgoingSpeedLimit = FSocketSettings.GetOutgoingSpeedLimit();
			}
			FServer.UseIPv6 = FSocketSettings.GetIPv6();
			FServer.SocketSettings.DualStack = FDualStack;
		}

		/// <summary>
		/// The SSL settings object is applied to the server's template first, then the security
		/// mode edits bit 2 of FServer.SecurityOptions: mode 1 clears it, mode 2 sets it with
		/// ImplicitSSL off, mode 3 sets it with ImplicitSSL on. Any other mode leaves both as they
		/// were.
		/// </summary>
		protected void ApplySSLSettings()
		{
			FSSLSettings.ApplyTo(FServer.TplServer);
			switch (FSSLSettings.GetSecurityMode())
			{
				case 1:
					{
						FServer.SecurityOptions = FServer.SecurityOptions & ~2;
						break;
					}
				case 2:
					{
						FServer.SecurityOptions = FServer.SecurityOptions | 2;
						FServer.ImplicitSSL = false;
						break;
					}
				case 3:
					{
						FServer.SecurityOptions = FServer.SecurityOptions | 2;
						FServer.ImplicitSSL = true;
						break;
					}
			}
			// Because this runs at every start, modes 2 and 3 above override any earlier
			// SetImplicitSSL call.
			switch (FClientAuth)
			{
				case 0:
					{
						FServer.ClientAuthentication = false;
						break;
					}
				case 1:
					{
						FServer.ClientAuthentication = true;
						FServer.AuthenticationLevel = TSBAuthenticationLevel.alRequestCert;
						break;
					}
				default:
					{
						FServer.ClientAuthentication = true;
						FServer.AuthenticationLevel = TSBAuthenticationLevel.alRequireCert;
						break;
					}
			}
		}

		public bool IsActive()
		{
			bool ret = FServer.Active;
			return ret;
		}

		public TSBBaseStringList GetCertificates()
		{
			TSBBaseStringList ret = FCertificatesRef;
			return ret;
		}

		/// <summary>
		/// Passing the list GetCertificates returned is a no-op. Any other list is copied into
		/// FCertificates, so later changes to the caller's list have no effect; null empties
		/// FCertificates and makes GetCertificates return null. Changes reach the server at the
		/// next BeginServer.
		/// </summary>
		public void SetCertificates(TSBBaseStringList value)
		{
			if (!object.ReferenceEquals(value, FCertificatesRef))
			{
				if (value != null)
				{
					FCertificates.Assign(value);
					FCertificatesRef = FCertificates;
				}
				else
				{
					FCertificates.Clear();
					FCertificatesRef = null;
				}
			}
		}

		/// <summary>
		/// This and the following host, port, timeout, directory and flag accessors go straight to
		/// FServer, so changes apply to the live server.
		/// </summary>
		public string GetHost()
		{
			string ret = FServer.Host;
			return ret;
		}

		public void SetHost(string value)
		{
			FServer.Host = value;
		}

		public string GetPassiveModeHost()
		{
			string ret = FServer.PassiveModeHost;
			return ret;
		}

		public void SetPassiveModeHost(string value)
		{
			FServer.PassiveModeHost = value;
		}

		public string GetDataHost()
		{
			string ret = FServer.DataHost;
			return ret;
		}

		public void SetDataHost(string value)
		{
			FServer.DataHost = value;
		}

		public int GetPort()
		{
			int ret = FServer.Port;
			return ret;
		}

		public void SetPort(int value)
		{
			FServer.Port = value;
		}

		public int GetDataPortRange_From()
		{
			int ret = FServer.DataPortRangeFrom;
			return ret;
		}

		public void SetDataPortRange_From(int value)
		{
			FServer.DataPortRangeFrom = value;
		}

		public int GetDataPortRange_To()
		{
			int ret = FServer.DataPortRangeTo;
			return ret;
		}

		public void SetDataPortRange_To(int value)
		{
			FServer.DataPortRangeTo = value;
		}

		public int GetSessionTimeout()
		{
			int ret = FServer.SessionTimeout;
			return ret;
		}

		public void SetSessionTimeout(int value)
		{
			FServer.SessionTimeout = value;
		}

		public int GetHandshakeTimeout()
		{
			int ret = FServer.HandshakeTimeout;
			return ret;
		}

		public void SetHandshakeTimeout(int value)
		{
			FServer.HandshakeTimeout = value;
		}

		public string GetRootDirectory()
		{
			string ret = FServer.RootDirectory;
			return ret;
		}

		public void SetRootDirectory(string value)
		{
			FServer.RootDirectory = value;
		}

		public bool GetReadOnly()
		{
			bool ret = FServer.ReadOnly;
			return ret;
		}

		public void SetReadOnly(bool value)
		{
			FServer.ReadOnly = value;
		}

		public bool GetAllowAnonymous()
		{
			bool ret = FServer.AllowAnonymous;
			return ret;
		}

		public void SetAllowAnonymous(bool value)
		{
			FServer.AllowAnonymous = value;
		}

		public bool GetImplicitSSL()
		{
			bool ret = FServer.ImplicitSSL;
			return ret;
		}

		/// <summary>
		/// Overwritten at the next start when the SSL security mode is 2 or 3.
		/// </summary>
		public void SetImplicitSSL(bool value)
		{
			FServer.ImplicitSSL = value;
		}

		public bool GetUseUTF8()
		{
			bool ret = FServer.UseUTF8;
			return ret;
		}

		public void SetUseUTF8(bool value)
		{
			FServer.UseUTF8 = value;
		}

		public TSBFTPServerUsers GetUsers()
		{
			TSBFTPServerUsers ret = FUsersRef;
			return ret;
		}

		/// <summary>
		/// Same copy rule as SetCertificates: the caller's list is copied into the owned FUsers,
		/// null empties it and makes GetUsers return null, and the server sees the users only after
		/// the next BeginServer.
		/// </summary>
		public void SetUsers(TSBFTPServerUsers value)
		{
			if (!object.ReferenceEquals(value, FUsersRef))
			{
				if (value != null)
				{
					FUsers.Assign(value);
					FUsersRef = FUsers;
				}
				else
				{
					FUsers.Clear();
					FUsersRef = null;
				}
			}
		}

		/// <summary>
		/// Returns the owned settings object, so callers configure it in place; ApplySocketSettings
		/// copies it into the server at start.
		/// </summary>
		public TSBFTPServerSocketSettings GetSocketSettings()
		{
			TSBFTPServerSocketSettings ret = FSocketSettings;
			return ret;
		}

		/// <summary>
		/// Returns the owned SSL settings object for in-place configuration; ApplySSLSettings uses
		/// it at start.
		/// </summary>
		public TSBCustomSSLSettings GetSSLSettings()
		{
			TSBCustomSSLSettings ret = FSSLSettings;
			return ret;
		}

		public TSBFTPServerClientFileEntry GetClientFileEntry()
		{
			TSBFTPServerClientFileEntry ret = FClientFileEntry;
			return ret;
		}

		/// <summary>
		/// Frees the current entry and stores a copy made with Assign, so the caller keeps
		/// ownership of value; null leaves no entry, and SetClientFileEntry(long) then stores null
		/// for the session.
		/// </summary>
		public void SetClientFileEntry(TSBFTPServerClientFileEntry value)
		{
			object obj = FClientFileEntry;
			TBaseUtils.FreeAndNil(ref obj);
			FClientFileEntry = (TSBFTPServerClientFileEntry)obj;
			if (value != null)
			{
				FClientFileEntry = new TSBFTPServerClientFileEntry();
				FClientFileEntry.Assign(value);
			}
		}

		public int GetSecurityOptions()
		{
			int ret = FSecurityOptions;
			return ret;
		}

		/// <summary>
		/// Keeps only the bits 1 to 32 and drops the rest. For example, 69 (64 + 4 + 1) is stored
		/// as 5, and -1 is stored as 63.
		/// </summary>
		public void SetSecurityOptions(int value)
		{
			int options = 0;
			if ((value & 1) != 0)
			{
				options |= 1;
			}
			if ((value & 2) != 0)
			{
				options |= 2;
			}
			if ((value & 4) != 0)
			{
				options |= 4;
			}
			if ((value & 8) != 0)
			{
				options |= 8;
			}
			if ((value & 16) != 0)
			{
				options |= 16;
			}
			if ((value & 32) != 0)
			{
				options |= 32;
			}
			FSecurityOptions = options;
		}

		public TSBFTPServerLogSettings GetLogSettings()
		{
			TSBFTPServerLogSettings ret = FLogSettings;
			return ret;
		}

		public bool GetDualStack()
		{
			bool ret = FDualStack;
			return ret;
		}

		public void SetDualStack(bool value)
		{
			FDualStack = value;
		}

		public int GetClientAuth()
		{
			int ret = FClientAuth;
			return ret;
		}

		/// <summary>
		/// Stored without a range check; ApplySSLSettings treats every value other than 0 and 1 as
		/// requiring a certificate.
		/// </summary>
		public void SetClientAuth(int value)
		{
			FClientAuth = value;
		}

		/// <summary>
		/// Null until PinClient has run on an active server.
		/// </summary>
		public TSBFTPServerClientEvent GetPinnedClient()
		{
			TSBFTPServerClientEvent ret = FPinnedClient;
			return ret;
		}

		public TSBBaseStringList GetPinnedClientChain()
		{
			TSBBaseStringList ret = FPinnedClientChain;
			return ret;
		}

		/// <summary>
		/// Serves three extra configuration names here and hands any other name to the base class;
		/// values are converted with IntToConfig and BoolToConfig.
		/// </summary>
		protected override string DoGetConfig(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "SecurityOptions", true))
			{
				result = IntToConfig(DoGetSecurityOptions());
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(name, "DualStack", true))
				{
					result = BoolToConfig(DoGetDualStack());
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(name, "ClientAuth", true))
					{
						result = IntToConfig(DoGetClientAuth());
					}
					else
					{
						result = base.DoGetConfig(name);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The current value is passed as the second argument to each conversion, and values go
		/// through the public setters, so SecurityOptions is masked to its six bits here too.
		/// </summary>
		protected override void DoSetConfig(string name, string value)
		{
			if (SBStrUtils.__Global.StringEquals(name, "SecurityOptions", true))
			{
				DoSetSecurityOptions((int)ConfigToInt(value, DoGetSecurityOptions()));
			}
			else
			{
				if (SBStrUtils.__Global.StringEquals(name, "DualStack", true))
				{
					DoSetDualStack(ConfigToBool(value, DoGetDualStack()));
				}
				else
				{
					if (SBStrUtils.__Global.StringEquals(name, "ClientAuth", true))
					{
						DoSetClientAuth((int)ConfigToInt(value, DoGetClientAuth()));
					}
					else
					{
						base.DoSetConfig(name, value);
					}
				}
			}
		}

		/// <summary>
		/// These wrappers route the configuration names through the public accessors so both paths
		/// share one set of rules.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		protected int DoGetSecurityOptions()
		{
			return GetSecurityOptions();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void DoSetSecurityOptions(int value)
		{
			SetSecurityOptions(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected bool DoGetDualStack()
		{
			return GetDualStack();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void DoSetDualStack(bool value)
		{
			SetDualStack(value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected int DoGetClientAuth()
		{
			return GetClientAuth();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected void DoSetClientAuth(int value)
		{
			SetClientAuth(value);
		}

		/// <summary>
		/// Every server event is subscribed before any other object is created, then the pool,
		/// lists, storages and settings objects are built with defaults: security options 63, dual
		/// stack off, client authentication 0.
		/// </summary>
		public TSBFTPServer(object owner, object context) : base(owner, context)
		{
			// The owner becomes the listener only if it implements the listener type; otherwise no
			// event reaches outside code.
			if (owner is TSBCustomFTPServerEventListener)
			{
				FListener = (TSBCustomFTPServerEventListener)owner;
			}
			FServer = new TElSimpleFTPSServer();
			FServer.OnBeforeNewConnection += new SBSimpleFTPSServer.TSBSimpleFTPSServerBeforeNewConnectionEvent(HandleBeforeNewConnection);
			FServer.OnNewConnection += new SBSimpleFTPSServer.TSBSimpleFTPSServerNewConnectionEvent(HandleNewConnection);
			FServer.OnAuthAttempt += new SBSimpleFTPSServer.TSBSimpleFTPSServerAuthAttemptEvent(HandleAuthAttempt);
			FServer.OnCommandReceived += new SBFTPSServer.TSBFTPSServerCommandReceivedEvent(HandleCommandReceived);
			FServer.OnCommandProcessed += new SBFTPSServer.TSBFTPSServerCommandProcessedEvent(HandleCommandProcessed);
			FServer.OnBeforeSendReply += new SBFTPSServer.TSBFTPSServerBeforeSendReplyEvent(HandleBeforeSendReply);
			FServer.OnCloseConnection += new SBSimpleFTPSServer.TSBSimpleFTPSServerCloseConnectionEvent(HandleCloseConnection);
			FServer.OnSessionException += new SBSimpleFTPSServer.TSBFTPSServerExceptionEvent(HandleSessionException);
			FServer.OnBeforeMakeDirectory += new SBSimpleFTPSServer.TSBFTPSServerBeforeMakeDirectoryEvent(HandleBeforeMakeDirectory);
			FServer.OnBeforeRemoveDirectory += new SBSimpleFTPSServer.TSBFTPSServerBeforeRemoveDirectoryEvent(HandleBeforeRemoveDirectory);
			FServer.OnBeforeChangeDirectory += new SBSimpleFTPSServer.TSBFTPSServerBeforeChangeDirectoryEvent(HandleBeforeChangeDirectory);
			FServer.OnBeforeFileList += new SBSimpleFTPSServer.TSBFTPSServerBeforeFileListEvent(HandleBeforeFileList);
			FServer.OnBeforeRequestFileInfo += new SBSimpleFTPSServer.TSBFTPSServerBeforeRequestFileInfoEvent(HandleBeforeRequestFileInfo);
			FServer.OnBeforeFileRetrieve += new SBSimpleFTPSServer.TSBFTPSServerBeforeFileRetrieveEvent(HandleBeforeFileRetrieve);
			FServer.OnBeforeFileStore += new SBSimpleFTPSServer.TSBFTPSServerBeforeFileStoreEvent(HandleBeforeFileStore);
			FServer.OnBeforeRemoveFile += new SBSimpleFTPSServer.TSBFTPSServerBeforeRemoveFileEvent(HandleBeforeRemoveFile);
			FServer.OnBeforeFileRename += new SBSimpleFTPSServer.TSBFTPSServerBeforeFileRenameEvent(HandleBeforeFileRename);
			FServer.OnMakeDirectory += new SBSimpleFTPSServer.TSBFTPSServerMakeDirectoryEvent(HandleMakeDirectory);
			FServer.OnRemoveDirectory += new SBSimpleFTPSServer.TSBFTPSServerRemoveDirectoryEvent(HandleRemoveDirectory);
			FServer.OnChangeDirectory += new SBSimpleFTPSServer.TSBFTPSServerChangeDirectoryEvent(HandleChangeDirectory);
			FServer.OnFileList += new SBSimpleFTPSServer.TSBFTPSServerFileListEvent(HandleFileList);
			FServer.OnFileListItem += new SBSimpleFTPSServer.TSBFTPSServerFileListItemEvent(HandleFileListItem);
			FServer.OnFileListClose += new SBSimpleFTPSServer.TSBFTPSServerFileListCloseEvent(HandleFileListClose);
			FServer.OnRequestFileInfo += new SBSimpleFTPSServer.TSBFTPSServerRequestFileInfoEvent(HandleRequestFileInfo);
			FServer.OnFileRetrieve += new SBSimpleFTPSServer.TSBFTPSServerFileRetrieveEvent(HandleFileRetrieve);
			FServer.OnFileStore += new SBSimpleFTPSServer.TSBFTPSServerFileStoreEvent(HandleFileStore);
			FServer.OnReadFile += new SBSimpleFTPSServer.TSBFTPSServerReadFileEvent(HandleReadFile);
			FServer.OnWriteFile += new SBSimpleFTPSServer.TSBFTPSServerWriteFileEvent(HandleWriteFile);
			FServer.OnTransferCompleted += new SBSimpleFTPSServer.TSBFTPSServerTransferCompletedEvent(HandleTransferCompleted);
			FServer.OnRemoveFile += new SBSimpleFTPSServer.TSBFTPSServerRemoveFileEvent(HandleRemoveFile);
			FServer.OnFileRename += new SBSimpleFTPSServer.TSBFTPSServerFileRenameEvent(HandleFileRename);
			FServer.OnMakeDirectoryResult += new SBSimpleFTPSServer.TSBFTPSServerMakeDirectoryResultEvent(HandleMakeDirectoryResult);
			FServer.OnRemoveDirectoryResult += new SBSimpleFTPSServer.TSBFTPSServerRemoveDirectoryResultEvent(HandleRemoveDirectoryResult);
			FServer.OnChangeDirectoryResult += new SBSimpleFTPSServer.TSBFTPSServerChangeDirectoryResultEvent(HandleChangeDirectoryResult);
			FServer.OnRequestFileInfoResult += new SBSimpleFTPSServer.TSBFTPSServerRequestFileInfoResultEvent(HandleRequestFileInfoResult);
			FServer.OnFileRetrieveResult += new SBSimpleFTPSServer.TSBFTPSServerFileRetrieveResultEvent(HandleFileRetrieveResult);
			FServer.OnFileStoreResult += new SBSimpleFTPSServer.TSBFTPSServerFileStoreResultEvent(HandleFileStoreResult);
			FServer.OnRemoveFileResult += new SBSimpleFTPSServer.TSBFTPSServerRemoveFileResultEvent(HandleRemoveFileResult);
			FServer.OnFileRenameResult += new SBSimpleFTPSServer.TSBFTPSServerFileRenameResultEvent(HandleFileRenameResult);
			// The session pool belongs to this object and is attached to the server; Cleanup frees
			// the server before the pool.
			FSessionPool = new TElSessionPool();
			FServer.SessionPool = FSessionPool;
			FCertificates = new TSBBaseStringList();
			FCertificatesRef = FCertificates;
			FUsers = new TSBFTPServerUsers();
			FUsersRef = FUsers;
			FSecurityOptions = 63;
			FSocketSettings = new TSBFTPServerSocketSettings();
			FSSLSettings = new TSBFTPServerSSLSettings();
			FAuxStorage = new TSBFTPServerAuxStorage();
			FFileStorage = new TSBFTPServerAuxFileStorage();
			FLogSettings = new TSBFTPServerLogSettings();
			FPinnedClientChain = new TSBBaseStringList();
			FPinnedClient = null;
			FDualStack = false;
			FClientAuth = 0;
			TSBInitializer.GetInstance().EnsureInitialized();
		}

		/// <summary>
		/// Frees every owned object and nils its field. FCertificatesRef and FUsersRef are not
		/// freed separately, since they point to the owned lists or are null.
		/// </summary>
		public override void Cleanup()
		{
			object obj = FAuxStorage;
			TBaseUtils.FreeAndNil(ref obj);
			FAuxStorage = (TSBFTPServerAuxStorage)obj;
			obj = FFileStorage;
			TBaseUtils.FreeAndNil(ref obj);
			FFileStorage = (TSBFTPServerAuxFileStorage)obj;
			obj = FUsers;
			TBaseUtils.FreeAndNil(ref obj);
			FUsers = (TSBFTPServerUsers)obj;
			obj = FCertStorage;
			TBaseUtils.FreeAndNil(ref obj);
			FCertStorage = (TElMemoryCertStorage)obj;
			obj = FCertificates;
			TBaseUtils.FreeAndNil(ref obj);
			FCertificates = (TSBBaseStringList)obj;
			obj = FServer;
			TBaseUtils.FreeAndNil(ref obj);
			FServer = (TElSimpleFTPSServer)obj;
			obj = FSessionPool;
			TBaseUtils.FreeAndNil(ref obj);
			FSessionPool = (TElSessionPool)obj;
			obj = FSocketSettings;
			TBaseUtils.FreeAndNil(ref obj);
			FSocketSettings = (TSBFTPServerSocketSettings)obj;
			obj = FSSLSettings;
			TBaseUtils.FreeAndNil(ref obj);
			FSSLSettings = (TSBFTPServerSSLSettings)obj;
			obj = FLogSettings;
			TBaseUtils.FreeAndNil(ref obj);
			FLogSettings = (TSBFTPServerLogSettings)obj;
			obj = FPinnedClient;
			TBaseUtils.FreeAndNil(ref obj);
			FPinnedClient = (TSBFTPServerClientEvent)obj;
			obj = FPinnedClientChain;
			TBaseUtils.FreeAndNil(ref obj);
			FPinnedClientChain = (TSBBaseStringList)obj;
			base.Cleanup();
		}

		/// <summary>
		/// Fails if the server is already running. Builds a fresh certificate storage, rebuilds the
		/// user list, applies socket and SSL settings, then starts the server.
		/// </summary>
		[SBXMethod("Start")]
		public void BeginServer()
		{
			if (FServer.Active)
			{
				TBaseUtils.RaiseError(1048579, "The server is already in active state");
			}
			// The storage is rebuilt on every start, so certificate changes made since the last
			// start take effect now.
			FCertStorage = new TElMemoryCertStorage(null);
			TSBCertHelper.LoadToStorage(FCertificates, FCertStorage, true);
			FServer.CertStorage = FCertStorage;
			// The server's users are cleared first, so users removed from FUsers since the last
			// start do not linger; the loop is skipped when FUsers is empty.
			FServer.Users.Clear();
			int index = 0;
			int last = FUsers.get_Count() - 1;
			if (last >= index)
			{
				int count = last + 1;
				do
				{
					FServer.Users.AddUniversalUser(FUsers.GetUser(index).ToUniversalUser());
					index++;
				} while (!(index == count));
			}
			// Settings are applied before the internal event fires, so code hooked to it sees the
			// final configuration and can still change the server before Start.
			ApplySocketSettings();
			ApplySSLSettings();
			try
			{
				FireInternalEvent(0, "FTPServer.BeforeStartServer.FTPServer", FServer);
				FServer.Start();
			}
			catch (System.Exception ex)
			{
				object obj = FCertStorage;
				TBaseUtils.FreeAndNil(ref obj);
				FCertStorage = (TElMemoryCertStorage)obj;
				TSBFTPServerHelper.ReraiseError(ex, "Operation failed");
			}
		}

		/// <summary>
		/// Returns quietly when the server is not running. The storage is freed only after Stop
		/// returns; if Stop throws, the storage stays and the error is raised again.
		/// </summary>
		[SBXMethod("Stop")]
		public void EndServer()
		{
			if (!FServer.Active)
			{
				return;
			}
			try
			{
				FServer.Stop();
				object obj = FCertStorage;
				TBaseUtils.FreeAndNil(ref obj);
				FCertStorage = (TElMemoryCertStorage)obj;
			}
			catch (System.Exception ex)
			{
				TSBFTPServerHelper.ReraiseError(ex, "Operation failed");
			}
		}

		/// <summary>
		/// Reads this session's buffer; during a write event it holds the copy of the uploaded
		/// block made by HandleWriteFile.
		/// </summary>
		[SBXMethod("GetConnBuffer")]
		public byte[] GetConnBuffer(long ASessionId)
		{
			byte[] ret = FAuxStorage.GetData(ASessionId, "");
			return ret;
		}

		/// <summary>
		/// Lets the listener supply data during a read event; HandleReadFile copies it into the
		/// server's buffer and then removes it.
		/// </summary>
		[SBXMethod("SetConnBuffer")]
		public void SetConnBuffer(long ASessionId, byte[] ABuffer)
		{
			FAuxStorage.SetData(ASessionId, "", ABuffer);
		}

		/// <summary>
		/// Stores the current FClientFileEntry for one session; HandleFileListItem and
		/// HandleRequestFileInfo read it and then remove it.
		/// </summary>
		[SBXMethod("SetClientFileEntry")]
		public void SetClientFileEntry(long ASessionId)
		{
			FFileStorage.SetEntry(ASessionId, FClientFileEntry);
		}

		/// <summary>
		/// Does nothing unless the server is running. Fetches the connection details for the
		/// session, replaces the pinned client with a new snapshot and rebuilds the chain list.
		/// </summary>
		[SBXMethod("PinClient")]
		public void PinClient(long ASessionId)
		{
			if (!FServer.Active)
			{
				return;
			}
			TElSimpleSSLServerConnectionInfo info = new TElSimpleSSLServerConnectionInfo();
			try
			{
				FServer.GetConnectionInfo(ASessionId, info, null);
				if (FPinnedClient != null)
				{
					object obj = FPinnedClient;
					TBaseUtils.FreeAndNil(ref obj);
					FPinnedClient = (TSBFTPServerClientEvent)obj;
				}
				FPinnedClient = new TSBFTPServerClientEvent(ASessionId, info.Address, info.Port);
				FPinnedClient.LoadConnectionInfo(info);
				// The chain is cleared before refilling, so it never mixes certificates from two
				// clients.
				FPinnedClientChain.Clear();
				int index = 0;
				// A connection with no client certificates gives an empty chain, because the loop
				// is skipped.
				int last = info.ConnectionInfo.ClientChain.Count - 1;
				if (last >= index)
				{
					int count = last + 1;
					do
					{
						TElX509Certificate cert = info.ConnectionInfo.ClientChain[index];
						byte[] certData = cert.SaveToBuffer("", 1);
						TSBByteArray certBytes = new TSBByteArray(certData, 0, ((certData != null) ? ((certData).Length) : 0));
						FPinnedClientChain.Add(certBytes);
						index++;
					} while (!(index == count));
				}
			}
			finally
			{
				// The connection info object is freed whether or not the lookup or the copy
				// throws; the pinned client keeps its own copy of the data.
				object obj = info;
				TBaseUtils.FreeAndNil(ref obj);
				info = (TElSimpleSSLServerConnectionInfo)obj;
			}
		}

		/// <summary>
		/// Does nothing unless the server is running; any failure is raised again with the message
		/// "Disconnect failed". The flag selects whether the transfer socket is dropped.
		/// </summary>
		[SBXMethod("DropClient")]
		public void DropClient(long ASessionId, bool AIsTransferSocket)
		{
			if (!FServer.Active)
			{
				return;
			}
			try
			{
				FServer.DropClient(ASessionId, AIsTransferSocket);
			}
			catch (System.Exception ex)
			{
				TSBFTPServerHelper.ReraiseError(ex, "Disconnect failed");
			}
		}

		/// <summary>
		/// Joins the server's client lines with CRLF after each one, the last included. For
		/// example, two clients "a" and "b" give "a\r\nb\r\n", and no clients give an empty string.
		/// </summary>
		[SBXMethod("ListClients")]
		public TSBStringTransport ListClients()
		{
			TSBStringTransport ret = "";
			TElStringList clients = new TElStringList();
			try
			{
				FServer.ListClients(clients);
				int last = clients.Count - 1;
				int index = 0;
				if (index <= last)
				{
					int count = last + 1;
					do
					{
						ret = ret + clients[index] + "\r\n";
						index++;
					} while (!(index == count));
				}
			}
			finally
			{
				object obj = clients;
				TBaseUtils.FreeAndNil(ref obj);
				clients = (TElStringList)obj;
			}
			return ret;
		}
	}
}
