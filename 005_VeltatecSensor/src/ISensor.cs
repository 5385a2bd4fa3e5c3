/*
 * Declares the contract for one sensor: read-only identity, polling, unit and status values, plus
 * Init, Update and Reset methods that drive it.
 */
using Veltatec.DataBase.Models;
using System;

namespace Veltatec.Sensor
{
    public interface ISensor
    {
        Guid Id { get; }
        bool IsPolling { get; }
        int PollingId { get; }
        string Name { get; }
        string Unit { get; }
        SensorType Type { get; }
        bool Excess { get; }
        bool Fault { get; }
        double Param1 { get; }
        UInt16 CurrentErrorCode { get; }

        void Init();
        void Update();
        void Reset();
    }
}
