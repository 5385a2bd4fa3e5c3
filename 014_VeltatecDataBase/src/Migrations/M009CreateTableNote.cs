/*
 * Creates the note table, keyed by a GUID id, with a code, language, title and message that are
 * all required, and a descending index on code.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [MigrationAttribute(9)]
    public class M009CreateTableNote : Migration
    {
        public override void Up()
        {
            Create.Table("note")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("code").AsInt32().NotNullable()
                .WithColumn("language").AsString().NotNullable()
                .WithColumn("title").AsString().NotNullable()
                .WithColumn("message").AsString().NotNullable();

            Create
                .Index("IDX_NOTECODE")
                .OnTable("note")
                .OnColumn("code").Descending();
        }

        public override void Down()
        {
            // The index is dropped before its table, reversing the order in which Up created them.
            Delete.Index("IDX_NOTECODE").OnTable("note");
            Delete.Table("note");
        }
    }
}
