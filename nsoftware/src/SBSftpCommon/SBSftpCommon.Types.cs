/*
 * Declares the SFTP event signatures and small enums for text hints, transfer block states and
 * transfer direction. Ref parameters such as Version, AbortConnection and Id carry a handler's
 * choice back to the code that raised the event.
 */
using System;
namespace SBSftpCommon
{
	public delegate void TSBSftpStatvfsEvent(Object Sender, TElSftpStatVFSReply Statvfs);
	public delegate void TSBSftpSuccessEvent(Object Sender, string Comment);
	public enum TSBSftpTextHint : int
	{
		thKnownText = 0,
		thGuessedText = 1,
		thKnownBinary = 2,
		thGuessedBinary = 3
	}
	public enum TSBSftpTransferBlockState : int
	{
		bsRequested = 0,
		bsPostponed = 1,
		bsFinished = 2
	}
	public delegate void TSBSftpTransferCompletedEvent(Object Sender, int Count);
	public enum TSBSftpTransferDirection : int
	{
		tdDownload = 0,
		tdUpload = 1
	}
	public delegate void TSBSftpTunnelOpenFailedEvent(Object Sender, SBSSHCommon.TElCustomSSHTunnel Tunnel, ref bool AbortConnection);
	public delegate void TSBSftpVersionSelectEvent(Object Sender, short Versions, ref short Version);
	/// <summary>
	/// Id is ref, so a handler can set the request id the caller then sees. If several handlers are
	/// attached, each one receives the value the previous handler left.
	/// </summary>
	public delegate void TSBSftpWriteRequestEvent(Object Sender, byte[] Handle, byte[] Buffer, int StartIndex, long Offset, int Size, ref uint Id, bool Last);
}
