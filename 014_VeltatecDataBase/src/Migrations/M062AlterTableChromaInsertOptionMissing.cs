/*
 * Migration 62 adds a non-nullable boolean column ismissingcomponents to chromatogram and sets it
 * for existing rows of one assay type. It also inserts the option CalcIsIgnoreMissingComponents
 * with value "False". Down drops the column and deletes that option.
 */
using System;
using FluentMigrator;
using FluentMigrator.Builders.Insert;

namespace Veltatec.DataBase.Migrations
{
    [Migration(62)]
    public class M062AlterTableChromaInsertOptionMissing : Migration
    {
        public override void Up()
        {
            Alter.Table("chromatogram").// chromatogram
            AddColumn("ismissingcomponents").AsBoolean().NotNullable().WithDefaultValue(false);

            // This runs after the column has been added. Existing chromatograms whose assaytype is
            // 3 are flagged as 1 (true), and every other row keeps the default false.
            Execute.Sql("UPDATE chromatogram set ismissingcomponents = 1 WHERE assaytype = 3");

            InsertOption("Calc", "IsIgnoreMissingComponents", "False");
        }

        public override void Down()
        {
            Delete.Column("ismissingcomponents").FromTable("chromatogram");

            RemoveOption("Calc", "IsIgnoreMissingComponents");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option").Row(new {Id = Guid.NewGuid(), Name = prefix + nameOption, Value = valueOption});
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option").Row(new { Name = prefix + nameOption});
        }
    }
}
