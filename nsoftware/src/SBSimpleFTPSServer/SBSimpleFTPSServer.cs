/*
 * Declares the event signatures of the simple FTPS server. Most file-system commands have a Before
 * event with a ref int Action, a main event with a ref int ErrorCode and, for most of them, a
 * Result event with a ref ErrorCode. Apart from the exception event, every file-system delegate
 * here returns its outcome through a ref or out variable. In the change, list, make and remove
 * directory events, Directory is also ref, so a handler can rewrite it. The connection events
 * decide acceptance through Reject or Allow.
 */
using System;
namespace SBSimpleFTPSServer
{
	/// <summary>
	/// Action is a plain int rather than an enum, so the handler and the raising code must agree on
	/// its values.
	/// </summary>
	public delegate void TSBFTPSServerBeforeChangeDirectoryEvent(Object Sender, string Directory, ref int Action);
	public delegate void TSBFTPSServerBeforeFileListEvent(Object Sender, string Directory, ref int Action);
	public delegate void TSBFTPSServerBeforeFileRenameEvent(Object Sender, string OldName, string NewName, ref int Action);
	/// <summary>
	/// RestartAt comes in by value, so a handler cannot move the restart point and can only answer
	/// through Action.
	/// </summary>
	public delegate void TSBFTPSServerBeforeFileRetrieveEvent(Object Sender, string Path, long RestartAt, ref int Action);
	/// <summary>
	/// Append and RestartAt are both inputs, and only Action flows back to the caller.
	/// </summary>
	public delegate void TSBFTPSServerBeforeFileStoreEvent(Object Sender, string Path, long RestartAt, bool Append, ref int Action);
	public delegate void TSBFTPSServerBeforeMakeDirectoryEvent(Object Sender, string Directory, ref int Action);
	public delegate void TSBFTPSServerBeforeRemoveDirectoryEvent(Object Sender, string Directory, ref int Action);
	public delegate void TSBFTPSServerBeforeRemoveFileEvent(Object Sender, string Path, ref int Action);
	public delegate void TSBFTPSServerBeforeRequestFileInfoEvent(Object Sender, string Path, ref int Action);
	/// <summary>
	/// Directory is ref here but by value in the Result event. A handler can therefore rewrite the
	/// target in this event but only observe it afterwards.
	/// </summary>
	public delegate void TSBFTPSServerChangeDirectoryEvent(Object Sender, ref string Directory, ref int ErrorCode);
	public delegate void TSBFTPSServerChangeDirectoryResultEvent(Object Sender, string Directory, ref int ErrorCode);
	public delegate void TSBFTPSServerExceptionEvent(Object Sender, System.Exception Ex);
	public delegate void TSBFTPSServerFileListCloseEvent(Object Sender, ref int ErrorCode);
	public delegate void TSBFTPSServerFileListEvent(Object Sender, ref string Directory, ref int ErrorCode);
	public delegate void TSBFTPSServerFileListItemEvent(Object Sender, SBFTPSServer.TElFTPSServerFileInfo FileInfo, ref int ErrorCode);
	public delegate void TSBFTPSServerFileRenameEvent(Object Sender, string OldName, string NewName, ref int ErrorCode);
	public delegate void TSBFTPSServerFileRenameResultEvent(Object Sender, string OldName, string NewName, ref int ErrorCode);
	public delegate void TSBFTPSServerFileRetrieveEvent(Object Sender, string Path, long RestartAt, ref int ErrorCode);
	public delegate void TSBFTPSServerFileRetrieveResultEvent(Object Sender, string Path, ref int ErrorCode);
	public delegate void TSBFTPSServerFileStoreEvent(Object Sender, string Path, long RestartAt, bool Append, ref int ErrorCode);
	public delegate void TSBFTPSServerFileStoreResultEvent(Object Sender, string Path, ref int ErrorCode);
	public delegate void TSBFTPSServerMakeDirectoryEvent(Object Sender, ref string Directory, ref int ErrorCode);
	public delegate void TSBFTPSServerMakeDirectoryResultEvent(Object Sender, string Directory, ref int ErrorCode);
	/// <summary>
	/// Written is out, so a handler must assign it on every return path. Buffer is ref, so a
	/// handler may supply a different array instead of filling the one passed in.
	/// </summary>
	public delegate void TSBFTPSServerReadFileEvent(Object Sender, ref byte[] Buffer, int MaxSize, out int Written, ref int ErrorCode);
	public delegate void TSBFTPSServerRemoveDirectoryEvent(Object Sender, ref string Directory, ref int ErrorCode);
	public delegate void TSBFTPSServerRemoveDirectoryResultEvent(Object Sender, string Directory, ref int ErrorCode);
	public delegate void TSBFTPSServerRemoveFileEvent(Object Sender, string Path, ref int ErrorCode);
	public delegate void TSBFTPSServerRemoveFileResultEvent(Object Sender, string Path, ref int ErrorCode);
	public delegate void TSBFTPSServerRequestFileInfoEvent(Object Sender, string Path, SBFTPSServer.TElFTPSServerFileInfo FileInfo, ref int ErrorCode);
	public delegate void TSBFTPSServerRequestFileInfoResultEvent(Object Sender, string Path, SBFTPSServer.TElFTPSServerFileInfo FileInfo, ref int ErrorCode);
	public delegate void TSBFTPSServerTransferCompletedEvent(Object Sender, ref int ErrorCode);
	/// <summary>
	/// Buffer comes without a start index or count, unlike the Ex send and data delegates in
	/// SBUtils.
	/// </summary>
	public delegate void TSBFTPSServerWriteFileEvent(Object Sender, byte[] Buffer, ref int ErrorCode);
	/// <summary>
	/// Reject is ref, so a handler that leaves it untouched keeps whatever value the raising code
	/// set before the call.
	/// </summary>
	public delegate void TSBSimpleFTPSListenerNewConnectionEvent(Object Sender, SBSocket.TElSocket Socket, ref bool Reject);
	/// <summary>
	/// Username and Password arrive by value, and only Allow carries the decision back.
	/// </summary>
	public delegate void TSBSimpleFTPSServerAuthAttemptEvent(Object Sender, string Username, string Password, ref bool Allow);
	public delegate void TSBSimpleFTPSServerBeforeNewConnectionEvent(Object Sender, string RemoteIP, int RemotePort, ref bool Reject);
	public delegate void TSBSimpleFTPSServerCloseConnectionEvent(Object Sender, TElSimpleFTPSServerSessionThread Session);
	/// <summary>
	/// Server is ref, so a handler can hand back a server object in place of the one passed in.
	/// </summary>
	public delegate void TSBSimpleFTPSServerGetServerObjectEvent(Object Sender, ref SBFTPSServer.TElFTPSServer Server);
	public delegate void TSBSimpleFTPSServerNewConnectionEvent(Object Sender, TElSimpleFTPSServerSessionThread Session);
}
