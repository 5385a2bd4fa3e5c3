/*
 * Polls a hydrocarbon dew-point sensor over Modbus RTU, reading from either input or holding
 * registers as configured. Each Update makes three reads, for the dew point, the flags and the
 * error code, and parses them into a DataInput snapshot. Ready, excess and fault are then derived
 * from the flags word and error code. The base class takes the rounded dew point as its value and
 * skips readings while the flags mark the device not ready.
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
    /// Датчик точки росы по углеводородам Kong Prima MBUS
    /// </summary>
    public class SensorKongPrima : SensorModbusRTU
    {
        public class DataInput
        {
            public double DewPoint { get; set; }

            public ushort DewPointFlags { get; set; }

            public uint ErrorCode { get; set; }

            public bool ExcessLevel { get; set; }

            public bool Ready { get; set; }

            public bool Fault { get; set; }
        }

        private readonly bool _isInputRegisters;

        private DataInput _lastData;

        protected override string InfoString => "'{0}': Измеренная точка росы по углеводородам {1} C";

        protected override ushort FaultErrorCode => 12;

        protected override ushort ExcessErrorCode => 13;

        protected override bool Ready => _lastData?.Ready ?? false;

        public override SensorType Type => SensorType.KongPrima;

        public override bool Excess => _lastData?.ExcessLevel ?? false;

        public override bool Fault => _lastData?.Fault ?? false;

        protected override double CurrentValue => _lastData?.DewPoint ?? 0;


        public SensorKongPrima(DataBase.Models.Sensor sensor,
                               int pollingId,
                               ILogger logger,
                               Func<IDbService> dbFactory,
                               ITransferClient transferClient)
            : base(sensor, pollingId, logger, dbFactory, transferClient)
        {
            // The register kind is chosen once here, and every update reads that kind.
            _isInputRegisters = RegisterType == ModbusRegisterType.InputRegister;
        }


        protected override bool UpdateRequestFunction(object source)
        {
            if (source is IModbusMaster master)
            {
                if (_isInputRegisters)
                {
                    // Two registers at address 21 hold the dew point, one at 25 holds the flags
                    // and two at 78 hold the error code; each is a separate request to the same
                    // slave.
                    _lastData = ParseRegisters(
                        master.ReadInputRegisters(SlaveId, 21, 2),
                        master.ReadInputRegisters(SlaveId, 25, 1),
                        master.ReadInputRegisters(SlaveId, 78, 2));
                }
                else
                {
                    _lastData = ParseRegisters(
                        master.ReadHoldingRegisters(SlaveId, 21, 2),
                        master.ReadHoldingRegisters(SlaveId, 25, 1),
                        master.ReadHoldingRegisters(SlaveId, 78, 2));
                }

                if (_lastData != null)
                {
                    // Bit 0 of the flags means not ready, and any value above 1 means excess.
                    // Flags 1 give not ready, 2 give ready with excess, and 3 give both, in which
                    // case the base class skips the reading.
                    _lastData.ExcessLevel = _lastData.DewPointFlags > 1;
                    _lastData.Ready = (_lastData.DewPointFlags & 1) == 0;
                    // A nonzero error code marks a fault, but the request still counts as
                    // successful, so the base class logs the reading and then raises the fault.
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
        /// Any missing block gives null and fails the request. The flags come from a single
        /// register, and the dew point is rounded to one decimal, e.g. 5.67 gives 5.7.
        /// </summary>
        private DataInput ParseRegisters(in ushort[] dewPoint, in ushort[] dewPointFlags, in ushort[] errorCode)
        {
            if (dewPoint == null || dewPointFlags == null || errorCode == null)
                return null;

            return new DataInput
            {
                DewPoint = Math.Round(DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in dewPoint, 0, 0.0f), 1),

                DewPointFlags = DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in dewPointFlags, 0, (ushort)0),
                ErrorCode = DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in errorCode, 0, (uint)0)
            };
        }
    }
}
