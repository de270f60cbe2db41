using System.IO;
using System;

using SBSimpleSSHServer;
using SBTypes;
using SBBaseClasses;
using SBSftpCommon;
using SBCustomFSAdapter;

namespace SBSimpleSFTPServer
{

	/// <summary>
	/// SFTP server.
	/// </summary>
	public class TElSimpleSFTPServer : TElSimpleSSHServer
	{
		/// <summary>
		/// Whether clients may open the SFTP subsystem; the constructor sets this to true.
		/// </summary>
		protected internal bool FAllowSftp;
		protected internal string FFilenameCharset;
		/// <summary>
		/// Bitmask of allowed SFTP versions, set by the constructor.
		/// </summary>
		protected internal short FVersions;
		protected internal bool FReadOnly;
		protected internal TElCustomFileSystemAdapter FFileSystemAdapter;
		protected internal string FDefaultOwnerUsername;
		protected internal string FDefaultOwnerGroup;

		protected internal TElSFTPSimpleServerWriteEvent FOnSFTPWriteFile;
		protected internal TElSFTPServerRequestFileHashEvent FOnSFTPRequestFileHash;
		protected internal TElSFTPServerBeforeRequestAttributesEvent FOnSFTPBeforeRequestAttributes;
		protected internal TElSFTPServerRequestAttributesEvent FOnSFTPRequestAttributes;
		protected internal TElSFTPServerRequestAttributesResultEvent FOnSFTPRequestAttributesResult;
		protected internal TElSFTPSimpleServerCloseHandleEvent FOnSFTPCloseHandle;
		protected internal TElSFTPServerBeforeSetAttributesEvent FOnSFTPBeforeSetAttributes;
		protected internal TElSFTPServerSetAttributesEvent FOnSFTPSetAttributes;
		protected internal TElSFTPServerSetAttributesResultEvent FOnSFTPSetAttributesResult;
		protected internal TElSFTPServerCreateDirectoryEvent FOnSFTPCreateDirectory;
		protected internal TElSFTPServerRequestAvailableSpaceEvent FOnSFTPRequestAvailableSpace;
		protected internal TElSFTPServerRequestFileHashByHandleEvent FOnSFTPRequestFileHashByHandle;
		protected internal TElSFTPServerReturnPathEvent FOnSFTPMakeTempFolder;
		protected internal TElSFTPSimpleServerOpenFileEvent FOnSFTPOpenFile;
		protected internal TNotifyEvent FOnSFTPOpen;
		protected internal TElSFTPServerReturnPathEvent FOnSFTPRequestTempFolder;
		protected internal TElSFTPServerCopyRemoteFileEvent FOnSFTPCopyRemoteFile;
		protected internal TElSFTPServerReadSymLinkEvent FOnSFTPReadSymLink;
		protected internal TElSFTPSimpleServerFindFirstEvent FOnSFTPFindFirst;
		protected internal TElSFTPSimpleServerFindFirstResultEvent FOnSFTPFindFirstResult;
		protected internal TSBSftpErrorEvent FOnSFTPError;
		protected internal TNotifyEvent FOnSFTPClose;
		protected internal TElSFTPServerRemoveEvent FOnSFTPRemove;
		protected internal TElSFTPServerSendVendorIDEvent FOnSFTPSendVendorID;
		protected internal TElSFTPServerRequestStatVFSEvent FOnSFTPRequestStatVFS;
		protected internal TElSFTPSimpleServerBeforeFindEvent FOnSftpBeforeFind;
		protected internal TElSFTPSimpleServerFindCloseEvent FOnSFTPFindClose;
		protected internal TElSFTPSimpleServerFindCloseResultEvent FOnSFTPFindCloseResult;
		protected internal TElSFTPServerCreateHardLinkEvent FOnSFTPCreateHardLink;
		protected internal TElSFTPServerRequestAttributes2Event FOnSFTPRequestAttributes2;
		protected internal TElSFTPServerRequestAbsolutePathEvent FOnSFTPRequestAbsolutePath;
		protected internal TElSFTPSimpleServerReadEvent FOnSFTPReadFile;
		protected internal TElSFTPSimpleServerFindNextEvent FOnSFTPFindNext;
		protected internal TElSFTPSimpleServerFindNextResultEvent FOnSFTPFindNextResult;
		protected internal TElSFTPServerRequestHomeDirectoryEvent FOnSFTPRequestHomeDirectory;
		protected internal TElSFTPServerSetAttributes2Event FOnSFTPSetAttributes2;
		protected internal TElSFTPServerCreateSymLinkEvent FOnSFTPCreateSymLink;
		protected internal TElSFTPServerRenameFileEvent FOnSFTPRenameFile;
		protected internal TElSFTPServerBeforeCreateDirectoryEvent FOnSFTPBeforeCreateDirectory;
		protected internal TElSFTPServerCreateDirectoryResultEvent FOnSFTPCreateDirectoryResult;
		protected internal TElSFTPServerBeforeOpenFileEvent FOnSFTPBeforeOpenFile;
		protected internal TElSFTPServerOpenFileResultEvent FOnSFTPOpenFileResult;
		protected internal TElSFTPServerBeforeRemoveEvent FOnSFTPBeforeRemove;
		protected internal TElSFTPServerRemoveResultEvent FOnSFTPRemoveResult;
		protected internal TElSFTPServerBeforeRenameFileEvent FOnSFTPBeforeRenameFile;
		protected internal TElSFTPServerRenameFileResultEvent FOnSFTPRenameFileResult;
		protected internal TElSFTPServerBeforeCopyRemoteFileEvent FOnSFTPBeforeCopyRemoteFile;
		protected internal TElSFTPServerCopyRemoteFileResultEvent FOnSFTPCopyRemoteFileResult;
		protected internal TElSFTPServerCloseHandleResultEvent FOnSFTPCloseHandleResult;
		protected internal TSBSimpleSFTPServerGetServerObjectEvent FOnGetServerObject;
		protected internal string FSFTPBaseDir; // unicode
		/// <summary>
		/// Each session thread gets a back reference to this server so it can reach its settings
		/// and event handlers.
		/// </summary>
		protected internal override TElSimpleSSHServerSessionThread CreateSessionThread()
		{
			TElSimpleSSHServerSessionThread Result = new TElSimpleSFTPServerSessionThread();
			(Result as TElSimpleSFTPServerSessionThread).SFTPServer = this;
			return Result;
		} // CreateSessionThread;


