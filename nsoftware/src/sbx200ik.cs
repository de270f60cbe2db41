/// <summary>
/// Passes the URI of a certificate to retrieve.
/// </summary>
public delegate void RetrieveCertificateHandler(string URI);
