/*
 * Contract for initializing the database and creating connections to it.
 */
using System.Data;

namespace OBDEREX.Desk.Persistence.SqlLite
{
    public interface IDatabaseBootstrap
    {
        void Initjalize();
        IDbConnection CreateConnection();
    }
}
