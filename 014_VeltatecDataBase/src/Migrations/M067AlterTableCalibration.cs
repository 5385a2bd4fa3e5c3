/*
 * Migration 67 adds isactive, isfactory and formula columns to calibration and a formula column to
 * coefficient, then fills them from existing rows with raw SQL. Each UPDATE has to run after the
 * AddColumn it writes to. Down drops all four columns, so their values are not kept.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(67)]
    public class M067AlterTableCalibration : Migration
    {
        public override void Up()
        {
            this.Alter.Table("calibration").AddColumn("isactive")
                .AsBoolean().NotNullable().WithDefaultValue(false);

            this.Alter.Table("calibration").AddColumn("isfactory")
                .AsBoolean().NotNullable().WithDefaultValue(false);

            this.Alter.Table("calibration").AddColumn("formula")
                .AsInt32().NotNullable().WithDefaultValue(19);

            // Calibration rows of type 1 get formula 20, and every other row keeps the column
            // default of 19.
            this.Execute.Sql($"UPDATE calibration SET formula = 20 WHERE calibrationtype = 1;");
            // Within each calibration type, the newest successful row (ORDER BY created DESC LIMIT
            // 1) is marked active.
            this.Execute.Sql($"UPDATE calibration SET isactive = TRUE WHERE isok = true AND calibrationtype = 0 ORDER BY created DESC LIMIT 1;");
            this.Execute.Sql($"UPDATE calibration SET isactive = TRUE WHERE isok = true AND calibrationtype = 1 ORDER BY created DESC LIMIT 1;");
            // Ascending order picks the oldest successful row as the factory one, so a type with
            // only one successful row has that row marked both active and factory.
            this.Execute.Sql($"UPDATE calibration SET isfactory = TRUE WHERE isok = true AND calibrationtype = 0 ORDER BY created LIMIT 1;");
            this.Execute.Sql($"UPDATE calibration SET isfactory = TRUE WHERE isok = true AND calibrationtype = 1 ORDER BY created LIMIT 1;");

            this.Alter.Table("coefficient").AddColumn("formula")
                .AsInt32().NotNullable().WithDefaultValue(19);
            this.Execute.Sql($"UPDATE coefficient SET formula = 20 WHERE calibrationtype = 1;");
        }

        public override void Down()
        {
            this.Delete.Column("isactive").FromTable("calibration");
            this.Delete.Column("isfactory").FromTable("calibration");
            this.Delete.Column("formula").FromTable("calibration");
            this.Delete.Column("formula").FromTable("coefficient");
        }
    }
}
