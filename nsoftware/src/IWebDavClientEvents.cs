/// <summary>
/// Callbacks for a WebDAV client: progress with Cancel, certificate acceptance, one call per listed
/// filename, per-URL operation errors with status, external signing, and notifications.
/// </summary>
public interface IWebDavClientEvents
{
    void FireError(int ErrorCode, string Description);
    void FireProgress(long Total, long Current, bool[] Cancel);
    void FireCertificateValidate(string Address, bool[] Accept);
    void FireListEntry(string Filename);
    void FireOperationError(string URL, string Status, string Error, string Description);
    void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    void FireNotification(string EventID, string EventParam);
}
