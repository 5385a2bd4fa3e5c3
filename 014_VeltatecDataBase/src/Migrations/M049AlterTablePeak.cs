/*
 * Migration 49 adds a non-null int column relativecoefficient to peak. The default 0 fills
 * existing rows so the constraint can hold, and Down drops the column.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(49)]
    public class M049AlterTablePeak : Migration
    {
        public override void Up()
        {
            Alter.Table("peak")
                .AddColumn("relativecoefficient")
                .AsInt32()
                .NotNullable()
                .WithDefaultValue(0);
        }

        public override void Down()
        {
            Delete.Column("relativecoefficient").FromTable("peak");
        }
    }
}
