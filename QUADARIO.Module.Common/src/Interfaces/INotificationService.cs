/*
 * Notification contract with a one-shot message and a progress sequence. ShowProgress starts the
 * sequence, UpdateProgress reports a percentage and optional status, and Complete ends it with an
 * optional final status. Each method also accepts an optional group string.
 */
namespace QUADARIO.Module.Common.Interfaces
{
    public enum WindowsNotificationType
    {
        Information,
        /// <summary>
        /// An alias with the same value as Information, so both names compare equal.
        /// </summary>
        Info = Information,
        Success,
        Warning,
        Error
    }
    
    public interface INotificationService
    {
        // uproszczone (bez progressu)
        void ShowSimple(
            string title,
            string message,
            string? group = null,
            WindowsNotificationType type = WindowsNotificationType.Information);

        // progress + label
        void ShowProgress(
            string title,
            string message,
            string label,
            string? group = null);

        void UpdateProgress(int percent, string? status = null, string? group = null);

        void Complete(string? finalStatus = null, string? group = null);
    }
}
