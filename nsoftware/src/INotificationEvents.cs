/// <summary>
/// Error and notification callbacks, matching IErrorNotificationEvents but not interchangeable with
/// it.
/// </summary>
public interface INotificationEvents
{
    void FireError(int ErrorCode, string Description);
    void FireNotification(string EventID, string EventParam);
}
