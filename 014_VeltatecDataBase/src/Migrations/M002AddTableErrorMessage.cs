/*
 * Creates the errormessage table, each row having a Guid key, a date and two integer codes. It
 * also adds a descending index on the date; Down removes both.
 */
using FluentMigrator;
using System;
using System.Linq;

namespace Veltatec.DataBase.Migrations
{
    [Migration(2)]
    public class M002AddTableErrorMessage : Migration
    {
        public override void Up()
        {
            Create.Table("errormessage")
                .WithColumn("id").AsGuid().NotNullable().PrimaryKey()
                .WithColumn("errordate").AsDateTime().NotNullable()
                .WithColumn("errortype").AsInt32().NotNullable()
                .WithColumn("errorcode").AsInt32().NotNullable();

            // A descending index keeps entries ordered from the newest errordate first.
            Create.Index("IDX_ERRORDATE")
                .OnTable("errormessage").OnColumn("errordate").Descending();
        }

        public override void Down()
        {
            // The index is dropped before its table, reversing the order Up created them in.
            Delete.Index("IDX_ERRORDATE").OnTable("errormessage");
            Delete.Table("errormessage");
        }
    }
}
