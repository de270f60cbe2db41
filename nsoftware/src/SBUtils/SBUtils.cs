/*
 * Declares utility types shared across protocols. They include data, send, receive and connection
 * event signatures, an internal date-time parser state enum, an internal context struct, and an
 * interface with two byte-array calls.
 */
using System;
namespace SBUtils
{
	internal enum TElDateTimeParserState : int
	{
		psDayOfWeek = 0,
		psDay = 1,
		psMonth = 2,
		psYear = 3,
		psHour = 4,
		psMinute = 5,
		psSecond = 6,
		psZone = 7
	}
	/// <summary>
	/// If several handlers are attached, invoking this delegate returns only the last handler's
	/// bool.
	/// </summary>
	public delegate bool TElMessageLoopEvent();
	public delegate void TSBCloseConnectionEvent(Object Sender, TSBCloseReason CloseReason);
	public enum TSBCloseReason : int
	{
		crError = 0,
		crClose = 1
	}
	public delegate void TSBDataEvent(Object Sender, byte[] Buffer);
	public delegate void TSBDataExEvent(Object Sender, byte[] Buffer, int StartIndex, int Count);
	/// <summary>
	/// Assigning this struct copies Size, BufSize and A to H by value but shares the Buffer array
	/// between the copies.
	/// </summary>
	internal struct TSBEatingContext
	{
		internal long Size;
		internal byte[] Buffer;
		internal uint BufSize;
		internal ulong A;
		internal ulong B;
		internal ulong C;
		internal ulong D;
		internal ulong E;
		internal ulong F;
		internal ulong G;
		internal ulong H;
	}
	public delegate void TSBErrorEvent(Object Sender, int ErrorCode, bool Fatal, bool Remote);
	public delegate void TSBOpenConnectionEvent(Object Sender);
	/// <summary>
	/// Written is out, so a handler must assign it before returning. Buffer is ref and may be
	/// replaced with another array.
	/// </summary>
	public delegate void TSBReceiveEvent(Object Sender, ref byte[] Buffer, int MaxSize, out int Written);
	public delegate void TSBReceivedTextDataEvent(Object Sender, byte[] TextLine);
	public delegate void TSBSendEvent(Object Sender, byte[] Buffer);
	public delegate void TSBSendExEvent(Object Sender, byte[] Buffer, int StartIndex, int Count);
	public delegate void TSBSentTextDataEvent(Object Sender, byte[] TextLine);
	public interface IOuterLayer
	{
		int Ack(byte[] Buf);
		byte[] Exchange(byte[] Buf);
	}
}
