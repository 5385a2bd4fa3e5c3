/*
 * Adds three double coefficient columns to the coefficient table, each with a default of 0 so
 * existing rows get a number instead of null. Down drops the same three columns.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version15)]
#pragma warning disable CS0618
    public class M015AlterTableCoefficient : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            // Each column is added through its own Alter call, and all three use the same type and
            // default.
            Alter.Table(MigrationTables.Coefficient)
                .AddColumn(MigrationColumns.Coefficient1_ColumnName).AsDouble().WithDefaultValue(0);
            Alter.Table(MigrationTables.Coefficient)
                .AddColumn(MigrationColumns.Coefficient2_ColumnName).AsDouble().WithDefaultValue(0);
            Alter.Table(MigrationTables.Coefficient)
                .AddColumn(MigrationColumns.Coefficient3_ColumnName).AsDouble().WithDefaultValue(0);
        }

        public override void Down()
        {
            // Columns are removed in the order they were added, and any values written to them are
            // lost on rollback.
            Delete.Column(MigrationColumns.Coefficient1_ColumnName).FromTable(MigrationTables.Coefficient);
            Delete.Column(MigrationColumns.Coefficient2_ColumnName).FromTable(MigrationTables.Coefficient);
            Delete.Column(MigrationColumns.Coefficient3_ColumnName).FromTable(MigrationTables.Coefficient);
        }
    }
}
