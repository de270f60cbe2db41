/*
 * Fans each batch of messages out to every registered message client. Both methods first give any
 * message without an Id a new GUID string, so every client sees the same Id for the same message.
 * They then pass the whole array to each client's SendMessageAsync. The async form returns a task
 * joined over all clients, and the sync form blocks until they finish.
 */
using QUADARIO.Module.Common.Models;
using OBDEREX.Desk.Models.Reactive;
using Serilog;
using System.Threading.Tasks;

namespace OBDEREX.Desk.Core.MessageClients;

public class MessageGroupClient : MessageClientBase, IMessageGroupClient
{
    private readonly IEnumerable<IMessageClient> _clients;

    private readonly ILogger _logger;

    public MessageGroupClient(ILogger logger, IEnumerable<IMessageClient> clients)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _clients = clients;
    }

    public override Task SendMessageAsync(params ClientMessage[] clientMessage)
    {
        // An empty batch reaches no client.
        if (!clientMessage.Any())
        {
            return Task.CompletedTask;
        }

        foreach (var message in clientMessage)
        {
            message.Id ??= Guid.NewGuid().ToString();
        }

        // The returned task completes when every client's send has finished.
        return Task.Run(() =>
        {
            // Exceptions thrown while starting the sends are logged and yield a completed task,
            // while failures inside a client's send surface through the WhenAll task instead.
            try
            {
                var tasks = new List<Task>();
                var ids = clientMessage.Select(x => x.Id ??= Guid.NewGuid().ToString());
                foreach (var client in _clients)
                {
                    var messageBase = client as MessageClientBase;
                    tasks.Add(messageBase.SendMessageAsync(clientMessage));
                    _logger.Debug("SendMessageAsync To Que {FullName}", messageBase.GetType().FullName);
                }

                return Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error in SendMessageAsync {@ClientMessage}", clientMessage);
            }

            return Task.CompletedTask;
        });
    }

    public override void SendMessage(params ClientMessage[] clientMessage)
    {
        if (!clientMessage.Any() || !clientMessage.Any())
        {
            return;
        }

        foreach (var message in clientMessage)
        {
            message.Id ??= Guid.NewGuid().ToString();
        }

        // Unlike the async form this has no catch: a failing client makes WaitAll throw an
        // AggregateException to the caller, and the finally block still logs.
        try
        {
            var tasks = new List<Task>();
            clientMessage?.Select(x => x.Id ??= Guid.NewGuid().ToString());
            foreach (var client in _clients)
            {
                var messageBase = client as MessageClientBase;
                tasks.Add(messageBase.SendMessageAsync(clientMessage));
                _logger.Debug("SendMessageAsync To Que {FullName} {Message}", messageBase.GetType().FullName, clientMessage);
            }

            Task.WaitAll(tasks.ToArray());
        }
        finally
        {
            _logger.Debug("SendMessageAsync Complete {@ClientMessage}", clientMessage);
        }
    }
}
