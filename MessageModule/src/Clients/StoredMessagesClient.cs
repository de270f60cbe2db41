/*
 * Stores the messages of a batch one at a time. A message that fails to store is logged and
 * skipped, so the rest of the batch is still written.
 */
using System;
using System.Threading.Tasks;
using OBDEREX.Desk.Models.Reactive;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite;
using QUADARIO.Module.Common.Models;
using Splat;

namespace OBDEREX.Desk.Modules.MessageModule.Clients;

/// <summary>
/// Stores each message, so the messages screen lists it.
/// </summary>
public class StoredMessagesClient(ILogger logger) : MessageClientBase
{
    public override async Task SendMessageAsync(params ClientMessage[] clientMessage)
    {
        // The repository is resolved on every call and disposed when the method ends; if none is
        // registered, the batch is dropped silently.
        using var repository = Locator.Current.GetService<IClientMessageModelRepository>();
        if (repository == null)
        {
            return;
        }

        foreach (var message in clientMessage)
        {
            try
            {
                // A message without an Id is stored under a new GUID string.
                await repository.AddAsync(new ClientMessageModel(message) { Id = message.Id ?? Guid.NewGuid().ToString() });
            }
            catch (Exception e)
            {
                logger.Error(e, "Storing message {Title}", message.Title);
            }
        }
    }

    /// <summary>
    /// Blocks the calling thread until every message has been attempted.
    /// </summary>
    public override void SendMessage(params ClientMessage[] clientMessage) => SendMessageAsync(clientMessage).GetAwaiter().GetResult();
}
