/*
 * Migration 60 adds the option ReportDevice with an empty string value, and Down removes it. The
 * name is built the same way as in the other option migrations, by joining the prefix and the
 * name.
 */
using System;
using FluentMigrator;
using FluentMigrator.Builders.Insert;

namespace Veltatec.DataBase.Migrations
{
    [Migration(60)]
    public class M060InsertOptionReportDevice : Migration
    {
        public override void Up()
        {
            InsertOption("Report", "Device", "");
        }

        public override void Down()
        {
            RemoveOption("Report", "Device");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // The id is a newly generated Guid. The name is the prefix plus the option name, for
            // example ReportDevice.
            Insert.IntoTable("option").Row(new {Id = Guid.NewGuid(), Name = prefix + nameOption, Value = valueOption});
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            // Deletes by name only, so every row named ReportDevice goes.
            Delete.FromTable("option").Row(new { Name = prefix + nameOption});
        }
    }
}