		public TElSimpleSFTPServer(SBBaseClasses.TSBComponentBase AOwner) : base( AOwner)
		{
			TElSimpleSFTPServer Self = this;
			// Shell and command requests are turned off by default, so the server offers only
			// SFTP.
			Self.AllowShell = false;
			Self.AllowCommand = false;
			Self.AllowSftp = true;

			// Owner and group names used when no other owner is given.
			FDefaultOwnerUsername = @"user";
			FDefaultOwnerGroup = @"group";
			// 7 | 120 gives 127, every bit from 0 to 6, matching the "all versions allowed"
			// default in the Versions docs.
			Self.Versions = 7 | 120;
		} // Create;


		/// <summary>
		/// Specifies whether to allow SFTP subsystem to be opened.
		/// </summary>
		public bool AllowSftp
		{
			get
			{
				return FAllowSftp;
			}

			set
			{
				FAllowSftp = value;
			}
		} // AllowSftp;

		/// <summary>
		/// Specifies whether the server is read-only.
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
		} // ReadOnly;

		/// <summary>
		/// Specifies "base" directory that will be used for all disk file operations if filesystem adapter is not assigned.
		/// </summary>
		public string SFTPBaseDir
		{
			get
			{
				return FSFTPBaseDir;
			}

			set
			{
				FSFTPBaseDir = value;
			}
		} // SFTPBaseDir;

