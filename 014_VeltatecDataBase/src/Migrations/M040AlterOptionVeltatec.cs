/*
 * Migration 40 removes the VeltatecDeviceMode option on Up. Down writes it back with the value
 * "-1", and builds the key the same way, so it matches the one Up deleted.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
    [Migration(40)]
    public class M040AlterOptionVeltatec : Migration
    {
        public override void Up()
        {
            RemoveOption("Veltatec", "DeviceMode");
        }

        public override void Down()
        {
            // The value is passed as the string "-1", like every other option value.
            InsertOption("Veltatec", "DeviceMode", "-1");
        }

        /// <summary>
        /// Rows are stored under prefix plus option name, e.g. "VeltatecDeviceMode", with a new Guid
        /// id.
        /// </summary>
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
            // Matches on name only, so each row with that key is removed whatever its id or value.
            Delete.FromTable("option")
                .Row(new { name = prefix + nameOption });
        }
    }
}
