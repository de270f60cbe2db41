/*
 * SendMessageAsync just runs the synchronous SendMessage and returns a completed task, so the
 * notifications are shown before the caller gets the task back. For each message in the batch,
 * SendMessage builds one notification from its title, its text lines and its icon type.
 */
using System.Threading.Tasks;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;
using QUADARIO.Module.Common.Interfaces;
using QUADARIO.Module.Common.Models;
using Splat;

namespace OBDEREX.Desk.Modules.MessageModule.Clients;

/// <summary>
/// Shows each message as a system notification (a toast on Windows) through INotificationService,
/// where the platform registers one.
/// </summary>
public class NotificationMessageClient : MessageClientBase
{
    public override Task SendMessageAsync(params ClientMessage[] clientMessage)
    {
        SendMessage(clientMessage);
        return Task.CompletedTask;
    }

    public override void SendMessage(params ClientMessage[] clientMessage)
    {
        // The service is looked up on every call; when none is registered, the loop still runs but
        // shows nothing.
        var service = Locator.Current.GetService<INotificationService>();
        foreach (var message in clientMessage)
        {
            // The body joins Message and then each entry of Messages with the platform newline, so
            // "A" with ["B","C"] gives three lines. Error, Fatal and DiagnosticError icons map to
            // Error, both warning icons to Warning, Success to Success, and any other icon to
            // Information.
            service?.ShowSimple(message.Title, string.Join(System.Environment.NewLine, [message.Message, .. message.Messages]), null, message.Ico switch
            {
                IcoType.Error or IcoType.Fatal or IcoType.DiagnosticError => WindowsNotificationType.Error,
                IcoType.Warning or IcoType.DiagnosticWarning => WindowsNotificationType.Warning,
                IcoType.Success => WindowsNotificationType.Success,
                _ => WindowsNotificationType.Information,
            });
        }
    }
}
