/*
 * Declares WebSocket message kinds and event signatures. The text and binary data events carry a
 * Last flag. The close event reports whether the close was remote and passes a close description
 * code.
 */
using System;
using SBWebSocketCommon;
namespace SBWebSocketCommon
{
	public enum TSBMsgType : int
	{
		wmtNone = 0,
		wmtBinary = 1,
		wmtText = 2
	}
	public delegate void TSBWSBeforeMsgSendEvent(Object Sender, SBWebSocketCommon.TElWebSocketMessage Msg);
	public delegate void TSBWSBinaryDataEvent(Object Sender, byte[] Buffer, bool Last);
	public delegate void TSBWSCloseConnectionEvent(Object Sender, bool Remote, int CloseDescription);
	public delegate void TSBWSMsgReceivedEvent(Object Sender, SBWebSocketCommon.TElWebSocketMessage Msg);
	public delegate void TSBWSPongEvent(Object Sender);
	public delegate void TSBWSTextDataEvent(Object Sender, string Text, bool Last);
}
