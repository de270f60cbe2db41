/// <summary>
/// Callbacks raised while reading an archive. BeforeExtractFile lets the handler choose DataSource,
/// LocalPath and Skip by writing array elements, which the caller sees because arrays are passed by
/// reference. Progress carries per-file and overall counts plus Cancel. Other members handle
/// recipients, passwords and signatures.
/// </summary>
public interface IArchiveReaderEvents
{
    void FireError(int ErrorCode, string Description);
    void FireBeforeExtractFile(string Path, long FileSize, int[] DataSource, string[] LocalPath, bool[] Skip);
    void FireAfterExtractFile(string Path, long FileSize, int DataSource);
    void FireProgress(long Processed, long Total, long OverallProcessed, long OverallTotal, bool[] Cancel);
    void FireRecipientFound(byte[] RecipientHash, bool CertFound);
    void FireDecryptionPasswordNeeded(string PasswordTarget, bool[] Cancel);
    void FireSignatureFound(string IssuerRDN, byte[] SerialNumber, byte[] SubjectKeyID, bool CertFound, bool[] ValidateSig, bool[] ValidateChain);
    void FireNotification(string EventID, string EventParam);
}
