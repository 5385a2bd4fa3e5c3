/*
 * Creates the property table, which stores named double values in a Value and a UValue column.
 * Each row is tied to a chromatogram by its id and also carries that chromatogram's flow number,
 * assay date and assay type, the same three columns that migration 16 added to peaks. Down drops
 * the table and all its rows.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version23)]
#pragma warning disable CS0618
    public class M023CreateTableProperty : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            // The id, chromatogram id and name are required. Every other column falls back to a
            // default when it is omitted: -1 for flow and 0 for the rest.
            Create.Table(MigrationTables.Property)
                .WithColumn(MigrationColumns.IdColumnName).AsGuid().NotNullable().PrimaryKey()
                .WithColumn(MigrationColumns.ChromatLogramIdForeignKeyName).AsGuid().NotNullable()
                .WithColumn(MigrationColumns.FlowNumber).AsInt32().WithDefaultValue(-1)
                .WithColumn(MigrationColumns.AssayDateColumnName).AsDateTime().WithDefaultValue(0)
                .WithColumn(MigrationColumns.AssayTypeColumnName).AsInt32().WithDefaultValue(0)
                .WithColumn(MigrationColumns.NameIdColumnName).AsString().NotNullable()
                .WithColumn(MigrationColumns.ValueColumnName).AsDouble().WithDefaultValue(0)
                .WithColumn(MigrationColumns.UValueColumnName).AsDouble().WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Table(MigrationTables.Property);
        }
    }
}
