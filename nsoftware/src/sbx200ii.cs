/// <summary>
/// Reports a timestamp's time and its signature and chain results as integers.
/// </summary>
public delegate void TimestampValidatedHandler(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, string Time, int ValidationResult, int ChainValidationResult, int ChainValidationDetails);
