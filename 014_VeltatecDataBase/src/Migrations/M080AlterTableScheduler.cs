/*
 * Adds two boolean flags to scheduler, so existing rows get isactive true and issequential false
 * from the defaults; Down drops both columns.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(80)]
    public class M080AlterTableScheduler : Migration
    {
        public override void Up()
        {
            Alter.Table("scheduler").AddColumn("isactive").AsBoolean().WithDefaultValue(true);
            Alter.Table("scheduler").AddColumn("issequential").AsBoolean().WithDefaultValue(false);
        }

        public override void Down()
        {
            Delete.Column("isactive").FromTable("scheduler");
            Delete.Column("issequential").FromTable("scheduler");
        }
    }
}
