/*
 * Declares shared general-purpose types. They are a notify delegate, a sender-based progress event
 * and a sender-less progress callback, and a pair of unsigned ints. There are also option enums
 * for case conversion, line endings, file copying, transfer conflicts, host role, error handling
 * and parameter quoting.
 */
using System;
namespace SBTypes
{
	public delegate void TNotifyEvent(Object Sender);
	public enum TSBCaseConversion : int
	{
		sccNone = 0,
		sccLower = 1,
		sccUpper = 2
	}
	public enum TSBEOLMarker : int
	{
		emCRLF = 0,
		emCR = 1,
		emLF = 2,
		emNone = 3
	}
	public enum TSBFileCopyMode : int
	{
		fcmCopy = 0,
		fcmCopyAndDeleteImmediate = 1,
		fcmCopyAndDeleteOnCompletion = 2
	}
	public enum TSBFileTransferMode : int
	{
		ftmOverwrite = 0,
		ftmSkip = 1,
		ftmAppendToEnd = 2,
		ftmResume = 3,
		ftmOverwriteIfDiffSize = 4,
		ftmSaveWithNewName = 5,
		ftmRenameExistingTarget = 6
	}
	public enum TSBHostRole : int
	{
		hrNone = 0,
		hrServer = 1,
		hrClient = 2,
		hrBoth = 3
	}
	public enum TSBOperationErrorHandling : int
	{
		oehTryAllItems = 0,
		oehStopOnFailure = 1,
		oehIgnoreErrors = 2
	}
	public enum TSBParamQuoteMode : int
	{
		pqmNone = 0,
		pqmWithSpace = 1,
		pqmAll = 2
	}
	public delegate void TSBProgressEvent(Object Sender, long Total, long Current, ref bool Cancel);
	/// <summary>
	/// Unlike the progress event above, this callback has no sender and takes an extra Data object.
	/// Cancel is ref in both, and it is their only way to signal back.
	/// </summary>
	public delegate void TSBProgressFunc(long Total, long Current, Object Data, ref bool Cancel);
	public struct TSBUInt32Pair
	{
		public uint A;
		public uint B;
	}
}
