/*
 * Adds an integer flownumber column to mixture with existing rows defaulting to 0; Down removes
 * it.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(82)]
    public class M082AlterTableMixture : Migration
    {
        public override void Up()
        {
            Alter.Table("mixture").AddColumn("flownumber").AsInt32().WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column("flownumber").FromTable("mixture");
        }
    }
}
