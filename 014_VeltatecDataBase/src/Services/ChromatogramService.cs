/*
 * Stores chromatograms with their peak and property rows and reads them back: one at a time, as
 * paged or dated lists, or as averages over a time range or over calendar buckets. Each reader
 * first fetches chromatogram header rows and then fills Peaks and Properties with further queries
 * keyed on the chromatogram id. Peaks are ordered by component group through the
 * componentgrouppeak and componentgroup tables. InsertChromatogram writes the header, the peaks,
 * derived group-sum peaks and the properties inside one transaction, and the averaging readers
 * later consume those rows. Several queries exist in a COALESCE/MySQL-style text and an
 * IFNULL/SQLite-style text, chosen by Db.DatabaseType or by a probe query. The bucketed readers
 * shift dates by the calculated time from the calc options before grouping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services {
    /// <summary>
    /// Query service over the chromatogram, peak and property tables; Db, DbService and the culture
    /// come from the TableService base, and every method here issues its SQL through Db.
    /// </summary>
    public class ChromatogramService: TableService, IChromatogramService {
        /// <summary>
        /// Hands all three dependencies to the base class; this class keeps no state of its own.
        /// </summary>
        public ChromatogramService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture) {
        }

        /// <summary>
        /// Returns the newest chromatogram matching the optional filters, with its peaks and
        /// properties loaded, or null when none matches. Leaving both filters null picks the newest
        /// chromatogram of any type and flow.
        /// </summary>
        public Chromatogram SelectChromatogramWithPeaks(AssayType? assayType = null, int? flow = null) {
            Chromatogram chromatogram = SelectChromatogram(assayType, flow);
            if (chromatogram == null)
                return null;
            // The LEFT JOINs only feed the ORDER BY: peaks come sorted with the highest matching
            // component group id first, then by their own group id, the transformed flag and the
            // name id. A componentgrouppeak row with flownumber -1 matches the peak on any flow.
            chromatogram.Peaks = Db.Fetch<Peak>(
                @"SELECT peak.*" +
                "FROM peak " + 
                "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " + 
                "WHERE peak.chromatogramid = @0 " +
                "ORDER BY componentgroup.id desc, peak.componentgroupid, peak.istransformed, peak.nameid",
                chromatogram.Id);
            // NPoco completes a query that starts with WHERE into a full SELECT over the Property
            // table, so this loads every property row of the chromatogram in no set order.
            chromatogram.Properties = Db.Fetch<Property>("WHERE chromatogramid = @0", chromatogram.Id);
            return chromatogram;
        }

        /// <summary>
        /// Picks one of four queries by which of the two filters are present; each returns at most
        /// the single row with the latest assaydate, and FirstOrDefault yields null when nothing
        /// matches.
        /// </summary>
        Chromatogram SelectChromatogram(AssayType? assayType = null, int? flow = null) {
            // With a type given, a flow that is also given narrows the search further.
            if (assayType != null) {
                if (flow != null) {
                    return Db.FirstOrDefault<Chromatogram>(
                        @"SELECT * FROM chromatogram WHERE flownumber = @0 AND assaytype = @1 ORDER BY assaydate DESC LIMIT 1",
                        flow, assayType.Value);
                }
                return Db.FirstOrDefault<Chromatogram>(
                    @"SELECT * FROM chromatogram WHERE assaytype = @0 ORDER BY assaydate DESC LIMIT 1",
                    assayType.Value);
            }
            if (flow != null) {
                return Db.FirstOrDefault<Chromatogram>(
                    @"SELECT * FROM chromatogram WHERE flownumber = @0 ORDER BY assaydate DESC LIMIT 1",
                    flow);
            }
            // No filters: the newest chromatogram in the whole table.
            return Db.FirstOrDefault<Chromatogram>(
                @"SELECT * FROM chromatogram ORDER BY assaydate DESC LIMIT 1");
        }
        
        /// <summary>
        /// Returns, for each flow number in flows that has data, the chromatogram at that flow's
        /// latest assaydate, with peaks and properties loaded, sorted by flow number.
        /// </summary>
        public List<Chromatogram> SelectLastChromatograms(int[] flows) {
            // The inner query finds MAX(assaydate) per flow, and the join brings back the full
            // rows at that date, so two chromatograms of one flow sharing the same latest date
            // both come back. NPoco expands the array passed for @0 into one parameter per element
            // inside the IN list.
            List<Chromatogram> list = Db.Fetch<Chromatogram>(
                $"SELECT chr.* FROM (SELECT flownumber, MAX(assaydate) AS maxdate FROM chromatogram WHERE flownumber IN (@0) GROUP BY flownumber) flows LEFT JOIN chromatogram chr ON chr.flownumber = flows.flownumber AND chr.assaydate = flows.maxdate ORDER BY chr.flownumber",
                flows);
            // Peaks and properties are loaded only when rows came back.
            if (list != null && list.Count > 0) {
                // Two further queries run per returned chromatogram, using the same peak ordering
                // as the single-chromatogram readers.
                foreach (var chromatogram in list) {
                    chromatogram.Peaks = Db.Fetch<Peak>(
                        @"SELECT peak.*" +
                        "FROM peak " +
                        "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " +
                        "WHERE peak.chromatogramid = @0 " +
                        "ORDER BY componentgroup.id desc, peak.componentgroupid, peak.istransformed, peak.nameid",
                        chromatogram.Id);
                    chromatogram.Properties = Db.Fetch<Property>("WHERE chromatogramid = @0", chromatogram.Id);
                }
            }
            return list;
        }
        
        /// <summary>
        /// Returns up to limit chromatograms of one flow whose assaydate lies in the inclusive
        /// range, newest first, each with peaks and properties. Every chromatogram in the result
        /// gets the same set of peak name ids, the names seen on any chromatogram of that set, so
        /// the peak lists line up name by name.
        /// </summary>
        public List<Chromatogram> SelectChromatogramWithPeaks(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, long limit = 1000) {
            // BETWEEN includes both ends of the range; limit caps the count, e.g. limit 1000 with
            // 1500 matching rows keeps the 1000 newest.
            List<Chromatogram> list = Db.Fetch<Chromatogram>(
                @"SELECT * FROM chromatogram WHERE assaydate BETWEEN @0 AND @1 AND `flownumber` = @2 ORDER BY assaydate DESC LIMIT @3",
                dateTimeFrom, dateTimeTo, flow, limit
                );
            if (list == null)
                return null;
            // One peak query per chromatogram; its inner subquery repeats the range, flow and
            // limit so that the name list is drawn from the same chromatograms as list.
            foreach (var chromatogram in list) {
                // Both texts do the same thing: the peaknames subquery groups the names of all
                // peaks of the selected chromatograms, and the LEFT JOIN on @4 picks this
                // chromatogram's own peak for each name. Where the chromatogram has no peak of a
                // name, every peak column is null and the defaults fill it: zeros for numbers and
                // the current time for assaydate. The first text uses COALESCE and
                // CURRENT_TIMESTAMP(), the SQLite one IFNULL and datetime(); only the SQLite text
                // also defaults componentgroupid.
                if (Db.DatabaseType != DatabaseType.SQLite)
                    chromatogram.Peaks = Db.Fetch<Peak>(
                        "SELECT " +
                        "COALESCE(pk.`id`, '00000000-0000-0000-0000-000000000000') as `id`, " +
                        "COALESCE(pk.`chromatogramid`, '00000000-0000-0000-0000-000000000000') as `chromatogramid`, " +
                        "COALESCE(pk.`area`, 0) as `area`, " +
                        "COALESCE(pk.`height`, 0) as `height`, " +
                        "COALESCE(pk.`concentration`, 0) as `concentration`, " +
                        "COALESCE(pk.`uconcentration`, 0) as `uconcentration`, " +
                        "COALESCE(pk.`flownumber`, 0) as `flownumber`, " +
                        "COALESCE(pk.`assaydate`, CURRENT_TIMESTAMP()) as `assaydate`, " +
                        "COALESCE(pk.`assaytype`, 0) as `assaytype`, " +
                        "COALESCE(pk.`time`, 0) as `time`, " +
                        "peaknames.nameid as nameid, " +
                        "COALESCE(pk.`width05h`, 0) as `width05h`, " +
                        "COALESCE(pk.`platescount`, 0) as `platescount`, " +
                        "COALESCE(pk.`rjmax`, 0) as `rjmax`, " +
                        "COALESCE(pk.`relativecomponent`, '') as `relativecomponent`, " +
                        "COALESCE(pk.`ismassconcentration`, 0) as `ismassconcentration`, " +
                        "pk.`componentgroupid` as `componentgroupid`, " +
                        "COALESCE(pk.`istransformed`, 0) as `istransformed`, " +
                        "COALESCE(pk.`rawconcentration`, 0) as `rawconcentration`, " +
                        "COALESCE(pk.`rawuconcentration`, 0) as `rawuconcentration`, " +
                        "COALESCE(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                        "COALESCE(pk.`baseuconcentration`, 0) as `baseuconcentration`, " +
                        "COALESCE(pk.`unit`, 0) as `unit`, " +
                        "COALESCE(pk.`rawunit`, 0) as `rawunit` " +
                        "FROM (" +
                        "SELECT peak.nameid as nameid FROM peak " +
                        "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid OR componentgroup.id = peak.componentgroupid " +
                        "WHERE peak.chromatogramid IN (select id from " +
                        "(SELECT id FROM chromatogram WHERE assaydate BETWEEN @0 AND @1 AND `flownumber` = @2 ORDER BY assaydate DESC LIMIT @3) as tmp ) " +
                        "GROUP BY peak.nameid ORDER BY componentgroup.id desc, peak.componentgroupid, peak.istransformed, peak.nameid " +
                        ") AS peaknames " +
                        "LEFT JOIN peak as pk on pk.nameid = peaknames.nameid AND pk.chromatogramid = @4",
                        dateTimeFrom, dateTimeTo, flow, limit, chromatogram.Id);
                else
                    chromatogram.Peaks = Db.Fetch<Peak>(
                        "SELECT " +
                        "IFNULL(pk.`id`, '00000000-0000-0000-0000-000000000000') as `id`, " +
                        "IFNULL(pk.`chromatogramid`, '00000000-0000-0000-0000-000000000000') as `chromatogramid`, " +
                        "IFNULL(pk.`area`, 0) as `area`, " +
                        "IFNULL(pk.`height`, 0) as `height`, " +
                        "IFNULL(pk.`concentration`, 0) as `concentration`, " +
                        "IFNULL(pk.`uconcentration`, 0) as `uconcentration`, " +
                        "IFNULL(pk.`flownumber`, 0) as `flownumber`, " +
                        "IFNULL(pk.`assaydate`, datetime()) as `assaydate`, " +
                        "IFNULL(pk.`assaytype`, 0) as `assaytype`, " +
                        "IFNULL(pk.`time`, 0) as `time`, " +
                        "peaknames.nameid as nameid, " +
                        "IFNULL(pk.`width05h`, 0) as `width05h`, " +
                        "IFNULL(pk.`platescount`, 0) as `platescount`, " +
                        "IFNULL(pk.`rjmax`, 0) as `rjmax`, " +
                        "IFNULL(pk.`relativecomponent`, '') as `relativecomponent`, " +
                        "IFNULL(pk.`ismassconcentration`, 0) as `ismassconcentration`, " +
                        "IFNULL(pk.`componentgroupid`, '00000000-0000-0000-0000-000000000000') as `componentgroupid`, " +
                        "IFNULL(pk.`istransformed`, 0) as `istransformed`, " +
                        "IFNULL(pk.`rawconcentration`, 0) as `rawconcentration`, " +
                        "IFNULL(pk.`rawuconcentration`, 0) as `rawuconcentration`, " +
                        "IFNULL(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                        "IFNULL(pk.`baseuconcentration`, 0) as `baseuconcentration`, " +
                        "IFNULL(pk.`unit`, 0) as `unit`, " +
                        "IFNULL(pk.`rawunit`, 0) as `rawunit` " +
                        "FROM (" +
                        "SELECT peak.nameid as nameid FROM peak " +
                        "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid OR componentgroup.id = peak.componentgroupid " +
                        "WHERE peak.chromatogramid IN (select id from " +
                        "(SELECT id FROM chromatogram WHERE assaydate BETWEEN @0 AND @1 AND `flownumber` = @2 ORDER BY assaydate DESC LIMIT @3) as tmp ) " +
                        "GROUP BY peak.nameid ORDER BY componentgroup.id desc, peak.componentgroupid, peak.istransformed, peak.nameid " +
                        ") AS peaknames " +
                        "LEFT JOIN peak as pk on pk.nameid = peaknames.nameid AND pk.chromatogramid = @4",
                        dateTimeFrom, dateTimeTo, flow, limit, chromatogram.Id);
                // Properties are not padded: each chromatogram only gets the property rows it has.
                chromatogram.Properties = Db.Fetch<Property>(@"WHERE chromatogramid = @0", chromatogram.Id);
            }
            return list;
        }
        
        /// <summary>
        /// Returns one page of a flow's chromatograms in the inclusive date range, newest first,
        /// without peaks or properties; page and itemsPerPage go unchanged to the HPage extension.
        /// </summary>
        public Page<Chromatogram> SelectChromatogram(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, long page = 1, long itemsPerPage = 25) {
            return Db.HPage<Chromatogram>(page, itemsPerPage,
                @"SELECT * FROM chromatogram WHERE assaydate BETWEEN @0 AND @1 AND `flownumber` = @2 ORDER BY assaydate DESC",
                dateTimeFrom, dateTimeTo, flow);
        }
        
        /// <summary>
        /// Same loading as the filtered overload but keyed by primary key: null when the id is
        /// unknown, otherwise the chromatogram with peaks in component group order and all its
        /// properties.
        /// </summary>
        public Chromatogram SelectChromatogramWithPeaks(Guid id) {
            Chromatogram chromatogram = Db.FirstOrDefault<Chromatogram>("WHERE id = @0", id);
            if (chromatogram == null)
                return null;
            chromatogram.Peaks = Db.Fetch<Peak>(
                @"SELECT peak.*" +
                "FROM peak " + 
                "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " + 
                "WHERE peak.chromatogramid = @0 " +
                "ORDER BY componentgroup.id desc, peak.componentgroupid, peak.istransformed, peak.nameid",
                chromatogram.Id);
            chromatogram.Properties = Db.Fetch<Property>("WHERE chromatogramid = @0", chromatogram.Id);
            return chromatogram;
        }

        /// <summary>
        /// Header row only; Peaks and Properties are not loaded here.
        /// </summary>
        public Chromatogram SelectChromatogram(Guid id) {
            return Db.FirstOrDefault<Chromatogram>("WHERE id = @0", id);
        }
        
        /// <summary>
        /// Writes the chromatogram, its peaks, one summed peak per component group and its
        /// properties as one unit of work. Peaks, Properties and ComponentRanges must be non-null,
        /// because they are enumerated or looked up without checks. The peak and property objects
        /// passed in are changed in place: header fields are copied onto them and NaN values
        /// replaced by zero.
        /// </summary>
        public void InsertChromatogram(Chromatogram chromatogram) {
            // Until Complete is called at the end, disposing the NPoco transaction rolls it back,
            // so an exception in any step leaves none of these rows stored.
            using (ITransaction transaction = Db.GetTransaction()) {
                // A NaN pressure is stored as 0.
                if (Double.IsNaN(chromatogram.AtmospherePressure))
                    chromatogram.AtmospherePressure = 0;
                // The header row is written first; the group-sum statement further down selects
                // rows by chromatogramid = chromatogram.Id.
                Db.Insert(chromatogram);
                // Every peak is normalised before any of them is inserted.
                foreach (var peak in chromatogram.Peaks) {
                    // Peaks inherit date, type, flow and mass-concentration flag from the header,
                    // which lets the date-range readers filter peak rows directly without joining
                    // chromatogram.
                    peak.AssayDate = chromatogram.AssayDate;
                    peak.AssayType = chromatogram.AssayType;
                    peak.FlowNumber = chromatogram.FlowNumber;
                    peak.IsMassConcentration = chromatogram.IsMassConcentration;
                    // Each measured double is reset to 0 when NaN, so the stored row holds a
                    // number.
                    peak.Time = Double.IsNaN(peak.Time) ? 0 : peak.Time;
                    peak.Area = Double.IsNaN(peak.Area) ? 0 : peak.Area;
                    peak.Height = Double.IsNaN(peak.Height) ? 0 : peak.Height;
                    peak.Concentration = Double.IsNaN(peak.Concentration) ? 0 : peak.Concentration;
                    peak.UConcentration = Double.IsNaN(peak.UConcentration) ? 0 : peak.UConcentration;
                    peak.RawConcentration = Double.IsNaN(peak.RawConcentration) ? 0 : peak.RawConcentration;
                    peak.RawUConcentration = Double.IsNaN(peak.RawUConcentration) ? 0 : peak.RawUConcentration;
                    peak.BaseConcentration = Double.IsNaN(peak.BaseConcentration) ? 0 : peak.BaseConcentration;
                    peak.BaseUConcentration = Double.IsNaN(peak.BaseUConcentration) ? 0 : peak.BaseUConcentration;
                    peak.Width05h = Double.IsNaN(peak.Width05h) ? 0 : peak.Width05h;
                    peak.PlatesCount = Double.IsNaN(peak.PlatesCount) ? 0 : peak.PlatesCount;
                    peak.RjMax = Double.IsNaN(peak.RjMax) ? 0 : peak.RjMax;
                    // A peak whose name has a range entry and whose raw concentration lies below
                    // that range's First value gets its reported concentration and the three
                    // uncertainties zeroed, while raw and base concentrations keep their values.
                    // Example: First 0.5 and RawConcentration 0.3 gives Concentration 0;
                    // RawConcentration 0.5 is not below and stays as is. Because NaN raw values
                    // were already turned into 0 above, they count as below any positive First.
                    if (chromatogram.ComponentRanges.ContainsKey(peak.NameId) && peak.RawConcentration < chromatogram.ComponentRanges[peak.NameId].First) {
                        peak.Concentration = 0;
                        peak.UConcentration = 0;
                        peak.RawUConcentration = 0;
                        peak.BaseUConcentration = 0;
                    }
                }
                // Bulk insert of the cleaned peaks; this must come before the next statement,
                // which reads these rows back.
                Db.InsertBulk(chromatogram.Peaks);
                // Adds one derived peak per component group. The chromatogram's peaks that have a
                // componentgrouppeak mapping for their name (on this flow or flow -1) are grouped
                // by component group and their area, height, concentration, raw and base
                // concentrations summed, e.g. members at 1.2 and 0.8 give concentration 2.0.
                // Uncertainties and shape values are set to 0. The new row takes the group's
                // nameid and id. The SELECT list is positional, so its column order has to match
                // the peak table's. MySQL builds the id with UUID(); the other text assembles a
                // random hyphenated hex string from randomblob().
                if (Db.DatabaseType == DatabaseType.MySQL) //UUID()
                    Db.Execute(
                        $"INSERT INTO peak " +
                        $"SELECT UUID(), @0, SUM(area), SUM(height), SUM(concentration), 0.0, peak.flownumber, assaydate, assaytype, 0.0, componentgroup.nameid AS namid, 0.0, 0.0, 0.0, '', ismassconcentration, componentgroup.id, istransformed, SUM(rawconcentration), 0.0, SUM(baseconcentration), 0.0, MAX(unit), MAX(rawunit) " +
                        $"FROM peak LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid WHERE chromatogramid = @0 AND componentgrouppeak.nameid IS NOT NULL " +
                        $"GROUP BY componentgroup.id", chromatogram.Id);
                else 
                    Db.Execute(
                        $"INSERT INTO peak " +
                        $"SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || '4' || substr(hex( randomblob(2)), 2) || '-' || substr('AB89', 1 + (abs(random()) % 4) , 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))), @0, SUM(area), SUM(height), SUM(concentration), 0.0, peak.flownumber, assaydate, assaytype, 0.0, componentgroup.nameid AS namid, 0.0, 0.0, 0.0, '', ismassconcentration, componentgroup.id, istransformed, SUM(rawconcentration), 0.0, SUM(baseconcentration), 0.0, MAX(unit), MAX(rawunit) " +
                        $"FROM peak LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        $"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid WHERE chromatogramid = @0 AND componentgrouppeak.nameid IS NOT NULL " +
                        $"GROUP BY componentgroup.id", chromatogram.Id);
                // Properties get the same header fields and NaN-to-zero treatment as peaks.
                foreach (var property in chromatogram.Properties) {
                    property.AssayDate = chromatogram.AssayDate;
                    property.AssayType = chromatogram.AssayType;
                    property.FlowNumber = chromatogram.FlowNumber;
                    property.IsMassConcentration = chromatogram.IsMassConcentration;
                    property.Value = Double.IsNaN(property.Value) ? 0 : property.Value;
                    property.UValue = Double.IsNaN(property.UValue) ? 0 : property.UValue;
                }
                // Properties go in last, after both peak inserts.
                Db.InsertBulk(chromatogram.Properties);
                // Commits; reached only when every insert above succeeded.
                transaction.Complete();
            }
        }

        /// <summary>
        /// Removes a chromatogram together with its property and peak rows.
        /// </summary>
        public void DeleteChromatogramById(Guid id) {
            // Child rows are deleted before the header row; an unknown id matches no rows and
            // deletes nothing.
            Db.DeleteWhere<Property>("chromatogramid = @0", id);
            Db.DeleteWhere<Peak>("chromatogramid = @0", id);
            Db.DeleteWhere<Chromatogram>("id = @0", id);
        }

        /// <summary>
        /// Averages the Normal chromatograms of one flow inside the inclusive range into a single
        /// MiddleChromatogram, or returns null when the range has none. Only chromatograms whose
        /// mass-concentration flag equals that of the newest one in the range are included, so the
        /// averages cover a single value of that flag.
        /// </summary>
        public MiddleChromatogram SelectChromatogramMiddle(DateTime dateTimeFrom, DateTime dateTimeTo, int flow) {
            // The newest Normal chromatogram in range fixes the IsMassConcentration value used by
            // every query below.
            Chromatogram last = Db.FirstOrDefault<Chromatogram>(
                "SELECT * FROM chromatogram WHERE `assaytype` = @0 AND `assaydate` BETWEEN @1 AND @2 AND `flownumber` = @3 ORDER BY `assaydate` DESC LIMIT 1",
                AssayType.Normal, dateTimeFrom, dateTimeTo, flow);
            if (last == null)
                return null;
            // Aggregate without GROUP BY: one row with the earliest assaydate and the number of
            // matching chromatograms.
            MiddleChromatogram result = Db.FirstOrDefault<MiddleChromatogram>(
                @"SELECT " +
                @"  min(`assaydate`) AS `assaydate`, " +
                @"  COUNT(*) AS `count`" +
                @"FROM chromatogram " +
                @"WHERE `assaytype` = @0 AND " +
                @"`assaydate` BETWEEN @1 AND @2 AND " +
                @"`flownumber` = @3 AND " +
                @"`ismassconcentration` = @4",
                AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration);
            if (result == null)
                return null;
            // Both branches run the same peak and property averages; they differ only in COALESCE
            // versus IFNULL.
            if (Db.DatabaseType != DatabaseType.SQLite) {
                // Per peak name averages over all matching chromatograms. The peaknames subquery
                // collects the names present in the newest 1000 matching chromatograms; joining
                // chromatogram without an ON clause pairs every name with every matching
                // chromatogram, and the LEFT JOIN to peak turns an absent peak into zeros. Absent
                // peaks therefore count as 0 in the averages and in count: a name with
                // concentration 10 and 6 in two of four chromatograms gives avgconcentration 4 and
                // count 4. componentgroupid is the largest of the peaks' own group ids.
                result.Peaks = Db.Fetch<MiddlePeak>(
                    @"SELECT " +
                    @"	allpk.nameid, " +
                    @"	min(`assaydate`) AS `assaydate`, " +
                    @"	AVG(`time`) AS `avgtime`, " +
                    @"	AVG(`area`) AS `avgarea`, " +
                    @"	AVG(`height`) AS `avgheight`, " +
                    @"	AVG(`concentration`) AS `avgconcentration`, " +
                    @"	AVG(`baseconcentration`) AS `avgbaseconcentration`, " +
                    @"	COUNT(*) AS `count`, " +
                    @"	MAX(allpk.peakcomponentgroupid) AS `componentgroupid`, " +
                    @"	MAX(`unit`) AS `unit` " +
                    @"FROM (" +
                    "SELECT " +
                    "COALESCE(pk.`area`, 0) as `area`, " +
                    "COALESCE(pk.`height`, 0) as `height`, " +
                    "COALESCE(pk.`concentration`, 0) as `concentration`, " +
                    "COALESCE(pk.`uconcentration`, 0) as `uconcentration`, " +
                    "chr.`assaydate` as `assaydate`, " +
                    "COALESCE(pk.`time`, 0) as `time`, " +
                    "peaknames.nameid as nameid, " +
                    "peaknames.peakcomponentgroupid as `peakcomponentgroupid`, " +
                    "peaknames.componentgroupid as componentgroupid, " +
                    "COALESCE(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                    "COALESCE(pk.`unit`, 0) as `unit` " +
                    "FROM (" +
                    "SELECT peak.nameid as nameid, peak.componentgroupid as peakcomponentgroupid, componentgroup.id as componentgroupid " +
                    "FROM peak " +
                    "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                    "LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " +
                    "WHERE peak.chromatogramid IN (select id from " +
                    "(SELECT id FROM chromatogram " +
                    "WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 " +
                    "ORDER BY assaydate DESC " +
                    "LIMIT 1000) as tmp ) " +
                    "GROUP BY peak.nameid " +
                    "   ) AS peaknames " +
                    "JOIN chromatogram AS chr " +
                    "LEFT JOIN peak as pk on pk.chromatogramid = chr.id and pk.nameid = peaknames.nameid WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4" +
                    ") as allpk GROUP BY allpk.nameid ORDER BY allpk.componentgroupid desc, allpk.peakcomponentgroupid, allpk.nameid",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration);
                // Properties are averaged the same way: distinct property names from the newest
                // 1000 matching chromatograms, crossed with every matching chromatogram, with an
                // absent property counted as value 0.
                result.Properties = Db.Fetch<MiddleProperty>(
                    @"SELECT allpt.nameid,
                min(`assaydate`) AS `assaydate`,
                AVG(`value`) AS `avgvalue`,
                COUNT(*) AS `count`
                FROM
                    (SELECT 
                    COALESCE(pt.`value`, 0) as `value`, propertynames.nameid as nameid, chr.`assaydate` as `assaydate`
                FROM (SELECT distinct property.nameid FROM property
                where property.chromatogramid in (select id from 
    	                   (SELECT id FROM chromatogram 
    	                   WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 
    	                   ORDER BY assaydate DESC 
    	                   LIMIT 1000) as tmp )) as propertynames
                           JOIN chromatogram AS chr 
                           LEFT JOIN property as pt on pt.chromatogramid = chr.id and pt.nameid = propertynames.nameid 
                           WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4) as allpt
                GROUP BY allpt.nameid",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration);
            } else {
                // SQLite text of the peak average above, with IFNULL in place of COALESCE.
                result.Peaks = Db.Fetch<MiddlePeak>(
                    @"SELECT " +
                    "	allpk.nameid, " +
                    "	min(`assaydate`) AS `assaydate`, " +
                    "	AVG(`time`) AS `avgtime`, " +
                    "	AVG(`area`) AS `avgarea`, " +
                    "	AVG(`height`) AS `avgheight`, " +
                    "	AVG(`concentration`) AS `avgconcentration`, " +
                    "	AVG(`baseconcentration`) AS `avgbaseconcentration`, " +
                    "	COUNT(*) AS `count`, " +
                    "	MAX(allpk.peakcomponentgroupid) AS `componentgroupid`, " +
                    "	MAX(`unit`) AS `unit` " +
                    "FROM (" +
                    "SELECT " +
                    "IFNULL(pk.`area`, 0) as `area`, " +
                    "IFNULL(pk.`height`, 0) as `height`, " +
                    "IFNULL(pk.`concentration`, 0) as `concentration`, " +
                    "IFNULL(pk.`uconcentration`, 0) as `uconcentration`, " +
                    "chr.`assaydate` as `assaydate`, " +
                    "IFNULL(pk.`time`, 0) as `time`, " +
                    "peaknames.nameid as nameid, " +
                    "peaknames.peakcomponentgroupid as `peakcomponentgroupid`, " +
                    "peaknames.componentgroupid as componentgroupid, " +
                    "IFNULL(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                    "IFNULL(pk.`unit`, 0) as `unit` " +
                    "FROM (" +
                    "SELECT peak.nameid as nameid, peak.componentgroupid as peakcomponentgroupid, componentgroup.id as componentgroupid " +
                    "FROM peak " +
                    "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                    "LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " +
                    "WHERE peak.chromatogramid IN (select id from " +
                    "(SELECT id FROM chromatogram " +
                    "WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 " +
                    "ORDER BY assaydate DESC " +
                    "LIMIT 1000) as tmp ) " +
                    "GROUP BY peak.nameid " +
                    "   ) AS peaknames " +
                    "JOIN chromatogram AS chr " +
                    "LEFT JOIN peak as pk on pk.chromatogramid = chr.id and pk.nameid = peaknames.nameid WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4" +
                    ") as allpk GROUP BY allpk.nameid ORDER BY allpk.componentgroupid desc, allpk.peakcomponentgroupid, allpk.nameid",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration);
                // SQLite text of the property average above.
                result.Properties = Db.Fetch<MiddleProperty>(
                    @"SELECT allpt.nameid,
                min(`assaydate`) AS `assaydate`,
                AVG(`value`) AS `avgvalue`,
                COUNT(*) AS `count`
                FROM
                    (SELECT 
                    IFNULL(pt.`value`, 0) as `value`, propertynames.nameid as nameid, chr.`assaydate` as `assaydate`
                FROM (SELECT distinct property.nameid FROM property
                where property.chromatogramid in (select id from 
    	                   (SELECT id FROM chromatogram 
    	                   WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 
    	                   ORDER BY assaydate DESC 
    	                   LIMIT 1000) as tmp )) as propertynames
                           JOIN chromatogram AS chr 
                           LEFT JOIN property as pt on pt.chromatogramid = chr.id and pt.nameid = propertynames.nameid 
                           WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4) as allpt
                GROUP BY allpt.nameid",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration);
            }
            // The result carries the flag that selected its chromatograms.
            result.IsMassConcentration = last.IsMassConcentration;
            return result;
        }

        /// <summary>
        /// Returns averaged chromatograms per time bucket for one flow. group picks the bucket: 0
        /// hour, 1 day, 2 week, 3 month, 4 year, and any other value falls back to hours. Days
        /// begin at the calculated time from the calc options instead of at midnight, both for the
        /// range limits and for the bucket boundaries. An empty list comes back when no Normal
        /// chromatogram lies in the adjusted range.
        /// </summary>
        public List<MiddleChromatogram> SelectChromatogramMiddleGroupByDate(DateTime dateTimeFrom, DateTime dateTimeTo, int group, int flow) {
            // CalculatedTime is used as an offset from midnight; e.g. 08:00:00 gives calcTimeInSec
            // = 28800.
            CalcOptions calc = DbService.Option.SelectCalcOptions();
            double calcTimeInSec = calc.CalculatedTime.TotalSeconds;
            // The range is widened to whole shifted days: with an 08:00 offset, a from value at
            // 14:30 becomes 08:00:00 of that day, and the to value becomes 07:59:59 of the day
            // after its own date.
            dateTimeFrom = dateTimeFrom.Date.AddSeconds(calcTimeInSec);
            dateTimeTo = dateTimeTo.Date.AddDays(1).AddSeconds(calcTimeInSec).AddSeconds(-1);
            DateTime now = DateTime.Now;
            // An end beyond the current time is pulled back. For hourly buckets it becomes one
            // second before the current hour, e.g. now 13:25 gives 12:59:59 today. For other
            // groupings it steps back one day at a time until it is no later than now, which
            // leaves the still running shifted day out.
            if (dateTimeTo > now) {
                if (group == 0) dateTimeTo = now.Date.AddHours(now.Hour).AddSeconds(-1);
                else do dateTimeTo = dateTimeTo.AddDays(-1); while (dateTimeTo > now);
            }

            // Newest Normal chromatogram in the adjusted range; its IsMassConcentration filters
            // all following queries.
            Chromatogram last = Db.FirstOrDefault<Chromatogram>(
                @"SELECT * FROM chromatogram WHERE `assaytype` = @0 AND `assaydate` BETWEEN @1 AND @2 AND `flownumber` = @3 ORDER BY `assaydate` DESC LIMIT 1",
                AssayType.Normal, dateTimeFrom, dateTimeTo, flow);
            if (last == null)
                return new List<MiddleChromatogram>();
            
            // Detects MySQL by running a query in MySQL's date_add and interval syntax; any
            // exception from it marks the database as not MySQL and selects the strftime-based
            // texts below.
            bool isMysql = true;
            try {
                Db.First<DateTime>("select date_add(now(), interval 1 day)");
            } catch (Exception) {
                isMysql = false;
            }
            
            // Format strings that turn a shifted date into a bucket key: year with day of year and
            // hour, year with day of year, year with week, year with month, and year alone. Two
            // dates share a bucket exactly when their keys are equal.
            string[] formats = {
                @"%Y%j%H",          //Hour datetime format
                @"%Y%j",            //Day datetime format
                @"%Y%u",            //Week datetime format
                @"%Y%m",            //Month datetime format
                @"%Y",              //Year datetime format
            };
            // SQLite's strftime takes %W for week of year, so the week key is swapped for the
            // non-MySQL texts.
            if (!isMysql)
                formats[2] = @"%Y%W";
            
            // Out-of-range group values, negatives included, keep the hourly key.
            string format = formats[0];
            if (group >= 0 && group < formats.Length) format = formats[group];

            List<MiddleChromatogram> middleChromatograms;
            List<MiddlePeak> middlePeaks;
            List<MiddleProperty> middleProperties;
            // Each branch fills three flat lists: bucket rows, peak averages per name and bucket,
            // and property averages per name and bucket. They are matched up after the branch.
            if (isMysql) {
                // MySQL HOUR_SECOND interval text, e.g. 08:00:00 formats as 8:0:0.
                string interval = calc.CalculatedTime.ToString(@"h\:m\:s");
                // One row per bucket. Dates are moved back by the offset before formatting, so
                // with 08:00 a chromatogram at 07:30 joins the previous day's bucket. Each row
                // holds the earliest assaydate of its bucket and the chromatogram count, newest
                // bucket first.
                middleChromatograms = Db.Fetch<MiddleChromatogram>(
                    @"SELECT " +
                    @"  min(`assaydate`) AS `assaydate`, " +
                    @"  COUNT(*) AS `count`" +
                    @"FROM chromatogram " +
                    @"WHERE `assaytype` = @0 AND " +
                    @"`assaydate` BETWEEN @1 AND @2 AND " +
                    @"`flownumber` = @3 AND " +
                    @"`ismassconcentration` = @4 " +
                    @"GROUP BY DATE_FORMAT(DATE_SUB(`assaydate`, INTERVAL @5 HOUR_SECOND), @6) ORDER BY `assaydate` DESC ",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
                // Same zero-filled averaging as SelectChromatogramMiddle, but grouped by name and
                // bucket key. Each row's assaydate is therefore the earliest chromatogram date of
                // its bucket, the same value the matching bucket row carries.
                middlePeaks = Db.Fetch<MiddlePeak>(
                    @"SELECT " +
                    @"	allpk.nameid, " +
                    @"	min(`assaydate`) AS `assaydate`, " +
                    @"	AVG(`time`) AS `avgtime`, " +
                    @"	AVG(`area`) AS `avgarea`, " +
                    @"	AVG(`height`) AS `avgheight`, " +
                    @"	AVG(`concentration`) AS `avgconcentration`, " +
                    @"	AVG(`baseconcentration`) AS `avgbaseconcentration`, " +
                    @"	COUNT(*) AS `count`, " +
                    @"	MAX(allpk.peakcomponentgroupid) AS `componentgroupid`, " +
                    @"	MAX(`unit`) AS `unit` " +
                    @"FROM (" +
                    "SELECT " +
                    "COALESCE(pk.`area`, 0) as `area`, " +
                    "COALESCE(pk.`height`, 0) as `height`, " +
                    "COALESCE(pk.`concentration`, 0) as `concentration`, " +
                    "COALESCE(pk.`uconcentration`, 0) as `uconcentration`, " +
                    "chr.`assaydate` as `assaydate`, " +
                    "COALESCE(pk.`time`, 0) as `time`, " +
                    "peaknames.nameid as nameid, " +
                    "peaknames.peakcomponentgroupid as `peakcomponentgroupid`, " +
                    "peaknames.componentgroupid as componentgroupid, " +
                    "COALESCE(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                    "COALESCE(pk.`unit`, 0) as `unit` " +
                    "FROM (" +
                    "SELECT peak.nameid as nameid, peak.componentgroupid as peakcomponentgroupid, componentgroup.id as componentgroupid " +
                    "FROM peak " +
                    "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                    "LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " +
                    "WHERE peak.chromatogramid IN (select id from " +
                    "(SELECT id FROM chromatogram " +
                    "WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 " +
                    "ORDER BY assaydate DESC " +
                    "LIMIT 1000) as tmp ) " +
                    "GROUP BY peak.nameid " +
                    "   ) AS peaknames " +
                    "JOIN chromatogram AS chr " +
                    "LEFT JOIN peak as pk on pk.chromatogramid = chr.id and pk.nameid = peaknames.nameid WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4" +
                    ") as allpk GROUP BY allpk.nameid, DATE_FORMAT(DATE_SUB(`assaydate`, INTERVAL @5 HOUR_SECOND), @6) ORDER BY allpk.componentgroupid desc, allpk.peakcomponentgroupid, allpk.nameid",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
                // Property averages per name and bucket, with absent properties counted as 0 and
                // the bucket's earliest date as assaydate.
                middleProperties = Db.Fetch<MiddleProperty>(
                    @"SELECT allpt.nameid,
                min(`assaydate`) AS `assaydate`,
                AVG(`value`) AS `avgvalue`,
                COUNT(*) AS `count`
                FROM
                    (SELECT 
                    COALESCE(pt.`value`, 0) as `value`, propertynames.nameid as nameid, chr.`assaydate` as `assaydate`
                FROM (SELECT distinct property.nameid FROM property
                where property.chromatogramid in (select id from 
    	                   (SELECT id FROM chromatogram 
    	                   WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 
    	                   ORDER BY assaydate DESC 
    	                   LIMIT 1000) as tmp )) as propertynames
                           JOIN chromatogram AS chr 
                           LEFT JOIN property as pt on pt.chromatogramid = chr.id and pt.nameid = propertynames.nameid 
                           WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4) as allpt
                GROUP BY allpt.nameid, DATE_FORMAT(DATE_SUB(`assaydate`, INTERVAL @5 HOUR_SECOND), @6)
                ORDER BY `assaydate` DESC",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
            } else {
                // The non-MySQL texts take the offset as a seconds modifier: 28800 becomes
                // datetime(assaydate, '-28800 seconds').
                string interval = calcTimeInSec.ToString();
                // Bucket rows for the non-MySQL case, keyed with strftime on the shifted date.
                middleChromatograms = Db.Fetch<MiddleChromatogram>(
                    @"SELECT " +
                    @"  min(`assaydate`) AS `assaydate`, " +
                    @"  COUNT(*) AS `count`" +
                    @"FROM chromatogram " +
                    @"WHERE `assaytype` = @0 AND " +
                    @"`assaydate` BETWEEN @1 AND @2 AND " +
                    @"`flownumber` = @3 AND " +
                    @"`ismassconcentration` = @4 " +
                    @"GROUP BY strftime(@6, datetime(`assaydate`, '-' || @5 || ' seconds')) ORDER BY `assaydate` DESC ",
                    AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
                // Inside this branch the peak text is still chosen by DatabaseType: COALESCE for
                // other providers, IFNULL for SQLite; both group by the strftime key.
                if (Db.DatabaseType != DatabaseType.SQLite)
                    middlePeaks = Db.Fetch<MiddlePeak>(
                        @"SELECT " +
                        @"	allpk.nameid, " +
                        @"	min(`assaydate`) AS `assaydate`, " +
                        @"	AVG(`time`) AS `avgtime`, " +
                        @"	AVG(`area`) AS `avgarea`, " +
                        @"	AVG(`height`) AS `avgheight`, " +
                        @"	AVG(`concentration`) AS `avgconcentration`, " +
                        @"	AVG(`baseconcentration`) AS `avgbaseconcentration`, " +
                        @"	COUNT(*) AS `count`, " +
                        @"	MAX(allpk.peakcomponentgroupid) AS `componentgroupid`, " +
                        @"	MAX(`unit`) AS `unit` " +
                        @"FROM (" +
                        "SELECT " +
                        "COALESCE(pk.`area`, 0) as `area`, " +
                        "COALESCE(pk.`height`, 0) as `height`, " +
                        "COALESCE(pk.`concentration`, 0) as `concentration`, " +
                        "COALESCE(pk.`uconcentration`, 0) as `uconcentration`, " +
                        "chr.`assaydate` as `assaydate`, " +
                        "COALESCE(pk.`time`, 0) as `time`, " +
                        "peaknames.nameid as nameid, " +
                        "peaknames.peakcomponentgroupid as `peakcomponentgroupid`, " +
                        "peaknames.componentgroupid as componentgroupid, " +
                        "COALESCE(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                        "COALESCE(pk.`unit`, 0) as `unit` " +
                        "FROM (" +
                        "SELECT peak.nameid as nameid, peak.componentgroupid as peakcomponentgroupid, componentgroup.id as componentgroupid " +
                        "FROM peak " +
                        "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        "LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " +
                        "WHERE peak.chromatogramid IN (select id from " +
                        "(SELECT id FROM chromatogram " +
                        "WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 " +
                        "ORDER BY assaydate DESC " +
                        "LIMIT 1000) as tmp ) " +
                        "GROUP BY peak.nameid " +
                        "   ) AS peaknames " +
                        "JOIN chromatogram AS chr " +
                        "LEFT JOIN peak as pk on pk.chromatogramid = chr.id and pk.nameid = peaknames.nameid WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4" +
                        ") as allpk GROUP BY allpk.nameid, strftime(@6, datetime(`assaydate`,'-' || @5 || ' seconds')) ORDER BY allpk.componentgroupid desc, allpk.peakcomponentgroupid, allpk.nameid",
                        AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
                else
                    middlePeaks = Db.Fetch<MiddlePeak>(
                        @"SELECT " +
                        @"	allpk.nameid, " +
                        @"	min(`assaydate`) AS `assaydate`, " +
                        @"	AVG(`time`) AS `avgtime`, " +
                        @"	AVG(`area`) AS `avgarea`, " +
                        @"	AVG(`height`) AS `avgheight`, " +
                        @"	AVG(`concentration`) AS `avgconcentration`, " +
                        @"	AVG(`baseconcentration`) AS `avgbaseconcentration`, " +
                        @"	COUNT(*) AS `count`, " +
                        @"	MAX(allpk.peakcomponentgroupid) AS `componentgroupid`, " +
                        @"	MAX(`unit`) AS `unit` " +
                        @"FROM (" +
                        "SELECT " +
                        "IFNULL(pk.`area`, 0) as `area`, " +
                        "IFNULL(pk.`height`, 0) as `height`, " +
                        "IFNULL(pk.`concentration`, 0) as `concentration`, " +
                        "IFNULL(pk.`uconcentration`, 0) as `uconcentration`, " +
                        "chr.`assaydate` as `assaydate`, " +
                        "IFNULL(pk.`time`, 0) as `time`, " +
                        "peaknames.nameid as nameid, " +
                        "peaknames.peakcomponentgroupid as `peakcomponentgroupid`, " +
                        "peaknames.componentgroupid as componentgroupid, " +
                        "IFNULL(pk.`baseconcentration`, 0) as `baseconcentration`, " +
                        "IFNULL(pk.`unit`, 0) as `unit` " +
                        "FROM (" +
                        "SELECT peak.nameid as nameid, peak.componentgroupid as peakcomponentgroupid, componentgroup.id as componentgroupid " +
                        "FROM peak " +
                        "LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) " +
                        "LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid " +
                        "WHERE peak.chromatogramid IN (select id from " +
                        "(SELECT id FROM chromatogram " +
                        "WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 " +
                        "ORDER BY assaydate DESC " +
                        "LIMIT 1000) as tmp ) " +
                        "GROUP BY peak.nameid " +
                        "   ) AS peaknames " +
                        "JOIN chromatogram AS chr " +
                        "LEFT JOIN peak as pk on pk.chromatogramid = chr.id and pk.nameid = peaknames.nameid WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4" +
                        ") as allpk GROUP BY allpk.nameid, strftime(@6, datetime(`assaydate`,'-' || @5 || ' seconds')) ORDER BY allpk.componentgroupid desc, allpk.peakcomponentgroupid, allpk.nameid",
                        AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
                // Property averages per name and bucket, with the same provider split as the
                // peaks.
                if (Db.DatabaseType != DatabaseType.SQLite)
                    middleProperties = Db.Fetch<MiddleProperty>(
                        @"SELECT allpt.nameid,
                min(`assaydate`) AS `assaydate`,
                AVG(`value`) AS `avgvalue`,
                COUNT(*) AS `count`
                FROM
                    (SELECT 
                    COALESCE(pt.`value`, 0) as `value`, propertynames.nameid as nameid, chr.`assaydate` as `assaydate`
                FROM (SELECT distinct property.nameid FROM property
                where property.chromatogramid in (select id from 
    	                   (SELECT id FROM chromatogram 
    	                   WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 
    	                   ORDER BY assaydate DESC 
    	                   LIMIT 1000) as tmp )) as propertynames
                           JOIN chromatogram AS chr 
                           LEFT JOIN property as pt on pt.chromatogramid = chr.id and pt.nameid = propertynames.nameid 
                           WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4) as allpt
                GROUP BY allpt.nameid, strftime(@6, datetime(`assaydate`,'-' || @5 || ' seconds'))
                ORDER BY `assaydate` DESC",
                        AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
                else
                    middleProperties = Db.Fetch<MiddleProperty>(
                        @"SELECT allpt.nameid,
                min(`assaydate`) AS `assaydate`,
                AVG(`value`) AS `avgvalue`,
                COUNT(*) AS `count`
                FROM
                    (SELECT 
                    IFNULL(pt.`value`, 0) as `value`, propertynames.nameid as nameid, chr.`assaydate` as `assaydate`
                FROM (SELECT distinct property.nameid FROM property
                where property.chromatogramid in (select id from 
    	                   (SELECT id FROM chromatogram 
    	                   WHERE `assaytype` = @0 AND assaydate BETWEEN @1 AND @2 AND `flownumber` = @3 AND `ismassconcentration` = @4 
    	                   ORDER BY assaydate DESC 
    	                   LIMIT 1000) as tmp )) as propertynames
                           JOIN chromatogram AS chr 
                           LEFT JOIN property as pt on pt.chromatogramid = chr.id and pt.nameid = propertynames.nameid 
                           WHERE chr.`assaytype` = @0 AND chr.assaydate BETWEEN @1 AND @2 AND chr.`flownumber` = @3 AND chr.`ismassconcentration` = @4) as allpt
                GROUP BY allpt.nameid, strftime(@6, datetime(`assaydate`,'-' || @5 || ' seconds'))
                ORDER BY `assaydate` DESC",
                        AssayType.Normal, dateTimeFrom, dateTimeTo, flow, last.IsMassConcentration, interval, format);
            }


            // Attaches to each bucket the peak and property rows whose assaydate equals the
            // bucket's earliest date. This works because every name is crossed with every
            // chromatogram of its bucket, so each name's MIN(assaydate) in a bucket is the
            // bucket's own minimum.
            foreach (MiddleChromatogram model in middleChromatograms) {
                // Comparing exact DateTime values matches rows only when both minima came back
                // identical from the database.
                model.Peaks = middlePeaks.Where(obj => obj.AssayDate == model.AssayDate).ToList();
                model.Properties = middleProperties.Where(obj => obj.AssayDate == model.AssayDate).ToList();
                // Dates become bucket labels only after matching, since matching needs the raw
                // minimum. Hourly and fallback buckets are truncated to the hour, e.g. 09:47
                // becomes 09:00. Other groupings take the calendar date of the minimum plus the
                // offset, e.g. 09:47 with 08:00 becomes 08:00 of that day.
                if (group < 1) model.AssayDate = model.AssayDate.Date.AddHours(model.AssayDate.Hour);
                else model.AssayDate = model.AssayDate.Date.AddSeconds(calcTimeInSec);
                // Every bucket reports the flag of the newest chromatogram that filtered the
                // queries.
                model.IsMassConcentration = last.IsMassConcentration;
            }

            return middleChromatograms;
        }
        
        /// <summary>
        /// Returns date and value pairs for one property name: averaged per bucket when group is 0
        /// to 4, raw otherwise. The name AtmospherePressure reads the chromatogram's
        /// atmospherepressure column instead of property rows, but only on the bucketed path. A
        /// negative flow means all flows. The bucketed queries use MySQL's DATE_FORMAT and
        /// DATE_ADD.
        /// </summary>
        public List<Pair<DateTime, double>> SelectPropertyCoefficientGroupByDate(DateTime dateTimeFrom, DateTime dateTimeTo, int group, int flow, string nameId) {
            // Bucket keys indexed by group.
            string[] formats = {
                @"%Y%j%H",          //Hour datetime format 
                @"%Y%j",            //Day datetime format
                @"%Y%u",            //Week datetime format
                @"%Y%m",            //Month datetime format
                @"%Y",              //Year datetime format
            };
            // Supplies the offset added to each date before it is formatted into a bucket key,
            // e.g. 08:00 moves 17:00 to 01:00 of the next day.
            CalcOptions calc = DbService.Option.SelectCalcOptions();
            if (group >= 0 && group < formats.Length) {
                // Pressure is averaged from Normal chromatogram headers per bucket; First is the
                // bucket's earliest assaydate and Second the average.
                if (nameId == "AtmospherePressure") {
                    // Negative flow: no flow filter, so all flows are averaged together.
                    if (flow < 0) {
                        return Db.Fetch<Pair<DateTime, double>>(
                            @"SELECT " +
                            @"  min(`assaydate`) AS `First`, " +
                            @"  AVG(`atmospherepressure`) AS `Second` " +
                            @"FROM chromatogram " +
                            @"WHERE `assaytype` = @0 AND " +
                            @"`assaydate` BETWEEN @1 AND @2 " +
                            @"GROUP BY DATE_FORMAT(DATE_ADD(`assaydate`, INTERVAL @3 HOUR_SECOND), @4) " +
                            @"ORDER BY `First` ",
                            AssayType.Normal, dateTimeFrom, dateTimeTo, calc.CalculatedTime.ToString(@"h\:m\:s"), formats[group]);
                    }
                    // Pressure averages restricted to one flow.
                    return Db.Fetch<Pair<DateTime, double>>(
                        @"SELECT " +
                        @"  min(`assaydate`) AS `First`, " +
                        @"  AVG(`atmospherepressure`) AS `Second` " +
                        @"FROM chromatogram " +
                        @"WHERE `assaytype` = @0 AND " +
                        @"`assaydate` BETWEEN @1 AND @2 AND " +
                        @"`flownumber` = @3 " +
                        @"GROUP BY DATE_FORMAT(DATE_ADD(`assaydate`, INTERVAL @4 HOUR_SECOND), @5) " +
                        @"ORDER BY `First` ",
                        AssayType.Normal, dateTimeFrom, dateTimeTo, flow, calc.CalculatedTime.ToString(@"h\:m\:s"), formats[group]);
                }
                // Averages of the named property across all flows, one pair per bucket in time
                // order.
                if (flow < 0) {
                    return Db.Fetch<Pair<DateTime, double>>(
                        @"SELECT " +
                        @"  min(`assaydate`) AS `First`, " +
                        @"  AVG(`value`) AS `Second` " +
                        @"FROM property " +
                        @"WHERE `nameid` = @0 AND " +
                        @"`assaytype` = @1 AND " +
                        @"`assaydate` BETWEEN @2 AND @3 " +
                        @"GROUP BY `nameid`, DATE_FORMAT(DATE_ADD(`assaydate`, INTERVAL @4 HOUR_SECOND), @5) " +
                        @"ORDER BY `First` ",
                        nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, calc.CalculatedTime.ToString(@"h\:m\:s"), formats[group]);
                }
                // Same averages restricted to one flow.
                return Db.Fetch<Pair<DateTime, double>>(
                    @"SELECT " +
                    @"  min(`assaydate`) AS `First`, " +
                    @"  AVG(`value`) AS `Second` " +
                    @"FROM property " +
                    @"WHERE `nameid` = @0 AND " +
                    @"`assaytype` = @1 AND " +
                    @"`assaydate` BETWEEN @2 AND @3 AND " +
                    @"`flownumber` = @4 " +
                    @"GROUP BY `nameid`, DATE_FORMAT(DATE_ADD(`assaydate`, INTERVAL @5 HOUR_SECOND), @6) " +
                    @"ORDER BY `First` ",
                    nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, flow, calc.CalculatedTime.ToString(@"h\:m\:s"), formats[group]);
            }
            // group outside 0 to 4: one unaggregated pair per property row, in date order.
            if (flow < 0) {
                return Db.Fetch<Pair<DateTime, double>>(
                    @"SELECT " +
                    @"  `assaydate` AS `First`, " +
                    @"  `value` AS `Second` " +
                    @"FROM property " +
                    @"WHERE `nameid` = @0 AND " +
                    @"`assaytype` = @1 AND " +
                    @"`assaydate` BETWEEN @2 AND @3 " +
                    @"ORDER BY `First` ",
                    nameId, AssayType.Normal, dateTimeFrom, dateTimeTo);
            }
            return Db.Fetch<Pair<DateTime, double>>(
                @"SELECT " +
                @"  `assaydate` AS `First`, " +
                @"  `value` AS `Second` " +
                @"FROM property " +
                @"WHERE `nameid` = @0 AND " +
                @"`assaytype` = @1 AND " +
                @"`assaydate` BETWEEN @2 AND @3 AND " +
                @"`flownumber` = @4 " +
                @"ORDER BY `First` ",
                nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, flow);
        }

        /// <summary>
        /// Returns the raw Time or PlatesCount values of one peak name over the range as date and
        /// value pairs, across all flows when flow is negative.
        /// </summary>
        public List<Pair<DateTime, double>> SelectPeakCoefficientParamByDate(DateTime dateTimeFrom, DateTime dateTimeTo, int flow, string nameId, string paramNameId) {
            // paramNameId is placed into the SQL text as a column name, so only the two listed
            // names pass; any other value, null included, returns an empty list.
            if (!(new[] {@"Time", @"PlatesCount"}).Contains(paramNameId)) {
                return new List<Pair<DateTime, double>>();
            }
            // No flow filter when flow is negative.
            if (flow < 0) {
                return Db.Fetch<Pair<DateTime, double>>(
                    @"SELECT " +
                    @"  `assaydate` AS `First`, " +
                    @"  `" + paramNameId + "` AS `Second` " +
                    @"FROM peak " +
                    @"WHERE `nameid` = @0 AND " +
                    @"`assaytype` = @1 AND " +
                    @"`assaydate` BETWEEN @2 AND @3 " +
                    @"ORDER BY `First` ",
                    nameId, AssayType.Normal, dateTimeFrom, dateTimeTo);
            }
            // Same rows restricted to one flow.
            return Db.Fetch<Pair<DateTime, double>>(
                @"SELECT " +
                @"  `assaydate` AS `First`, " +
                @"  `" + paramNameId + "` AS `Second` " +
                @"FROM peak " +
                @"WHERE `nameid` = @0 AND " +
                @"`assaytype` = @1 AND " +
                @"`assaydate` BETWEEN @2 AND @3 AND " +
                @"`flownumber` = @4 " +
                @"ORDER BY `First` ",
                nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, flow);
        }
        
        /// <summary>
        /// Averages the newest limit chromatograms of one assay type, 2 by default, into a
        /// MiddleChromatogram, or returns null when there are none. Unlike the range averages,
        /// peaks and properties are averaged only over rows that exist, so an absent peak lowers
        /// count instead of adding a zero.
        /// </summary>
        public MiddleChromatogram SelectChromatogramMiddleWithPeaks(AssayType assayType, long limit = 2) {
            List<Chromatogram> last = Db.Fetch<Chromatogram>(
                @"SELECT * FROM chromatogram WHERE `assaytype` = @0 ORDER BY `assaydate` DESC LIMIT @1",
                assayType, limit);
            if (last == null || last.Count == 0)
                return null;
            // AssayDate is the newest of the fetched dates and Count the number fetched, e.g.
            // limit 2 with three stored chromatograms gives Count 2.
            var model = new MiddleChromatogram {
                AssayDate = last.Max(x => x.AssayDate),
                Count = last.Count()
            };
            // Averages grouped by peak name over the fetched ids, which NPoco expands into the IN
            // list; e.g. areas 100 and 120 in the two chromatograms give avgarea 110 and count 2.
            // The component group joins only set the ordering.
            model.Peaks = Db.Fetch<MiddlePeak>(
                @"SELECT " +
                @"  peak.`nameid` AS `nameid`, " +
                @"  min(`assaydate`) AS `assaydate`, " +
                @"  AVG(`time`) AS `avgtime`, " +
                @"  AVG(`area`) AS `avgarea`, " +
                @"  AVG(`height`) AS `avgheight`, " +
                @"  AVG(`concentration`) AS `avgconcentration`, " +
                @"  AVG(`baseconcentration`) AS `avgbaseconcentration`, " +
                @"  COUNT(*) AS `count`, " +
                @"  peak.componentgroupid AS `componentgroupid`, " +
                @"  MAX(`unit`) AS `unit`" +
                @"FROM peak LEFT JOIN componentgrouppeak ON componentgrouppeak.nameid = peak.nameid AND (componentgrouppeak.flownumber = -1 OR componentgrouppeak.flownumber = peak.flownumber) "+
                @"LEFT JOIN componentgroup ON componentgroup.id = componentgrouppeak.componentgroupid  OR componentgroup.id = peak.componentgroupid WHERE `chromatogramid` IN (@0)" +
                @"GROUP BY peak.`nameid` ORDER BY componentgroup.id desc, peak.componentgroupid, peak.istransformed, peak.nameid",
                last.Select(x => x.Id));
            // Property averages over the same ids; here assaydate is the latest of each name's
            // rows.
            model.Properties = Db.Fetch<MiddleProperty>(
                @"SELECT " +
                @"  `nameid`, " +
                @"  max(`assaydate`) AS `assaydate`, " +
                @"  AVG(`value`) AS `avgvalue`, " +
                @"  COUNT(*) AS `count` " +
                @"FROM property " +
                @"WHERE `chromatogramid` IN (@0)" +
                @"GROUP BY `nameid`",
                last.Select(x => x.Id));
            return model;
        }

        /// <summary>
        /// Returns date, concentration and rjmax triples for one peak name over the range: averaged
        /// per bucket when group is 0 to 4, raw rows otherwise, across all flows when flow is
        /// negative. Buckets use the same offset-shifted DATE_FORMAT keys as the property variant.
        /// </summary>
        public List<Triple<DateTime, double, double>> SelectPeakCoefficientGroupByDate(DateTime dateTimeFrom, DateTime dateTimeTo, int group, int flow, string nameId) {
            string[] formats = {
                @"%Y%j%H",          //Hour datetime format
                @"%Y%j",            //Day datetime format
                @"%Y%u",            //Week datetime format
                @"%Y%m",            //Month datetime format
                @"%Y",              //Year datetime format
            };
            CalcOptions calc = DbService.Option.SelectCalcOptions();
            // Bucketed path: First is the bucket's earliest date, Second and Third are averages.
            if (group >= 0 && group < formats.Length) {
                // Negative flow: no flow filter.
                if (flow < 0) {
                    return Db.Fetch<Triple<DateTime, double, double>>(
                        @"SELECT " +
                        @"  min(`assaydate`) AS `First`, " +
                        @"  AVG(`concentration`) AS `Second`, " +
                        @"  AVG(`rjmax`) AS `Third` " +
                        @"FROM peak " +
                        @"WHERE `nameid` = @0 AND " +
                        @"`assaytype` = @1 AND " +
                        @"`assaydate` BETWEEN @2 AND @3 " +
                        @"GROUP BY `nameid`, DATE_FORMAT(DATE_ADD(`assaydate`, INTERVAL @4 HOUR_SECOND), @5) " +
                        @"ORDER BY `First` ",
                        nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, calc.CalculatedTime.ToString(@"h\:m\:s"), formats[group]);
                }
                return Db.Fetch<Triple<DateTime, double, double>>(
                    @"SELECT " +
                    @"  min(`assaydate`) AS `First`, " +
                    @"  AVG(`concentration`) AS `Second`, " +
                    @"  AVG(`rjmax`) AS `Third` " +
                    @"FROM peak " +
                    @"WHERE `nameid` = @0 AND " +
                    @"`assaytype` = @1 AND " +
                    @"`assaydate` BETWEEN @2 AND @3 AND " +
                    @"`flownumber` = @4 " +
                    @"GROUP BY `nameid`, DATE_FORMAT(DATE_ADD(`assaydate`, INTERVAL @5 HOUR_SECOND), @6) " +
                    @"ORDER BY `First` ",
                    nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, flow, calc.CalculatedTime.ToString(@"h\:m\:s"), formats[group]);
            }
            // Raw path: one triple per peak row in date order.
            if (flow < 0) {
                return Db.Fetch<Triple<DateTime, double, double>>(
                    @"SELECT " +
                    @"  `assaydate` AS `First`, " +
                    @"  `concentration` AS `Second`, " +
                    @"  `rjmax` AS `Third` " +
                    @"FROM peak " +
                    @"WHERE `nameid` = @0 AND " +
                    @"`assaytype` = @1 AND " +
                    @"`assaydate` BETWEEN @2 AND @3 " +
                    @"ORDER BY `First` ",
                    nameId, AssayType.Normal, dateTimeFrom, dateTimeTo);
            }
            return Db.Fetch<Triple<DateTime, double, double>>(
                @"SELECT " +
                @"  `assaydate` AS `First`, " +
                @"  `concentration` AS `Second`, " +
                @"  `rjmax` AS `Third` " +
                @"FROM peak " +
                @"WHERE `nameid` = @0 AND " +
                @"`assaytype` = @1 AND " +
                @"`assaydate` BETWEEN @2 AND @3 AND " +
                @"`flownumber` = @4 " +
                @"ORDER BY `First` ",
                nameId, AssayType.Normal, dateTimeFrom, dateTimeTo, flow);
        }

        /// <summary>
        /// Distinct peak name ids among peak rows whose componentgroupid equals the literal in the
        /// condition, in no set order.
        /// </summary>
        public List<string> SelectUsedPeaks() {
            return Db.Fetch<string>(
                @"SELECT DISTINCT nameid " +
                @"FROM peak " +
                @"WHERE componentgroupid = '00000000-0000-0000-0000-000000000000'");
        }
    }
}
