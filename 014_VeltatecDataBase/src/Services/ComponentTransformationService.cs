/*
 * Reads and writes component transformation rows through NPoco, and derives from the active
 * transformations the set of sensors they depend on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Veltatec.DataBase.Models;
using NPoco;
using Veltatec.DataBase.Extensions;

namespace Veltatec.DataBase.Services
{
    public class ComponentTransformationService : TableService, IComponentTransformationService
    {
        public ComponentTransformationService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public List<ComponentTransformation> SelectActiveComponentTransformations(int flow = -1)
        {
            // A row with flownumber -1 matches any requested flow. With the default flow of -1,
            // only those flow-independent rows are returned; flow 2 returns rows with flownumber
            // -1 or 2.
            return Db.Fetch<ComponentTransformation>("WHERE isactive and (flownumber = -1 or flownumber = @0)", flow);
        }

        public ComponentTransformation SelectComponentTransformationById(Guid id)
        {
            return Db.Query<ComponentTransformation>().FirstOrDefault(x => x.Id == id);
        }

        public void UpdateComponentTransformation(ComponentTransformation value)
        {
            Db.Update(value);
        }

        public void DeleteComponentTransformationById(Guid id)
        {
            Db.Delete<ComponentTransformation>(id);
        }

        public void CreateComponentTransformation(ComponentTransformation value)
        {
            Db.Insert(value);
        }

        public List<ComponentTransformation> SelectComponentTransformations()
        {
            return Db.Fetch<ComponentTransformation>("ORDER BY created DESC");
        }

        public List<Sensor> SelectRequiredSensors(int flow = -1)
        {
            // Collects every non-empty Guid from the parameter bindings of the active
            // transformations and drops duplicates through the HashSet. NPoco expands that set
            // into the IN list, so each bound sensor is fetched once.
            return Db.Fetch<Sensor>(
                "WHERE id IN (@0)",
                new HashSet<Guid>(
                    Db.Fetch<ComponentTransformation>("WHERE isactive and (flownumber = -1 or flownumber = @0)", flow)
                        .SelectMany(x => x.ParametersBinding.Values.Where(guid => guid != Guid.Empty))
                )
            );
        }
    }
}
