/*
 * Key/value settings entity mapped to the internalconfig table; Id, Key and Value start as null
 * until assigned.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OBDEREX.Desk.Modules.Persistence.Models;

[Table(Tables.InternalConfig)]
public class InternalConfig : IEntity
{
    public string Id { get; set; }

    public string Key { get; set; }

    public string Value { get; set; }
}
