/*
 * Contract for component groups: list, create, update, delete, paged and by-id reads, a
 * name-existence check, and lookups of group names and grouped components.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;
using System.Collections.Generic;

namespace Veltatec.DataBase
{
    public interface IComponentGroupService
    {
        List<ComponentGroup> SelectComponentGroups();
        void CreateComponentGroup(ComponentGroup value);
        void UpdateComponentGroup(ComponentGroup value, bool updatePeaks);
        void DeleteComponentGroup(Guid id);
        /// <summary>
        /// Paging defaults to page 1 with 25 items per page, returned as an NPoco Page.
        /// </summary>
        Page<ComponentGroup> SelectComponentGroup(long page = 1, long itemsPerPage = 25);
        ComponentGroup SelectComponentGroupById(Guid id);
        bool CheckNamesExist(string name, string nameid);
        List<KeyValuePair<string, string>> SelectGroupNames(string exceptGroup = null);
        List<string> SelectGroupedComponents(int flow = -1);
    }
}
