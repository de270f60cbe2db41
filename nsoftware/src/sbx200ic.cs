/// <summary>
/// The handler accepts or rejects, through Accept, for a server hostname and IP.
/// </summary>
public delegate void TLSCertValidateHandler(string ServerHostname, string ServerIP, bool[] Accept);
