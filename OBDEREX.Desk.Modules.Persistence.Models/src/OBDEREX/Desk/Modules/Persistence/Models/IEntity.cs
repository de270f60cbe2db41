/*
 * Common contract for the models here: a settable string Id.
 */
namespace OBDEREX.Desk.Modules.Persistence.Models;

public interface IEntity
{
    public string Id { get; set; }
}