		/// <summary>
		/// Specifies filename decoding charset.
		/// <remarks>If this charset is invalid, then UTF-8 is used. If this charset is an empty string, then SFTP version is used to determine charset. Before version 5 charset defaults to ASCII, version 5 - UTF-8, version 6 - the one set here.</remarks>
		/// <para>This property is read only.</para>
		/// </summary>
		public string FilenameCharset
		{
			get
			{
				return FFilenameCharset;
			}
		} // FilenameCharset;

		/// <summary>
		/// Filesystem adapter (to adapt SBSFTPServer to a difference filsystems).
		/// </summary>
		public TElCustomFileSystemAdapter FileSystemAdapter
		{
			get
			{
				return FFileSystemAdapter;
			}
		} // FileSystemAdapter;

		/// <summary>
		/// Specifies which SFTP versions are supported by server.
		/// <para>This property contains a bit-oriented value. Default is 127 (all versions allowed).</para>
		/// </summary>
		/// <para>This property is ignored by server side of secure shell protocol.</para>
		/// <remarks>Values in this property can make no sense if SFTP server is implemented as object that descends off TElCustomSSHTunnel. </remarks>
		public short Versions
		{
			get
			{
				return FVersions;
			}

			set
			{
				FVersions = value;
			}
		} // Versions;

