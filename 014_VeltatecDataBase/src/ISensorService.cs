/*
 * Contract for sensor definitions (create, read, update and delete by Guid, plus a full list) and
 * for sensor data, which is inserted as a list, read by int polling id, updated singly or cleared.
 */
using System;
using Veltatec.DataBase.Models;
using System.Collections.Generic;

namespace Veltatec.DataBase
{
    public interface ISensorService
    {
        Sensor SelectSensorById(Guid id);
		void UpdateSensor(Sensor value);
		void DeleteSensorById(Guid id);
		void CreateSensor(Sensor value);
        List<Sensor> SelectSensors();
		List<SensorData> SelectSensorsData();
        void InsertSensorsData(List<SensorData> sensorsData);
		SensorData SelectSensorData(int pollingId);
        void UpdateSensorData(SensorData sensorData);
        void ClearSensorsData();
    }
}
