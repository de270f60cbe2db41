/*
 * Pages and counts stored client messages with Dapper, on the connection and transaction held by
 * RepositoryBase. GetMessages and CountAsync both build their WHERE text and parameters through
 * the shared Where helper, so a count always describes the same rows the pages are drawn from.
 */
using Dapper;
using OBDEREX.Desk.Models.Enums;
using OBDEREX.Desk.Modules.Persistence.Models;

namespace OBDEREX.Desk.Persistence.SqlLite.Repositories
{
    /// <summary>
    /// Stored user messages (table cm), newest first. The text filter matches title or message;
    /// no system type, or EzdSystemType.All, applies no system filter.
    /// </summary>
    public sealed class ClientMessageModelRepository : RepositoryBase<ClientMessageModel>, IClientMessageModelRepository
    {
        public ClientMessageModelRepository(IDatabaseBootstrap databaseBootstrap) : base(databaseBootstrap)
        {
        }

        public Task<List<ClientMessageModel>> GetMessages(long page, long take, string filter = "")
        {
            return GetMessages(page, take, filter, null);
        }

        public async Task<List<ClientMessageModel>> GetMessages(long page, long take, string filter = "", EzdSystemType? systemType = null)
        {
            var (where, parameters) = Where(filter, systemType);
            parameters.Add("take", take);
            // Pages are 1-based and anything below 1 counts as page 1. Page 3 with take 20 skips
            // 40 rows, and page 0 skips none.
            parameters.Add("skip", (Math.Max(page, 1) - 1) * take);
            var messages = await Connection.QueryAsync<ClientMessageModel>(
                $"SELECT * FROM {TableName} {where} ORDER BY Created DESC LIMIT @take OFFSET @skip", parameters, Transaction);
            return messages.ToList();
        }

        public Task<int> CountAsync(string filter, EzdSystemType systemCategory)
        {
            var (where, parameters) = Where(filter, systemCategory);
            return Connection.ExecuteScalarAsync<int>($"SELECT COUNT(*) FROM {TableName} {where}", parameters, Transaction);
        }

        private static (string, DynamicParameters) Where(string filter, EzdSystemType? systemType)
        {
            var parameters = new DynamicParameters();
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(filter))
            {
                // The filter is wrapped in % for a substring match, and both columns share the one
                // like parameter.
                conditions.Add("(Title LIKE @like OR Message LIKE @like)");
                parameters.Add("like", $"%{filter}%");
            }

            if (systemType.HasValue && systemType != EzdSystemType.All)
            {
                conditions.Add("SystemCategory = @systemType");
                parameters.Add("systemType", (int)systemType.Value);
            }

            // Conditions are joined with AND. With no conditions the WHERE text is empty, so
            // SELECT and COUNT cover every row.
            return (conditions.Count == 0 ? string.Empty : "WHERE " + string.Join(" AND ", conditions), parameters);
        }
    }
}
