/*
 * Adds a sound name to the notification and renders all three fields as an AppleScript display
 * notification command, escaping each field.
 */
namespace OsSystemApi.Common.Models;

public class NotificationModelOsx : NotificationModel
{
    public string Sound { get; set; } = "Bryza";

    public override string ToString() =>
        $"display notification \"{Escape(Message)}\" with title \"{Escape(Title)}\" sound name \"{Escape(Sound)}\"";

    /// <summary>
    /// Backslashes are doubled first, so the backslash added before each quote is not doubled
    /// again; a null value stays null and interpolates as empty text.
    /// </summary>
    private static string Escape(string value) =>
        value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
}
