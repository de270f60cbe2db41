/*
 * Declares paged, text-filtered queries that return log messages, optionally narrowed to one
 * system category, plus a count taking the same category and filter.
 */
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Models.Enums;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Modules.Persistence.Common;

public interface ILogRepository : IRepository<LogModel>, IDisposable
{
    /// <summary>
    /// The defaults request page 1 with ten entries and an empty filter.
    /// </summary>
    Task<List<LogMessage>> GetLogs(int page = 1, int take = 10, string filter = "");
    Task<List<LogMessage>> GetLogs(EzdSystemType systemCategory, int page = 1, int take = 10, string filter = "");
    Task<int> CountAsync(EzdSystemType systemCategory, string filter = "");
}
