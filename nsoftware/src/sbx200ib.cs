/// <summary>
/// Receives OCSP response bytes; the handler may write a URI into the array.
/// </summary>
public delegate void StoreOCSPResponseHandler(byte[] OCSPResponse, string[] URI);
