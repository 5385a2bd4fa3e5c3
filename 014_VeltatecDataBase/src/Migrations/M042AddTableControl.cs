/*
 * Migration 42 creates the control table and its child table controlconcentration, each with a
 * Guid primary key and every column non-nullable. A control row holds two chromatogram ids, a
 * mixture id, a pass flag, an atmosphere pressure and a flow number. Each controlconcentration row
 * points to its control through controlid, which is indexed but not declared as a foreign key.
 * Down drops both indexes first and then the tables, child before parent.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(42)]
    public class M042AddTableControl : Migration
    {
        public override void Up()
        {
            Create.Table("control")
                .WithColumn("id")
                    .AsGuid().NotNullable().PrimaryKey()
                .WithColumn("created")
                    .AsDateTime().NotNullable()
                .WithColumn("isok")
                    .AsBoolean().NotNullable()
                .WithColumn("chromatogramid1")
                    .AsGuid().NotNullable()
                .WithColumn("chromatogramid2")
                    .AsGuid().NotNullable()
                .WithColumn("mixtureid")
                    .AsGuid().NotNullable()
                .WithColumn("atmospherepressure")
                    .AsDouble().NotNullable()
                .WithColumn("flownumber")
                    .AsInt32().NotNullable();
            // A descending index on created supports queries ordered newest first.
            Create
                .Index("IDX_CONTROLCREATED")
                .OnTable("control")
                .OnColumn("created").Descending();

            Create.Table("controlconcentration")
                .WithColumn("id")
                    .AsGuid().NotNullable().PrimaryKey()
                .WithColumn("controlid")
                    .AsGuid().NotNullable()
                .WithColumn("nameid")
                    .AsString().NotNullable()
                .WithColumn("concentration1")
                    .AsDouble().NotNullable()
                .WithColumn("concentration2")
                    .AsDouble().NotNullable()
                .WithColumn("averageconcentration")
                    .AsDouble().NotNullable()
                .WithColumn("deltaconcentration")
                    .AsDouble().NotNullable()
                .WithColumn("deltamixture")
                    .AsDouble().NotNullable()
                .WithColumn("maxdeltaconcentration")
                    .AsDouble().NotNullable()
                .WithColumn("maxdeltamixture")
                    .AsDouble().NotNullable()
                .WithColumn("isok")
                    .AsBoolean().NotNullable();
            // This index lets the concentration rows of one control be found by controlid.
            Create
                .Index("IDX_CONTROLID")
                .OnTable("controlconcentration")
                .OnColumn("controlid");
        }

        public override void Down()
        {
            Delete.Index("IDX_CONTROLCREATED").OnTable("control");
            Delete.Index("IDX_CONTROLID").OnTable("controlconcentration");
            Delete.Table("controlconcentration");
            Delete.Table("control");
        }
    }
}
