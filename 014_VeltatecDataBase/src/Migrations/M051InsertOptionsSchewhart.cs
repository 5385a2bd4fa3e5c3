/*
 * Migration 51 inserts thirteen option rows named with the Schewhart prefix, holding counts,
 * out-of totals, a mask and a threshold as text. Down removes the same thirteen names one for one.
 * An entry added to Up needs a matching RemoveOption call in Down, or rollback leaves that row
 * behind.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(51)]
    public class M051InsertOptionsSchewhart : Migration
    {
        public override void Up()
        {
            InsertOption("Schewhart", "UsageMask", "15");
            InsertOption("Schewhart", "Criterion2Count", "7");
            InsertOption("Schewhart", "Criterion3Count", "7");
            // The threshold is 2/3, turned into text by double.ToString() with the current
            // culture. So the decimal separator, point or comma, and the digits stored depend on
            // the machine that runs the migration.
            InsertOption("Schewhart", "Criterion4Threshold", (2d/3d).ToString());
            InsertOption("Schewhart", "WERCriterion2Count", "9");
            InsertOption("Schewhart", "WERCriterion3Count", "6");
            InsertOption("Schewhart", "WERCriterion4Count", "14");
            InsertOption("Schewhart", "WERCriterion5Count", "2");
            // A count and its out-of total are stored as two separate options, for example
            // WERCriterion5Count "2" and WERCriterion5OutOf "3".
            InsertOption("Schewhart", "WERCriterion5OutOf", "3");
            InsertOption("Schewhart", "WERCriterion6Count", "4");
            InsertOption("Schewhart", "WERCriterion6OutOf", "5");
            InsertOption("Schewhart", "WERCriterion7Count", "15");
            InsertOption("Schewhart", "WERCriterion8OutOf", "8");
        }

        public override void Down()
        {
            RemoveOption("Schewhart", "UsageMask");
            RemoveOption("Schewhart", "Criterion2Count");
            RemoveOption("Schewhart", "Criterion3Count");
            RemoveOption("Schewhart", "Criterion4Threshold");
            RemoveOption("Schewhart", "WERCriterion2Count");
            RemoveOption("Schewhart", "WERCriterion3Count");
            RemoveOption("Schewhart", "WERCriterion4Count");
            RemoveOption("Schewhart", "WERCriterion5Count");
            RemoveOption("Schewhart", "WERCriterion5OutOf");
            RemoveOption("Schewhart", "WERCriterion6Count");
            RemoveOption("Schewhart", "WERCriterion6OutOf");
            RemoveOption("Schewhart", "WERCriterion7Count");
            RemoveOption("Schewhart", "WERCriterion8OutOf");
        }

        private void InsertOption(string prefix, string nameOption, string valueOption)
        {
            // Each row gets a new Guid id and the name prefix plus option name, for example
            // "SchewhartUsageMask".
            Insert.IntoTable("option").Row(new
            {
                id = System.Guid.NewGuid(),
                name = prefix + nameOption,
                value = valueOption
            });
        }

        private void RemoveOption(string prefix, string nameOption)
        {
            // Removes every option row whose name equals the joined key; a name that is not
            // present deletes nothing.
            Delete.FromTable("option").Row(new { name = prefix + nameOption });
        }
    }
}
