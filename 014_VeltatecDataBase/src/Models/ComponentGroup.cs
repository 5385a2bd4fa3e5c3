/*
 * NPoco row for a component group, keyed by a Guid the caller supplies; the peak list is marked
 * Ignore, so it starts empty here and is filled outside this table.
 */
using NPoco;
using System;
using System.Collections.Generic;

namespace Veltatec.DataBase.Models
{
    [TableName("componentgroup")]
    [PrimaryKey("Id", AutoIncrement = false)]
    public class ComponentGroup
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string NameId { get; set; }
        public int FlowNumber { get; set; }

        [Ignore]
        public List<ComponentGroupPeak> ComponentGroupPeaks { get; set; }
        public ComponentGroup()
        {
            ComponentGroupPeaks = new List<ComponentGroupPeak>();
        }
    }
}
