using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Models.Reactive;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.MessageModule.Clients;

/// <summary>
/// Raises each message and each progress value as an event; the notification popup listens.
/// </summary>
public class EventMessagesClient : MessageClientBase, IEventMessagesClient
{
    public event EventHandler<ClientMessage[]> MessageEvent;

    public event EventHandler<long> ProgressEvent;

    public override Task SendMessageAsync(params ClientMessage[] clientMessage)
    {
        SendMessage(clientMessage);
        return Task.CompletedTask;
    }

    public override void SendMessage(params ClientMessage[] clientMessage) => MessageEvent?.Invoke(this, clientMessage);

    public void UpdateProgress(long value) => ProgressEvent?.Invoke(this, value);

    /// <summary>A full bar: the popup hides the bar and closes after its delay.</summary>
    public void Complete() => ProgressEvent?.Invoke(this, 100);
}
