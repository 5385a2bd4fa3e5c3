/*
 * Migration 50 adds a non-null boolean isinitial column to calibration, with default false filling
 * existing rows; Down removes it.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(50)]
    public class M050AlterTableCalibration : Migration
    {
        public override void Up()
        {
            Alter.Table("calibration")
                .AddColumn("isinitial")
                .AsBoolean()
                .NotNullable()
                .WithDefaultValue(false);
        }

        public override void Down()
        {
            Delete.Column("isinitial").FromTable("calibration");
        }
    }
}
