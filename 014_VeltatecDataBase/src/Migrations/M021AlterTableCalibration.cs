/*
 * Adds the same float atmospheric-pressure column, with a default of 0, to the calibration table.
 * Existing calibrations read 0 until a value is written, and Down drops the column.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version21)]
#pragma warning disable CS0618
    public class M021AlterTableCalibration : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Alter.Table(MigrationTables.Calibration).AddColumn(MigrationColumns.AtmospherePressureColumnName).AsFloat().WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column(MigrationColumns.AtmospherePressureColumnName).FromTable(MigrationTables.Calibration);
        }
    }
}
