/*
 * Up deletes every option row whose name starts with WebIsView; option is backtick-quoted, and
 * Down restores nothing.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(26)]
    public class M026DropOptionWebIsViews : Migration
    {
        public override void Up()
        {
            Execute.Sql("DELETE FROM `option` WHERE `name` LIKE 'WebIsView%';");
        }

        public override void Down()
        {

        }
    }
}
