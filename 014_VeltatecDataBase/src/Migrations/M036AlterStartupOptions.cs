/*
 * Migration 36 deletes the StartupChannelCount option row on Up, and Down inserts it again with
 * the value "2". Option rows are found by name alone, and the name is the prefix joined to the
 * option name.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
    [Migration(36)]
    public class M036AlterStartupOptions : Migration
    {
        public override void Up()
        {
            RemoveOption("Startup", "ChannelCount");
        }

        public override void Down()
        {
            InsertOption("Startup", "ChannelCount", "2");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option").Row(new
            {
                id = Guid.NewGuid(),
                name = prefix + nameOption,
                value = valueOption
            });
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            // Deletes every option row whose name equals the joined key. If no row matches,
            // nothing is deleted.
            Delete.FromTable("option")
                .Row(new { name = prefix + nameOption});
        }
    }
}
