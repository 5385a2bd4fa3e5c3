/*
 * Declares what a Modbus-facing component offers: settable startup options and three unsigned
 * words, a Start that takes named integer values, Stop, and calls that push updates, alarms,
 * errors, interventions and commands.
 */
using System.Collections.Generic;
using Veltatec.DataBase.Models;

namespace Veltatec.Modbus
{
    public interface IModbus
    {
        StartupOptions StartupOptions { get; set; }
        uint CurrentDeviceTask { get; set; }
        uint SystemAccess { get; set; }
        uint WebAccess { get; set; }
        void Start(Dictionary<string, int> _sensorsData);
        void Stop();
        void CleanError();
        void Update(int flow = -1, int ds_idx = -1);
        void Alarm(int flow, bool alarm);
        void SendError();
        void SendIntervention(uint need_update = 0);
        void SendCommand(OutCommand command, int flow, bool value);
    }
}