		/// <summary>
		/// Informs the user about any error occured in the unit. Refer to the Errors Handling section to get the basic information about the errors.
		/// </summary>
		/// <returns>
		/// None. 
		/// </returns>
		/// <param name="Sender">
		/// SBSFTPServer unit;
		/// </param>
		/// <param name="ClientId">
		/// the current client index;
		/// </param>
		/// <param name="ErrorCode">
		/// the code of the error that has just occured;
		/// </param>
		/// <param name="SubsystemId">
		/// the unit from where the error has been caught from (SSH-1, SSH-2, SFTP, etc);
		/// </param>
		/// <param name="Fatal">
		/// a flag that highlights the error as 'fatal'. Fatal errors usually cause the connection to be terminated;
		/// </param>
		/// <param name="Remote">
		/// a flag that highlights the error as 'remote'. 
		/// </param>
		/// <param name="Language">
		/// the language of the error text message;
		/// </param>
		/// <param name="Message">
		/// the error description.
		/// </param>
		/// <summary>
		/// The event handler is called in case any error is detected within the SFTP unit. More information on basic error handling in ZalreNo can be found in the Error Handling section.
		/// </summary>
		/// <remarks>Usually every status report is caused by an SFTP operation performed by or with this server. The example of an SFTP operation can be reading, writing, opening or closing a directory, file or any other entity. Sometimes the status is not in the normal way caused by an SFTP operation however. The Link lost status message, for example, shows that SFTP server unexpectedly lost its connection. Another example can be Logical error code which notifies about the internal error in ZalreNo runtime.
		/// </remarks>
		/// <returns>None (all parameters are given)</returns>
		/// <param name="Sender">Sender of the event;
		/// </param>
		/// <param name="ClientId">The index of the currently active client;
		/// </param>
		/// <param name="ErrorCode">The code of the error that has just occured;
		/// </param>
		/// <param name="SubsystemId">The subsystem (module) that has generated this event;
		/// </param>
		/// <param name="Fatal">The flag that signifies that the error is fatal;
		/// </param>
		/// <param name="Remote">The flag that signifies that the error was generated on the other (remote) side of the connection or it was a result of an operation requested by the remote side.
		/// </param>
		/// <param name="Language">The ISO 639-1 language ID of the error message;
		/// </param>
		/// <param name="Message">The error message text.
		/// </param>
		public event TSBSftpErrorEvent OnSFTPError
		{
			// Every event accessor combines or removes delegates on the field with no lock, so
			// handlers should be added or removed before sessions start.
			add
			{
				FOnSFTPError = (TSBSftpErrorEvent)System.Delegate.Combine(FOnSFTPError, value);
			}

			remove
			{
				FOnSFTPError = (TSBSftpErrorEvent)System.Delegate.Remove(FOnSFTPError, value);
			}
		}
		/// <summary>
		/// The event is fired when renaming file.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="OldPath"></param>
		/// <param name="NewPath"></param>
		/// <param name="Success"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPServerRenameFileResultEvent OnSFTPRenameFileResult
		{
			add
			{
				FOnSFTPRenameFileResult = (TElSFTPServerRenameFileResultEvent)System.Delegate.Combine(FOnSFTPRenameFileResult, value);
			}

			remove
			{
				FOnSFTPRenameFileResult = (TElSFTPServerRenameFileResultEvent)System.Delegate.Remove(FOnSFTPRenameFileResult, value);
			}
		}
		/// <summary>
		/// The event is fired before file renaming.
		/// </summary>
		/// <param name="Sender">Event sender.</param>
		/// <param name="ClientId">Client ID.</param>
		/// <param name="OldPath">Old file name.</param>
		/// <param name="NewPath">New file name.</param>
		/// <param name="Action">Action: deny - request for rename file will be denied, and rename file event is not fired.</param>
		public event TElSFTPServerBeforeRenameFileEvent OnSFTPBeforeRenameFile
		{
			add
			{
				FOnSFTPBeforeRenameFile = (TElSFTPServerBeforeRenameFileEvent)System.Delegate.Combine(FOnSFTPBeforeRenameFile, value);
			}

			remove
			{
				FOnSFTPBeforeRenameFile = (TElSFTPServerBeforeRenameFileEvent)System.Delegate.Remove(FOnSFTPBeforeRenameFile, value);
			}
		}
		/// <summary>
		/// The event is fired when file removing.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Success"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPServerRemoveResultEvent OnSFTPRemoveResult
		{
			add
			{
				FOnSFTPRemoveResult = (TElSFTPServerRemoveResultEvent)System.Delegate.Combine(FOnSFTPRemoveResult, value);
			}

			remove
			{
				FOnSFTPRemoveResult = (TElSFTPServerRemoveResultEvent)System.Delegate.Remove(FOnSFTPRemoveResult, value);
			}
		}
		/// <summary>
		/// The event is fired before removing file.
		/// </summary>
		/// <param name="Sender">Event sender.</param>
		/// <param name="ClientId">Client ID.</param>
		/// <param name="Path">File name.</param>
		/// <param name="Action">Action: deny - request for remove file will be denied, and remove file event is not fired.</param>
		public event TElSFTPServerBeforeRemoveEvent OnSFTPBeforeRemove
		{
			add
			{
				FOnSFTPBeforeRemove = (TElSFTPServerBeforeRemoveEvent)System.Delegate.Combine(FOnSFTPBeforeRemove, value);
			}

			remove
			{
				FOnSFTPBeforeRemove = (TElSFTPServerBeforeRemoveEvent)System.Delegate.Remove(FOnSFTPBeforeRemove, value);
			}
		}
		/// <summary>
		/// The event is fired before file open.
		/// </summary>
		/// <param name="Sender">Event sender.</param>
		/// <param name="ClientId">Client ID.</param>
		/// <param name="Path">File name.</param>
		/// <param name="Buffer">Handle buffer.</param>
		/// <param name="MaxHandleLen">Handle buffer length.</param>
		/// <param name="HandleLen">Actual handle length.</param>
		/// <param name="Attributes">File attributes.</param>
		/// <param name="DesiredAccess">The access in which file to be open.</param>
		/// <param name="Action">Action: deny - request for open file will be denied, and open file event is not fired; default - use default action (call OpenFile event).</param>
		/// <param name="OpenSuccessful"></param>
		public event TElSFTPServerBeforeOpenFileEvent OnSFTPBeforeOpenFile
		{
			add
			{
				FOnSFTPBeforeOpenFile = (TElSFTPServerBeforeOpenFileEvent)System.Delegate.Combine(FOnSFTPBeforeOpenFile, value);
			}

			remove
			{
				FOnSFTPBeforeOpenFile = (TElSFTPServerBeforeOpenFileEvent)System.Delegate.Remove(FOnSFTPBeforeOpenFile, value);
			}
		}

