/*
 * Migration 61 creates the intervention table. Each row holds a Guid key, a timestamp, an integer
 * code, non-null old and new double values, and an integer value type. A non-unique index is added
 * on the timestamp, and Down drops that index and then the table.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(61)]
    public class M061AddTableIntervention : Migration
    {
        public override void Up()
        {
            Create.Table("intervention").
                WithColumn("id").AsGuid().NotNullable().PrimaryKey().   // Guid
                WithColumn("interventiondate").AsDateTime().NotNullable().
                WithColumn("interventioncode").AsInt32().NotNullable().
                WithColumn("oldvalue").AsDouble().NotNullable().
                WithColumn("newvalue").AsDouble().NotNullable().
                WithColumn("interventionvaluetype").AsInt32().NotNullable();
                ; // intervention

            // Indexes interventiondate, so queries that filter or sort by date do not have to scan
            // the whole table.
            Create.Index("IDX_INTERVENTIONDATE").OnTable("intervention").OnColumn("interventiondate");
        }

        public override void Down()
        {
            // The index is removed first, before its table is dropped.
            Delete.Index("IDX_INTERVENTIONDATE").OnTable("intervention");

            Delete.Table("intervention");
        }
    }
}
