/// <summary>
/// Receives CRL bytes; the handler may write a URI into the array.
/// </summary>
public delegate void StoreCRLHandler(byte[] CRL, string[] URI);
