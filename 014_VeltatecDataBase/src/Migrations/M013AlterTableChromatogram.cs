/*
 * Adds an integer flow-number column to the chromatogram table with a default of -1, then sets it
 * to 1 on every row that already exists; Down drops the column.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version13)]
#pragma warning disable CS0618
    public class M013AlterTableChromatogram : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Alter.Table(MigrationTables.Chromatogram)
                .AddColumn(MigrationColumns.FlowNumber).AsInt32().WithDefaultValue(-1);

            // Only rows present when Up runs are set to 1; rows inserted afterwards still get -1
            // from the column default.
            Execute.Sql($"UPDATE {MigrationTables.Chromatogram} SET {MigrationColumns.FlowNumber} = 1;");
        }

        public override void Down()
        {
            Delete.Column(MigrationColumns.FlowNumber).FromTable(MigrationTables.Chromatogram);
        }
    }
}
