/// <summary>
/// Callbacks for a signer. ExternalSign hands the result back through SignedData. The Store
/// callbacks take encoded data and write back a URI. TLSCertValidate takes the handler's Accept
/// decision.
/// </summary>
public interface ISignerEvents
{
    void FireError(int ErrorCode, string Description);
    void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    void FireStoreCertificate(byte[] Cert, string[] URI);
    void FireStoreCRL(byte[] CRL, string[] URI);
    void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI);
    void FireNotification(string EventID, string EventParam);
    void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
}
