/*
 * Removes the startup options CalibrationTime and LastCalibrationDate and adds PurgeTimeEx with
 * value "0"; Down restores the first two with empty-string values and removes PurgeTimeEx. Names
 * are stored as prefix plus name, for example StartupPurgeTimeEx, and deletion matches that exact
 * name.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(33)]
    public class M033AlterOptionStartup : Migration
    {
        public override void Up()
        {
            RemoveOption("Startup", "CalibrationTime");
            RemoveOption("Startup", "LastCalibrationDate");
            InsertOption("Startup", "PurgeTimeEx", "0");
        }

        public override void Down()
        {
            InsertOption("Startup", "CalibrationTime", "");
            InsertOption("Startup", "LastCalibrationDate", "");
            RemoveOption("Startup", "PurgeTimeEx");
        }

        /// <summary>
        /// Each call adds a new row with a fresh Guid id; a null prefix stores the name alone.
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

        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option").Row(new
            {
                name = prefix == null ? nameOption : prefix + nameOption
            });
        }
    }
}
