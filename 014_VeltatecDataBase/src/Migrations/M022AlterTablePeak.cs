/*
 * Adds a double time column to the peak table and redefines the height and area columns as doubles
 * with a default of 0. Down removes the time column and redefines height and area as non-nullable
 * doubles with no default.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version22)]
#pragma warning disable CS0618
    public class M022AlterTablePeak : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Alter.Table(MigrationTables.Peak)
                .AddColumn(MigrationColumns.TimeColumnName).AsDouble().WithDefaultValue(0);

            // AlterColumn needs the whole column definition, so the type is restated alongside the
            // new default.
            Alter.Table(MigrationTables.Peak)
                .AlterColumn(MigrationColumns.HeightColumnName).AsDouble().WithDefaultValue(0);
            Alter.Table(MigrationTables.Peak)
                .AlterColumn(MigrationColumns.AreaColumnName).AsDouble().WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column(MigrationColumns.TimeColumnName).FromTable(MigrationTables.Peak);

            // Height and area are redefined without a default, so inserts must supply them.
            Alter.Table(MigrationTables.Peak)
                .AlterColumn(MigrationColumns.HeightColumnName).AsDouble().NotNullable();
            Alter.Table(MigrationTables.Peak)
                .AlterColumn(MigrationColumns.AreaColumnName).AsDouble().NotNullable();
        }
    }
}
