/// <summary>
/// Error, notification and progress callbacks; Progress passes Total before Current.
/// </summary>
public interface IProgressEvents
{
    void FireError(int ErrorCode, string Description);
    void FireProgress(long Total, long Current, bool[] Cancel);
    void FireNotification(string EventID, string EventParam);
}
