/*
 * Reads and writes string values by key in the internal config table on RepositoryBase's
 * connection, joining the open transaction if there is one. SetValueByKey works as an upsert: it
 * updates first and inserts only when no row changed.
 */
using Dapper;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Modules.Persistence.Models;

namespace OBDEREX.Desk.Persistence.SqlLite.Repositories
{
    /// <summary>
    /// Key/value pairs of the program's own state (table internalconfig); a missing key reads as
    /// null.
    /// </summary>
    public sealed class InternalConfigRepository : RepositoryBase<InternalConfig>, IInternalConfigRepository
    {
        public InternalConfigRepository(IDatabaseBootstrap databaseBootstrap) : base(databaseBootstrap)
        {
        }

        public Task<string> GetValueByKeyAsync(string key)
        {
            // Only the first matching Value is returned, so if several rows shared a key, just one
            // of them would be read.
            return Connection.QueryFirstOrDefaultAsync<string>($"SELECT Value FROM {TableName} WHERE Key = @key", new { key }, Transaction);
        }

        public string GetValueByKey(string key)
        {
            return Connection.QueryFirstOrDefault<string>($"SELECT Value FROM {TableName} WHERE Key = @key", new { key }, Transaction);
        }

        public void SetValueByKey(string key, string? value)
        {
            var updated = Connection.Execute($"UPDATE {TableName} SET Value = @value WHERE Key = @key", new { key, value }, Transaction);
            // Zero rows updated means the key is absent, so a new row is added with a fresh GUID
            // string as its Id. A null value is stored as given.
            if (updated == 0)
            {
                Add(new InternalConfig { Id = Guid.NewGuid().ToString(), Key = key, Value = value });
            }
        }
    }
}
