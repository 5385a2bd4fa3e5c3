/*
 * Adds the boolean isgaschecking column to chromatogram, true by default, then sets it to false
 * for rows whose assaytype is 3.
 */
using FluentMigrator;
using FluentMigrator.Builders.Alter.Table;

namespace Veltatec.DataBase.Migrations
{
    [MigrationAttribute(10)]
    public class M010AlterTableChromatogram : Migration
    {
        public override void Up()
        {
            Alter
                .Table("chromatogram")
                .AddColumn("isgaschecking")
                .AsBoolean()
                .WithDefaultValue(true);

            Execute.Sql("UPDATE chromatogram SET isgaschecking = FALSE WHERE assaytype = 3;");
        }

        public override void Down()
        {
            // Before the column goes, every row marked false gets assaytype 3, including rows set
            // to false after Up ran.
            Execute.Sql("UPDATE chromatogram SET assaytype = 3 WHERE isgaschecking = FALSE;");

            Delete
                .Column("isgaschecking")
                .FromTable("chromatogram");
        }
    }
}
