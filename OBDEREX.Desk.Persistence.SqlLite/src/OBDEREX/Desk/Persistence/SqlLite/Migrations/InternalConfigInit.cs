/*
 * Creates the internalconfig table, with a string Id primary key and nullable string Key and Value
 * columns; Down drops it.
 */
using System.Diagnostics.CodeAnalysis;
using FluentMigrator;


namespace OBDEREX.Desk.Persistence.SqlLite.Migrations;

[ExcludeFromCodeCoverage]
[Migration(20251203103400)]
public class InternalConfigInit : Migration
{
    public override void Up()
    {
        Create.Table("internalconfig")
            .WithColumn("Id").AsString().PrimaryKey()
            .WithColumn("Key").AsString().Nullable()
            .WithColumn("Value").AsString().Nullable();
    }

    public override void Down()
    {
        Delete.Table("internalconfig");
    }
}
