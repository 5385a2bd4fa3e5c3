/*
 * Migration 48 inserts the option CalcRelativeCoefficients with the text value "None", and Down
 * deletes it.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(48)]
    public class M048InsertOptionCalcRelativeCoefficients : Migration
    {
        public override void Up()
        {
            InsertOption("Calc", "RelativeCoefficients", "None");
        }

        public override void Down()
        {
            RemoveOption("Calc", "RelativeCoefficients");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // The id comes from System.Guid.NewGuid. The name joins prefix and option name with no
            // separator, which gives "CalcRelativeCoefficients".
            Insert.IntoTable("option").Row(new
            {
                id = System.Guid.NewGuid(),
                name = prefix + nameOption,
                value = valueOption
            });
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            // Deletes by name only, matching the key that InsertOption built.
            Delete.FromTable("option").Row(new { name = prefix + nameOption });
        }
    }
}
