/*
 * Declares key-based reads and writes of stored configuration, with both blocking and async reads,
 * on top of the generic repository.
 */
using OBDEREX.Desk.Modules.Persistence.Models;

namespace OBDEREX.Desk.Modules.Persistence.Common;

public interface IInternalConfigRepository: IRepository<InternalConfig>, IDisposable
{
    Task<string> GetValueByKeyAsync(string key);
    string GetValueByKey(string key);

    void SetValueByKey(string key, string? value);
}
