/*
 * Runs an SFTP server on top of the library's simple SFTP server and turns each library callback
 * into an event on the owner. The constructor wires one handler to every server event. Most
 * handlers take the session id from the sender, wrap ref values in one-element arrays so the event
 * code can change them, fire the event, and copy the results back. File data and listing entries
 * travel between handlers and host code through two stores keyed by session id and handle. The
 * host reaches them through GetConnBuffer/SetConnBuffer and GetClientFileEntry/SetClientFileEntry
 * while an event runs. Versions, users, socket and SSH settings sit in fields and reach the server
 * only when Start runs.
 */
using System;

namespace nsoftware.ZalreNo
{
	/// <summary>
	/// The SFTPServer component allows you to accept SFTP connections and handle the server-initiated requests sent to you by the clients.
	/// </summary>
	[ComponentInfo("SFTPServer", 1283, "")]
	public class SFTPServer : Component
	{
		/// <summary>
		/// Set only when the owner implements SFTPServerEvents. Every handler checks it for null,
		/// so with no sink the library's values pass through unchanged. HandleNewConnection still
		/// applies session settings in that case.
		/// </summary>
		protected SFTPServerEvents events;
		protected SBSimpleSFTPServer.TElSimpleSFTPServer server;
		protected SBSSHKeyStorage.TElSSHMemoryKeyStorage keyStorage;
		/// <summary>
		/// Byte blocks keyed by session id and handle. Read and write handlers use them to pass
		/// file data to and from the host. Entries last only for the duration of one event.
		/// </summary>
		protected ConnBufferStore connBuffers;
		/// <summary>
		/// SFTPListEntry objects keyed by session id and handle. The find and attribute handlers
		/// use them to exchange listing data with the host. The handlers remove each entry in a
		/// finally block.
		/// </summary>
		protected FileEntryStore fileEntries;
		/// <summary>
		/// One key object reused for every public-key authentication. HandleAuthPublicKey reloads
		/// it each time under keyLock.
		/// </summary>
		protected SSHKey key;
		/// <summary>
		/// Non-null only while FireAuthPublicKey is running. Outside that call it is null.
		/// </summary>
		protected SSHKey activeKey;
		/// <summary>
		/// Write lock around the shared key, so concurrent public-key authentications on different
		/// sessions run one at a time.
		/// </summary>
		protected SBSharedResource.TElSharedResource keyLock;
		/// <summary>
		/// Internal list that Start copies into the server. usersRef points either to this list or
		/// to null.
		/// </summary>
		protected UserList users;
		protected UserList usersRef;
		/// <summary>
		/// Stored here and converted into server versions only in Start. The constructor sets the
		/// defaults to 0 and 6.
		/// </summary>
		protected int minSFTPVersion;
		protected int maxSFTPVersion;
		protected SocketSettings socketSettings;
		/// <summary>
		/// Staging entry the host fills or reads. GetClientFileEntry and SetClientFileEntry move it
		/// into and out of fileEntries.
		/// </summary>
		protected SFTPListEntry clientFileEntry;
		protected ExternalCrypto externalCrypto;
		protected bool dualStack;
		protected PinnedClient pinnedClient;
		protected SSHSettings sshSettings;
		protected SessionSettings sessionSettings;

		/// <summary>
		/// Passes 2 and 3 through unchanged and folds any other value, including 0 and 1, into 1.
		/// For example, 7 becomes 1. Because of this, an unrecognised action round-trips as 1.
		/// </summary>
		protected int ToPublicValidation(int value)
		{
			int result;
			switch (value)
			{
				case 2:
					result = 2;
					break;
				case 3:
					result = 3;
					break;
				default:
					result = 1;
					break;
			}
			return result;
		}

		/// <summary>
		/// Same mapping as ToPublicValidation in the other direction: 2 and 3 stay, everything else
		/// becomes 1.
		/// </summary>
		protected int FromPublicValidation(int value)
		{
			int result;
			switch (value)
			{
				case 2:
					result = 2;
					break;
				case 3:
					result = 3;
					break;
				default:
					result = 1;
					break;
			}
			return result;
		}

		/// <summary>
		/// Keeps only the eleven low bits, values 1 through 1024, and drops anything above. For
		/// example, 2050 (2048 | 2) becomes 2.
		/// </summary>
		protected int ToPublicModes(int modes)
		{
			int result = 0;
			if ((modes & 1) != 0) result |= 1;
			if ((modes & 2) != 0) result |= 2;
			if ((modes & 4) != 0) result |= 4;
			if ((modes & 8) != 0) result |= 8;
			if ((modes & 16) != 0) result |= 16;
			if ((modes & 32) != 0) result |= 32;
			if ((modes & 64) != 0) result |= 64;
			if ((modes & 128) != 0) result |= 128;
			if ((modes & 256) != 0) result |= 256;
			if ((modes & 512) != 0) result |= 512;
			if ((modes & 1024) != 0) result |= 1024;
			return result;
		}

		/// <summary>
		/// Keeps only the four low bits. For example, 17 becomes 1.
		/// </summary>
		protected int ToPublicAccess(int access)
		{
			int result = 0;
			if ((access & 1) != 0) result |= 1;
			if ((access & 2) != 0) result |= 2;
			if ((access & 4) != 0) result |= 4;
			if ((access & 8) != 0) result |= 8;
			return result;
		}

		/// <summary>
		/// Copies the three name fields, then fills the nested attribute object through
		/// FillAttributes.
		/// </summary>
		protected void FillFileInfo(SFTPListEntry entry, SBSftpCommon.TElSftpFileInfo info)
		{
			info.Name = entry.GetName();
			info.LongName = entry.GetLongName();
			info.Path = entry.GetPath();
			this.FillAttributes(entry, info.Attributes);
		}

