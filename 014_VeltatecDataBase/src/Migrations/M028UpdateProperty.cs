/*
 * Up adds an index named IDX_PROPERTYCHROMATOGRAMID on property.chromatogramid so lookups of
 * properties by chromatogram can use it; Down drops that index by name.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(28)]
    public class M028UpdateProperty : Migration
    {
        public override void Up()
        {
            Create
                .Index("IDX_PROPERTYCHROMATOGRAMID")
                .OnTable("property")
                .OnColumn("chromatogramid");
        }

        public override void Down()
        {
            Delete.Index("IDX_PROPERTYCHROMATOGRAMID").OnTable("property");
        }
    }
}
