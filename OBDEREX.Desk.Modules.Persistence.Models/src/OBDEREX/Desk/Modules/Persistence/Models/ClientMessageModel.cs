/*
 * Persistence entity for a client message, mapped to the table named by Tables.Messages. It copies
 * title, text, timestamps, icon and system category from a ClientMessage into settable properties.
 */
using System.ComponentModel.DataAnnotations.Schema;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Models.Reactive;

namespace OBDEREX.Desk.Modules.Persistence.Models;

[Table(Tables.Messages)]
public sealed class ClientMessageModel : IEntity
{
    public ClientMessageModel(ClientMessage clientMessage)
    {
        // A null source skips every copy, so each property keeps its default value.
        if (clientMessage is null)
            return;
        Title = clientMessage.Title;
        Message = clientMessage.Message;
        Created = clientMessage.Created;
        Updated = clientMessage.Updated;
        Ico = clientMessage.Ico;
        SystemCategory = clientMessage.SystemCategory;
    }

    /// <summary>
    /// Chains through the copying constructor with null, so nothing is copied, then gives the
    /// entity a fresh GUID string as Id.
    /// </summary>
    public ClientMessageModel() : this(null)
    {
        Id = Guid.NewGuid().ToString();
    }

    public EzdSystemType SystemCategory { get; set; }

    public string Title { get; set; }

    public string Message { get; set; }

    public string Id { get; set; }

    public DateTime Created { get; set; }

    public DateTime Updated { get; set; }

    public IcoType Ico { get; set; }
}
