/*
 * Adds two option rows under the Processes prefix on upgrade and deletes them by name on rollback.
 * The values are stored as text, as in migration 4.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(5)]
    public class M005AddOptionProcesses : Migration
    {
        public override void Up()
        {
            InsertOption("Processes", "IsExit", "false");
            InsertOption("Processes", "LastPingDate", "");
        }

        public override void Down()
        {
            RemoveOption("Processes", "IsExit");
            RemoveOption("Processes", "LastPingDate");
        }

        /// <summary>
        /// Joins prefix and name, e.g. "Processes" + "IsExit" gives "ProcessesIsExit", and gives
        /// the row a fresh Guid id.
        /// </summary>
        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option").Row(new { id = System.Guid.NewGuid(), name = prefix + nameOption, value = valueOption });
        }

        /// <summary>
        /// Matches on the joined name alone, so it reaches the row Up inserted without knowing its
        /// generated id.
        /// </summary>
        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option").Row(new { name = prefix + nameOption });
        }
    }
}
