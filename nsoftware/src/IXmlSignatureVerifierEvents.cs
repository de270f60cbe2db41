/// <summary>
/// XML signature verification callbacks: reference resolution, per-reference digest results,
/// signature discovery with ValidateSignature and ValidateChain flags, and an integer result.
/// Mirrors IXmlVerifierEvents without being related to it.
/// </summary>
public interface IXmlSignatureVerifierEvents
{
    void FireError(int ErrorCode, string Description);
    void FireResolveReference(string URI, int ReferenceIndex);
    void FireReferenceValidated(string ID, string URI, string ReferenceType, int ReferenceIndex, bool DigestValid);
    void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
    void FireSignatureValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, [param: sbx200ht("XMLSignatureValidity")] int ValidationResult);
    void FireNotification(string EventID, string EventParam);
}
