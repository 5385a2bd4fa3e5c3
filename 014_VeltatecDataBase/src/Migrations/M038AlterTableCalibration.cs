/*
 * Adds an integer flownumber column to calibration, with -1 set on all rows.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(38)]
    public class M038AlterTableCalibration : Migration
    {
        public override void Up()
        {
            Alter.Table("calibration").AddColumn("flownumber").AsInt32().WithDefaultValue(-1);
            // Sets -1 on rows that existed before the column was added, not only on later inserts.
            Execute.Sql("UPDATE calibration SET flownumber = -1;");
        }

        public override void Down()
        {
            Delete.Column("flownumber").FromTable("calibration");
        }
    }
}
