/*
 * Adds a float atmospheric-pressure column to the chromatogram table with a default of 0, so
 * existing chromatograms read 0. Down drops the column along with its values.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version20)]
#pragma warning disable CS0618
    public class M020AlterTableChromatogram : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Alter.Table(MigrationTables.Chromatogram).AddColumn(MigrationColumns.AtmospherePressureColumnName).AsFloat().WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column(MigrationColumns.AtmospherePressureColumnName).FromTable(MigrationTables.Chromatogram);
        }
    }
}
