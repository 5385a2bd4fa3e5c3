/*
 * Copies calculated values held as columns of chromatogram into the property table, one new row
 * per chromatogram for each named value, on both MySQL and SQLite. Up calls a family of helpers
 * that each build the same INSERT ... SELECT over every chromatogram row, store a nameid of
 * 'Gost313692008' plus the given name (and sometimes a suffix), and differ only in how value and
 * uvalue are derived: copied as is, copied with a zero uvalue, scaled, or mapped through a CASE.
 * Each helper prepares one statement per provider and only the one matching the running database
 * executes. Down empties the property table entirely.
 */
using FluentMigrator;

namespace Veltatec.DataBase.Migrations
{
    [Migration(24)]
    public class M024UpdateProperty : Migration
    {
        public override void Up()
        {
            // Each call reads the lowercased name as the value column and 'u' plus the lowercased
            // name as its paired column, so "HmolV" copies hmolv into value and uhmolv into
            // uvalue; both columns must exist in chromatogram.
            InsertProperty("Zmix");
            InsertProperty("M");
            InsertProperty("HmolV");
            InsertProperty("HmolN");
            InsertProperty("HmassV");
            InsertProperty("HmassN");
            InsertProperty("HvolV0");
            InsertProperty("HvolN0");
            InsertProperty("HvolV");
            InsertProperty("HvolN");
            InsertProperty("Ro0");
            InsertProperty("Ro");
            InsertProperty("D0");
            InsertProperty("D");
            InsertProperty("WobbeV0");
            InsertProperty("WobbeN0");
            InsertProperty("WobbeV");
            InsertProperty("WobbeN");

            // This flag has no paired 'u' column, so the Int helper stores uvalue as 0.
            InsertPropertyInt("IsMethaneByDifference");

            // These two columns hold small codes rather than temperatures; their helpers translate
            // each code through a CASE and store uvalue as 0.
            InsertPropertyBurnoutTemp("BurnoutTemperature");
            InsertPropertyMeasureTemp("MeasureTemperature");

            // The same source columns are added a second time in scaled form: HmolV and HmolN
            // under a "Cal" suffix, the rest under "Kcal", both computed with the same formula.
            InsertPropertyCal("HmolV");
            InsertPropertyCal("HmolN");
            InsertPropertyKcal("HmassV");
            InsertPropertyKcal("HmassN");
            InsertPropertyKcal("HvolV0");
            InsertPropertyKcal("HvolN0");
            InsertPropertyKcal("HvolV");
            InsertPropertyKcal("HvolN");
            InsertPropertyKcal("WobbeV0");
            InsertPropertyKcal("WobbeN0");
            InsertPropertyKcal("WobbeV");
            InsertPropertyKcal("WobbeN");

        }

        /// <summary>
        /// The name is spliced into the SQL text both inside a string literal and as column
        /// identifiers, so it must be a plain column name with no quotes or spaces.
        /// </summary>
        private void InsertProperty(string propertie)
        {
            // UUID() yields a distinct id for each inserted row.
            var sqlSentenceMysql = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT UUID(), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', {propertie.ToLower()}, u{propertie.ToLower()} FROM chromatogram;";
            // SQLite has no UUID function, so the id is assembled from random hex in 8-4-4-4-12
            // groups: the third group starts with '4' plus three hex digits, the fourth starts
            // with one of A, B, 8 or 9 plus three hex digits, and the whole string is lowercased.
            var sqlSentenceSqlite = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', {propertie.ToLower()}, u{propertie.ToLower()} FROM chromatogram;";
            // IfDatabase limits each statement to its provider, so on any other provider neither
            // statement runs and no rows are added.
            IfDatabase("mysql").Execute.Sql(sqlSentenceMysql);
            IfDatabase("sqlite").Execute.Sql(sqlSentenceSqlite);
        }

        /// <summary>
        /// Same as InsertProperty but writes 0 to uvalue instead of reading a 'u' column.
        /// </summary>
        private void InsertPropertyInt(string propertie)
        {
            var sqlSentenceMysql = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT UUID(), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', {propertie.ToLower()}, 0 FROM chromatogram;";
            var sqlSentenceSqlite = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', {propertie.ToLower()}, 0 FROM chromatogram;";
            IfDatabase("mysql").Execute.Sql(sqlSentenceMysql);
            IfDatabase("sqlite").Execute.Sql(sqlSentenceSqlite);
        }

