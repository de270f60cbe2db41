/// <summary>
/// Passes the URI of a CRL to retrieve.
/// </summary>
public delegate void RetrieveCRLHandler(string URI);
