/*
 * Migration 64 adds component grouping. The componentgroup table holds named groups, and
 * componentgrouppeak holds nameid strings, each tied to a group id that gets its own index. Peak
 * gains a nullable componentgroupid column, and the option WebHideGroupedComponents is inserted as
 * "True". Down removes the peak column, the index, both tables and the option.
 */
using System;
using FluentMigrator;
using FluentMigrator.Builders.Insert;

namespace Veltatec.DataBase.Migrations
{
    [Migration(64)]
    public class M064AddTableGroup : Migration
    {
        public override void Up()
        {
            Create.Table("componentgroup").
                WithColumn("id").AsGuid().NotNullable().PrimaryKey(). // Guid
                WithColumn("name").AsString().NotNullable().            // string
                WithColumn("nameid").AsString().NotNullable();          // string
            ; // componentgroup

            // componentgrouppeak points to componentgroup only through its componentgroupid value.
            // No foreign key is declared, so the database does not check that the referenced group
            // exists.
            Create.Table("componentgrouppeak").
                WithColumn("id").AsGuid().NotNullable().PrimaryKey().   // Guid
                WithColumn("componentgroupid").AsGuid().NotNullable().  // Guid
                WithColumn("nameid").AsString().NotNullable();          // string
            ; // componentgrouppeak

            // The index speeds up finding every componentgrouppeak row for a given group.
            Create.Index("IDX_COMPONENTGROUPID").OnTable("componentgrouppeak").OnColumn("componentgroupid");

            // The column is nullable, so existing peaks and peaks in no group can leave it empty.
            Alter.Table("peak"). // table
            AddColumn("componentgroupid").AsGuid().Nullable(); // Guid

            InsertOption("Web", "HideGroupedComponents", "True");
        }

        public override void Down()
        {
            Delete.Column("componentgroupid").FromTable("peak");

            // The index is dropped before its table. Both group tables are dropped only after peak
            // has lost its componentgroupid column.
            Delete.Index("IDX_COMPONENTGROUPID").OnTable("componentgrouppeak");
            Delete.Table("componentgrouppeak"); // componentgrouppeak
            Delete.Table("componentgroup"); // componentgroup

            RemoveOption("Web", "HideGroupedComponents");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option").Row(new { Id = Guid.NewGuid(), Name = prefix + nameOption, Value = valueOption });
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option").Row(new { Name = prefix + nameOption });
        }
    }
}