		/// <summary>
		/// The owner string is converted to UTF-8 bytes and the three timestamps go through
		/// Utils.ToNativeTime. The last step writes a fixed IncludedAttributes value that is the
		/// same for every entry.
		/// </summary>
		protected void FillAttributes(SFTPListEntry entry, SBSftpCommon.TElSftpFileAttributes attrs)
		{
			attrs.Size = entry.GetSize();
			attrs.FileType = Conversions.ToNativeFileType(entry.GetFileType());
			attrs.Owner = SBStrUtils.__Global.StrToUTF8(entry.GetOwner());
			attrs.CTime = Utils.ToNativeTime(entry.GetCTime());
			attrs.ATime = Utils.ToNativeTime(entry.GetATime());
			attrs.MTime = Utils.ToNativeTime(entry.GetMTime());
			attrs.UserRead = entry.GetUserRead();
			attrs.UserWrite = entry.GetUserWrite();
			attrs.UserExecute = entry.GetUserExecute();
			attrs.GroupRead = entry.GetGroupRead();
			attrs.GroupWrite = entry.GetGroupWrite();
			attrs.GroupExecute = entry.GetGroupExecute();
			attrs.OtherRead = entry.GetOtherRead();
			attrs.OtherWrite = entry.GetOtherWrite();
			attrs.OtherExecute = entry.GetOtherExecute();
			attrs.Directory = entry.GetDirectory();
			attrs.IncludedAttributes = 262655;
		}

		/// <summary>
		/// Reverse of FillAttributes. Name, long name, path and IncludedAttributes are not copied,
		/// so an entry built here carries only size, type, owner, times, permission flags and the
		/// directory flag.
		/// </summary>
		protected void FillEntry(SBSftpCommon.TElSftpFileAttributes attrs, SFTPListEntry entry)
		{
			entry.SetSize(attrs.Size);
			entry.SetFileType(Conversions.FromNativeFileType(attrs.FileType));
			entry.SetOwner(SBUtils.__Global.StringOfBytes(attrs.Owner));
			entry.SetCTime(Utils.FromNativeTime(attrs.CTime));
			entry.SetATime(Utils.FromNativeTime(attrs.ATime));
			entry.SetMTime(Utils.FromNativeTime(attrs.MTime));
			entry.SetUserRead(attrs.UserRead);
			entry.SetUserWrite(attrs.UserWrite);
			entry.SetUserExecute(attrs.UserExecute);
			entry.SetGroupRead(attrs.GroupRead);
			entry.SetGroupWrite(attrs.GroupWrite);
			entry.SetGroupExecute(attrs.GroupExecute);
			entry.SetOtherRead(attrs.OtherRead);
			entry.SetOtherWrite(attrs.OtherWrite);
			entry.SetOtherExecute(attrs.OtherExecute);
			entry.SetDirectory(attrs.Directory);
		}

		protected void HandleSFTPError(object sender, int code, string description)
		{
			if (events != null)
			{
				events.FireError(code, description);
			}
		}

		/// <summary>
		/// accept is boxed so the event code can flip it and the new value is written back. The
		/// session id is 0 when the sender is not a session thread, whereas the file-operation
		/// handlers use -1 in that case.
		/// </summary>
		protected void HandleAuthAttempt(object sender, string username, int authType, ref bool accept)
		{
			if (events != null)
			{
				bool[] acceptBox = Utils.BoxBool(accept);
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : 0L;
				events.FireAuthAttempt(sessionId, username, authType, acceptBox);
				accept = Utils.UnboxBool(acceptBox);
			}
		}

		protected void HandleAuthFailed(object sender, int authType)
		{
			// username stays null when the sender is not a session thread. In that case the event
			// gets a null name and session id 0.
			string username = null;
			if (events != null)
			{
				long sessionId = 0L;
				SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread session = sender as SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread;
				if (session != null)
				{
					username = session.SSHServer.Username;
					sessionId = session.SessionId;
				}
				events.FireAuthFailed(sessionId, username, authType);
			}
		}

		protected void HandleAuthSucceeded(object sender, int authType)
		{
			string username = null;
			if (events != null)
			{
				long sessionId = 0L;
				SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread session = sender as SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread;
				if (session != null)
				{
					username = session.SSHServer.Username;
					sessionId = session.SessionId;
				}
				events.FireAuthSucceeded(sessionId, username, authType);
			}
		}

		/// <summary>
		/// Both ref flags are boxed separately, so the event code can reject the password and,
		/// independently, demand a password change.
		/// </summary>
		protected void HandleAuthPassword(object sender, string username, string password, ref bool accept, ref bool forceChangePassword)
		{
			if (events != null)
			{
				bool[] acceptBox = Utils.BoxBool(accept);
				bool[] changeBox = Utils.BoxBool(forceChangePassword);
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : 0L;
				events.FireAuthPassword(sessionId, username, password, acceptBox, changeBox);
				accept = Utils.UnboxBool(acceptBox);
				forceChangePassword = Utils.UnboxBool(changeBox);
			}
		}

		protected void HandleAuthPublicKey(object sender, string username, SBSSHKeyStorage.TElSSHKey sshKey, ref bool accept)
		{
			if (events != null)
			{
				bool[] acceptBox = Utils.BoxBool(accept);
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : 0L;
				// The library key is copied into the shared key object under the write lock. The
				// event code can then inspect it while activeKey is set.
				keyLock.WaitToWrite();
				try
				{
					key.LoadFrom(sshKey);
					activeKey = key;
					events.FireAuthPublicKey(sessionId, username, acceptBox);
				}
				finally
				{
					// Runs even if the event code throws, so activeKey never outlives the event
					// and the lock is always released. accept is read back only after the lock is
					// gone.
					activeKey = null;
					keyLock.Done();
				}
				accept = Utils.UnboxBool(acceptBox);
			}
		}

