/*
 * Declares a sensor collection with ISensor's Init, Update and Reset, a Reset by polling id,
 * lookup by Guid, a Modbus mapping and an error check.
 */
using System;
using System.Collections.Generic;

namespace Veltatec.Sensor
{
    public interface ISensorList
    {
        bool IsFirstStart { get; }

        void Init();
        void Update();
        void Reset();
        void Reset(int pollingId);
        ISensor GetSensor(Guid id);
        Dictionary<string, int> GetModbusMapping();
        bool HasErrors();
    }
}
