/*
 * WebSocket server callbacks on top of sbx200bx, keyed by connection ID. They cover login
 * approval, keep-alive replies, text and binary data with a Last flag, GET requests the handler
 * may mark Handled, and external signing.
 */
using System;

public interface IWebSocketServerEvents : sbx200bx
{
    void FireAuthAttempt(long ConnectionId, string Username, string Password, bool[] Allow);
    void FireKeepAliveResponse(long ConnectionId);
    void FireTextData(long ConnectionId, string Text, bool Last);
    void FireBinaryData(long ConnectionId, byte[] Buffer, bool Last);
    void FireGetRequest(long ConnectionId, string URI, bool[] Handled);
    void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
}
