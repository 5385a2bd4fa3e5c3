/*
 * Migration 47 adds a double column rjmax to the peak table, defaulting to 0 so existing peaks get
 * a value; Down drops it.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(47)]
    public class M047AlterPeakAddRjmax : Migration
    {
        public override void Up()
        {
            Alter.Table("peak")
                .AddColumn("rjmax")
                .AsDouble()
                .WithDefaultValue(0d);
        }

        public override void Down()
        {
            Delete.Column("rjmax").FromTable("peak");
        }
    }
}
