/*
 * Creates the scheduler table, keyed by a GUID id. It stores five time fields (minute, hour, day
 * of month, month and day of week) twice each, once as an Int64 and once as a string, plus an
 * Int32 action code. Every column is NOT NULL, so an insert must supply all twelve.
 */
using FluentMigrator;
using FluentMigrator.Builders.Create.Table;

namespace Veltatec.DataBase.Migrations
{
    [MigrationAttribute(11)]
    public class M011AddTableScheduler : Migration
    {
        public override void Up()
        {
            Create.Table("scheduler")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("minute").AsInt64().NotNullable()
                .WithColumn("hour").AsInt64().NotNullable()
                .WithColumn("dayofmonth").AsInt64().NotNullable()
                .WithColumn("month").AsInt64().NotNullable()
                .WithColumn("dayofweek").AsInt64().NotNullable()
                .WithColumn("minutestr").AsString().NotNullable()
                .WithColumn("hourstr").AsString().NotNullable()
                .WithColumn("dayofmonthstr").AsString().NotNullable()
                .WithColumn("monthstr").AsString().NotNullable()
                .WithColumn("dayofweekstr").AsString().NotNullable()
                .WithColumn("actioncode").AsInt32().NotNullable();
        }

        public override void Down()
        {
            // Dropping the table also removes every stored schedule row.
            Delete.Table("scheduler");
        }
    }
}
