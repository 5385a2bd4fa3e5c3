/*
 * Provides create, read, update and delete for relative response factor rows, plus bulk removal of
 * all factors that belong to one relative response table.
 */
using System;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services
{
    public class RelativeResponseFactorService : TableService, IRelativeResponseFactorService
    {
        public RelativeResponseFactorService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public void CreateRelativeResponseFactor(RelativeResponseFactor value)
        {
            Db.Insert(value);
        }

        public void DeleteRelativeResponseFactorsByTableId(Guid id)
        {
            RelativeResponseTable rrt = Db.FirstOrDefault<RelativeResponseTable>("WHERE id = @0", id);
            // Nothing is deleted when the table id is unknown or the table is marked as used.
            // Otherwise all its factor rows are removed, while the table row itself stays.
            if (rrt?.IsUsed ?? true) return;
            Db.DeleteWhere<RelativeResponseFactor>("relativeresponsetableid = @0", rrt.Id);
        }

        public RelativeResponseFactor SelectRelativeResponseFactorById(Guid id)
        {
            // Returns null when no factor has the id.
            return Db.FirstOrDefault<RelativeResponseFactor>("WHERE id = @0", id);
        }

        public void UpdateRelativeResponseFactor(RelativeResponseFactor value)
        {
            Db.Update(value);
        }

        public void DeleteRelativeResponseFactorById(Guid id)
        {
            Db.Delete<RelativeResponseFactor>(id);
        }
    }
}
