/// <summary>
/// Base XML verification callbacks, extended by IXAdESVerifierEvents: reference resolution and
/// digest results, SignatureFound with array flags the handler may set, and an integer result
/// tagged with sbx200ht.
/// </summary>
public interface IXmlVerifierEvents
{
    void FireError(int ErrorCode, string Description);
    void FireReferenceValidated(string ID, string URI, string RefType, int ReferenceIndex, bool DigestValid);
    void FireResolveReference(string URI, int ReferenceIndex);
    void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
    void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, [param: sbx200ht("XMLSignatureValidity")] int ValidationResult);
    void FireNotification(string EventID, string EventParam);
}
