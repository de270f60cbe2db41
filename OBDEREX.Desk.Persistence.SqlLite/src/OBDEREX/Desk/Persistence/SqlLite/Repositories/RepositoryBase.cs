/*
 * Holds one connection per repository and supplies the Dapper inserts, counts and id lookups
 * shared by the concrete repositories, with the table chosen by TModel. Transaction is non-null
 * only while a BeginTransaction delegate runs. Because every query passes it, work done outside
 * that delegate runs without a transaction.
 */
using System.Data;
using Dapper;
using OBDEREX.Desk.Modules.Persistence.Common;
using OBDEREX.Desk.Modules.Persistence.Models;
using OBDEREX.Desk.Persistence.SqlLite.Extensions;

namespace OBDEREX.Desk.Persistence.SqlLite.Repositories
{
    /// <summary>
    /// IRepository on one open connection; work started through BeginTransaction runs in its
    /// transaction. Disposing the repository closes the connection.
    /// </summary>
    public abstract class RepositoryBase<TModel> : IRepository<TModel> where TModel : class, IEntity
    {
        protected RepositoryBase(IDatabaseBootstrap databaseBootstrap)
        {
            // The connection is taken once per repository instance and is released only by
            // Dispose.
            Connection = databaseBootstrap.CreateConnection();
        }

        protected IDbConnection Connection { get; }

        protected IDbTransaction? Transaction { get; private set; }

        protected static string TableName => QueryExtensions.GetTableName<TModel>();

        public async Task BeginTransaction(Func<Task> func)
        {
            // Commit runs only if the delegate finishes without throwing. Otherwise the using
            // block disposes the uncommitted transaction and the exception propagates.
            using var transaction = Connection.BeginTransaction();
            Transaction = transaction;
            try
            {
                await func();
                transaction.Commit();
            }
            finally
            {
                // Cleared in finally so that later calls never pass a finished transaction to
                // Dapper.
                Transaction = null;
            }
        }

        public string Add(TModel entity)
        {
            Connection.Execute(entity.GetInsertQuery(), entity, Transaction);
            // Returns the Id the entity already carries. Nothing here assigns one, so callers must
            // set it before adding.
            return entity.Id;
        }

        public async Task<string> AddAsync(TModel entity)
        {
            await Connection.ExecuteAsync(entity.GetInsertQuery(), entity, Transaction);
            return entity.Id;
        }

        public long Count()
        {
            return Connection.ExecuteScalar<long>($"SELECT COUNT(*) FROM {TableName}", transaction: Transaction);
        }

        public Task<long> CountAsync()
        {
            return Connection.ExecuteScalarAsync<long>($"SELECT COUNT(*) FROM {TableName}", transaction: Transaction);
        }

        public Task<TModel?> GetByIdAsync(string id)
        {
            // QuerySingleOrDefault yields null when no row matches and throws if more than one row
            // has the id.
            return Connection.QuerySingleOrDefaultAsync<TModel?>($"SELECT * FROM {TableName} WHERE Id = @id", new { id }, Transaction);
        }

        public TModel? GetById(string id)
        {
            return Connection.QuerySingleOrDefault<TModel?>($"SELECT * FROM {TableName} WHERE Id = @id", new { id }, Transaction);
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
