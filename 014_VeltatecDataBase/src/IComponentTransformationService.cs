/*
 * Contract for component transformations: create, read by Guid, update, delete, full and
 * active-only listings, and the sensors they require; the active listing and sensor query each
 * take a flow argument that defaults to -1.
 */
using System;
using Veltatec.DataBase.Models;
using NPoco;
using System.Collections.Generic;

namespace Veltatec.DataBase
{
    public interface IComponentTransformationService
    {
        List<ComponentTransformation> SelectActiveComponentTransformations(int flow = -1);
        ComponentTransformation SelectComponentTransformationById(Guid id);
        void UpdateComponentTransformation(ComponentTransformation value);
        void DeleteComponentTransformationById(Guid id);
        void CreateComponentTransformation(ComponentTransformation value);
        List<ComponentTransformation> SelectComponentTransformations();
        List<Sensor> SelectRequiredSensors(int flow = -1);
    }
}
