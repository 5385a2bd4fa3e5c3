using System;
using System.Linq;
using MySql.Data.MySqlClient;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Sensor;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    // 005's SensorList polling a generic Modbus TCP sensor from a test slave on loopback.
    [Collection("MariaDB")]
    public class SensorTests
    {
        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        [Fact]
        public void ModbusTcpSensorTakesValueLimitAndFaultFromItsSlave()
        {
            // Truncated to whole seconds so log entries written in this same second are still
            // selected.
            var since = DateTime.Today.AddSeconds((int)DateTime.Now.TimeOfDay.TotalSeconds);
            using (var slave = new TestSlave())
            {
                // Writes the value's words from register 4, the sensor's StartAddress.
                void Set(float value)
                {
                    var words = DataConverters.ConvertToUshorts(false, true, NumericDataType.Float, value);
                    for (var i = 0; i < words.Count; i++)
                        slave.Store.HoldingRegisters[4 + i] = words[i];
                }
                using (var db = Open())
                    db.Sensor.CreateSensor(new Veltatec.DataBase.Models.Sensor(SensorType.ModbusTCP)
                    {
                        Name = "Pressure", NameId = "P1", IsPolling = true, SafeZoneType = SensorSafeZoneType.LessThan, SetPoint = 50,
                        // An unknown byte order falls back to the default (words swapped).
                        Parameters = { ["Port"] = slave.Port.ToString(), ["StartAddress"] = "4", ["ParameterType"] = "Single", ["ByteOrder"] = "bogus", ["ReadTimeout"] = "300" }
                    });
                var logger = new ListLogger();
                var transfer = new ListTransfer();
                var sensors = new SensorList(logger, Open, transfer);
                sensors.Init();
                var pollingId = sensors.GetModbusMapping()["P1"];
                SensorData Reading()
                {
                    using (var db = Open())
                        return db.Sensor.SelectSensorData(pollingId);
                }

                Set(12.5f);
                sensors.Reset();
                Assert.Equal(12.5, Reading().Param1);
                Assert.Equal(0, Reading().CurrentErrorCode);
                Assert.False(sensors.HasErrors());

                // Above the LessThan set point of 50, so error 20. Back at 20 the error clears.
                Set(75f);
                sensors.Update();
                Assert.Equal(75, Reading().Param1);
                Assert.Equal(20, Reading().CurrentErrorCode);
                Set(20f);
                sensors.Update();
                Assert.Equal(0, Reading().CurrentErrorCode);

                // The slave stops answering: the request times out and the sensor is faulty.
                slave.Slave.Cts.Cancel();
                sensors.Update();
                Assert.Equal(19, Reading().CurrentErrorCode);
                Assert.True(sensors.HasErrors());
                Assert.True(logger.Has("Датчик 'Pressure': превышено время ожидания ответа"));
                // One message per change of fault: sent at 20, cleared on return to range, sent
                // again on the timeout.
                Assert.Equal(new[] { "send_error 0 0", "clean_error 0 0", "send_error 0 0" }, transfer.Sent);
                using (var db = Open())
                {
                    var logged = db.ErrorMessage.SelectLogTop(since).Select(x => x.ErrorCode).ToList();
                    // Both faults must appear in the error log written since the test began.
                    Assert.Contains((ushort)19, logged);
                    Assert.Contains((ushort)20, logged);
                }
            }
        }
    }
}
