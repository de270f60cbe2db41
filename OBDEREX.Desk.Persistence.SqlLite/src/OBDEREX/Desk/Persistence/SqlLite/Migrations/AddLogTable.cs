/*
 * Creates the lm table that LogRepository reads, and drops it on rollback. It has the lowest
 * version of the three migrations, so it is applied first.
 */
using System.Diagnostics.CodeAnalysis;
using FluentMigrator;

namespace OBDEREX.Desk.Persistence.SqlLite.Migrations;

[ExcludeFromCodeCoverage]
[Migration(20251210090000)]
public class AddLogTable : Migration
{
    public override void Up()
    {
        // Created is the only required column besides Id because LogRepository sorts every page by
        // it.
        Create.Table("lm")
            .WithColumn("Id").AsString().PrimaryKey()
            .WithColumn("Created").AsDateTime().NotNullable()
            .WithColumn("Name").AsString().Nullable()
            .WithColumn("Lvl").AsString().Nullable()
            .WithColumn("Data").AsString().Nullable()
            .WithColumn("Tag").AsString().Nullable();
    }

    public override void Down()
    {
        Delete.Table("lm");
    }
}
