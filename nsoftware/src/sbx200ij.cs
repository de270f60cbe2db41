/// <summary>
/// Reports a subject's chain validation result and its detail code.
/// </summary>
public delegate void ChainValidatedHandler(string SubjectRDN, int ValidationResult, int ValidationDetails);
