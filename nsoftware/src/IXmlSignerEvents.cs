/// <summary>
/// Base XML signing callbacks, extended by IXAdESSignerEvents. ExternalSign returns data through
/// SignedData, and the formatting calls let the handler rewrite text and whitespace.
/// </summary>
public interface IXmlSignerEvents
{
    void FireError(int ErrorCode, string Description);
    void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    void FireResolveReference(string URI, int ReferenceIndex);
    void FireFormatText(string[] Text, int TextType, int Level, string Path);
    void FireFormatElement(string[] StartTagWhitespace, string[] EndTagWhitespace, int Level, string Path, bool HasChilds);
    void FireNotification(string EventID, string EventParam);
}
