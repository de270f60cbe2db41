/// <summary>
/// Reports a timestamp signer; the handler sets the signature and chain validation flags.
/// </summary>
public delegate void TimestampFoundHandler(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSignature, bool[] ValidateChain);
