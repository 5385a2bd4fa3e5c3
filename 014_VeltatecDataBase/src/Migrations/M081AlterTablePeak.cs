/*
 * Adds integer unit and rawunit columns to peak and backfills them from each peak's chromatogram
 * and its calibration. There is one UPDATE per engine because MySQL and SQLite use different
 * syntax for a join-driven update. Both statements carry the same CASE logic, so any change to the
 * mapping has to be made in both. Down only drops the two columns.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(81)]
    public class M081AlterTablePeak : Migration
    {
        public override void Up()
        {
            // NotNullable with default 0 lets the column be added to a table that already holds
            // rows; 0 is also the value the backfill writes when no rule matches.
            Alter.Table("peak").AddColumn("unit").AsInt32().NotNullable().WithDefaultValue(0);
            Alter.Table("peak").AddColumn("rawunit").AsInt32().NotNullable().WithDefaultValue(0);
            // rawunit depends only on calibration.formula: 20 to 23 gives 11, 19 or 24 to 27 gives
            // 1, and anything else gives 0. unit uses the same rule unless peak.istransformed is
            // 1. In that case chromatogram.transformationformula decides: 1 or 3 gives 3, 2 gives
            // 6, and anything else gives 0. Example: a transformed peak with formula 21 and
            // transformationformula 2 gets rawunit 11 and unit 6. With no WHERE every peak is
            // updated, and a missing chromatogram or calibration yields NULL comparisons that fall
            // to ELSE 0.
            IfDatabase("mysql").Execute.Sql(@"UPDATE peak 
                        LEFT JOIN chromatogram ON chromatogram.id = peak.chromatogramid 
                        LEFT JOIN calibration ON calibration.id = chromatogram.calibrationid 
                        SET peak.rawunit = (CASE WHEN calibration.formula BETWEEN 19 AND 27 THEN 
                                                    (CASE WHEN calibration.formula BETWEEN 20 AND 23 THEN 11 ELSE 1 END) 
                                                 ELSE 0
                                            END),
                            peak.unit = (CASE WHEN peak.istransformed = 1 THEN 
                                                (CASE WHEN chromatogram.transformationformula = 1 THEN 3 
                                                      WHEN chromatogram.transformationformula = 2 THEN 6
                                                      WHEN chromatogram.transformationformula = 3 THEN 3
                                                      ELSE 0
                                                 END) 
                                              ELSE 
                                                (CASE WHEN calibration.formula BETWEEN 19 AND 27 THEN 
                                                            (CASE WHEN calibration.formula BETWEEN 20 AND 23 THEN 11 ELSE 1 END) 
                                                      ELSE 0
                                                 END) 
                                         END);");
            // The SQLite form uses UPDATE ... FROM, with the WHERE clause tying each peak to its
            // chromatogram. A peak with no matching chromatogram is left at the default 0.
            // Calibration stays a LEFT JOIN, so a missing calibration still reaches the ELSE
            // branches.
            IfDatabase("sqlite").Execute.Sql(@"UPDATE peak 
                                                SET rawunit = (CASE WHEN calibration.formula BETWEEN 19 AND 27 THEN 
                                                                            (CASE WHEN calibration.formula BETWEEN 20 AND 23 THEN 11 ELSE 1 END) 
                                                                         ELSE 0
                                                                    END),
                                                    unit = (CASE WHEN peak.istransformed = 1 THEN 
                                                                        (CASE WHEN chromatogram.transformationformula = 1 THEN 3 
                                                                              WHEN chromatogram.transformationformula = 2 THEN 6
                                                                              WHEN chromatogram.transformationformula = 3 THEN 3
                                                                              ELSE 0
                                                                         END) 
                                                                      ELSE 
                                                                        (CASE WHEN calibration.formula BETWEEN 19 AND 27 THEN 
                                                                                    (CASE WHEN calibration.formula BETWEEN 20 AND 23 THEN 11 ELSE 1 END) 
                                                                              ELSE 0
                                                                         END) 
                                                                 END)
                                                FROM chromatogram 
                                                LEFT JOIN calibration ON calibration.id = chromatogram.calibrationid 
                                                 WHERE chromatogram.id = peak.chromatogramid ;");
        }

        public override void Down()
        {
            Delete.Column("unit").FromTable("peak");
            Delete.Column("rawunit").FromTable("peak");
        }
    }
}
