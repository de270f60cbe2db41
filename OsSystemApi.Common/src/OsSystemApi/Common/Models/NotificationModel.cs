/*
 * Holds a notification's title and message text as settable strings.
 */
namespace OsSystemApi.Common.Models;

public class NotificationModel
{
    public string Message { get; set; }
    public string Title { get; set; }
}
