/*
 * Pages and counts log entries and converts them into LogMessage objects. GetLogs and CountAsync
 * share the Where helper, so the total and the pages rest on the same filter. The overloads
 * without a system type pass EzdSystemType.All, which drops the tag condition.
 */
using Dapper;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Modules.Persistence.Models;
using QUADARIO.Module.Common.Models;

namespace OBDEREX.Desk.Persistence.SqlLite.Repositories
{
    /// <summary>
    /// Log entries (table lm), newest first. The text filter matches name, level or data; the
    /// system filter matches the entry's Tag against the names of that EzdSystemType value.
    /// </summary>
    public sealed class LogRepository : RepositoryBase<LogModel>, ILogRepository
    {
        public LogRepository(IDatabaseBootstrap databaseBootstrap) : base(databaseBootstrap)
        {
        }

        public Task<List<LogMessage>> GetLogs(int page = 1, int take = 10, string filter = "")
        {
            return GetLogs(EzdSystemType.All, page, take, filter);
        }

        public async Task<List<LogMessage>> GetLogs(EzdSystemType systemCategory, int page = 1, int take = 10, string filter = "")
        {
            var (where, parameters) = Where(systemCategory, filter);
            parameters.Add("take", take);
            // Page numbers below 1 are treated as 1. With page 2 and the default take of 10, the
            // query skips 10 rows.
            parameters.Add("skip", (Math.Max(page, 1) - 1) * take);
            var logs = await Connection.QueryAsync<LogModel>(
                $"SELECT * FROM {TableName} {where} ORDER BY Created DESC LIMIT @take OFFSET @skip", parameters, Transaction);
            // Nullable text columns become empty strings, so LogMessage consumers never see a null
            // Name, Lvl, Data or Tag.
            return logs.Select(x => new LogMessage
            {
                Id = x.Id,
                Created = x.Created,
                Name = x.Name ?? string.Empty,
                Lvl = x.Lvl ?? string.Empty,
                Data = x.Data ?? string.Empty,
                Tag = x.Tag ?? string.Empty
            }).ToList();
        }

        public Task<int> CountAsync(EzdSystemType systemCategory, string filter = "")
        {
            var (where, parameters) = Where(systemCategory, filter);
            return Connection.ExecuteScalarAsync<int>($"SELECT COUNT(*) FROM {TableName} {where}", parameters, Transaction);
        }

        private static (string, DynamicParameters) Where(EzdSystemType systemCategory, string filter)
        {
            var parameters = new DynamicParameters();
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(filter))
            {
                conditions.Add("(Name LIKE @like OR Lvl LIKE @like OR Data LIKE @like)");
                parameters.Add("like", $"%{filter}%");
            }

            if (systemCategory != EzdSystemType.All)
            {
                // Dapper expands the list parameter into one placeholder per element, and NOCASE
                // makes the comparison ignore letter case.
                conditions.Add("Tag COLLATE NOCASE IN @tags");
                // Each name is parsed back and compared by value, so names that share a numeric
                // value with the chosen member are included as well.
                parameters.Add("tags", Enum.GetNames<EzdSystemType>().Where(x => Enum.Parse<EzdSystemType>(x) == systemCategory).ToList());
            }

            return (conditions.Count == 0 ? string.Empty : "WHERE " + string.Join(" AND ", conditions), parameters);
        }
    }
}
