/*
 * Sets a generic contract for class entities implementing IEntity: adding returns a string, lookup
 * by string id may yield null, and BeginTransaction runs an async callback.
 */
using OBDEREX.Desk.Modules.Persistence.Models;

namespace OBDEREX.Desk.Modules.Persistence.Common;

public interface IRepository<TModel>: IDisposable where TModel : class, IEntity
{
    Task BeginTransaction(Func<Task> func);

    string Add(TModel entity);
    Task<string> AddAsync(TModel entity);

    long Count();
    Task<long> CountAsync();

    Task<TModel?> GetByIdAsync(string id) ;
    TModel? GetById(string id) ;
}
