/*
 * Adds a nullable parameters column to scheduler declared by raw type name, so every engine
 * receives TEXT; Down drops it.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
    [Migration(83)]
    public class M083AlterTableScheduler : Migration
    {
        public override void Up()
        {
            Alter.Table("scheduler").AddColumn("parameters").AsCustom("TEXT").Nullable();
        }

        public override void Down()
        {
            Delete.Column("parameters").FromTable("scheduler");
        }
    }
}