		/// <summary>
		/// The event is fired after directory creation.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Attributes"></param>
		/// <param name="Success"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPServerCreateDirectoryResultEvent OnSFTPCreateDirectoryResult
		{
			add
			{
				FOnSFTPCreateDirectoryResult = (TElSFTPServerCreateDirectoryResultEvent)System.Delegate.Combine(FOnSFTPCreateDirectoryResult, value);
			}

			remove
			{
				FOnSFTPCreateDirectoryResult = (TElSFTPServerCreateDirectoryResultEvent)System.Delegate.Remove(FOnSFTPCreateDirectoryResult, value);
			}
		}
		/// <summary>
		/// The event is fired before creating directory.
		/// </summary>
		/// <param name="Sender">Event sender.</param>
		/// <param name="ClientId">Client ID.</param>
		/// <param name="Path">Directory path.</param>
		/// <param name="Action">Action: deny - request for create directory will be denied, and create directory event is not fired.</param>
		public event TElSFTPServerBeforeCreateDirectoryEvent OnSFTPBeforeCreateDirectory
		{
			add
			{
				FOnSFTPBeforeCreateDirectory = (TElSFTPServerBeforeCreateDirectoryEvent)System.Delegate.Combine(FOnSFTPBeforeCreateDirectory, value);
			}

			remove
			{
				FOnSFTPBeforeCreateDirectory = (TElSFTPServerBeforeCreateDirectoryEvent)System.Delegate.Remove(FOnSFTPBeforeCreateDirectory, value);
			}
		}
		/// <summary>
		/// The event is fired when writing to a file.
		/// </summary>
		/// <remarks>Note: If you throw an exception or specify a nonzero result code in this event handler, the result code will appear on the client side and the client should better fail the operation, and report the error.
		/// </remarks>
		/// <param name="Sender">Sender of the event;
		/// </param>
		/// <param name="ClientId">The index of the client;
		/// </param>
		/// <param name="Path">The name of file being written to (as transmitted in the protocol request). Not recommended for use in filesystem operations;
		/// </param>
		/// <param name="Buffer">The buffer that holds the data being passed from client;
		/// </param>
		/// <param name="Handle">The handle of file;
		/// </param>
		/// <param name="HandleLen">The handle length;
		/// </param>
		/// <param name="Buffer">The data fragment to be written;
		/// </param>
		/// <param name="Offset">The absolute file offset where written data is to be put;
		/// </param>
		/// <param name="Size">The data fragment size;
		/// </param>
		/// <param name="ResultCode">The result of write operation (follows the SFTP standard);
		/// </param>
		/// <param name="ErrorCode">The logical error code (not returned to the client).
		/// </param>
		public event TElSFTPSimpleServerWriteEvent OnSFTPWriteFile
		{
			add
			{
				FOnSFTPWriteFile = (TElSFTPSimpleServerWriteEvent)System.Delegate.Combine(FOnSFTPWriteFile, value);
			}

			remove
			{
				FOnSFTPWriteFile = (TElSFTPSimpleServerWriteEvent)System.Delegate.Remove(FOnSFTPWriteFile, value);
			}
		}
		/// <summary>
		/// The event is fired after set attributes.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Handle"></param>
		/// <param name="HandleLen"></param>
		/// <param name="Attributes"></param>
		/// <param name="Success"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPServerSetAttributesResultEvent OnSFTPSetAttributesResult
		{
			add
			{
				FOnSFTPSetAttributesResult = (TElSFTPServerSetAttributesResultEvent)System.Delegate.Combine(FOnSFTPSetAttributesResult, value);
			}

			remove
			{
				FOnSFTPSetAttributesResult = (TElSFTPServerSetAttributesResultEvent)System.Delegate.Remove(FOnSFTPSetAttributesResult, value);
			}
		}

