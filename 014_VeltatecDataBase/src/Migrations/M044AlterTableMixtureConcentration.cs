/*
 * Migration 44 renames column calibrationmixtureid to mixtureid on mixtureconcentration, a table
 * name that exists only after migration 43; Down renames it back.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(44)]
    public class M044AlterTableMixtureConcentration : Migration
    {
        public override void Up()
        {
            Rename.Column("calibrationmixtureid")
                .OnTable("mixtureconcentration")
                .To("mixtureid");
        }

        public override void Down()
        {
            Rename.Column("mixtureid")
                .OnTable("mixtureconcentration")
                .To("calibrationmixtureid");
        }
    }
}
