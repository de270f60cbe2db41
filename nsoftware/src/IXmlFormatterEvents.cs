/// <summary>
/// Formatting callbacks. The handler may rewrite text or tag whitespace through array elements,
/// given the nesting Level and Path.
/// </summary>
public interface IXmlFormatterEvents
{
    void FireError(int ErrorCode, string Description);
    void FireFormatText(string[] Text, int TextType, int Level, string Path);
    void FireFormatElement(string[] StartTagWhitespace, string[] EndTagWhitespace, int Level, string Path, bool HasChilds);
    void FireNotification(string EventID, string EventParam);
}
