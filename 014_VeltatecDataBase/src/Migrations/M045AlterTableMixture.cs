/*
 * Migration 45 adds a boolean isused column to the mixture table, defaulting to false for existing
 * rows; Down drops it.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(45)]
    public class M045AlterTableMixture : Migration
    {
        public override void Up()
        {
            Alter.Table("mixture")
                .AddColumn("isused")
                .AsBoolean()
                .WithDefaultValue(false);
        }

        public override void Down()
        {
            Delete.Column("isused").FromTable("mixture");
        }
    }
}
