/*
 * Swaps the single startup option CurrentFlow for two per-flow options, AnalysisFlow1 and
 * AnalysisFlow2, both starting at "0"; Down removes the two and restores CurrentFlow as "0".
 * Option names are the prefix glued directly to the name, so "Startup" plus "AnalysisFlow1" is
 * stored as StartupAnalysisFlow1.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(30)]
    public class M030AlterStartupOptions : Migration
    {
        public override void Up()
        {
            InsertOption("Startup", "AnalysisFlow1", "0");
            InsertOption("Startup", "AnalysisFlow2", "0");
            RemoveOption("Startup", "CurrentFlow");
        }

        public override void Down()
        {
            RemoveOption("Startup", "AnalysisFlow1");
            RemoveOption("Startup", "AnalysisFlow2");
            InsertOption("Startup", "CurrentFlow", "0");
        }

        /// <summary>
        /// Adds a row with a fresh Guid id; a null prefix stores the name alone. A name already
        /// present gets a second row.
        /// </summary>
        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option")
                .Row(new
                {
                    id = Guid.NewGuid(),
                    name = prefix == null ? nameOption : prefix + nameOption,
                    value = valueOption
                });
        }

        /// <summary>
        /// Deletes every option row whose name matches exactly.
        /// </summary>
        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option").Row(new
            {
                name = prefix == null ? nameOption : prefix + nameOption
            });
        }
    }
}