		public event TElSFTPServerBeforeSetAttributesEvent OnSFTPBeforeSetAttributes
		{
			add
			{
				FOnSFTPBeforeSetAttributes = (TElSFTPServerBeforeSetAttributesEvent)System.Delegate.Combine(FOnSFTPBeforeSetAttributes, value);
			}

			remove
			{
				FOnSFTPBeforeSetAttributes = (TElSFTPServerBeforeSetAttributesEvent)System.Delegate.Remove(FOnSFTPBeforeSetAttributes, value);
			}
		}

    public event TElSFTPServerSetAttributesEvent OnSFTPSetAttributes
		{
			add
			{
				FOnSFTPSetAttributes = (TElSFTPServerSetAttributesEvent)System.Delegate.Combine(FOnSFTPSetAttributes, value);
			}

			remove
			{
				FOnSFTPSetAttributes = (TElSFTPServerSetAttributesEvent)System.Delegate.Remove(FOnSFTPSetAttributes, value);
			}
		}

    /// <summary>
    /// The event is fired after request attributes.
    /// </summary>
		/// <param name="Sender">Event sender.</param>
		/// <param name="ClientId">Client ID.</param>
		/// <param name="Path">File name</param>
		/// <param name="Handle">[in] File handle. This parameter can be NULL.</param>
		/// <param name="HandleLen">[in] Length of Handle. This parameter can be 0.</param>
		/// <param name="SftpVersion">[in] Version of the SFTP protocol in use.</param>
		/// <param name="Attributes">[in] Attributes of the file.</param>
		/// <param name="FileName">[in] User-friendly file name to return. This parameter can be NULL. This parameter can be NULL.</param>
		/// <param name="FileName">[in] Charset to use for encoding the file name to return. This parameter can be NULL.</param>
		/// <param name="LongName">[in] Complete string representation of the file (like used in ls -l command). This parameter can be NULL.</param>
		/// <param name="LongNameCharset">[in] Charset to use for decoding the long file name to return. This parameter can be NULL.</param>
		/// <param name="Success">[in] whether request is successful</param>
		/// <param name="ServerFileName">[out] allows server to specify new filename.</param>
		/// <param name="StatusCode">[out] Allows server to specify status code to return. Optional</param>
		/// <param name="ErrorCode">[out] Allows server to specify the reason of error if any. Optional</param>
		public event TElSFTPServerRequestAttributesResultEvent OnSFTPRequestAttributesResult
		{
			add
			{
				FOnSFTPRequestAttributesResult = (TElSFTPServerRequestAttributesResultEvent)System.Delegate.Combine(FOnSFTPRequestAttributesResult, value);
			}

			remove
			{
				FOnSFTPRequestAttributesResult = (TElSFTPServerRequestAttributesResultEvent)System.Delegate.Remove(FOnSFTPRequestAttributesResult, value);
			}
		}

