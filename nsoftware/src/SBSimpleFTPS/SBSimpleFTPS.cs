/*
 * Declares the event signatures and enums of the simple FTPS client. Events with ref Skip, Cancel,
 * Handled, Success, Force or Allow let a handler steer the raising code by setting that variable
 * before it returns. Events without a ref or out parameter only pass data to the handler.
 */
using System;
namespace SBSimpleFTPS
{
	/// <summary>
	/// Skip and Cancel are separate ref flags, so a handler can set either one or both.
	/// </summary>
	public delegate void TSBFTPFileOperationEvent(Object Sender, TSBFtpFileOperation Operation, string RemotePath, string LocalPath, ref bool Skip, ref bool Cancel);
	public delegate void TSBFTPFileOperationResultEvent(Object Sender, TSBFtpFileOperation Operation, string RemotePath, string LocalPath, int ErrorCode, string Comment, ref bool Cancel);
	public delegate void TSBFTPSAfterParseFileListEntry(Object Sender, string Entry, TElFTPFileInfo FileInfo, ref bool Success);
	public delegate void TSBFTPSBeforeParseFileListEntry(Object Sender, string Entry, TElFTPFileInfo FileInfo, ref bool Handled);
	public delegate void TSBFTPSBinaryDataEvent(Object Sender, byte[] Data);
	public delegate void TSBFTPSDataChannelSetupEvent(Object Sender);
	public delegate void TSBFTPSFileNameChangeNeededEvent(Object Sender, ref string FileName, ref bool Force);
	public delegate void TSBFTPSInnerClientEvent(Object Sender, TElSimpleFTPSClient Client);
	/// <summary>
	/// SignedHash is ref, so a handler returns the signature by assigning an array to it, while
	/// Hash arrives as a plain input array.
	/// </summary>
	public delegate void TSBFTPSRemoteSignEvent(Object Sender, bool DataChannel, SBPublicKeyCrypto.TElPublicKeyMaterial KeyMaterial, SBPublicKeyCrypto.TElPublicKeyCrypto Crypto, byte[] Hash, ref byte[] SignedHash);
	public delegate void TSBFTPSRenegotiationRequestEvent(Object Sender, bool DataChannel, ref bool Allow);
	public delegate void TSBFTPSTextDataAsStringEvent(Object Sender, string TextLine);
	public delegate void TSBFTPSTextDataEvent(Object Sender, byte[] TextLine);
	public enum TSBFTPSTransferChunkState : int
	{
		tcsPrepared = 0,
		tcsActive = 1,
		tcsSucceeded = 2,
		tcsFailed = 3
	}
	public enum TSBFtpFileOperation : int
	{
		ffoDownloadFile = 0,
		ffoUploadFile = 1,
		ffoDeleteFile = 2,
		ffoMakeDir = 3
	}
}
