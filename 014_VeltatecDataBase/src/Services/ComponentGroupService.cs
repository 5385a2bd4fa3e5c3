/*
 * Reads and writes component groups together with their member peak rows, which are linked by
 * componentgroupid. Every read that returns groups runs one extra query per group to fill
 * ComponentGroupPeaks. Writes that touch members insert or delete those rows explicitly alongside
 * the group row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Extensions;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase.Services
{
    /// <summary>
    /// Component groups with their member peaks; a flow number of -1 applies to every flow.
    /// </summary>
    public class ComponentGroupService : TableService, IComponentGroupService
    {
        public ComponentGroupService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public List<ComponentGroup> SelectComponentGroups()
        {
            var groups = Db.Fetch<ComponentGroup>("ORDER BY name");
            foreach (var group in groups)
                group.ComponentGroupPeaks = Db.Fetch<ComponentGroupPeak>("WHERE componentgroupid = @0", group.Id);
            return groups;
        }

        public void CreateComponentGroup(ComponentGroup value)
        {
            Db.Insert(value);
            // The group row goes in first, then InsertPeaks stamps each member with the group's
            // id.
            InsertPeaks(value);
        }

        public void UpdateComponentGroup(ComponentGroup value, bool updatePeaks)
        {
            Db.Update(value);
            // With updatePeaks false, the stored members stay as they are, whatever the in-memory
            // list holds.
            if (!updatePeaks)
                return;
            // Members are replaced as a whole: old rows are deleted and the current list is
            // inserted again, so removed members disappear.
            Db.DeleteWhere<ComponentGroupPeak>("componentgroupid = @0", value.Id);
            InsertPeaks(value);
        }

        public void DeleteComponentGroup(Guid id)
        {
            // Members are deleted first, so no peak row is left pointing at a deleted group.
            Db.DeleteWhere<ComponentGroupPeak>("componentgroupid = @0", id);
            Db.Delete<ComponentGroup>(id);
        }

        public Page<ComponentGroup> SelectComponentGroup(long page = 1, long itemsPerPage = 25)
        {
            // Only the groups on the requested page get their members loaded.
            var result = Db.HPage<ComponentGroup>(page, itemsPerPage, "SELECT * FROM componentgroup ORDER BY name");
            foreach (var group in result.Items)
                group.ComponentGroupPeaks = Db.Fetch<ComponentGroupPeak>("WHERE componentgroupid = @0", group.Id);
            return result;
        }

        public ComponentGroup SelectComponentGroupById(Guid id)
        {
            // An unknown id returns null and runs no peak query.
            var group = Db.FirstOrDefault<ComponentGroup>("WHERE id = @0", id);
            if (group != null)
                group.ComponentGroupPeaks = Db.Fetch<ComponentGroupPeak>("WHERE componentgroupid = @0", id);
            return group;
        }

        /// <summary>
        /// True when a group already uses this name or this name id.
        /// </summary>
        public bool CheckNamesExist(string name, string nameid)
        {
            // A match on either column is enough, so the result does not say which of the two is
            // taken.
            return Db.ExecuteScalar<long>("SELECT COUNT(*) FROM componentgroup WHERE name = @0 OR nameid = @1", name, nameid) > 0;
        }

        /// <summary>
        /// Name id and name of every group but the one whose id is given.
        /// </summary>
        public List<KeyValuePair<string, string>> SelectGroupNames(string exceptGroup = null)
        {
            // Compares the Guid's default string form with exceptGroup; null, or a string in
            // another format, excludes nothing.
            return Db.Fetch<ComponentGroup>("ORDER BY name")
                .Where(x => x.Id.ToString() != exceptGroup)
                .Select(x => new KeyValuePair<string, string>(x.NameId, x.Name))
                .ToList();
        }

        /// <summary>
        /// Name ids of the components that belong to a group on the flow (all flows with -1).
        /// </summary>
        public List<string> SelectGroupedComponents(int flow = -1)
        {
            // With flow -1, every grouped name id is returned; otherwise only members bound to
            // that flow or to all flows (-1) are. DISTINCT lists a name id once even when several
            // groups hold it.
            return Db.Fetch<string>("SELECT DISTINCT nameid FROM componentgrouppeak WHERE @0 = -1 OR flownumber = -1 OR flownumber = @0", flow);
        }

        private void InsertPeaks(ComponentGroup value)
        {
            foreach (var peak in value.ComponentGroupPeaks)
            {
                // Overwrites any group id the caller set, so members always follow this group.
                peak.ComponentGroupId = value.Id;
                Db.Insert(peak);
            }
        }
    }
}
