/*
 * Adds a flownumber column to scheduler and recodes actioncode so the flow choice moves out of it:
 * after Up, actioncode 0 with flownumber 0 or 1 replaces old codes 0 and 1, old 2 to 5 become 1 to
 * 4 on flow 1, and old 6 and 7 become 6 on flow 0 or 1. Down drops flownumber only.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(31)]
    public class M031AlterTableScheduler : Migration
    {
        public override void Up()
        {
            Alter
                .Table("scheduler")
                .AddColumn("flownumber")
                .AsInt32()
                .WithDefaultValue(-1);

            // The updates must run in this order: if the 2 to 5 shift ran before the code 1
            // update, rows moved from 2 to 1 would be caught again and become 0. Codes outside 0
            // to 7 keep flownumber -1.
            Execute.Sql("UPDATE scheduler SET actioncode = 0, flownumber = 0 WHERE actioncode = 0;");
            Execute.Sql("UPDATE scheduler SET actioncode = 0, flownumber = 1 WHERE actioncode = 1;");
            Execute.Sql("UPDATE scheduler SET actioncode = actioncode - 1, flownumber = 1 WHERE actioncode BETWEEN 2 AND 5;");
            Execute.Sql("UPDATE scheduler SET actioncode = 6, flownumber = 0 WHERE actioncode = 6;");
            Execute.Sql("UPDATE scheduler SET actioncode = 6, flownumber = 1 WHERE actioncode = 7;");
        }

        public override void Down()
        {
            Delete
                .Column("flownumber")
                .FromTable("scheduler");
        }
    }
}
