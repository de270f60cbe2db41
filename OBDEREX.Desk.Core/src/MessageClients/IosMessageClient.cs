/*
 * Shows notifications through the host system's API for a message client. Both send methods do
 * nothing in headless mode. They act only when the injected system implements ISystemOsx, posting
 * one notification per message with its title and text, and any other system type sends nothing.
 */
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Common.Settings;
using OBDEREX.Desk.Models.Reactive;
using OsSystemApi.Common;
using OsSystemApi.Common.Models;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Core.MessageClients;

[ExcludeFromCodeCoverage(Justification = "MessageClient IOS")]
public class IosMessageClient : MessageClientBase, IMessageClient
{
    private readonly ISystem _system;

    public IosMessageClient(ILogger logger, ISystem system)
    {
        // Both dependencies are required, so a null fails at construction rather than on the first
        // send.
        _system = system ?? throw new ArgumentNullException(nameof(system));
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    private ILogger Logger { get; }

    public override async Task SendMessageAsync(params ClientMessage[] clientMessage)
    {
        if (HeadlessPlatform.IsInHeadlessMode)
        {
            await Task.CompletedTask;
            return;
        }

        switch (_system)
        {
            // Messages are awaited one at a time, so notifications post in array order and the
            // first failure stops the rest.
            case ISystemOsx osx:
                foreach (var message in clientMessage)
                {
                    await osx.NotificationAsync(new NotificationModelOsx
                    {
                        Message = message.Message,
                        Title = message.Title,
                    });
                }

                break;
        }

        await Task.CompletedTask;
    }

    public override void SendMessage(params ClientMessage[] clientMessage)
    {
        if (HeadlessPlatform.IsInHeadlessMode)
        {
            return;
        }

        switch (_system)
        {
            // This is the same dispatch as the async path, through the blocking Notification call.
            case ISystemOsx osx:
                foreach (var message in clientMessage)
                {
                    osx.Notification(new NotificationModelOsx
                    {
                        Message = message.Message,
                        Title = message.Title,
                    });
                }

                break;
        }
    }
}
