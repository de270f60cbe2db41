/// <summary>
/// TLS client callbacks. The handler accepts or rejects a certificate through Accept and returns
/// external signatures through SignedData.
/// </summary>
public interface ITlsClientEvents
{
    void FireError(int ErrorCode, string Description);
    void FireCertificateValidate(string Address, bool[] Accept);
    void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    void FireNotification(string EventID, string EventParam);
}
