/*
 * Migration 65 adds calibrationtype (int, default 0) and ismanual (bool, default false) to
 * relativeresponsetable. It also replaces the numeric factor in relativeresponsefactor with JSON
 * text held in a new values column of up to 1000 characters. The data must be copied into values
 * before factor is dropped.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(65)]
    public class M065AlterRelRespTables : Migration
    {
        public override void Up()
        {
            Alter.Table("relativeresponsetable").// table
            AddColumn("calibrationtype").AsInt32().NotNullable().WithDefaultValue(0); // int

            Alter.Table("relativeresponsetable").// table
            AddColumn("ismanual").AsBoolean().NotNullable().WithDefaultValue(false); // bool

            Alter.Table("relativeresponsefactor").// values custom factors
            AddColumn("values").AsString(1000).WithDefaultValue(""); // string

            // Each row's factor becomes a JSON object with FactorK set to the old factor and
            // MultiplierK set to 1.0. For example, factor 2.5 gives FactorK 2.5 and MultiplierK
            // 1.0. Only the statement matching the running database type executes.
            IfDatabase("mysql").Execute.Sql("UPDATE relativeresponsefactor SET `values` = CONCAT('{\"FactorK\":',factor,',\"MultiplierK\":',1.0,'}');");
            IfDatabase("sqlite").Execute.Sql("UPDATE relativeresponsefactor SET `values` = '{\"FactorK\":' || factor || ',\"MultiplierK\":' || 1.0 || '}';");

            Delete.Column("factor").FromTable("relativeresponsefactor"); // double
        }

        public override void Down()
        {
            // Down recreates factor as a non-nullable double with no default. It then drops values
            // without copying FactorK back into factor.
            Alter.Table("relativeresponsefactor").// values custom factors
            AddColumn("factor").AsDouble().NotNullable(); // double

            Delete.Column("values").FromTable("relativeresponsefactor"); // string

            Delete.Column("ismanual").FromTable("relativeresponsetable"); // bool
            Delete.Column("calibrationtype").FromTable("relativeresponsetable"); // int
        }
    }
}
