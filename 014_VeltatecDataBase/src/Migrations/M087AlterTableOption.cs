/*
 * Widens option.value from a 255-character string to TEXT; Down narrows it back to length 255.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(87)]
    public class M087AlterTableOption : Migration
    {
        public override void Up()
        {
            Alter.Table("option").AlterColumn("value").AsCustom("TEXT");
        }

        public override void Down()
        {

            Alter.Table("option").AlterColumn("value").AsString(255);
        }
    }

}
