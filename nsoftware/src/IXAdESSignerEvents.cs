/// <summary>
/// Adds certificate, CRL and OCSP storage and TLS certificate acceptance to IXmlSignerEvents.
/// </summary>
public interface IXAdESSignerEvents : IXmlSignerEvents
{
    void FireStoreCertificate(byte[] Cert, string[] URI);
    void FireStoreCRL(byte[] CRL, string[] URI);
    void FireStoreOCSPResponse(byte[] OCSPResponse, string[] URI);
    void FireTLSCertValidate(string ServerHostname, string ServerIP, bool[] Accept);
}