		protected void HandleSFTPOpen(object sender)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : 0L;
				events.FireSessionEstablished(sessionId);
			}
		}

		protected void HandleSFTPClose(object sender)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : 0L;
				events.FireSessionClosed(sessionId);
			}
		}

		/// <summary>
		/// The library asks whether to reject, but the event asks whether to accept, so the value
		/// is inverted both ways. If reject starts false, the event sees true; if the event sets it
		/// false, reject becomes true.
		/// </summary>
		protected void HandleBeforeNewConnection(object sender, string address, int port, ref bool reject)
		{
			if (events != null)
			{
				bool[] acceptBox = Utils.BoxBool(!reject);
				events.FireAccept(address, port, acceptBox);
				reject = !Utils.UnboxBool(acceptBox);
			}
		}

		protected void HandleNewConnection(object sender, SBSimpleSSHServer.TElSimpleSSHServerSessionThread session)
		{
			// Runs before the events check, so per-session settings are applied even when no event
			// sink exists.
			SSHSettingsHelper.ApplySessionSettings(session.SSHServer, sessionSettings);
			if (events != null)
			{
				events.FireConnect(session.SessionId, session.Socket.RemoteIPAddress, session.Socket.Port);
			}
		}

		protected void HandleDisconnect(object sender)
		{
			if (events != null)
			{
				// Uses -1 rather than 0 as the session id when the sender is not a session thread.
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				events.FireDisconnect(sessionId);
			}
		}

		#region Server
		protected void HandleBeforeCreateDirectory(object sender, string path, SBSftpCommon.TElSftpFileAttributes attrs, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				// The library action is mapped to the public range before the event sees it and
				// mapped back afterwards. A value the event leaves outside 2 or 3 therefore
				// returns as 1.
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				events.FireBeforeCreateDirectory(sessionId, path, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}

		protected void HandleBeforeOpenFile(object sender, string path, int modes, int access, uint desiredAccess, SBSftpCommon.TElSftpFileAttributes attrs, ref object data, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				// Bit 2 selects the upload event and is tested first. So modes 3 fires only
				// FireBeforeUploadFile, and modes 1 fires FireBeforeDownloadFile. If neither bit
				// is set, no event fires, but action still passes through both mappings.
				if ((modes & 2) != 0) events.FireBeforeUploadFile(sessionId, path, actionBox);
				else if ((modes & 1) != 0) events.FireBeforeDownloadFile(sessionId, path, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}

		protected void HandleBeforeRemove(object sender, string path, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				events.FireBeforeRemove(sessionId, path, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}

		protected void HandleBeforeRenameFile(object sender, string oldPath, string newPath, int flags, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				events.FireBeforeRenameFile(sessionId, oldPath, newPath, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}
		#endregion

		#region SimpleServer
		protected void HandleCreateDirectory(object sender, string path, SBSftpCommon.TElSftpFileAttributes attrs, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				// The library error code goes through ToPublicResult for the event and back
				// through FromPublicResult. The comment is always rebuilt from the public result,
				// replacing whatever the library passed in.
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireCreateDirectory(sessionId, path, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleOpenFile(object sender, string path, int modes, int access, uint desiredAccess, SBSftpCommon.TElSftpFileAttributes attrs, ref object data, ref int errorCode, ref string comment, ref string handle)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				// The host supplies the handle string through this box. Later read, write, close
				// and find calls use it together with the session id as the key into connBuffers.
				string[] handleBox = Utils.BoxString(handle);
				events.FireOpenFile(sessionId, path, this.ToPublicModes(modes), this.ToPublicAccess(access), resultBox, handleBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
				handle = Utils.UnboxString(handleBox);
			}
		}

		/// <summary>
		/// The host supplies the data by calling SetConnBuffer for this session and handle during
		/// FireReadFile. At most count bytes of the block are then copied into buffer at
		/// bufferOffset, and read is set to the number copied.
		/// </summary>
		protected void HandleReadFile(object sender, string handle, object data, long offset, ref byte[] buffer, int bufferOffset, int count, ref int read, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				try
				{
					events.FireReadFile(sessionId, handle, (int)offset, count, resultBox);
					// The block is fetched only after the event returns, so the host must have
					// stored it with SetConnBuffer under this exact session id and handle during
					// FireReadFile.
					byte[] chunk = connBuffers.Get(sessionId, handle);
					// With no block stored, read becomes 0 and nothing is copied. A block longer
					// than count is cut to count bytes.
					read = (chunk != null) ? Math.Min(chunk.Length, count) : 0;
					SBUtils.__Global.SBMove(chunk, 0, buffer, bufferOffset, read);
				}
				finally
				{
					// Removing the block even on exceptions keeps a later read on the same handle
					// from seeing stale data when the host stores nothing.
					connBuffers.Remove(sessionId, handle);
				}
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleWriteFile(object sender, string handle, object data, long offset, byte[] buffer, int bufferOffset, int count, ref int errorCode, ref string comment)
		{
			byte[] chunk = null;
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				// A fresh array of exactly count bytes is filled from buffer at bufferOffset. For
				// example, count 4096 with bufferOffset 0 copies buffer[0..4095]. It is stored
				// before the event so the host can read it through GetConnBuffer.
				SBUtils.__Global.SetLength(ref chunk, count);
				SBUtils.__Global.SBMove(buffer, bufferOffset, chunk, 0, count);
				connBuffers.Set(sessionId, handle, chunk);
				try
				{
					events.FireWriteFile(sessionId, handle, (int)offset, resultBox);
				}
				finally
				{
					// The block is dropped after the event whatever happens, so GetConnBuffer
					// returns it only while FireWriteFile is running.
					connBuffers.Remove(sessionId, handle);
				}
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		/// <summary>
		/// Plain pass-through: only the result code and comment come back from the event.
		/// </summary>
		protected void HandleCloseHandle(object sender, string handle, object data, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireCloseFile(sessionId, handle, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleRemove(object sender, string path, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireRemove(sessionId, path, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleRenameFile(object sender, string oldPath, string newPath, int flags, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireRenameFile(sessionId, oldPath, newPath, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleBeforeFind(object sender, string path, ref object data, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				events.FireBeforeFind(sessionId, path, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}

		/// <summary>
		/// The event gives the host a chance to assign a handle and store an entry under it with
		/// SetClientFileEntry. On success that entry is copied into info.
		/// </summary>
		protected void HandleFindFirst(object sender, string path, ref object data, SBSftpCommon.TElSftpFileInfo info, ref int errorCode, ref string comment, ref string handle)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				string[] handleBox = Utils.BoxString(handle);
				try
				{
					events.FireFindFirst(sessionId, path, resultBox, handleBox);
					errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
					comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
					handle = Utils.UnboxString(handleBox);
					// A success result with no stored entry is turned into error code 4. That
					// value is assigned directly, without FromPublicResult, and comes with a fixed
					// message.
					if (errorCode == 0)
					{
						SFTPListEntry entry = fileEntries.Get(sessionId, handle);
						if (entry != null)
							this.FillFileInfo(entry, info);
						else
						{
							errorCode = 4;
							comment = "File entry not found";
						}
					}
				}
				finally
				{
					// The entry is removed whatever the outcome, so each stored entry is consumed
					// by exactly one find call. The host must store a new one before each
					// FindNext.
					fileEntries.Remove(sessionId, handle);
				}
			}
		}

		/// <summary>
		/// Same pattern as HandleFindFirst, but the handle is the existing one from the library, so
		/// the host stores the next entry under the handle it created earlier.
		/// </summary>
		protected void HandleFindNext(object sender, string handle, object data, SBSftpCommon.TElSftpFileInfo info, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				try
				{
					events.FireFindNext(sessionId, handle, resultBox);
					errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
					comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
					if (errorCode == 0)
					{
						SFTPListEntry entry = fileEntries.Get(sessionId, handle);
						if (entry != null)
							this.FillFileInfo(entry, info);
						else
						{
							errorCode = 4;
							comment = "File entry not found";
						}
					}
				}
				finally
				{
					fileEntries.Remove(sessionId, handle);
				}
			}
		}

		protected void HandleFindClose(object sender, string handle, object data, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireFindClose(sessionId, handle, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleBeforeSetAttributes(object sender, string path, SBSftpCommon.TElSftpFileAttributes attrs, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				events.FireBeforeSetAttributes(sessionId, path, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}

		protected void HandleSetAttributes(object sender, string path, SBSftpCommon.TElSftpFileAttributes attrs, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				// A random ten-character handle keys the temporary entry. During FireSetAttributes
				// the host can fetch it by passing this handle to GetClientFileEntry.
				string handle = SBRandom.__Global.SBRndString(10);
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				SFTPListEntry entry = new SFTPListEntry();
				try
				{
					// The entry is built from the incoming attributes and published before the
					// event. That way the host sees the values the client asked to set.
					this.FillEntry(attrs, entry);
					fileEntries.Set(sessionId, handle, entry);
					events.FireSetAttributes(sessionId, path, handle, resultBox);
				}
				finally
				{
					// The entry is removed from the store and freed after the event, even when the
					// event throws.
					fileEntries.Remove(sessionId, handle);
					object obj = entry;
					Utils.FreeAndNil(ref obj);
					entry = (SFTPListEntry)obj;
				}
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		/// <summary>
		/// Fires after the library has applied the attributes. The event code can still rewrite the
		/// result code and message.
		/// </summary>
		protected void HandleSetAttributesResult(object sender, string path, SBSftpCommon.TElSftpFileAttributes attrs, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireAfterSetAttributes(sessionId, path, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleBeforeRequestAttributes(object sender, string path, bool followSymLinks, ref int action)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] actionBox = Utils.BoxInt(this.ToPublicValidation(action));
				events.FireBeforeRequestAttributes(sessionId, path, actionBox);
				action = this.FromPublicValidation(Utils.UnboxInt(actionBox));
			}
		}

		/// <summary>
		/// The host gets a fresh random handle and is expected to store an entry under it with
		/// SetClientFileEntry. On success its fields are copied into attrs.
		/// </summary>
		protected void HandleRequestAttributes(object sender, string path, bool followSymLinks, SBSftpCommon.TElSftpFileAttributes attrs, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				string handle = SBRandom.__Global.SBRndString(10);
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				try
				{
					events.FireRequestAttributes(sessionId, path, handle, resultBox);
					errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
					comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
					// When the event reports success but no entry exists under the handle, the
					// reply becomes error code 4 with a fixed message.
					if (errorCode == 0)
					{
						SFTPListEntry entry = fileEntries.Get(sessionId, handle);
						if (entry != null)
							this.FillAttributes(entry, attrs);
						else
						{
							errorCode = 4;
							comment = "File entry not found";
						}
					}
				}
				finally
				{
					// Removal happens for every outcome, so an entry the host stored under this
					// one-off handle does not stay in the store.
					fileEntries.Remove(sessionId, handle);
				}
			}
		}

		protected void HandleRequestAttributesResult(object sender, string path, bool followSymLinks, SBSftpCommon.TElSftpFileAttributes attrs, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireAfterRequestAttributes(sessionId, path, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		/// <summary>
		/// Fires after the library has created the directory. The event code can still change the
		/// reported result.
		/// </summary>
		protected void HandleCreateDirectoryResult(object sender, string path, SBSftpCommon.TElSftpFileAttributes attrs, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireAfterCreateDirectory(sessionId, path, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleRemoveResult(object sender, string path, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireAfterRemove(sessionId, path, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}

		protected void HandleRenameFileResult(object sender, string oldPath, string newPath, int flags, ref int errorCode, ref string comment)
		{
			if (events != null)
			{
				long sessionId = (sender is SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)
					? ((SBSimpleSFTPServer.TElSimpleSFTPServerSessionThread)sender).SessionId : -1L;
				int[] resultBox = Utils.BoxInt(ResultCodes.ToPublicResult(errorCode));
				events.FireAfterRenameFile(sessionId, oldPath, newPath, resultBox);
				errorCode = ResultCodes.FromPublicResult(Utils.UnboxInt(resultBox));
				comment = ResultCodes.GetResultMessage(Utils.UnboxInt(resultBox));
			}
		}
		#endregion

		public bool GetActive()
		{
			return server.Active;
		}

		public bool GetReadOnly()
		{
			return server.ReadOnly;
		}

		public void SetReadOnly(bool value)
		{
			server.ReadOnly = value;
		}

		public string GetBaseDir()
		{
			return server.SFTPBaseDir;
		}

		public void SetBaseDir(string value)
		{
			server.SFTPBaseDir = value;
		}

		/// <summary>
		/// Changing the version range affects only the next Start. A running server keeps the range
		/// it started with.
		/// </summary>
		public int GetMinSFTPVersion()
		{
			return minSFTPVersion;
		}

		public void SetMinSFTPVersion(int value)
		{
			minSFTPVersion = value;
		}

		public int GetMaxSFTPVersion()
		{
			return maxSFTPVersion;
		}

		public void SetMaxSFTPVersion(int value)
		{
			maxSFTPVersion = value;
		}

		public SSHKey GetKey()
		{
			return key;
		}

		public UserList GetUsers()
		{
			return usersRef;
		}

		/// <summary>
		/// The check compares references, so passing back the list from GetUsers does nothing. A
		/// non-null list is assigned into the internal list, and GetUsers then returns the internal
		/// list rather than the argument. A null argument clears the internal list and GetUsers
		/// returns null.
		/// </summary>
		public void SetUsers(UserList value)
		{
			if ((object)value != (object)usersRef)
			{
				if (value != null)
				{
					users.Assign(value);
					usersRef = users;
				}
				else
				{
					users.Clear();
					usersRef = null;
				}
			}
		}

		public string GetHost()
		{
			return server.Host;
		}

		public void SetHost(string value)
		{
			server.Host = value;
		}

		public int GetPort()
		{
			return server.Port;
		}

		public void SetPort(int value)
		{
			server.Port = value;
		}

		public bool GetForceCompression()
		{
			return server.ForceCompression;
		}

		public void SetForceCompression(bool value)
		{
			server.ForceCompression = value;
		}

		public int GetCompressionLevel()
		{
			return server.CompressionLevel;
		}

		public void SetCompressionLevel(int value)
		{
			server.CompressionLevel = value;
		}

		/// <summary>
		/// Only the bits 1, 2, 4, 8, 16 and 128 are reported. For example, a server value of 255
		/// comes back as 159.
		/// </summary>
		public int GetAuthTypes()
		{
			int authTypes = server.AuthenticationTypes;
			int result = 0;
			if ((authTypes & 1) != 0) result |= 1;
			if ((authTypes & 2) != 0) result |= 2;
			if ((authTypes & 4) != 0) result |= 4;
			if ((authTypes & 8) != 0) result |= 8;
			if ((authTypes & 16) != 0) result |= 16;
			if ((authTypes & 128) != 0) result |= 128;
			return result;
		}

		/// <summary>
		/// Applies the same filter as GetAuthTypes, so bits 32 and 64, or anything above 128, are
		/// silently discarded before reaching the server.
		/// </summary>
		public void SetAuthTypes(int value)
		{
			int authTypes = 0;
			if ((value & 1) != 0) authTypes |= 1;
			if ((value & 2) != 0) authTypes |= 2;
			if ((value & 4) != 0) authTypes |= 4;
			if ((value & 8) != 0) authTypes |= 8;
			if ((value & 16) != 0) authTypes |= 16;
			if ((value & 128) != 0) authTypes |= 128;
			server.AuthenticationTypes = authTypes;
		}

		public bool GetUseUTF8()
		{
			return server.UseUTF8;
		}

		public void SetUseUTF8(bool value)
		{
			server.UseUTF8 = value;
		}

		public SocketSettings GetSocketSettings()
		{
			return socketSettings;
		}

		public SFTPListEntry GetFileEntry()
		{
			return clientFileEntry;
		}

		/// <summary>
		/// The current staging entry is freed first. With a non-null value, a new entry is created
		/// and assigned from it. With null, clientFileEntry is left null.
		/// </summary>
		public void SetFileEntry(SFTPListEntry value)
		{
			object obj = clientFileEntry;
			Utils.FreeAndNil(ref obj);
			clientFileEntry = (SFTPListEntry)obj;
			if (value != null)
			{
				clientFileEntry = new SFTPListEntry();
				clientFileEntry.Assign(value);
			}
		}

		public ExternalCrypto GetExternalCrypto()
		{
			return externalCrypto;
		}

		public bool GetDualStack()
		{
			return dualStack;
		}

		public void SetDualStack(bool value)
		{
			dualStack = value;
		}

		public PinnedClient GetPinnedClient()
		{
			return pinnedClient;
		}

		public SSHSettings GetSSHSettings()
		{
			return sshSettings;
		}

		/// <summary>
		/// Assigns into the existing settings object, so a reference from GetSSHSettings stays
		/// valid after this call.
		/// </summary>
		public void SetSSHSettings(SSHSettings value)
		{
			sshSettings.Assign(value);
		}

		public SessionSettings GetSessionSettings()
		{
			return sessionSettings;
		}

		/// <summary>
		/// The three DH values live in SBSSHServer.__Global, not in this instance, so every
		/// instance in the process reads the same numbers. Unknown names fall through to the base
		/// class.
		/// </summary>
		protected override string GetConfig(string name)
		{
			string result;
			if (SBStrUtils.__Global.StringEquals(name, "DualStack", true))
				result = this.BoolToStr(this.DualStack);
			else if (SBStrUtils.__Global.StringEquals(name, "CustomDHGroupIndex", true))
				result = this.IntToStr(SBSSHServer.__Global.G_CustomDHGroupIndex);
			else if (SBStrUtils.__Global.StringEquals(name, "MinDHGroupSize", true))
				result = this.IntToStr(SBSSHServer.__Global.G_MinDHGroupSize);
			else if (SBStrUtils.__Global.StringEquals(name, "MaxDHGroupSize", true))
				result = this.IntToStr(SBSSHServer.__Global.G_MaxDHGroupSize);
			else
				result = base.GetConfig(name);
			return result;
		}

		/// <summary>
		/// Each parse passes the current value as the fallback, so text that cannot be parsed
		/// leaves the setting unchanged. The three DH settings are 64-bit parses narrowed to int
		/// and written to process-wide globals.
		/// </summary>
		protected override void SetConfig(string name, string value)
		{
			if (SBStrUtils.__Global.StringEquals(name, "DualStack", true))
				this.DualStack = this.StrToBool(value, this.DualStack);
			else if (SBStrUtils.__Global.StringEquals(name, "CustomDHGroupIndex", true))
				SBSSHServer.__Global.G_CustomDHGroupIndex = (int)this.StrToInt64(value, (long)SBSSHServer.__Global.G_CustomDHGroupIndex);
			else if (SBStrUtils.__Global.StringEquals(name, "MinDHGroupSize", true))
				SBSSHServer.__Global.G_MinDHGroupSize = (int)this.StrToInt64(value, (long)SBSSHServer.__Global.G_MinDHGroupSize);
			else if (SBStrUtils.__Global.StringEquals(name, "MaxDHGroupSize", true))
				SBSSHServer.__Global.G_MaxDHGroupSize = (int)this.StrToInt64(value, (long)SBSSHServer.__Global.G_MaxDHGroupSize);
			else
				base.SetConfig(name, value);
		}

		/// <summary>
		/// Routes config access through GetDualStack and SetDualStack, so the field has a single
		/// read and write path.
		/// </summary>
		protected bool DualStack
		{
			get { return this.GetDualStack(); }
			set { this.SetDualStack(value); }
		}

		public SFTPServer(object owner, object context) : base(owner, context)
		{
			// Only an owner that implements SFTPServerEvents becomes the event sink. Any other
			// owner leaves events null and the handlers do nothing beyond their library defaults.
			if (owner is SFTPServerEvents)
			{
				events = (SFTPServerEvents)owner;
			}
			pinnedClient = null;
			keyStorage = new SBSSHKeyStorage.TElSSHMemoryKeyStorage(null);
			server = new SBSimpleSFTPServer.TElSimpleSFTPServer(null);
			// The server uses this memory key storage for its host keys. Destroy frees the server
			// before the storage.
			server.KeyStorage = keyStorage;
			// Each handler is subscribed once, here. The subscriptions live as long as the server
			// object does.
			server.OnSFTPError += new SBSftpCommon.TSBSftpErrorEvent(HandleSFTPError);
			server.OnAuthAttempt += new SBSSHServer.TSSHAuthAttemptEvent(HandleAuthAttempt);
			server.OnAuthFailed += new SBSSHCommon.TSSHAuthenticationFailedEvent(HandleAuthFailed);
			server.OnAuthSucceeded += new SBSSHCommon.TSSHAuthenticationSucceededEvent(HandleAuthSucceeded);
			server.OnAuthPassword += new SBSSHServer.TSSHAuthPasswordEvent(HandleAuthPassword);
			server.OnAuthPublicKey += new SBSSHServer.TSSHAuthPublicKeyEvent(HandleAuthPublicKey);
			server.OnSFTPOpen += new SBTypes.TNotifyEvent(HandleSFTPOpen);
			server.OnSFTPClose += new SBTypes.TNotifyEvent(HandleSFTPClose);
			server.OnBeforeNewConnection += new SBSimpleSSHServer.TSBSimpleSSHServerBeforeNewConnectionEvent(HandleBeforeNewConnection);
			server.OnNewConnection += new SBSimpleSSHServer.TSBSimpleSSHServerNewConnectionEvent(HandleNewConnection);
			server.OnDisconnect += new SBSSHServer.TSSHDisconnectEvent(HandleDisconnect);
			server.OnSFTPBeforeCreateDirectory += new SBSftpCommon.TElSFTPServerBeforeCreateDirectoryEvent(HandleBeforeCreateDirectory);
			server.OnSFTPBeforeOpenFile += new SBSftpCommon.TElSFTPServerBeforeOpenFileEvent(HandleBeforeOpenFile);
			server.OnSFTPBeforeRemove += new SBSftpCommon.TElSFTPServerBeforeRemoveEvent(HandleBeforeRemove);
			server.OnSFTPBeforeRenameFile += new SBSftpCommon.TElSFTPServerBeforeRenameFileEvent(HandleBeforeRenameFile);
			server.OnSFTPCreateDirectory += new SBSftpCommon.TElSFTPServerCreateDirectoryEvent(HandleCreateDirectory);
			server.OnSFTPOpenFile += new SBSftpCommon.TElSFTPSimpleServerOpenFileEvent(HandleOpenFile);
			server.OnSFTPReadFile += new SBSftpCommon.TElSFTPSimpleServerReadEvent(HandleReadFile);
			server.OnSFTPWriteFile += new SBSftpCommon.TElSFTPSimpleServerWriteEvent(HandleWriteFile);
			server.OnSFTPCloseHandle += new SBSftpCommon.TElSFTPSimpleServerCloseHandleEvent(HandleCloseHandle);
			server.OnSFTPRemove += new SBSftpCommon.TElSFTPServerRemoveEvent(HandleRemove);
			server.OnSFTPRenameFile += new SBSftpCommon.TElSFTPServerRenameFileEvent(HandleRenameFile);
			server.OnSFTPBeforeFind += new SBSftpCommon.TElSFTPSimpleServerBeforeFindEvent(HandleBeforeFind);
			server.OnSFTPFindFirst += new SBSftpCommon.TElSFTPSimpleServerFindFirstEvent(HandleFindFirst);
			server.OnSFTPFindNext += new SBSftpCommon.TElSFTPSimpleServerFindNextEvent(HandleFindNext);
			server.OnSFTPFindClose += new SBSftpCommon.TElSFTPSimpleServerFindCloseEvent(HandleFindClose);
			server.OnSFTPBeforeRequestAttributes += new SBSftpCommon.TElSFTPServerBeforeRequestAttributesEvent(HandleBeforeRequestAttributes);
			server.OnSFTPRequestAttributes += new SBSftpCommon.TElSFTPServerRequestAttributesEvent(HandleRequestAttributes);
			server.OnSFTPRequestAttributesResult += new SBSftpCommon.TElSFTPServerRequestAttributesResultEvent(HandleRequestAttributesResult);
			server.OnSFTPBeforeSetAttributes += new SBSftpCommon.TElSFTPServerBeforeSetAttributesEvent(HandleBeforeSetAttributes);
			server.OnSFTPSetAttributes += new SBSftpCommon.TElSFTPServerSetAttributesEvent(HandleSetAttributes);
			server.OnSFTPSetAttributesResult += new SBSftpCommon.TElSFTPServerSetAttributesResultEvent(HandleSetAttributesResult);
			server.OnSFTPCreateDirectoryResult += new SBSftpCommon.TElSFTPServerCreateDirectoryResultEvent(HandleCreateDirectoryResult);
			server.OnSFTPRemoveResult += new SBSftpCommon.TElSFTPServerRemoveResultEvent(HandleRemoveResult);
			server.OnSFTPRenameFileResult += new SBSftpCommon.TElSFTPServerRenameFileResultEvent(HandleRenameFileResult);
			// usersRef starts pointing at the internal list, so GetUsers returns a usable list
			// before SetUsers is ever called.
			users = new UserList();
			usersRef = users;
			key = new SSHKey();
			activeKey = null;
			keyLock = new SBSharedResource.TElSharedResource();
			minSFTPVersion = 0;
			maxSFTPVersion = 6;
			dualStack = false;
			socketSettings = new SocketSettings();
			connBuffers = new ConnBufferStore();
			fileEntries = new FileEntryStore();
			externalCrypto = new ExternalCrypto();
			sshSettings = new SSHSettings();
			sessionSettings = new SessionSettings();
		}

		/// <summary>
		/// Frees each owned helper through FreeAndNil, which also nulls the field. The server is
		/// freed before the keyStorage it refers to. base.Destroy runs last.
		/// </summary>
		public override void Destroy()
		{
			object obj = connBuffers;
			Utils.FreeAndNil(ref obj);
			connBuffers = (ConnBufferStore)obj;
			obj = fileEntries;
			Utils.FreeAndNil(ref obj);
			fileEntries = (FileEntryStore)obj;
			obj = server;
			Utils.FreeAndNil(ref obj);
			server = (SBSimpleSFTPServer.TElSimpleSFTPServer)obj;
			obj = keyStorage;
			Utils.FreeAndNil(ref obj);
			keyStorage = (SBSSHKeyStorage.TElSSHMemoryKeyStorage)obj;
			obj = users;
			Utils.FreeAndNil(ref obj);
			users = (UserList)obj;
			obj = key;
			Utils.FreeAndNil(ref obj);
			key = (SSHKey)obj;
			obj = keyLock;
			Utils.FreeAndNil(ref obj);
			keyLock = (SBSharedResource.TElSharedResource)obj;
			obj = socketSettings;
			Utils.FreeAndNil(ref obj);
			socketSettings = (SocketSettings)obj;
			obj = externalCrypto;
			Utils.FreeAndNil(ref obj);
			externalCrypto = (ExternalCrypto)obj;
			obj = pinnedClient;
			Utils.FreeAndNil(ref obj);
			pinnedClient = (PinnedClient)obj;
			obj = sshSettings;
			Utils.FreeAndNil(ref obj);
			sshSettings = (SSHSettings)obj;
			obj = sessionSettings;
			Utils.FreeAndNil(ref obj);
			sessionSettings = (SessionSettings)obj;
			base.Destroy();
		}

		[ExportedMethod("Start")]
		public void Start()
		{
			if (server.Active)
			{
				// Starting twice raises an error instead of reapplying the settings to a running
				// server.
				Utils.RaiseError(1048579, "The server is already in active state");
			}
			// Version range, socket and SSH settings, dual-stack flag and users are copied into
			// the server only here. Changes made while running take effect at the next Start.
			server.Versions = Conversions.ToVersions(minSFTPVersion, maxSFTPVersion);
			SSHSettingsHelper.ApplyServerSettings((SBSimpleSSHServer.TElSimpleSSHServer)server, socketSettings, sshSettings);
			server.SocketSettings.DualStack = dualStack;
			// The server's user list is rebuilt from the internal list on every Start, so users
			// removed through SetUsers are not left behind.
			server.Users.Clear();
			for (int i = 0; i < users.Count; i++)
			{
				server.Users.AddUniversalUser(users.GetUser(i).GetSSHUser());
			}
			try
			{
				// The hook sees the fully configured server just before it is activated. An
				// exception from either step is rethrown through RaiseFromException with a
				// start-failure message.
				this.CallHook(0, "SFTPServer.BeforeStartServer.SFTPServer", (object)server);
				server.Active = true;
			}
			catch (Exception ex)
			{
				ResultCodes.RaiseFromException(ex, "Failed to start the server");
			}
		}

		[ExportedMethod("Stop")]
		public void Stop()
		{
			// Stopping a server that is not active is a silent no-op rather than an error.
			if (!server.Active)
			{
				return;
			}
			try
			{
				server.Active = false;
			}
			catch (Exception ex)
			{
				ResultCodes.RaiseFromException(ex, "Failed to stop the server");
			}
		}

		/// <summary>
		/// Host side of the data exchange. Because the handlers remove blocks after each event,
		/// this is meaningful only while ReadFile or WriteFile is being handled.
		/// </summary>
		[ExportedMethod("GetConnBuffer")]
		public byte[] GetConnBuffer(long connectionId, string handle)
		{
			return connBuffers.Get(connectionId, handle);
		}

		/// <summary>
		/// During ReadFile, the stored block is what the client receives, cut to the requested
		/// count.
		/// </summary>
		[ExportedMethod("SetConnBuffer")]
		public void SetConnBuffer(long connectionId, string handle, byte[] value)
		{
			connBuffers.Set(connectionId, handle, value);
		}

		/// <summary>
		/// Points clientFileEntry at the stored entry for this key, which GetFileEntry then
		/// returns. A missing key leaves it null.
		/// </summary>
		[ExportedMethod("GetClientFileEntry")]
		public void GetClientFileEntry(long connectionId, string handle)
		{
			clientFileEntry = fileEntries.Get(connectionId, handle);
		}

		/// <summary>
		/// Stores the current clientFileEntry reference under this key, for the find and attribute
		/// handlers to pick up once the event returns.
		/// </summary>
		[ExportedMethod("SetClientFileEntry")]
		public void SetClientFileEntry(long connectionId, string handle)
		{
			fileEntries.Set(connectionId, handle, clientFileEntry);
		}

		[ExportedMethod("PinClient")]
		public void PinClient(long connectionId)
		{
			// Unlike DropClient, pinning an inactive server raises an error.
			if (!server.Active)
			{
				Utils.RaiseError(1048579, "The server is not active");
			}
			SBSimpleSSHServer.TElSimpleSSHServerConnectionInfo info = new SBSimpleSSHServer.TElSimpleSSHServerConnectionInfo();
			object obj;
			try
			{
				// Connection info is fetched before the old pin is touched. If this call throws,
				// the previous pinned client stays in place.
				server.GetConnectionInfo(connectionId, info);
				if (pinnedClient != null)
				{
					obj = pinnedClient;
					Utils.FreeAndNil(ref obj);
					pinnedClient = (PinnedClient)obj;
				}
				pinnedClient = new PinnedClient(connectionId, info.Address, info.Port);
			}
			finally
			{
				// The temporary info object is freed on every path, after its address and port
				// have been copied into the new PinnedClient.
				obj = info;
				Utils.FreeAndNil(ref obj);
				info = (SBSimpleSSHServer.TElSimpleSSHServerConnectionInfo)obj;
			}
		}

		[ExportedMethod("DropClient")]
		public void DropClient(long connectionId, bool forced)
		{
			// Dropping a client on an inactive server is a no-op. Library failures while dropping
			// are rethrown with a fixed message.
			if (!server.Active)
			{
				return;
			}
			try
			{
				server.DropClient(connectionId, forced);
			}
			catch (Exception ex)
			{
				ResultCodes.RaiseFromException(ex, "Disconnect failed");
			}
		}

		[ExportedMethod("ListClients")]
		public string ListClients()
		{
			string result = "";
			SBStringList.TElStringList list = new SBStringList.TElStringList();
			try
			{
				server.ListClients(list);
				for (int i = 0; i < list.Count; i++)
				{
					// Every entry, including the last, ends with CRLF. Two clients give
					// "a\r\nb\r\n", and no clients give an empty string.
					result = result + list[i] + "\r\n";
				}
			}
			finally
			{
				object obj = list;
				Utils.FreeAndNil(ref obj);
				list = (SBStringList.TElStringList)obj;
			}
			return result;
		}
	}
}
