/*
 * Copies the flow number, assay date and assay type from each chromatogram onto its peaks, so peak
 * rows hold these values themselves. Up first adds the three columns with defaults. It then fills
 * them with a provider-specific update: a join on MySQL and correlated subqueries on SQLite. Down
 * drops the three columns, which discards the copied values.
 */
using FluentMigrator;

using Veltatec.DataBase.Helpers.Migration;

namespace Veltatec.DataBase.Migrations
{
    [Migration(MigrationVersion.Version16)]
#pragma warning disable CS0618
    public class M016AlterTablePeak : Migration
#pragma warning restore CS0618
    {
        public override void Up()
        {
            Alter.Table(MigrationTables.Peak)
                .AddColumn(MigrationColumns.FlowNumber).AsInt32().WithDefaultValue(-1);
            Alter.Table(MigrationTables.Peak)
                .AddColumn(MigrationColumns.AssayDateColumnName).AsDateTime().WithDefaultValue(0);
            Alter.Table(MigrationTables.Peak)
                .AddColumn(MigrationColumns.AssayTypeColumnName).AsInt32().WithDefaultValue(0);


            // On MySQL, each peak is matched to its chromatogram through the chromatogram foreign
            // key. Peaks with no matching chromatogram are left out of the join and keep the
            // column defaults.
            IfDatabase("mysql").Execute.Sql($"UPDATE {MigrationTables.Peak} " +
                $"INNER JOIN {MigrationTables.Chromatogram} on {MigrationTables.Peak}.{MigrationColumns.ChromatLogramIdForeignKeyName} = {MigrationTables.Chromatogram}.{MigrationColumns.IdColumnName} " +
                $"SET {MigrationTables.Peak}.{MigrationColumns.FlowNumber} = {MigrationTables.Chromatogram}.{MigrationColumns.FlowNumber}, " +
                $"{MigrationTables.Peak}.{MigrationColumns.AssayDateColumnName} = {MigrationTables.Chromatogram}.{MigrationColumns.AssayDateColumnName}, " +
                $"{MigrationTables.Peak}.{MigrationColumns.AssayTypeColumnName} = {MigrationTables.Chromatogram}.{MigrationColumns.AssayTypeColumnName};");


            // On SQLite, each column is read through its own correlated subquery on the same
            // foreign key. When the subquery yields null, IFNULL writes 0 for flow and type and a
            // fixed timestamp for the date. Unmatched peaks therefore end up with 0 here, but with
            // -1 for flow on MySQL.
            IfDatabase("sqlite").Execute.Sql($"UPDATE {MigrationTables.Peak} " +
                $"SET {MigrationColumns.FlowNumber} = IFNULL((SELECT {MigrationColumns.FlowNumber} FROM {MigrationTables.Chromatogram} WHERE {MigrationTables.Peak}.{MigrationColumns.ChromatLogramIdForeignKeyName} = {MigrationTables.Chromatogram}.{MigrationColumns.IdColumnName}), 0), " +
                $"{MigrationColumns.AssayDateColumnName} = IFNULL((SELECT {MigrationColumns.AssayDateColumnName} FROM {MigrationTables.Chromatogram} WHERE {MigrationTables.Peak}.{MigrationColumns.ChromatLogramIdForeignKeyName} = {MigrationTables.Chromatogram}.{MigrationColumns.IdColumnName}), '2000-01-01 00:00:00'), " +
                $"{MigrationColumns.AssayTypeColumnName} = IFNULL((SELECT {MigrationColumns.AssayTypeColumnName} FROM {MigrationTables.Chromatogram} WHERE {MigrationTables.Peak}.{MigrationColumns.ChromatLogramIdForeignKeyName} = {MigrationTables.Chromatogram}.{MigrationColumns.IdColumnName}), 0);");
        }

        public override void Down()
        {
            Delete.Column(MigrationColumns.FlowNumber).FromTable(MigrationTables.Peak);
            Delete.Column(MigrationColumns.AssayDateColumnName).FromTable(MigrationTables.Peak);
            Delete.Column(MigrationColumns.AssayTypeColumnName).FromTable(MigrationTables.Peak);
        }
    }
}
