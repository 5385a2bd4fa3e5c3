/*
 * Migration 68 creates tables for component transformations and external parameter sources, adds
 * raw-value and transformation columns to peak and chromatogram, and adds one Web option. Existing
 * peaks are backfilled so their raw columns equal their current concentration values and they are
 * marked as untransformed. Down drops the added columns and both tables, then deletes the option
 * using the same name that InsertOption built.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(68)]
    public class M068AddComponentTransformations : Migration
    {
        public override void Up()
        {
            // flownumber falls back to -1 when an insert leaves it out, and every other column in
            // this table must be given a value.
            this.Create.Table("componenttransformation")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("created").AsDateTime().NotNullable()
                .WithColumn("transformationformula").AsInt32().NotNullable()
                .WithColumn("flownumber").AsInt32().NotNullable().WithDefaultValue(-1)
                .WithColumn("nameids").AsString().NotNullable()
                .WithColumn("parametersbinding").AsString(1024).NotNullable()
                .WithColumn("isactive").AsBoolean().NotNullable();

            // One row holds both TCP settings (host, port) and serial RTU settings, and every
            // column is not-nullable. A source of either kind therefore has to store values in the
            // other kind's columns as well.
            this.Create.Table("externalparametersource")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("name").AsString().NotNullable()
                .WithColumn("sourcetype").AsInt32().NotNullable()
                .WithColumn("slaveid").AsInt32().NotNullable()
                .WithColumn("tcphost").AsString().NotNullable()
                .WithColumn("tcpport").AsInt32().NotNullable()
                .WithColumn("rtucomport").AsString().NotNullable()
                .WithColumn("rtucombaudrate").AsInt32().NotNullable()
                .WithColumn("rtucomdatabits").AsInt32().NotNullable()
                .WithColumn("rtucomparity").AsInt32().NotNullable()
                .WithColumn("rtucomstopbits").AsInt32().NotNullable()
                .WithColumn("byteorder").AsInt32().NotNullable()
                .WithColumn("readtimeout").AsInt32().NotNullable()
                .WithColumn("registertype").AsInt32().NotNullable()
                .WithColumn("startaddress").AsInt32().NotNullable()
                .WithColumn("parametertype").AsInt32().NotNullable()
                .WithColumn("rs420valuemin").AsDouble().NotNullable()
                .WithColumn("rs420valuemax").AsDouble().NotNullable()
                .WithColumn("sensortype").AsInt32().NotNullable();

            // The three new peak columns are filled for existing rows by the updates that follow.
            this.Alter.Table("peak")
                .AddColumn("istransformed").AsBoolean().NotNullable()
                .AddColumn("rawconcentration").AsDouble().NotNullable()
                .AddColumn("rawuconcentration").AsDouble().NotNullable();

            // Copies each peak's current concentration into the raw column, so existing peaks keep
            // the value they already show as their raw value. WHERE 1 = 1 matches every row.
            this.Execute.Sql("UPDATE peak SET rawconcentration = concentration WHERE 1 = 1;");
            this.Execute.Sql("UPDATE peak SET rawuconcentration = uconcentration WHERE 1 = 1;");
            this.Execute.Sql("UPDATE peak SET istransformed = false WHERE 1 = 1;");

            this.Alter.Table("chromatogram")
                .AddColumn("transformationformula").AsInt32().NotNullable()
                .AddColumn("transformationparameters").AsString(1024).NotNullable();

            // Writes the option name WebShowTransformedComponentsRawValues with the value True.
            this.InsertOption("Web", "ShowTransformedComponentsRawValues", "True");
        }

        public override void Down()
        {
            this.Delete.Column("istransformed").FromTable("peak");
            this.Delete.Column("rawconcentration").FromTable("peak");
            this.Delete.Column("rawuconcentration").FromTable("peak");

            this.Delete.Column("transformationformula").FromTable("chromatogram");
            this.Delete.Column("transformationparameters").FromTable("chromatogram");

            this.Delete.Table("externalparametersource");
            this.Delete.Table("componenttransformation");

            // Deletes by the same joined name, so every option row with that name is removed.
            this.RemoveOption("Web", "ShowTransformedComponentsRawValues");
        }

        /// <summary>
        /// Each call inserts one row with a fresh Guid as its id.
        /// </summary>
        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            this.Insert.IntoTable("option")
                .Row(new {Id = Guid.NewGuid(), Name = $"{prefix}{nameOption}", Value = valueOption});
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            this.Delete.FromTable("option")
                .Row(new {Name = $"{prefix}{nameOption}"});
        }
    }
}
