/*
 * Widens transformationparameters to TEXT and replaces the integer transformationformula column on
 * chromatogram with a TEXT column, transformedpeaks, which holds a JSON list.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
    [Migration(85)]
    public class M085AlterTableChromatogram : Migration
    {
        public override void Up()
        {
            Alter.Table("chromatogram").AlterColumn("transformationparameters").AsCustom("TEXT").Nullable();
            Alter.Table("chromatogram").AddColumn("transformedpeaks").AsCustom("TEXT").Nullable();
            // Uses string concatenation, so formula 2 becomes [{"First":2,"Second":[]}]. MySQL
            // uses CONCAT and SQLite uses ||.
            IfDatabase("mysql").Execute.Sql("UPDATE chromatogram SET `transformedpeaks` = CONCAT('[{\"First\":', transformationformula, ',\"Second\":[]}]') WHERE transformationformula > 0;");
            IfDatabase("sqlite").Execute.Sql("UPDATE chromatogram SET `transformedpeaks` = '[{\"First\":' || transformationformula || ',\"Second\":[]}]' WHERE transformationformula > 0;");
            // Rows with formula 0 get an empty list. All copies must run before the source column
            // is deleted on the next line.
            Execute.Sql("UPDATE chromatogram SET `transformedpeaks` = '[]' WHERE transformationformula = 0;");
            Delete.Column("transformationformula").FromTable("chromatogram");
        }

        public override void Down()
        {
            Alter.Table("chromatogram").AddColumn("transformationformula").AsInt32().NotNullable();
            Delete.Column("transformedpeaks").FromTable("chromatogram");
        }
    }
}
