using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [MigrationAttribute(7)]
    public class M007AlterTableCalibration : Migration
    {
        public override void Up()
        {
            // Without Nullable() FluentMigrator adds the column NOT NULL, so existing calibration
            // rows get an empty string rather than a mixture reference, which M055 copies as it is.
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
