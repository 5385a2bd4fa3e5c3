/*
 * Packs six numeric columns of coefficient into one JSON text column named values and adds an
 * integer calibrationtype. Up adds both columns, fills values from the old columns with SQL for
 * MySQL or SQLite, and only then drops the six source columns. Down re-adds the six as doubles and
 * drops the two new columns.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// обновляется coefficient таблица, Coefficient1, Coefficient2, Coefficient3, AverageCoefficient, Delta, CalibrationCheck заменяется одни столбцом Values
    /// </summary>
    [Migration(56)]
    public class M056AlterTableCoefficient : Migration
    {
        public override void Up()
        {
            // values is nullable text capped at 1000 characters; calibrationtype defaults to 0 for
            // existing rows.
            Alter.Table("coefficient")
                .AddColumn("calibrationtype").AsInt32().NotNullable().WithDefaultValue(default(int))
                .AddColumn("values").AsString(1000).WithDefaultValue("");

            // Backticks quote values, a reserved word in MySQL. Numbers are spliced in unquoted,
            // so the result is a JSON object keyed Coefficient1 through CalibrationCheck holding
            // the raw numbers, e.g. {"Coefficient1":1.2,"Coefficient2":1.4,...}.
            IfDatabase("mysql").Execute.Sql("UPDATE coefficient SET `values` = CONCAT('{\"Coefficient1\":',coefficient1,',\"Coefficient2\":',coefficient2,',\"Coefficient3\":',coefficient3,',\"AverageCoefficient\":',averagecoefficient,',\"Delta\":',delta,',\"CalibrationCheck\":',calibrationcheck,'}');");
            // The same object built with SQLite's || operator; SQLite also accepts backtick-quoted
            // names.
            IfDatabase("sqlite").Execute.Sql("UPDATE coefficient SET `values` = '{\"Coefficient1\":' || coefficient1 || ',\"Coefficient2\":' || coefficient2 || ',\"Coefficient3\":' || coefficient3 || ',\"AverageCoefficient\":' || averagecoefficient || ',\"Delta\":' || delta || ',\"CalibrationCheck\":' || calibrationcheck || '}';");

            // The drops come after the copy, since both UPDATE statements read these columns.
            Delete.Column("coefficient1").FromTable("coefficient");
            Delete.Column("coefficient2").FromTable("coefficient");
            Delete.Column("coefficient3").FromTable("coefficient");
            Delete.Column("averagecoefficient").FromTable("coefficient");
            Delete.Column("delta").FromTable("coefficient");
            Delete.Column("calibrationcheck").FromTable("coefficient");
        }

        public override void Down()
        {
            // The rebuilt columns are not filled from the values text.
            Alter.Table("coefficient")
                .AddColumn("coefficient1").AsDouble().NotNullable()
                .AddColumn("coefficient2").AsDouble().NotNullable()
                .AddColumn("coefficient3").AsDouble().NotNullable()
                .AddColumn("averagecoefficient").AsDouble().NotNullable()
                .AddColumn("delta").AsDouble().NotNullable()
                .AddColumn("calibrationcheck").AsDouble().NotNullable();

            Delete.Column("values").FromTable("coefficient");
            Delete.Column("calibrationtype").FromTable("coefficient");
        }
    }
}
