/*
 * Adds keep-alive and text or binary frame callbacks to ITlsClientEvents.
 */
using System;

public interface IWebSocketClientEvents : ITlsClientEvents
{
    void FireKeepAliveResponse();
    void FireTextData(string Text, bool Last);
    void FireBinaryData(byte[] Buffer, bool Last);
}
