/*
 * Provides single-row create, read, update and delete for mixture concentration records through
 * NPoco, looked up by Guid id.
 */
using System;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase.Services
{
    public class MixtureConcentrationService : TableService, IMixtureConcentrationService
    {
        public MixtureConcentrationService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public MixtureConcentration SelectMixtureConcentrationById(Guid id)
        {
            // Returns null when no row has the id; the filter is applied through NPoco's LINQ
            // query instead of a raw SQL string.
            return Db.Query<MixtureConcentration>().FirstOrDefault(x => x.Id == id);
        }

        public void UpdateMixtureConcentration(MixtureConcentration value)
        {
            Db.Update(value);
        }

        public void DeleteMixtureConcentrationById(Guid id)
        {
            Db.Delete<MixtureConcentration>(id);
        }

        public void CreateMixtureConcentration(MixtureConcentration value)
        {
            Db.Insert(value);
        }
    }
}
