/*
 * Owns the path and connection string of one SQLite database file. Initjalize must run before the
 * first CreateConnection. Under a lock it creates the folder, builds a short-lived service
 * provider for the FluentMigrator runner and migrates up with every migration in this assembly. It
 * then marks itself done so later calls return at once. CreateConnection returns a new, already
 * open connection each time, and the caller must dispose it.
 */
using System.Data;
using FluentMigrator.Runner;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using OBDEREX.Desk.Common.Providers;

namespace OBDEREX.Desk.Persistence.SqlLite
{
    /// <summary>
    /// The program's SQLite database: Initjalize creates the file and runs this assembly's
    /// FluentMigrator migrations once; CreateConnection hands out open connections to it.
    /// </summary>
    public sealed class DatabaseBootstrap : IDatabaseBootstrap
    {
        public const string DatabaseFileName = "obderexdesk.db";

        /// <summary>
        /// Lazy creates the default instance on first access, once per process.
        /// </summary>
        private static readonly Lazy<DatabaseBootstrap> _default = new(() => new DatabaseBootstrap());

        /// <summary>
        /// The database under PathsProvider's configuration folder, shared by the module and the
        /// log sink.
        /// </summary>
        public static DatabaseBootstrap Default => _default.Value;

        private readonly object _locker = new();
        private bool _initialized;

        public DatabaseBootstrap()
            : this(PathsProvider.PathCombine(PathsProvider.Instance.AppConfigurationPath(), DatabaseFileName))
        {
        }

        public DatabaseBootstrap(string databasePath)
        {
            DatabasePath = databasePath;
            ConnectionString = new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString();
        }

        public string DatabasePath { get; }

        public string ConnectionString { get; }

        public void Initjalize()
        {
            lock (_locker)
            {
                // The flag is read and set inside the lock, so concurrent callers run the
                // migrations once. If migrating throws, the flag stays false and the next call
                // tries again.
                if (_initialized) return;

                var directory = Path.GetDirectoryName(Path.GetFullPath(DatabasePath));
                // SQLite creates a missing database file but not missing folders, so the folder is
                // made first.
                if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);

                using var serviceProvider = new ServiceCollection()
                    .AddFluentMigratorCore()
                    .ConfigureRunner(runner => runner
                        .AddSQLite()
                        .WithGlobalConnectionString(ConnectionString)
                        .ScanIn(typeof(DatabaseBootstrap).Assembly).For.Migrations())
                    .BuildServiceProvider(false);
                using (var scope = serviceProvider.CreateScope())
                {
                    scope.ServiceProvider.GetRequiredService<IMigrationRunner>().MigrateUp();
                }

                _initialized = true;
            }
        }

        public IDbConnection CreateConnection()
        {
            var connection = new SqliteConnection(ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
