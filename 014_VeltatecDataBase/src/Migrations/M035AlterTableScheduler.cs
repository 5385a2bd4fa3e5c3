/*
 * Adds a 64-bit integer column second and a string column secondstr to scheduler, with defaults 0
 * and "0" that fill existing rows, then marks both not nullable; Down drops both columns.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(35)]
    public class M035AlterTableScheduler : Migration
    {
        public override void Up()
        {
            Alter
                .Table("scheduler")
                .AddColumn("second")
                .AsInt64()
                .WithDefaultValue(0);

            Alter
                .Table("scheduler")
                .AddColumn("secondstr")
                .AsString()
                .WithDefaultValue("0");

            // Tightened only after the defaults have filled every existing row, so no row is NULL
            // when the constraint is applied.
            Alter
                .Table("scheduler")
                .AlterColumn("second")
                .AsInt64()
                .NotNullable();

            Alter
                .Table("scheduler")
                .AlterColumn("secondstr")
                .AsString()
                .NotNullable();
        }

        public override void Down()
        {
            Delete
                .Column("second")
                .FromTable("scheduler");

            Delete
                .Column("secondstr")
                .FromTable("scheduler");
        }
    }
}
