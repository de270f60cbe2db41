/// <summary>
/// Receives certificate bytes; the handler may write a URI into the array.
/// </summary>
public delegate void StoreCertificateHandler(byte[] Cert, string[] URI);
