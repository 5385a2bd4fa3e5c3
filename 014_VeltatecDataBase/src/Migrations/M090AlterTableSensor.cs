/*
 * Version 90 adds three zero-defaulted numeric columns to the sensor table, and Down drops them
 * again.
 */
namespace Veltatec.DataBase.Migrations
{
    using FluentMigrator;

    [Migration(90)]
    public class M090AlterTableSensor : Migration
    {
        public override void Up()
        {
            // The defaults let these NOT NULL columns be added to existing rows, each of which
            // receives zero.
            Alter.Table("sensor")
                .AddColumn("safezonetype").AsInt32().NotNullable().WithDefaultValue(0)
                .AddColumn("setpoint").AsDouble().NotNullable().WithDefaultValue(0d)
                .AddColumn("setpoint2").AsDouble().NotNullable().WithDefaultValue(0d);
        }

        public override void Down()
        {
            Delete.Column("safezonetype").FromTable("sensor");
            Delete.Column("setpoint").FromTable("sensor");
            Delete.Column("setpoint2").FromTable("sensor");
        }
    }
}