		/// <summary>
		/// The event is fired when searching.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Flags"></param>
		public event TElSFTPSimpleServerBeforeFindEvent OnSFTPBeforeFind
		{
			add
			{
				FOnSftpBeforeFind = (TElSFTPSimpleServerBeforeFindEvent)System.Delegate.Combine(FOnSftpBeforeFind, value);
			}

			remove
			{
				FOnSftpBeforeFind = (TElSFTPSimpleServerBeforeFindEvent)System.Delegate.Remove(FOnSftpBeforeFind, value);
			}
		}
		public event TElSFTPSimpleServerFindCloseEvent OnSFTPFindClose
		{
			add
			{
				FOnSFTPFindClose = (TElSFTPSimpleServerFindCloseEvent)System.Delegate.Combine(FOnSFTPFindClose, value);
			}

			remove
			{
				FOnSFTPFindClose = (TElSFTPSimpleServerFindCloseEvent)System.Delegate.Remove(FOnSFTPFindClose, value);
			}
		}
		/// <summary>
		/// The event is fired when begin searching.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Flags"></param>
		/// <param name="Handle"></param>
		/// <param name="MaxHandleSize"></param>
		/// <param name="HandleSize"></param>
		/// <param name="Entries"></param>
		/// <param name="MaxCount"></param>
		/// <param name="EntryCount"></param>
		/// <param name="TotalResult"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPSimpleServerFindFirstEvent OnSFTPFindFirst
		{
			add
			{
				FOnSFTPFindFirst = (TElSFTPSimpleServerFindFirstEvent)System.Delegate.Combine(FOnSFTPFindFirst, value);
			}

			remove
			{
				FOnSFTPFindFirst = (TElSFTPSimpleServerFindFirstEvent)System.Delegate.Remove(FOnSFTPFindFirst, value);
			}
		}
		/// <summary>
		/// The event is fired when continue searching.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Flags"></param>
		/// <param name="Handle"></param>
		/// <param name="HandleLen"></param>
		/// <param name="MaxCount"></param>
		/// <param name="Entries"></param>
		/// <param name="EntryCount"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPSimpleServerFindNextEvent OnSFTPFindNext
		{
			add
			{
				FOnSFTPFindNext = (TElSFTPSimpleServerFindNextEvent)System.Delegate.Combine(FOnSFTPFindNext, value);
			}

			remove
			{
				FOnSFTPFindNext = (TElSFTPSimpleServerFindNextEvent)System.Delegate.Remove(FOnSFTPFindNext, value);
			}
		}
		public event TElSFTPServerCreateDirectoryEvent OnSFTPCreateDirectory
		{
			add
			{
				FOnSFTPCreateDirectory = (TElSFTPServerCreateDirectoryEvent)System.Delegate.Combine(FOnSFTPCreateDirectory, value);
			}

			remove
			{
				FOnSFTPCreateDirectory = (TElSFTPServerCreateDirectoryEvent)System.Delegate.Remove(FOnSFTPCreateDirectory, value);
			}
		}
		/// <summary>
		/// Informs the user that SFTP client completed the handshake and is ready to work.
		/// </summary>
		/// <remarks>The event handler function can (and must) freely initiate communication with the client. This event is only emitted once after every connection is made.
		/// </remarks>
		/// <param name="Sender">The SFTP server component;
		/// </param>
		/// <param name="ClientId">The new client id.
		/// </param>
		public event TNotifyEvent OnSFTPOpen
		{
			add
			{
				FOnSFTPOpen = (TNotifyEvent)System.Delegate.Combine(FOnSFTPOpen, value);
			}

			remove
			{
				FOnSFTPOpen = (TNotifyEvent)System.Delegate.Remove(FOnSFTPOpen, value);
			}
		}
		/// <summary>
		/// Informs the user that the SFTP connection has been closed.
		/// </summary>
		/// <remarks>The event handler is only emitted once for every SFTP connection which has been closed by itself or the client.
		/// </remarks>
		/// <param name="Sender">The SFTP server component;
		/// </param>
		/// <param name="ClientId">The client id.
		/// </param>
		public event TNotifyEvent OnSFTPClose
		{
			add
			{
				FOnSFTPClose = (TNotifyEvent)System.Delegate.Combine(FOnSFTPClose, value);
			}

			remove
			{
				FOnSFTPClose = (TNotifyEvent)System.Delegate.Remove(FOnSFTPClose, value);
			}
		}
		/// <summary>
		/// The event is fires after opening file operation.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Buffer"></param>
		/// <param name="Handle"></param>
		/// <param name="HandleLen"></param>
		/// <param name="Attributes"></param>
		/// <param name="DesiredAccess"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPSimpleServerOpenFileEvent OnSFTPOpenFile
		{
			add
			{
				FOnSFTPOpenFile = (TElSFTPSimpleServerOpenFileEvent)System.Delegate.Combine(FOnSFTPOpenFile, value);
			}

			remove
			{
				FOnSFTPOpenFile = (TElSFTPSimpleServerOpenFileEvent)System.Delegate.Remove(FOnSFTPOpenFile, value);
			}
		}
		/// <summary>
		/// The event is fires after reading file.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Handle"></param>
		/// <param name="HandleLen"></param>
		/// <param name="Buffer"></param>
		/// <param name="Offset"></param>
		/// <param name="MaxSize"></param>
		/// <param name="Size"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPSimpleServerReadEvent OnSFTPReadFile
		{
			add
			{
				FOnSFTPReadFile = (TElSFTPSimpleServerReadEvent)System.Delegate.Combine(FOnSFTPReadFile, value);
			}

			remove
			{
				FOnSFTPReadFile = (TElSFTPSimpleServerReadEvent)System.Delegate.Remove(FOnSFTPReadFile, value);
			}
		}
		/// <summary>
		/// The event is fired after rename file.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="OldPath"></param>
		/// <param name="NewPath"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPServerRenameFileEvent OnSFTPRenameFile
		{
			add
			{
				FOnSFTPRenameFile = (TElSFTPServerRenameFileEvent)System.Delegate.Combine(FOnSFTPRenameFile, value);
			}

			remove
			{
				FOnSFTPRenameFile = (TElSFTPServerRenameFileEvent)System.Delegate.Remove(FOnSFTPRenameFile, value);
			}
		}

