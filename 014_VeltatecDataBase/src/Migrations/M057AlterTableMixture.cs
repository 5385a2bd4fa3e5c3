/*
 * Migration 57 reworks the mixture table. Up changes isactive to a 32-bit integer and adds the
 * double columns ro and hmoln, both defaulting to 0. Down turns isactive back into a boolean and
 * drops both new columns.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(57)]
    public class M057AlterTableMixture : Migration
    {
        public override void Up()
        {
            Alter.Table("mixture").// table
                   AlterColumn("isactive").AsInt32(); // int

            Alter.Table("mixture"). // mixture
            AddColumn("ro").AsDouble().WithDefaultValue(0); // double

            Alter.Table("mixture"). // mixture
            AddColumn("hmoln").AsDouble().WithDefaultValue(0); // double
        }

        public override void Down()
        {
            Alter.Table("mixture").// table
                   AlterColumn("isactive").AsBoolean(); // bool

            Delete.Column("ro").FromTable("mixture");
            Delete.Column("hmoln").FromTable("mixture");
        }
    }
}
