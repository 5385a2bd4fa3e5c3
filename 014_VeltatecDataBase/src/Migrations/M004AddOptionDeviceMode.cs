/*
 * Adds one row to the option table on upgrade and deletes it on rollback. Both steps build the row
 * name the same way, so they reach the same row. The value -1 is stored as text.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(4)]
    public class M004AddOptionDeviceMode : Migration
    {
        public override void Up()
        {
            InsertOption("Veltatec", "DeviceMode", "-1");
        }

        public override void Down()
        {
            RemoveOption("Veltatec", "DeviceMode");
        }

        /// <summary>
        /// The key is prefix and name joined, e.g. "Veltatec" + "DeviceMode" gives
        /// "VeltatecDeviceMode".
        /// </summary>
        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            Insert.IntoTable("option").Row(new { id = System.Guid.NewGuid(), name = prefix + nameOption, value = valueOption });
        }

        /// <summary>
        /// Builds the same prefix + name key as InsertOption, so "Veltatec" and "DeviceMode" reach
        /// the row inserted by Up.
        /// </summary>
        private void RemoveOption(string prefix, string nameOption)
        {
            // The delete matches on name alone, so Up's random id isn't needed to find the row,
            // and any row with that name is removed.
            Delete.FromTable("option").Row(new { name = prefix + nameOption });
        }
    }
}
