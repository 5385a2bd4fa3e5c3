/*
 * Folds the calibration mixture id and three chromatogram ids into one JSON text column,
 * mixturechromatograms, and adds an integer calibrationtype. Up adds the new columns, copies the
 * old values into them with SQL written separately for MySQL and SQLite, and only then drops the
 * old columns. Down re-adds the four Guid columns and drops the two new ones.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    /// <summary>
    /// обновляется calibration таблица, CalibrationMixtureId, ChromatogramId1, ChromatogramId2, ChromatogramId3
    /// заменяется одни столбцом MixtureChromatograms
    /// </summary>
    [Migration(55)]
    public class M055AlterTableCalibration : Migration
    {
        public override void Up()
        {
            // calibrationtype defaults to 0 so existing rows meet NOT NULL; mixturechromatograms
            // is nullable text of up to 1000 characters.
            Alter.Table("calibration")
                .AddColumn("calibrationtype").AsInt32().NotNullable().WithDefaultValue(default(int))
                .AddColumn("mixturechromatograms").AsString(1000).WithDefaultValue("");

            // Must run before the columns are dropped. For mixture id M and chromatograms A, B, C
            // it writes [{"First":"M","Second":["A","B","C"]}], a one-element list pairing the
            // mixture with its three chromatograms; MySQL builds it with CONCAT.
            IfDatabase("mysql").Execute.Sql("UPDATE calibration SET mixturechromatograms = CONCAT('[{\"First\":\"',calibrationmixtureid,'\",\"Second\":[\"',chromatogramid1,'\",\"',chromatogramid2,'\",\"',chromatogramid3,'\"]}]');");
            // The same text built with SQLite's || concatenation operator.
            IfDatabase("sqlite").Execute.Sql("UPDATE calibration SET mixturechromatograms = '[{\"First\":\"' || calibrationmixtureid || '\",\"Second\":[\"' || chromatogramid1 || '\",\"' || chromatogramid2 || '\",\"' || chromatogramid3 || '\"]}]';");

            Delete.Column("calibrationmixtureid").FromTable("calibration");
            Delete.Column("chromatogramid1").FromTable("calibration");
            Delete.Column("chromatogramid2").FromTable("calibration");
            Delete.Column("chromatogramid3").FromTable("calibration");
        }

        public override void Down()
        {
            // Down does not parse mixturechromatograms back into these columns.
            Alter.Table("calibration")
                .AddColumn("calibrationmixtureid").AsGuid().NotNullable()
                .AddColumn("chromatogramid1").AsGuid().NotNullable()
                .AddColumn("chromatogramid2").AsGuid().NotNullable()
                .AddColumn("chromatogramid3").AsGuid().NotNullable();

            Delete.Column("mixturechromatograms").FromTable("calibration");
            Delete.Column("calibrationtype").FromTable("calibration");
        }
    }
}
