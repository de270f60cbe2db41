/// <summary>
/// Has the same members as INotificationEvents, but the two types are separate.
/// </summary>
public interface IErrorNotificationEvents
{
    void FireError(int ErrorCode, string Description);
    void FireNotification(string EventID, string EventParam);
}
