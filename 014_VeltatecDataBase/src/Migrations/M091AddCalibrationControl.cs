/*
 * Version 91 adds an iscontrolfailed flag to calibration and creates two tables for calibration
 * controls and per-coefficient results, each keyed by a GUID id; Down undoes all three changes.
 */
namespace Veltatec.DataBase.Migrations
{
    using FluentMigrator;

    [Migration(91)]
    public class M091AddCalibrationControl : Migration
    {
        public override void Up()
        {
            // The false default gives calibration rows that exist before this migration a value
            // for the new NOT NULL flag.
            Alter.Table("calibration")
                .AddColumn("iscontrolfailed")
                .AsBoolean()
                .NotNullable()
                .WithDefaultValue(false);

            // mixturechromatograms uses AsCustom("TEXT"), so the database receives the literal
            // type name TEXT rather than a provider-mapped string type.
            Create.Table("calibrationcontrol")
                .WithColumn("id")
                .AsGuid()
                .NotNullable()
                .PrimaryKey()
                .WithColumn("calibrationid")
                .AsGuid()
                .NotNullable()
                .WithColumn("calibrationdate")
                .AsDateTime()
                .NotNullable()
                .WithColumn("flownumber")
                .AsInt32()
                .NotNullable()
                .WithColumn("created")
                .AsDateTime()
                .NotNullable()
                .WithColumn("isok")
                .AsBoolean()
                .NotNullable()
                .WithColumn("mixturechromatograms")
                .AsCustom("TEXT")
                .WithColumn("formula")
                .AsInt32()
                .NotNullable();

            // calibrationcontrolid is a plain GUID column, and this migration declares no foreign
            // key or index on it.
            Create.Table("calibrationcontrolcoefficient")
                .WithColumn("id")
                .AsGuid()
                .NotNullable()
                .PrimaryKey()
                .WithColumn("calibrationcontrolid")
                .AsGuid()
                .NotNullable()
                .WithColumn("isok")
                .AsBoolean()
                .NotNullable()
                .WithColumn("nameid")
                .AsString()
                .WithColumn("formula")
                .AsInt32()
                .NotNullable()
                .WithColumn("values")
                .AsCustom("TEXT")
                .WithColumn("mixturechromatograms")
                .AsCustom("TEXT");
        }

        public override void Down()
        {
            Delete.Column("iscontrolfailed").FromTable("calibration");
            // This migration declares no foreign keys between these tables, so the two drops can
            // run in either order.
            Delete.Table("calibrationcontrol");
            Delete.Table("calibrationcontrolcoefficient");
        }
    }
}
