/*
 * Polls a pressure sensor over Modbus RTU by reading two input registers from address 8 on each
 * Update and converting them to a float pressure. Excess is flagged when the pressure is infinite.
 * The device always counts as ready, so every successful reading reaches the base class's fault,
 * excess and safe-zone checks.
 */
using System;
using Veltatec.Communication;
using Veltatec.Tools;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;

using Modbus.Device;

namespace Veltatec.Sensor
{
    /// <summary>
    /// Датчик давления Корунд-001-МРС
    /// </summary>
    public class SensorKorund001MRS : SensorModbusRTU
    {
        public class DataInput
        {
            public float Pressure { get; set; }

            public uint ErrorCode { get; set; }

            public bool ExcessLevel { get; set; }

            public bool Ready { get; set; }

            public bool Fault { get; set; }
        }

        private DataInput _lastData;

        protected override string InfoString => "'{0}': Измеренное давление {1} кПа";

        protected override ushort FaultErrorCode => 17;

        protected override ushort ExcessErrorCode => 18;

        protected override bool Ready => _lastData?.Ready ?? false;

        public override SensorType Type => SensorType.Korund001MRS;

        public override bool Excess => _lastData?.ExcessLevel ?? false;

        public override bool Fault => _lastData?.Fault ?? false;

        /// <summary>
        /// The float pressure is widened to double for the output and for the safe-zone check.
        /// </summary>
        protected override double CurrentValue => _lastData?.Pressure ?? 0;


        public SensorKorund001MRS(DataBase.Models.Sensor sensor,
                                  int pollingId,
                                  ILogger logger,
                                  Func<IDbService> dbFactory,
                                  ITransferClient transferClient)
            : base(sensor, pollingId, logger, dbFactory, transferClient)
        { }


        protected override bool UpdateRequestFunction(object source)
        {
            if (source is IModbusMaster master)
            {
                // Reads input registers regardless of the configured register type.
                _lastData = ParseRegisters(
                    master.ReadInputRegisters(SlaveId, 8, 2));

                if (_lastData != null)
                {
                    // Positive or negative infinity sets excess; NaN does not.
                    _lastData.ExcessLevel = Single.IsInfinity(_lastData.Pressure);
                    _lastData.Ready = true;
                    _lastData.Fault = _lastData.ErrorCode != 0;

                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }


        /// <summary>
        /// A null reply gives null and fails the request. ErrorCode is set to 0 here, so with this
        /// parsing Fault stays false and faults come only from failed requests.
        /// </summary>
        private DataInput ParseRegisters(in ushort[] pressure)
        {
            if (pressure == null)
                return null;

            return new DataInput
            {
                Pressure = DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in pressure, 0, (float)0.0),
                ErrorCode = 0
            };
        }
    }
}
