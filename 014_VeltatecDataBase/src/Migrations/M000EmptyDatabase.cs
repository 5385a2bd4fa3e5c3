/*
 * Registers migration version 0, whose Up and Down change nothing in the schema.
 */
namespace Veltatec.DataBase.Migrations
{
    using FluentMigrator;

    [Migration(0)]
    public class M000EmptyDatabase : Migration
	{
        public override void Up()
        {
        }

        public override void Down()
        {
        }
    }
}
