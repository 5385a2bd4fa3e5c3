/*
 * Adds composite and single-column indexes to the peak, property and chromatogram tables. Each
 * statement goes through FluentMigrator's IfDatabase filter, so only the block for the running
 * provider executes. The MySQL block reuses one index name on three tables, which MySQL allows
 * because index names are scoped per table. The SQLite block adds the table name to each index
 * name, since SQLite keeps all index names in one namespace per database. Down drops the same
 * names per engine.
 */
using FluentMigrator;
using System;
using System.Linq;

namespace Veltatec.DataBase.Migrations
{
    [Migration(78)]
    public class M078AddIndices : Migration
    {
        public override void Up()
        {
            // Column order decides which prefixes the index can serve: assaytype alone, assaytype
            // with assaydate, and so on. assaydate is stored descending, so a date range within
            // one type can be read newest first.
            IfDatabase("mysql").Create.Index("IDX_FOR_MIDDLE").OnTable("peak")
                .OnColumn("assaytype").Ascending()
                .OnColumn("assaydate").Descending()
                .OnColumn("flownumber").Ascending()
                .OnColumn("ismassconcentration").Ascending();
            // No sort direction is given, so the provider's default order applies to nameid.
            IfDatabase("mysql").Create.Index("IDX_NAMEID").OnTable("peak")
                .OnColumn("nameid");
            IfDatabase("mysql").Create.Index("IDX_FOR_MIDDLE").OnTable("property")
                .OnColumn("assaytype").Ascending()
                .OnColumn("assaydate").Descending()
                .OnColumn("flownumber").Ascending()
                .OnColumn("ismassconcentration").Ascending();
            IfDatabase("mysql").Create.Index("IDX_FOR_MIDDLE").OnTable("chromatogram")
                .OnColumn("assaytype").Ascending()
                .OnColumn("assaydate").Descending()
                .OnColumn("flownumber").Ascending()
                .OnColumn("ismassconcentration").Ascending();

            // Mirrors the MySQL block column for column; only the index names differ.
            IfDatabase("sqlite").Create.Index("IDX_FOR_MIDDLE_PEAK").OnTable("peak")
                .OnColumn("assaytype").Ascending()
                .OnColumn("assaydate").Descending()
                .OnColumn("flownumber").Ascending()
                .OnColumn("ismassconcentration").Ascending();
            IfDatabase("sqlite").Create.Index("IDX_NAMEID_PEAK").OnTable("peak")
                .OnColumn("nameid");
            IfDatabase("sqlite").Create.Index("IDX_FOR_MIDDLE_PROPERTY").OnTable("property")
                .OnColumn("assaytype").Ascending()
                .OnColumn("assaydate").Descending()
                .OnColumn("flownumber").Ascending()
                .OnColumn("ismassconcentration").Ascending();
            IfDatabase("sqlite").Create.Index("IDX_FOR_MIDDLE_CHROMATOGRAM").OnTable("chromatogram")
                .OnColumn("assaytype").Ascending()
                .OnColumn("assaydate").Descending()
                .OnColumn("flownumber").Ascending()
                .OnColumn("ismassconcentration").Ascending();
        }

        /// <summary>
        /// Each Delete must name the same index and table that Up created for that engine, or the
        /// rollback fails there.
        /// </summary>
        public override void Down()
        {
            IfDatabase("mysql").Delete.Index("IDX_FOR_MIDDLE").OnTable("peak");
            IfDatabase("mysql").Delete.Index("IDX_NAMEID").OnTable("peak");
            IfDatabase("mysql").Delete.Index("IDX_FOR_MIDDLE").OnTable("property");
            IfDatabase("mysql").Delete.Index("IDX_FOR_MIDDLE").OnTable("chromatogram");

            IfDatabase("sqlite").Delete.Index("IDX_FOR_MIDDLE_PEAK").OnTable("peak");
            IfDatabase("sqlite").Delete.Index("IDX_NAMEID_PEAK").OnTable("peak");
            IfDatabase("sqlite").Delete.Index("IDX_FOR_MIDDLE_PROPERTY").OnTable("property");
            IfDatabase("sqlite").Delete.Index("IDX_FOR_MIDDLE_CHROMATOGRAM").OnTable("chromatogram");
        }
    }
}
