/*
 * Migration 59 inserts the option row ReCalcEnabled with value "False", and Down deletes it. Each
 * option name is the prefix and the name joined with no separator.
 */
using System;
using FluentMigrator;
using FluentMigrator.Builders.Insert;

namespace Veltatec.DataBase.Migrations
{
    [Migration(59)]
    public class M059InsertOptionReCalcEnabled : Migration
    {
        public override void Up()
        {
            InsertOption("ReCalc", "Enabled", "False");
        }

        public override void Down()
        {
            RemoveOption("ReCalc", "Enabled");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // Every inserted option gets a new random Guid as its id.
            Insert.IntoTable("option").Row(new {Id = Guid.NewGuid(), Name = prefix + nameOption, Value = valueOption});
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            // Matches on the name alone, so any option row with that name is deleted, whatever its
            // id.
            Delete.FromTable("option").Row(new { Name = prefix + nameOption});
        }
    }
}
