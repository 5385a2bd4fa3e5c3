/*
 * Adds the option row WebRoundPCPGOST with value True in Up and deletes it by name in Down, using
 * the same prefix-plus-name helpers as migration 53.
 */
using System;

using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// вставляется новая опция "WebRoundPCPGOST" в таблицу option
    /// </summary>
    [Migration(54)]
    public class M054InsertOptionWebRoundPCPGOST : Migration
    {
        public override void Up()
        {
            InsertOption("Web", "RoundPCPGOST", "True");
        }

        public override void Down()
        {
            RemoveOption("Web", "RoundPCPGOST");
        }

        void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // Web and RoundPCPGOST join to WebRoundPCPGOST; the value is stored as the text True.
            Insert.IntoTable("option")
                .Row(new
                {
                    Id = Guid.NewGuid(),
                    Name = $"{prefix}{nameOption}",
                    Value = valueOption
                });
        }

        void RemoveOption(string prefix, string nameOption)
        {
            // Matches by Name alone, so every row with that name is removed.
            Delete.FromTable("option")
                .Row(new { Name = $"{prefix}{nameOption}" });
        }
    }
}
