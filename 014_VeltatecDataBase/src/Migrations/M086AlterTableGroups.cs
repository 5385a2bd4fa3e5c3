/*
 * Adds a non-null flownumber to componentgroup and componentgrouppeak and fills existing rows with
 * -1; Down drops the columns in reverse order.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(86)]
    public class M086AlterTableGroups : Migration
    {
        public override void Up()
        {
            Alter.Table("componentgroup").AddColumn("flownumber").AsInt32().NotNullable().WithDefaultValue(-1);
            Alter.Table("componentgrouppeak").AddColumn("flownumber").AsInt32().NotNullable().WithDefaultValue(-1);
        }

        public override void Down()
        {

            Delete.Column("flownumber").FromTable("componentgrouppeak");
            Delete.Column("flownumber").FromTable("componentgroup");
        }
    }

}