		/// <summary>
		/// The event is fired after file removing.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPServerRemoveEvent OnSFTPRemove
		{
			add
			{
				FOnSFTPRemove = (TElSFTPServerRemoveEvent)System.Delegate.Combine(FOnSFTPRemove, value);
			}

			remove
			{
				FOnSFTPRemove = (TElSFTPServerRemoveEvent)System.Delegate.Remove(FOnSFTPRemove, value);
			}
		}
		/// <summary>
		/// The event is fired after close file handle.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Handle"></param>
		/// <param name="HandleLen"></param>
		/// <param name="StatusCode"></param>
		/// <param name="ErrorCode"></param>
		public event TElSFTPSimpleServerCloseHandleEvent OnSFTPCloseHandle
		{
			add
			{
				FOnSFTPCloseHandle = (TElSFTPSimpleServerCloseHandleEvent)System.Delegate.Combine(FOnSFTPCloseHandle, value);
			}

			remove
			{
				FOnSFTPCloseHandle = (TElSFTPSimpleServerCloseHandleEvent)System.Delegate.Remove(FOnSFTPCloseHandle, value);
			}
		}

		/// <summary>
		/// The event is fired before request extended attributes.
		/// </summary>
		/// <param name="Sender">Event sender.</param>
		/// <param name="ClientId">Client ID.</param>
		/// <param name="Path">File name.</param>
		public event TElSFTPServerBeforeRequestAttributesEvent OnSFTPBeforeRequestAttributes
		{
			add
			{
				FOnSFTPBeforeRequestAttributes = (TElSFTPServerBeforeRequestAttributesEvent)System.Delegate.Combine(FOnSFTPBeforeRequestAttributes, value);
			}

			remove
			{
				FOnSFTPBeforeRequestAttributes = (TElSFTPServerBeforeRequestAttributesEvent)System.Delegate.Remove(FOnSFTPBeforeRequestAttributes, value);
			}
		}
		/// <summary>
		/// The event is fired before request extended attributes.
		/// </summary>
		/// <param name="Sender"></param>
		/// <param name="ClientId"></param>
		/// <param name="Path"></param>
		/// <param name="Handle"></param>
		/// <param name="HandleLen"></param>
		/// <param name="SftpVersion"></param>
		/// <param name="Attributes"></param>
		/// <param name="FileName"></param>
		/// <param name="LongName"></param>
		public event TElSFTPServerRequestAttributesEvent OnSFTPRequestAttributes
		{
			add
			{
				FOnSFTPRequestAttributes = (TElSFTPServerRequestAttributesEvent)System.Delegate.Combine(FOnSFTPRequestAttributes, value);
			}

			remove
			{
				FOnSFTPRequestAttributes = (TElSFTPServerRequestAttributesEvent)System.Delegate.Remove(FOnSFTPRequestAttributes, value);
			}
		}
	}

} // namespace SBSimpleSFTPServer
