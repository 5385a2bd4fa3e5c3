/*
 * Removes the startup options AnalysisFlow1, AnalysisFlow2 and CalibrationFlow; Down inserts them
 * again with values "0", "1" and "2". Names are stored as prefix plus name, for example
 * StartupCalibrationFlow, and removing deletes every row with that exact name.
 */
using System;
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(32)]
    public class M032DropOptionStartupFlow : Migration
    {
        public override void Up()
        {
            RemoveOption("Startup", "AnalysisFlow1");
            RemoveOption("Startup", "AnalysisFlow2");
            RemoveOption("Startup", "CalibrationFlow");
        }

        public override void Down()
        {
            InsertOption("Startup", "AnalysisFlow1", "0");
            InsertOption("Startup", "AnalysisFlow2", "1");
            InsertOption("Startup", "CalibrationFlow", "2");
        }

        /// <summary>
        /// A null prefix stores the bare name; each call adds a new row with a fresh Guid id.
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
