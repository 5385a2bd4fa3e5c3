/*
 * Migration 39 adds the option CalcIsGlobalCalibration with the text value "True", and Down
 * removes it by the same name.
 */
using FluentMigrator;
using System;

namespace Veltatec.DataBase.Migrations
{
    [Migration(39)]
    public class M039AlterOptionCalc : Migration
    {
        public override void Up()
        {
            InsertOption("Calc", "IsGlobalCalibration", "True");
        }

        public override void Down()
        {
            RemoveOption("Calc", "IsGlobalCalibration");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // Writes one row with a fresh Guid id. The name joins prefix and option name with no
            // separator, so "Calc" and "IsGlobalCalibration" become "CalcIsGlobalCalibration", the
            // key RemoveOption must match.
            Insert.IntoTable("option").Row(new
            {
                id = Guid.NewGuid(),
                name = prefix + nameOption,
                value = valueOption
            });
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            Delete.FromTable("option")
                .Row(new { name = prefix + nameOption });
        }
    }
}
