/*
 * Stores and queries calibration records, their coefficient rows and calibration-control records
 * through the NPoco `Db` connection taken from the base service. A calibration's flags
 * `isinitial`, `isactive` and `isok` decide which row is current. The Set methods first clear a
 * flag on the matching rows, then set it on one row, so these call pairs must run in that order.
 * Coefficient values sit in one serialized text column. The trend queries turn that column back
 * into a `Dictionary<string, double>` and pick named entries for each calibration date. In most
 * filters, -1 means "no filter": a negative flow covers every flow, and -1 in an int flag or
 * formula argument matches any value.
 */
using Veltatec.DataBase.Models;
using Veltatec.Tools;

using NPoco;
using Veltatec.DataBase.Extensions;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Veltatec.DataBase.Services
{
    public class CalibrationService : TableService, ICalibrationService
    {
        public CalibrationService(IDbService dbService, NPoco.Database db, CultureInfo culture) :
            base(dbService, db, culture)
        {
        }

        /// <summary>
        /// Read from the database's mapper collection on every access. It decodes the serialized
        /// `values` column of coefficient rows into a dictionary.
        /// </summary>
        private IColumnSerializer ColumnSerializer => Db.Mappers.ColumnSerializer;

        public Calibration SelectCurrentCalibration(int flow, bool global, CalibrationFormula? calibrationFormula = null)
        {
            // A missing formula becomes -1, which makes `(-1 = @0 OR formula = @0)` true for every
            // row. For example, null gives -1 and accepts any formula, while a formula whose int
            // value is 2 gives 2 and keeps only rows with formula 2.
            int formula = calibrationFormula.HasValue
                ? (int)calibrationFormula.Value
                : -1;
            // A global lookup ignores the flow. A per-flow lookup accepts only the given flow
            // number.
            var calibration = global
                ? Db.FirstOrDefault<Calibration>(
                    "WHERE isok = true AND iscontrolfailed = false " +
                    "AND isactive = TRUE " +
                    "AND (-1 = @0 OR formula = @0) " +
                    "ORDER BY created DESC", formula)
                : Db.FirstOrDefault<Calibration>(
                    "WHERE isok = true AND iscontrolfailed = false " +
                    "AND flownumber = @0 " +
                    "AND isactive = TRUE " +
                    "AND (-1 = @1 OR formula = @1) " +
                    "ORDER BY created DESC", flow, formula);
            // The coefficients are loaded with a second query only when a calibration was found.
            // With no match, the method returns null and makes no second query.
            if (calibration != null)
            {
                calibration.Coefficients = Db.Fetch<Coefficient>(
                    "WHERE calibrationid = @0", calibration.Id);
            }
            return calibration;
        }

        /// <summary>
        /// The calibration row is written before its coefficient rows, in one bulk insert. This
        /// method does not set `CalibrationId` on the coefficients, so they must already carry the
        /// calibration's id.
        /// </summary>
        public void InsertCalibration(Calibration calibration)
        {
            Db.Insert(calibration);
            Db.InsertBulk(calibration.Coefficients);
        }

        public void DeleteCalibration(Guid id)
        {
            // Child coefficient rows are removed before the parent calibration row, so no
            // coefficient is left pointing at a deleted calibration. The count of deleted rows is
            // discarded.
            _ = Db.DeleteMany<Coefficient>().Where(x => x.CalibrationId == id).Execute();
            Db.Delete<Calibration>(id);
        }

        /// <summary>
        /// Only the calibration row is written. Changes to its `Coefficients` list are not saved by
        /// this call.
        /// </summary>
        public void UpdateCalibration(Calibration calibration)
        {
            Db.Update(calibration);
        }

        /// <summary>
        /// A negative flow clears `isinitial` on every calibration of every flow; a flow of 0 or
        /// more clears it only for that flow. Each row is loaded and written back one at a time.
        /// </summary>
        public void ResetInitialCalibration(int flow = -1)
        {
            foreach (Calibration cal in
                flow < 0
                    ? Db.Fetch<Calibration>("WHERE isinitial")
                    : Db.Fetch<Calibration>("WHERE isinitial and flownumber = @0", flow))
            {
                cal.IsInitial = false;
                Db.Update(cal);
            }
        }

        /// <summary>
        /// Clearing comes first, so at most one row in the scope keeps the flag afterward. The
        /// scope is the `flow` argument, not the calibration's own flow. With the default -1,
        /// initial calibrations of all flows are cleared, even though only one row is then marked.
        /// </summary>
        public void SetInitialCalibration(Guid id, int flow = -1)
        {
            ResetInitialCalibration(flow);
            // The flag is set only if the row has `isok` true and `calibrationtype` 0. Otherwise
            // the earlier reset still took effect, and the scope is left with no initial
            // calibration.
            Db.Update<Calibration>("SET isinitial=TRUE WHERE id = @0 and isok=TRUE and calibrationtype = 0",
                id);
        }

        /// <summary>
        /// Clears `isactive` only for calibrations with the given formula: across all flows when
        /// flow is negative, else within that flow. Active calibrations of other formulas keep
        /// their flag.
        /// </summary>
        public void ResetActiveCalibration(int formula, int flow = -1)
        {
            foreach (Calibration cal in
                flow < 0
                    ? Db.Fetch<Calibration>("WHERE isactive and formula = @0", formula)
                    : Db.Fetch<Calibration>("WHERE isactive and flownumber = @0 and formula = @1", flow, formula))
            {
                cal.IsActive = false;
                Db.Update(cal);
            }
        }

        /// <summary>
        /// The calibration is loaded first because its formula decides which active rows to clear.
        /// An unknown id returns without changing anything.
        /// </summary>
        public void SetActiveCalibration(Guid id, int flow = -1)
        {
            Calibration calibration
                = Db.FirstOrDefault<Calibration>("WHERE id = @0", id);
            if (calibration is null)
            {
                return;
            }

            // For example, activating a formula-2 calibration with flow 3 clears every active
            // formula-2 row of flow 3. It then marks this row, so each formula keeps a single
            // active calibration per flow.
            ResetActiveCalibration((int)calibration.Formula, flow);
            // The row becomes active only if it has `isok` true. For a row that is not ok, the
            // other rows of its formula are still cleared.
            Db.Update<Calibration>("SET isactive=TRUE WHERE id = @0 and isok=TRUE",
                id);
        }

        /// <summary>
        /// Looks up the coefficient named `nameId` on an initial calibration of type 0, optionally
        /// within one flow. The query has no ordering, so if several rows match, the first one the
        /// database returns is used.
        /// </summary>
        public double? SelectInitialCoefficient(string nameId, int flow = -1)
        {
            string v;
            if (flow < 0)
            {
                v = Db.FirstOrDefault<string>(
                    "SELECT `coefficient`.`values` FROM `calibration` LEFT JOIN `coefficient` ON " +
                    "`coefficient`.`calibrationid` = `calibration`.`id` " +
                    "WHERE `calibration`.`isinitial` AND " +
                    "`calibration`.`calibrationtype` = 0 AND " +
                    "`coefficient`.`nameid` = @0 ", nameId);
            }
            else
            {
                v = Db.FirstOrDefault<string>(
                    "SELECT `coefficient`.`values` FROM `calibration` LEFT JOIN `coefficient` ON " +
                    "`coefficient`.`calibrationid` = `calibration`.`id` " +
                    "WHERE `calibration`.`isinitial` AND " +
                    "`calibration`.`calibrationtype` = 0 AND " +
                    "`coefficient`.`nameid` = @0 AND " +
                    "`calibration`.`flownumber` = @1 ", nameId, flow);
            }

            // A missing row or empty text gives null. Otherwise the JSON-like text is decoded into
            // a dictionary, and its `AverageCoefficient` entry is returned, with 0.0 passed as the
            // fallback. For example, stored values holding `AverageCoefficient` 1.25 return 1.25,
            // and values without that key return 0.0 rather than null.
            return string.IsNullOrEmpty(v)
                ? (double?)null
                : ((Dictionary<string, double>)
                    ColumnSerializer.Deserialize(v, typeof(Dictionary<string, double>))).GetOrDefault("AverageCoefficient", 0.0);
        }

        /// <summary>
        /// Both date bounds are inclusive under SQL `BETWEEN`. For the flag arguments, 1 keeps rows
        /// where the flag is true, 0 keeps rows where it is false, and -1 disables that condition.
        /// For example, `isOk = 1, isActive = -1` returns ok calibrations whether active or not.
        /// Results are newest first, and the page number and page size are passed on to `HPage`.
        /// </summary>
        public Page<Calibration> SelectCalibration(DateTime dateTimeFrom,
                                                   DateTime dateTimeTo,
                                                   int flow = -1,
                                                   int isInitial = -1,
                                                   int isOk = -1,
                                                   int isActive = -1,
                                                   long page = 1,
                                                   long itemsPerPage = 25) =>
            Db.HPage<Calibration>(page, itemsPerPage,
                "SELECT * FROM calibration " +
                "WHERE created BETWEEN @0 AND @1 " +
                "AND (-1=@2 OR flownumber=@2) " +
                "AND (-1=@3 OR isinitial=@3) " +
                "AND (-1=@4 OR isok=@4) " +
                "AND (-1=@5 OR isactive=@5) " +
                "ORDER BY created DESC",
                dateTimeFrom, dateTimeTo, flow, isInitial, isOk, isActive);

        /// <summary>
        /// Uses the same filters as the paged query but returns every matching row at once. The
        /// `Coefficients` of the returned calibrations are not loaded.
        /// </summary>
        public List<Calibration> SelectCalibrations(DateTime dateTimeFrom,
                                                    DateTime dateTimeTo,
                                                    int flow = -1,
                                                    int isInitial = -1,
                                                    int isOk = -1,
                                                    int isActive = -1) =>
            Db.Fetch<Calibration>(
                "SELECT * FROM calibration " +
                "WHERE created BETWEEN @0 AND @1 " +
                "AND (-1=@2 OR flownumber=@2) " +
                "AND (-1=@3 OR isinitial=@3) " +
                "AND (-1=@4 OR isok=@4) " +
                "AND (-1=@5 OR isactive=@5) " +
                "ORDER BY created DESC",
                dateTimeFrom, dateTimeTo, flow, isInitial, isOk, isActive);

        /// <summary>
        /// Used when a full calibration is needed. Its coefficient rows are attached by a second
        /// query only if the calibration exists, so an unknown id returns null.
        /// </summary>
        public Calibration SelectCalibrationById(Guid id)
        {
            var calibration = Db.FirstOrDefault<Calibration>("WHERE id = @0", id);
            if (calibration != null)
            {
                calibration.Coefficients = Db.Fetch<Coefficient>(
                    "WHERE calibrationid = @0", id);
            }
            return calibration;
        }

        /// <summary>
        /// The control row is inserted before its control coefficients. Like calibration
        /// coefficients, these must already reference the control's id.
        /// </summary>
        public void InsertCalibrationControl(CalibrationControl calibrationControl)
        {
            Db.Insert(calibrationControl);
            Db.InsertBulk(calibrationControl.ControlCoefficients);
        }

        /// <summary>
        /// Paged like the calibration query, but filters only on date range, flow and `isok`,
        /// newest first. Control coefficients are not loaded.
        /// </summary>
        public Page<CalibrationControl> SelectCalibrationControl(DateTime dateTimeFrom,
                                                                 DateTime dateTimeTo,
                                                                 int flow = -1,
                                                                 int isOk = -1,
                                                                 long page = 1,
                                                                 long itemsPerPage = 25) =>
            Db.HPage<CalibrationControl>(page, itemsPerPage,
                "SELECT * FROM calibrationcontrol " +
                "WHERE created BETWEEN @0 AND @1 " +
                "AND (-1=@2 OR flownumber=@2) " +
                "AND (-1=@3 OR isok=@3) " +
                "ORDER BY created DESC",
                dateTimeFrom, dateTimeTo, flow, isOk);

        /// <summary>
        /// Returns all matching controls without paging, newest first, with the same -1 convention
        /// for flow and `isok`.
        /// </summary>
        public List<CalibrationControl> SelectCalibrationControls(DateTime dateTimeFrom,
                                                                  DateTime dateTimeTo,
                                                                  int flow = -1,
                                                                  int isOk = -1) =>
            Db.Fetch<CalibrationControl>(
                "SELECT * FROM calibrationcontrol " +
                "WHERE created BETWEEN @0 AND @1 " +
                "AND (-1=@2 OR flownumber=@2) " +
                "AND (-1=@3 OR isok=@3) " +
                "ORDER BY created DESC",
                dateTimeFrom, dateTimeTo, flow, isOk);

        /// <summary>
        /// Mirrors `SelectCalibrationById` for controls. Control coefficients are fetched by
        /// `calibrationcontrolid` only when the control was found.
        /// </summary>
        public CalibrationControl SelectCalibrationControlById(Guid id)
        {
            var calibrationControl
                = Db.FirstOrDefault<CalibrationControl>(
                    "WHERE id = @0", id);
            if (calibrationControl != null)
            {
                calibrationControl.ControlCoefficients = Db.Fetch<CalibrationControlCoefficient>(
                    "WHERE calibrationcontrolid = @0", id);
            }
            return calibrationControl;
        }

        /// <summary>
        /// Builds a time series of one coefficient's `AverageCoefficient` across type-0
        /// calibrations. Each row's `created` becomes `First`, and its raw `values` text becomes
        /// `Second` through the column aliases. Rows are ordered oldest first for plotting. Each
        /// text is then decoded and reduced to one number, with 0.0 as the fallback for a missing
        /// key.
        /// </summary>
        public List<Pair<DateTime, double>> SelectCoefficientLinear(DateTime dateTimeFrom,
                                                                    DateTime dateTimeTo,
                                                                    string nameId,
                                                                    int flow = -1)
        {
            return flow < 0
                ? Db.Fetch<Pair<DateTime, string>>(
                "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                "WHERE `calibration`.`created` BETWEEN " +
                "@0 AND @1 AND `calibration`.`calibrationtype` = 0 AND `coefficient`.`nameid` = @2 " +
                "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId)
                .ConvertAll(x =>
                    new Pair<DateTime, double>(x.First,
                            ((Dictionary<string, double>)
                                ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))).GetOrDefault("AverageCoefficient", 0.0)))
                : Db.Fetch<Pair<DateTime, string>>(
                    "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                    "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                    "WHERE `calibration`.`created` BETWEEN " +
                    "@0 AND @1 AND `calibration`.`calibrationtype` = 0 AND `coefficient`.`nameid` = @2 " +
                    "AND `calibration`.`flownumber` = @3 " +
                    "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId, flow)
                    .ConvertAll(x =>
                        new Pair<DateTime, double>(x.First,
                            ((Dictionary<string, double>)
                                ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))).GetOrDefault("AverageCoefficient", 0.0)));
        }

        /// <summary>
        /// Reads the same type-0 rows as the linear series. It decodes each row to a dictionary
        /// once and then takes two entries from it: `Delta` as the second item and
        /// `CalibrationCheck` as the third, each falling back to 0.0.
        /// </summary>
        public List<Triple<DateTime, double, double>> SelectCoefficientRLinear(DateTime dateTimeFrom,
                                                                               DateTime dateTimeTo,
                                                                               string nameId,
                                                                               int flow = -1)
        {
            return flow < 0
                ? Db.Fetch<Pair<DateTime, string>>(
                "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                "WHERE `calibration`.`created` BETWEEN " +
                "@0 AND @1 AND `calibration`.`calibrationtype` = 0 AND `coefficient`.`nameid` = @2 " +
                "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId)
                .ConvertAll(x =>
                    new Pair<DateTime, Dictionary<string, double>>(x.First,
                        (Dictionary<string, double>)ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))))
                .ConvertAll(x =>
                    new Triple<DateTime, double, double>(x.First, x.Second.GetOrDefault("Delta", 0.0), x.Second.GetOrDefault("CalibrationCheck", 0.0)))
                : Db.Fetch<Pair<DateTime, string>>(
                    "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                    "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                    "WHERE `calibration`.`created` BETWEEN " +
                    "@0 AND @1 AND `calibration`.`calibrationtype` = 0 AND `coefficient`.`nameid` = @2 " +
                    "AND `calibration`.`flownumber` = @3 " +
                    "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId, flow)
                    .ConvertAll(x =>
                        new Pair<DateTime, Dictionary<string, double>>(x.First,
                            (Dictionary<string, double>)ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))))
                    .ConvertAll(x =>
                        new Triple<DateTime, double, double>(x.First, x.Second.GetOrDefault("Delta", 0.0), x.Second.GetOrDefault("CalibrationCheck", 0.0)));
        }

        /// <summary>
        /// MySQL `LOCATE` returns the position of the id's text within the `mixturechromatograms`
        /// column, or 0 when it is absent. So this finds a calibration whose stored chromatogram
        /// list contains the id. With no ordering, the first match the database returns is used,
        /// and its coefficients are attached.
        /// </summary>
        public Calibration SelectCalibrationByUsedChromatogramId(Guid id)
        {
            var calibration
                = Db.FirstOrDefault<Calibration>("WHERE LOCATE(@0, mixturechromatograms) <> 0",
                    id);
            if (calibration != null)
            {
                calibration.Coefficients = Db.Fetch<Coefficient>(
                    "WHERE calibrationid = @0", calibration.Id);
            }
            return calibration;
        }

        /// <summary>
        /// Reads calibrations of type 1 instead of type 0 and yields `K` as the second item and `N`
        /// as the third for each date. A missing key gives 0.0.
        /// </summary>
        public List<Triple<DateTime, double, double>> SelectCoefficientNonLinear(DateTime dateTimeFrom,
                                                                                 DateTime dateTimeTo,
                                                                                 string nameId,
                                                                                 int flow = -1)
        {
            return flow < 0
                ? Db.Fetch<Pair<DateTime, string>>(
                "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                "WHERE `calibration`.`created` BETWEEN " +
                "@0 AND @1 AND `calibration`.`calibrationtype` = 1 AND `coefficient`.`nameid` = @2 " +
                "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId)
                .ConvertAll(x =>
                    new Pair<DateTime, Dictionary<string, double>>(x.First,
                        (Dictionary<string, double>)ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))))
                .ConvertAll(x =>
                    new Triple<DateTime, double, double>(x.First, x.Second.GetOrDefault("K", 0.0), x.Second.GetOrDefault("N", 0.0)))
                : Db.Fetch<Pair<DateTime, string>>(
                    "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                    "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                    "WHERE `calibration`.`created` BETWEEN " +
                    "@0 AND @1 AND `calibration`.`calibrationtype` = 1 AND `coefficient`.`nameid` = @2 " +
                    "AND `calibration`.`flownumber` = @3 " +
                    "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId, flow)
                    .ConvertAll(x =>
                        new Pair<DateTime, Dictionary<string, double>>(x.First,
                            (Dictionary<string, double>)ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))))
                    .ConvertAll(x =>
                        new Triple<DateTime, double, double>(x.First, x.Second.GetOrDefault("K", 0.0), x.Second.GetOrDefault("N", 0.0)));
        }

        /// <summary>
        /// Each type-1 row becomes a list of four numbers in a fixed order: DeltaA1,
        /// CalibrationCheck1, DeltaA2, CalibrationCheck2. Callers read them by position. A missing
        /// key becomes 0.0, so every list always has exactly four entries.
        /// </summary>
        public List<Pair<DateTime, List<double>>> SelectCoefficientRNonLinear(DateTime dateTimeFrom,
                                                                              DateTime dateTimeTo,
                                                                              string nameId,
                                                                              int flow = -1)
        {
            return flow < 0
                ? Db.Fetch<Pair<DateTime, string>>(
                "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                "WHERE `calibration`.`created` BETWEEN " +
                "@0 AND @1 AND `calibration`.`calibrationtype` = 1 AND `coefficient`.`nameid` = @2 " +
                "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId)
                .ConvertAll(x =>
                    new Pair<DateTime, Dictionary<string, double>>(x.First,
                        (Dictionary<string, double>)ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))))
                .ConvertAll(x =>
                    new Pair<DateTime, List<double>>(x.First, new List<double>
                    {
                        x.Second.GetOrDefault("DeltaA1", 0.0),
                        x.Second.GetOrDefault("CalibrationCheck1", 0.0),
                        x.Second.GetOrDefault("DeltaA2", 0.0),
                        x.Second.GetOrDefault("CalibrationCheck2", 0.0)
                    }))
                : Db.Fetch<Pair<DateTime, string>>(
                    "SELECT `calibration`.`created` AS `First`, `coefficient`.`values` AS `Second` " +
                    "FROM `calibration` LEFT JOIN `coefficient` ON `coefficient`.`calibrationid` = `calibration`.`id` " +
                    "WHERE `calibration`.`created` BETWEEN " +
                    "@0 AND @1 AND `calibration`.`calibrationtype` = 1 AND `coefficient`.`nameid` = @2 " +
                    "AND `calibration`.`flownumber` = @3 " +
                    "ORDER BY `First` ", dateTimeFrom, dateTimeTo, nameId, flow)
                    .ConvertAll(x =>
                        new Pair<DateTime, Dictionary<string, double>>(x.First,
                            (Dictionary<string, double>)ColumnSerializer.Deserialize(x.Second, typeof(Dictionary<string, double>))))
                    .ConvertAll(x =>
                        new Pair<DateTime, List<double>>(x.First, new List<double>
                        {
                            x.Second.GetOrDefault("DeltaA1", 0.0),
                            x.Second.GetOrDefault("CalibrationCheck1", 0.0),
                            x.Second.GetOrDefault("DeltaA2", 0.0),
                            x.Second.GetOrDefault("CalibrationCheck2", 0.0)
                        }));
        }
    }
}
