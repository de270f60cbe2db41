/// <summary>
/// Has the same ten extra members as IXAdESVerifierEvents but is built on
/// IXmlSignatureVerifierEvents, so neither interface can stand in for the other. It covers
/// timestamp discovery and results, chain results, storage with a URI written back, retrieval by
/// URI, and TLS certificate acceptance.
/// </summary>
public interface IXmlSignatureChainVerifierEvents : IXmlSignatureVerifierEvents
{
    void FireTimestampFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
    void FireTimestampValidated(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, [param: sbx200ht("SignatureValidity")] int ValidationResult, [param: sbx200ht("ChainValidity")] int ChainValidationResult, int ChainValidationDetails);
    void FireChainValidated(string SubjectRDN, [param: sbx200ht("ChainValidity")] int ValidationResult, int ValidationDetails);
    void FireStoreCertificate(byte[] Cert, string[] URI);
    void FireStoreCRL(byte[] CRL, string[] URI);
    void FireStoreOCSPResponse(byte[] CRL, string[] URI);
    void FireRetrieveCertificate(string URI);
    void FireRetrieveCRL(string URI);
    void FireRetrieveOCSPResponse(string URI);
    void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
}
