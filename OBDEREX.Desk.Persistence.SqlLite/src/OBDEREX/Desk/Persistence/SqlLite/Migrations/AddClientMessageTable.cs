/*
 * Creates the cm table, which ClientMessageModelRepository filters and pages, and drops it on
 * rollback. FluentMigrator applies migrations in ascending version order, so this one runs after
 * AddLogTable.
 */
using System.Diagnostics.CodeAnalysis;
using FluentMigrator;

namespace OBDEREX.Desk.Persistence.SqlLite.Migrations;

[ExcludeFromCodeCoverage]
[Migration(20251210090100)]
public class AddClientMessageTable : Migration
{
    public override void Up()
    {
        // Id is a text key with no generated value, so every insert must supply its own id.
        Create.Table("cm")
            .WithColumn("Id").AsString().PrimaryKey()
            .WithColumn("SystemCategory").AsInt32().NotNullable()
            .WithColumn("Title").AsString().Nullable()
            .WithColumn("Message").AsString().Nullable()
            .WithColumn("Created").AsDateTime().NotNullable()
            .WithColumn("Updated").AsDateTime().NotNullable()
            .WithColumn("Ico").AsInt32().NotNullable();
    }

    public override void Down()
    {
        Delete.Table("cm");
    }
}
