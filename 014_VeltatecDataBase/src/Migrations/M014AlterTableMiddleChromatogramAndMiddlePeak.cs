/*
 * Gives the middle chromatogram and middle peak tables the same flow-number column as the
 * chromatogram table and sets it to 1 on their existing rows. On MySQL it also rebuilds each
 * table's unique constraint so that the flow number becomes part of the key. Down removes both
 * columns and, on MySQL, rebuilds the constraints without the flow number. The IfDatabase("mysql")
 * calls limit the constraint steps to the MySQL provider, so other providers keep the constraints
 * they already had.
 */
using FluentMigrator;
using FluentMigrator.Runner.Extensions;
using FluentMigrator.SqlServer;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version14)]
#pragma warning disable CS0618
    public class M014AlterTableMiddleChromatogramAndMiddlePeak : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Alter.Table(MigrationTables.MiddleChromatogram)
                .AddColumn(MigrationColumns.FlowNumber).AsInt32().WithDefaultValue(-1);

            Execute.Sql($"UPDATE {MigrationTables.MiddleChromatogram} SET {MigrationColumns.FlowNumber} = 1;");

            Alter.Table(MigrationTables.MiddlePeak)
                .AddColumn(MigrationColumns.FlowNumber).AsInt32().WithDefaultValue(-1);

            Execute.Sql($"UPDATE {MigrationTables.MiddlePeak} SET {MigrationColumns.FlowNumber} = 1;");

            // Each constraint is dropped before one with the same name is created, because two
            // constraints on a table cannot share a name. With the flow number in the key, rows
            // for date D with flows 1 and 2 can both exist, while date D with flow 1 twice is
            // still rejected.
            IfDatabase("mysql").Delete.UniqueConstraint(MigrationColumns.MiddleChromatogram_UC_Name).FromTable(MigrationTables.MiddleChromatogram);
            IfDatabase("mysql").Create.UniqueConstraint(MigrationColumns.MiddleChromatogram_UC_Name).OnTable(MigrationTables.MiddleChromatogram).Columns(new[] { MigrationColumns.DateColumnName, MigrationColumns.FlowNumber }).NonClustered();
            IfDatabase("mysql").Delete.UniqueConstraint(MigrationColumns.MiddlePeak_UC_Name).FromTable(MigrationTables.MiddlePeak);
            IfDatabase("mysql").Create.UniqueConstraint(MigrationColumns.MiddlePeak_UC_Name).OnTable(MigrationTables.MiddlePeak).Columns(new[] { MigrationColumns.DateColumnName, MigrationColumns.IndexColumnName, MigrationColumns.FlowNumber }).NonClustered();
        }

        public override void Down()
        {
            Delete.Column(MigrationColumns.FlowNumber).FromTable(MigrationTables.MiddleChromatogram);
            Delete.Column(MigrationColumns.FlowNumber).FromTable(MigrationTables.MiddlePeak);

            // The keys are restored to their earlier columns: date alone for middle chromatogram,
            // and date plus index for middle peak.
            IfDatabase("mysql").Delete.UniqueConstraint(MigrationColumns.MiddleChromatogram_UC_Name).FromTable(MigrationTables.MiddleChromatogram);
            IfDatabase("mysql").Create.UniqueConstraint(MigrationColumns.MiddleChromatogram_UC_Name).OnTable(MigrationTables.MiddleChromatogram).Columns(new[] { MigrationColumns.DateColumnName }).NonClustered();
            IfDatabase("mysql").Delete.UniqueConstraint(MigrationColumns.MiddlePeak_UC_Name).FromTable(MigrationTables.MiddlePeak);
            IfDatabase("mysql").Create.UniqueConstraint(MigrationColumns.MiddlePeak_UC_Name).OnTable(MigrationTables.MiddlePeak).Columns(new[] { MigrationColumns.DateColumnName, MigrationColumns.IndexColumnName }).NonClustered();
        }
    }
}
