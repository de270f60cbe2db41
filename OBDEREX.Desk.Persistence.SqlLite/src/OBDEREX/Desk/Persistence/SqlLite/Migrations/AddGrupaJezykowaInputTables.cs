/*
 * Creates the fgrupajezykowainput and fgrupajezykowainputvalues tables and removes both on
 * rollback. Its version number is the highest of the three migrations here, so it is applied last.
 */
using System.Diagnostics.CodeAnalysis;
using FluentMigrator;

namespace OBDEREX.Desk.Persistence.SqlLite.Migrations;

[ExcludeFromCodeCoverage]
[Migration(20251210090200)]
public class AddGrupaJezykowaInputTables : Migration
{
    public override void Up()
    {
        // Apart from the text Id key every column is nullable, so a row needs nothing but its Id.
        Create.Table("fgrupajezykowainput")
            .WithColumn("Id").AsString().PrimaryKey()
            .WithColumn("Type").AsString().Nullable()
            .WithColumn("Nazwa").AsString().Nullable()
            .WithColumn("Value").AsString().Nullable()
            .WithColumn("IsnNewLine").AsBoolean().Nullable();

        Create.Table("fgrupajezykowainputvalues")
            .WithColumn("Id").AsString().PrimaryKey()
            .WithColumn("Type").AsString().Nullable();
    }

    public override void Down()
    {
        Delete.Table("fgrupajezykowainputvalues");
        Delete.Table("fgrupajezykowainput");
    }
}
