/// <summary>
/// Passes the URI of an OCSP response to retrieve.
/// </summary>
public delegate void RetrieveOCSPResponseHandler(string URI);
