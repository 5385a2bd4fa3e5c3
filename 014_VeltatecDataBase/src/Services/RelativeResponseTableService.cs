/*
 * Manages relative response tables and their factor rows. Reads load a table and then its factors
 * by table id. When an update activates a table, the active flag is first cleared on other tables
 * of the same calibration type, either across all flows or within one flow. Deletion refuses
 * tables marked as used and removes their factors first.
 */
using System;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services
{
    public class RelativeResponseTableService : TableService, IRelativeResponseTableService
    {
        public RelativeResponseTableService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public RelativeResponseTable SelectActiveRelativeResponseTable(CalibrationType calibrationType, int flow = -1)
        {
            // Flow -1 accepts any flow number; among the active tables of the requested
            // calibration type, the newest is returned.
            RelativeResponseTable rrt = Db.FirstOrDefault<RelativeResponseTable>("WHERE isactive = true AND (@0 = -1 OR @0 = flownumber) AND calibrationtype = @1 ORDER BY created DESC", flow, calibrationType);
            if(rrt != null)
            {
                rrt.ResponseFactors = Db.Fetch<RelativeResponseFactor>("WHERE relativeresponsetableid = @0", rrt.Id);
            }
            return rrt;
        }

        public Page<RelativeResponseTable> SelectRelativeResponseTable(long page = 1, long itemsPerPage = 25L)
        {
            return Db.HPage<RelativeResponseTable>(page, itemsPerPage, "SELECT * FROM relativeresponsetable ORDER BY created DESC");
        }

        public RelativeResponseTable SelectRelativeResponseTableById(Guid id)
        {
            RelativeResponseTable rrt = Db.FirstOrDefault<RelativeResponseTable>("WHERE id = @0", id);
            if (rrt != null)
            {
                rrt.ResponseFactors = Db.Fetch<RelativeResponseFactor>("WHERE relativeresponsetableid = @0", id);
            }
            return rrt;
        }

        public void UpdateRelativeResponseTable(RelativeResponseTable value, bool global_activation = true)
        {
            if (value.IsActive)
            {
                // With global_activation, the flow argument becomes -1, so active tables of this
                // calibration type on every flow are cleared; otherwise only those sharing
                // value.FlowNumber are. The value's own row may be cleared too, which is why it is
                // written last.
                foreach (RelativeResponseTable RRT in Db.Fetch<RelativeResponseTable>("WHERE isactive = true AND (@0 = -1 OR @0 = flownumber) AND calibrationtype = @1", global_activation?-1:value.FlowNumber, value.CalibrationType))
                {
                    RRT.IsActive = false;
                    Db.Update(RRT);
                }
            }
            Db.Update(value);
        }

        public void DeleteRelativeResponseTableById(Guid id)
        {
            RelativeResponseTable x = Db.FirstOrDefault<RelativeResponseTable>("WHERE id = @0", id);
            // Missing or used tables are left untouched.
            if (x?.IsUsed ?? true) return;

            Db.DeleteWhere<RelativeResponseFactor>("relativeresponsetableid = @0", x.Id);
            Db.Delete(x);
        }

        public void CreateRelativeResponseTable(RelativeResponseTable value)
        {
            Db.Insert(value);
        }
    }
}
