/*
 * Log entry entity mapped to the table named by Tables.Log, plus a check that decides whether an
 * entry is complete and recent. A new entry gets a GUID Id, the current local time and empty
 * strings, so it fails IsValid until Name, Lvl, Data and Tag are filled.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OBDEREX.Desk.Modules.Persistence.Models;

[Table(Tables.Log)]
public sealed class LogModel : IEntity
{
    public LogModel()
    {
        Id = Guid.NewGuid().ToString();
    }

    public string Id { get; set; }

    public DateTime Created { get; set; } = DateTime.Now;

    public string Name { get; set; } = string.Empty;

    public string Lvl { get; set; } = string.Empty;

    public string Data { get; set; } = string.Empty;

    public string Tag { get; set; } = string.Empty;
}

public static class LogModelExtensions
{
    /// <summary>
    /// Returns false for null, for any empty text field, or for a default, future or stale Created;
    /// DateTime.Now is read again for each time check.
    /// </summary>
    public static bool IsValid(this LogModel logModel)
    {
        if (logModel == null) return false;
        if (string.IsNullOrEmpty(logModel.Id)) return false;
        if (string.IsNullOrEmpty(logModel.Name)) return false;
        if (string.IsNullOrEmpty(logModel.Lvl)) return false;
        if (string.IsNullOrEmpty(logModel.Data)) return false;
        if (string.IsNullOrEmpty(logModel.Tag)) return false;
        if (logModel.Created == default) return false;
        if (logModel.Created > DateTime.Now) return false;
        
        // Entries older than 30 days are rejected: one created 10 days ago passes, one created 31
        // days ago fails.
        return
            !(logModel.Created < DateTime.Now.AddDays(-30));
    }
}
