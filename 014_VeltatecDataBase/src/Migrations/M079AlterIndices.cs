/*
 * Drops the single-column assaydate index on chromatogram and rebuilds the intervention date index
 * on two columns, newest dates first with interventioncode ascending; Down restores both
 * single-column indexes.
 */
using FluentMigrator;
using System;
using System.Linq;

namespace Veltatec.DataBase.Migrations
{
    [Migration(79)]
    public class M079AlterIndices : Migration
    {
        public override void Up()
        {
            Delete.Index("IDX_ASSAYDATE").OnTable("chromatogram");
            Delete.Index("IDX_INTERVENTIONDATE").OnTable("intervention");
            // The old index is deleted first because a new index with the same name cannot be
            // created while it exists.
            Create.Index("IDX_INTERVENTIONDATE").OnTable("intervention")
                .OnColumn("interventiondate").Descending()
                .OnColumn("interventioncode").Ascending();
        }

        public override void Down()
        {
            Create.Index("IDX_ASSAYDATE").OnTable("chromatogram")
            .OnColumn("assaydate");
            Delete.Index("IDX_INTERVENTIONDATE").OnTable("intervention");
            Create.Index("IDX_INTERVENTIONDATE").OnTable("intervention")
                .OnColumn("interventiondate");
        }
    }
}
