/// <summary>
/// Adds XAdES timestamp and chain hooks to IXmlVerifierEvents. TimestampFound lets the handler
/// toggle signature and chain checks through array flags. The validated callbacks report integer
/// results tagged with sbx200ht. Store callbacks hand out encoded data and take back a URI, and
/// Retrieve callbacks pass a URI.
/// </summary>
public interface IXAdESVerifierEvents : IXmlVerifierEvents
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
