/*
 * Migration 43 adds a non-null uncertainty column, defaulting to 0, to calibrationconcentration.
 * It then renames that table to mixtureconcentration and calibrationmixture to mixture.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(43)]
    public class M043AlterTableCalibrationConcentration : Migration
    {
        public override void Up()
        {
            Alter.Table("calibrationconcentration")
                .AddColumn("uncertainty")
                .AsDouble()
                .NotNullable()
                .WithDefaultValue(0d);

            // The column is added before the rename, while the table still has its old name.
            Rename.Table("calibrationconcentration")
                .To("mixtureconcentration");

            Rename.Table("calibrationmixture")
                .To("mixture");
        }

        public override void Down()
        {
            Rename.Table("mixture")
                .To("calibrationmixture");

            Rename.Table("mixtureconcentration")
                .To("calibrationconcentration");

            // Down reverses Up in the opposite order, so the column is dropped only after the
            // table is back to calibrationconcentration.
            Delete.Column("uncertainty").FromTable("calibrationconcentration");
        }
    }
}