        /// <summary>
        /// Both value and uvalue are multiplied by 1000 and divided by 4.1868, for example 41.868
        /// becomes 10000; the nameid gets a "Kcal" suffix.
        /// </summary>
        private void InsertPropertyKcal(string propertie)
        {
            var sqlSentenceMysql = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT UUID(), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}Kcal', {propertie.ToLower()} * 1000 / 4.1868, u{propertie.ToLower()} * 1000 / 4.1868 FROM chromatogram;";
            var sqlSentenceSqlite = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}Kcal', {propertie.ToLower()} * 1000 / 4.1868, u{propertie.ToLower()} * 1000 / 4.1868 FROM chromatogram;";
            IfDatabase("mysql").Execute.Sql(sqlSentenceMysql);
            IfDatabase("sqlite").Execute.Sql(sqlSentenceSqlite);
        }

        /// <summary>
        /// Uses the same multiply by 1000 and divide by 4.1868 as the Kcal helper; only the nameid
        /// suffix "Cal" differs.
        /// </summary>
        private void InsertPropertyCal(string propertie)
        {
            var sqlSentenceMysql = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT UUID(), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}Cal', {propertie.ToLower()} * 1000 / 4.1868, u{propertie.ToLower()} * 1000 / 4.1868 FROM chromatogram;";
            var sqlSentenceSqlite = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}Cal', {propertie.ToLower()} * 1000 / 4.1868, u{propertie.ToLower()} * 1000 / 4.1868 FROM chromatogram;";
            IfDatabase("mysql").Execute.Sql(sqlSentenceMysql);
            IfDatabase("sqlite").Execute.Sql(sqlSentenceSqlite);
        }

        /// <summary>
        /// Maps code 0 to 0, 1 to 15, 2 to 20 and 3 to 25; any other code, including NULL, falls to
        /// ELSE and stores 0.
        /// </summary>
        private void InsertPropertyBurnoutTemp(string propertie)
        {
            var sqlSentenceMysql = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT UUID(), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', CASE {propertie.ToLower()} WHEN 0 THEN 0 WHEN 1 THEN 15 WHEN 2 THEN 20 WHEN 3 THEN 25 ELSE 0 END, 0 FROM chromatogram;";
            var sqlSentenceSqlite = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', CASE {propertie.ToLower()} WHEN 0 THEN 0 WHEN 1 THEN 15 WHEN 2 THEN 20 WHEN 3 THEN 25 ELSE 0 END, 0 FROM chromatogram;";
            IfDatabase("mysql").Execute.Sql(sqlSentenceMysql);
            IfDatabase("sqlite").Execute.Sql(sqlSentenceSqlite);
        }

        /// <summary>
        /// Maps code 0 to 0, 1 to 15 and 2 to 20; code 3, any other value and NULL all store 0.
        /// </summary>
        private void InsertPropertyMeasureTemp(string propertie)
        {
            var sqlSentenceMysql = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT UUID(), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', CASE {propertie.ToLower()} WHEN 0 THEN 0 WHEN 1 THEN 15 WHEN 2 THEN 20 ELSE 0 END, 0 FROM chromatogram;";
            var sqlSentenceSqlite = $"INSERT INTO property (id, chromatogramid, flownumber, assaydate, assaytype, nameid, value, uvalue) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), id, flownumber, assaydate, assaytype, 'Gost313692008{propertie}', CASE {propertie.ToLower()} WHEN 0 THEN 0 WHEN 1 THEN 15 WHEN 2 THEN 20 ELSE 0 END, 0 FROM chromatogram;";
            IfDatabase("mysql").Execute.Sql(sqlSentenceMysql);
            IfDatabase("sqlite").Execute.Sql(sqlSentenceSqlite);
        }

        /// <summary>
        /// Deletes all property rows, whatever inserted them.
        /// </summary>
        public override void Down()
        {
            Execute.Sql("DELETE FROM property;");
        }
    }
}
