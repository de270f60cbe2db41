/// <summary>
/// Adds server-side hooks to sbx200bx. The handler grants logins through Allow, fills Available and
/// Used for quota queries, accepts each request by method and URL, and receives file errors.
/// </summary>
public interface IWebDavServerEvents : sbx200bx
{
    void FireAuthAttempt(long ConnectionId, string Username, string Password, bool[] Allow);
    void FireQueryQuota(long ConnectionId, string Username, long[] Available, long[] Used);
    void FireBeforeRequest(long ConnectionId, string HTTPMethod, string URL, bool[] Accept);
    void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    void FireFileError(long ConnectionID, string FileName, int ErrorCode);
}
