using FluentMigrator;

namespace OBDEREX.Desk.Persistence.SqlLite.Extensions;

/// <summary>
/// Provides extension methods for working with FluentMigrator.
/// </summary>
public static class FluentExtensions
{
    /// <summary>
    /// Deletes a specified column from a specified table in the migration.
    /// </summary>
    /// <param name="migration">The migration to operate on.</param>
    /// <param name="table">The name of the table.</param>
    /// <param name="column">The name of the column to be deleted.</param>
    public static void DeleteColumn(this Migration migration, string table, string column)
    {
        // Names are concatenated into the SQL as given, so table and column must be valid SQLite
        // identifiers; IfDatabase limits this step to SQLite runs.
        migration.IfDatabase("sqlite").Execute.Sql("alter table " + table + " drop column " + column);
    }
}
