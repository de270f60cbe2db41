/*
 * Callbacks raised while writing an archive. A file can be prepared, reported before and after
 * compression, and tracked through progress, encryption, error and notification calls.
 */
using System;

public interface IArchiveWriterEvents
{
    void FireError(int ErrorCode, string Description);
    /// <summary>
    /// The handler answers by writing the DataSource, LocalPath and Action array elements, which
    /// the caller can read back.
    /// </summary>
    void FirePrepareFile(string Path, long FileSize, int[] DataSource, string[] LocalPath, int[] Action);
    void FireBeforeCompressFile(string Path, long FileSize, int DataSource);
    void FireAfterCompressFile(string Path, long FileSize, int DataSource);
    void FireProgress(long Processed, long Total, long OverallProcessed, long OverallTotal, bool[] Cancel);
    void FireRecipientFound(byte[] RecipientHash, bool CertFound);
    void FireDecryptionPasswordNeeded(string PasswordTarget, bool[] Cancel);
    void FireNotification(string EventID, string EventParam);
}
