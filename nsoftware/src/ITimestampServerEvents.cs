/// <summary>
/// Callbacks for a timestamp server, keyed by a long connection ID. Handlers answer through array
/// elements: Allow or Accept for logins, connections and certificates, PSK and CipherSuite for
/// TLS-PSK, and Time with Accept for each request's hash and imprint. Here FireError also takes the
/// connection ID.
/// </summary>
public interface ITimestampServerEvents
{
    void FireAuthAttempt(long ConnectionId, string Username, string Password, bool[] Allow);
    void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
    void FireError(long ConnectionId, int ErrorCode, string Description);
    void FireConnect(long ConnectionId, string RemoteAddress, int Port);
    void FireDisconnect(long ConnectionId);
    void FireTLSEstablished(long ConnectionId);
    void FireTLSPSK(long ConnectionId, string Identity, string[] PSK, string[] CipherSuite);
    void FireTLSShutdown(long ConnectionId);
    void FireCertificateValidate(long ConnectionId, bool[] Accept);
    void FireTimestampRequest(long ConnectionId, string HashAlgorithm, byte[] MessageImprint, string[] Time, bool[] Accept);
    void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    void FireNotification(string EventID, string EventParam);
}
