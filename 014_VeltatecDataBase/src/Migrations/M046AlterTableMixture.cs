/*
 * Migration 46 adds a boolean isactiveforcontrol column to the mixture table, with default false
 * for existing rows; Down drops it again.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(46)]
    public class M046AlterTableMixture : Migration
    {
        public override void Up()
        {
            Alter.Table("mixture")
                .AddColumn("isactiveforcontrol")
                .AsBoolean()
                .WithDefaultValue(false);
        }

        public override void Down()
        {
            Delete.Column("isactiveforcontrol").FromTable("mixture");
        }
    }
}
