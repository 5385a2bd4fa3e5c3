/*
 * Handles sensor definitions with plain CRUD calls, and keeps a separate msensordata table of
 * polled sensor data that is replaced as a whole.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase.Services
{
    public class SensorService : TableService, ISensorService
    {
        public SensorService(IDbService dbService, Database db, CultureInfo culture) : base(dbService, db, culture)
        {
        }

        public void CreateSensor(Sensor value)
        {
            Db.Insert(value);
        }

        public void DeleteSensorById(Guid id)
        {
            Db.Delete<Sensor>(id);
        }

        public List<Sensor> SelectSensors()
        {
            return Db.Fetch<Sensor>();
        }

        public Sensor SelectSensorById(Guid id)
        {
            return Db.SingleOrDefaultById<Sensor>(id);
        }

        public void UpdateSensor(Sensor value)
        {
            Db.Update(value);
        }

        public void ClearSensorsData()
        {
            // Removes every row of msensordata.
            Db.Execute("DELETE FROM `msensordata` WHERE 1=1;");
        }

        public List<SensorData> SelectSensorsData()
        {
            return Db.Fetch<SensorData>();
        }

        public void InsertSensorsData(List<SensorData> sensorsData)
        {
            // The table is emptied before the bulk insert, so the stored data is replaced rather
            // than appended to.
            ClearSensorsData();
            Db.InsertBulk(sensorsData);
        }

        public SensorData SelectSensorData(int pollingId)
        {
            // The polling id serves as the primary key of the sensor data row; the result is null
            // when no row has it.
            return Db.SingleOrDefaultById<SensorData>(pollingId);
        }

        public void UpdateSensorData(SensorData sensorData)
        {
            Db.Update(sensorData);
        }
    }
}
