/*
 * Up adds an index named IDX_OPTIONNAME on option.name, the column option rows are looked up and
 * deleted by; Down drops it by name.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(29)]
    public class M029UpdateOption : Migration
    {
        public override void Up()
        {
            Create
                .Index("IDX_OPTIONNAME")
                .OnTable("option")
                .OnColumn("name");
        }

        public override void Down()
        {
            Delete
                .Index("IDX_OPTIONNAME")
                .OnTable("option");
        }
    }
}
