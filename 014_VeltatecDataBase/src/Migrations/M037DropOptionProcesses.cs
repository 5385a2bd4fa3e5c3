/*
 * Migration 37 runs raw SQL that deletes the option rows named LastPingDate and IsExit; its Down
 * is empty.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(37)]
    public class M037DropOptionProcesses : Migration
    {
        public override void Up()
        {
            Execute.Sql(@"DELETE FROM `option` WHERE `name` = 'LastPingDate' OR `name` = 'IsExit';");
        }

        public override void Down()
        {
        }
    }
}
