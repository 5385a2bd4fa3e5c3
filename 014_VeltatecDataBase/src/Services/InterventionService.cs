/*
 * Queries and inserts intervention rows, always newest first by interventiondate. Filters take a
 * time window or a start time, and a code of InterventionCode.None widens the filter to every
 * code. The lite read and the count let a caller step through interventions one at a time from a
 * start time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Veltatec.DataBase.Extensions;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase.Services
{
    /// <summary>
    /// Operator interventions, newest first. InterventionCode.None as a filter means any code.
    /// </summary>
    public class InterventionService : TableService, IInterventionService
    {
        public InterventionService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public void InsertIntervention(Intervention intervention)
        {
            Db.Insert(intervention);
        }

        public Page<Intervention> SelectInterventionsPage(DateTime dateTimeFrom, DateTime dateTimeTo, InterventionCode interventionCode = InterventionCode.None, long page = 1, long itemsPerPage = 25)
        {
            // (@2 = @3 OR …) is true for every row when the filter equals None, so no code filter
            // applies. BETWEEN includes both ends of the window.
            return Db.HPage<Intervention>(page, itemsPerPage, "SELECT * FROM intervention WHERE interventiondate BETWEEN @0 AND @1 AND (@2 = @3 OR interventioncode = @2) ORDER BY interventiondate DESC", dateTimeFrom, dateTimeTo, interventionCode, InterventionCode.None);
        }

        public List<Intervention> SelectInterventions(DateTime dateTimeFrom, DateTime dateTimeTo, InterventionCode interventionCode = InterventionCode.None)
        {
            // Same filter as the paged query, but all rows come back at once.
            return Db.Fetch<Intervention>("SELECT * FROM intervention WHERE interventiondate BETWEEN @0 AND @1 AND (@2 = @3 OR interventioncode = @2) ORDER BY interventiondate DESC", dateTimeFrom, dateTimeTo, interventionCode, InterventionCode.None);
        }

        public List<Intervention> SelectInterventionTop(DateTime startDateTime, long limit = 25)
        {
            // Returns at most limit rows from startDateTime onwards.
            return Db.Fetch<Intervention>("SELECT * FROM intervention WHERE interventiondate >= @0 ORDER BY interventiondate DESC LIMIT @1", startDateTime, limit);
        }

        /// <summary>
        /// The intervention at the given offset from the newest one, without its object values.
        /// </summary>
        public Intervention SelectInterventionLite(DateTime startDateTime, long offset = 0)
        {
            // A negative offset is clamped to 0, which returns the newest intervention.
            if (offset < 0)
                offset = 0;
            // Only the listed columns are read, so the other properties keep their defaults.
            // Offset 2 returns the third newest row, and an offset past the end returns null.
            return Db.FirstOrDefault<Intervention>("SELECT id, interventiondate, interventioncode, oldvalue, newvalue, interventionvaluetype, username FROM intervention WHERE interventiondate >= @0 ORDER BY interventiondate DESC LIMIT 1 OFFSET @1", startDateTime, offset);
        }

        public Intervention SelectIntervention(Guid id)
        {
            return Db.SingleOrDefaultById<Intervention>(id);
        }

        public long SelectInterventionCount(DateTime startDateTime)
        {
            // Counts the same rows SelectInterventionLite steps through, so valid offsets run from
            // 0 to count - 1.
            return Db.ExecuteScalar<long>("SELECT COUNT(*) FROM intervention WHERE interventiondate >= @0", startDateTime);
        }
    }
}
