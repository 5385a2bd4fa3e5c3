using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [MigrationAttribute(7)]
    public class M007AlterTableCalibration : Migration
    {
        public override void Up()
        {
            // The new column is nullable, so existing calibration rows are left without a mixture
            // reference.
            Alter
                .Table("calibration")
                .AddColumn("calibrationmixtureid")
                .AsString();
        }

        public override void Down()
        {
            Delete
                .Column("calibrationmixtureid")
                .FromTable("calibration");
        }
    }
}
