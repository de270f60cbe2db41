/*
 * Declares timestamp client events. The needed event hands over request and reply streams and
 * reports the outcome through ref Succeeded.
 */
using System;
namespace SBTSPClient
{
	public delegate void TSBTSPBeforeSignEvent(Object Sender, Object Signer);
	public delegate void TSBTSPErrorEvent(Object Sender, int ResultCode, int ServerResult, int FailureInfo, string StatusString);
	public delegate void TSBTimestampNeededEvent(Object Sender, System.IO.Stream RequestStream, System.IO.Stream ReplyStream, ref bool Succeeded);
}
