/*
 * Migration 58 adds a non-nullable boolean column ismassconcentration to the chromatogram, peak
 * and property tables. The column defaults to 0 (false), so rows that already exist read as false.
 * Down drops the column from all three tables.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(58)]
    public class M058AlterTablesChromaPeakProperty : Migration
    {
        public override void Up()
        {
            Alter.Table("chromatogram"). // chromatogram
            AddColumn("ismassconcentration").AsBoolean().NotNullable().WithDefaultValue(0);

            Alter.Table("peak"). // peak
            AddColumn("ismassconcentration").AsBoolean().NotNullable().WithDefaultValue(0);

            Alter.Table("property"). // property
            AddColumn("ismassconcentration").AsBoolean().NotNullable().WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column("ismassconcentration").FromTable("chromatogram");
            Delete.Column("ismassconcentration").FromTable("peak");
            Delete.Column("ismassconcentration").FromTable("property");
        }
    }
}
