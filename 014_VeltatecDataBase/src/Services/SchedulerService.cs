/*
 * Provides basic CRUD for the Scheduler table through the inherited NPoco Database. Both write
 * paths call UpdateFields on the value before Update or Insert, so whatever that extension sets is
 * stored.
 */
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Extensions;
using NPoco;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Veltatec.DataBase.Services
{
    public class SchedulerService : TableService, ISchedulerService
    {
        public SchedulerService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture) { }

        public List<Scheduler> SelectScheduler()
        {
            return Db.Fetch<Scheduler>();
        }

        public Scheduler SelectSchedulerById(Guid id)
        {
            // Returns null when no row has this id.
            return Db.SingleOrDefaultById<Scheduler>(id);
        }

        public void UpdateScheduler(Scheduler value)
        {
            value.UpdateFields();
            Db.Update(value);
        }

        public void DeleteSchedulerById(Guid id)
        {
            // Deletes by primary key; no row is loaded first.
            Db.Delete<Scheduler>(id);
        }

        public void CreateScheduler(Scheduler value)
        {
            value.UpdateFields();
            Db.Insert(value);
        }
    }
}
