/*
 * Migration 41 adds two double columns, width05h and platescount, to the peak table, each
 * defaulting to 0 so existing rows get a value; Down drops both.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(41)]
    public class M041AlterTablePeak : Migration
    {
        public override void Up()
        {
            Alter.Table("peak")
                .AddColumn("width05h")
                .AsDouble()
                .WithDefaultValue(0);
            Alter.Table("peak")
                .AddColumn("platescount")
                .AsDouble()
                .WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column("width05h").FromTable("peak");
            Delete.Column("platescount").FromTable("peak");
        }
    }
}
