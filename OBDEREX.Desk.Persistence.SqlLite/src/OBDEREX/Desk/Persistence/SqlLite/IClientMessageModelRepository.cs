/*
 * Declares the repository contract for client message models: the generic repository plus paged,
 * filterable message queries, a count by filter and system category, and disposal.
 */
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Modules.Persistence.Models;

namespace OBDEREX.Desk.Persistence.SqlLite
{
    public interface IClientMessageModelRepository : IRepository<ClientMessageModel>, IDisposable
    {
        Task<List<ClientMessageModel>> GetMessages(long page, long take, string filter = "");
        Task<List<ClientMessageModel>> GetMessages(long page, long take, string filter = "", EzdSystemType? systemType = null);
        Task<int> CountAsync(string filter, EzdSystemType systemCategory);
    }
}
