/*
 * Polls a dew-point sensor over Modbus RTU in one of two modes, FASW_DP or FASW_DCP, which select
 * the log wording and which value of the dew-point block is reported. Each update reads a
 * dew-point block and a flags/error block from either input or holding registers and parses them
 * into a DataInput snapshot. It then derives the ready, excess and fault flags from the flags word
 * and error code, and the base class reads them through the overridden properties.
 */
using System;
using Veltatec.Communication;
using Veltatec.Tools;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;

using Modbus.Device;

namespace Veltatec.Sensor
{
    public class SensorFASW : SensorModbusRTU
    {
        public class DataInput
        {
            public double DewPoint { get; set; }

            public uint DewPointFlags { get; set; }

            public uint ErrorCode { get; set; }

            public bool ExcessLevel { get; set; }

            public bool Ready { get; set; }

            public bool Fault { get; set; }
        }

        private readonly SensorType _type;
        private readonly bool _isInputRegisters;

        private DataInput _lastData;

        protected override string InfoString => _type != SensorType.FASW_DP
            ? "'{0}': Приведённая температура точки росы {1} C"
            : "'{0}': Температура точки росы {1} C";

        protected override ushort FaultErrorCode => 10;

        protected override ushort ExcessErrorCode => 11;

        protected override bool Ready => _lastData?.Ready ?? false;

        public override SensorType Type => _type;

        public override bool Excess => _lastData?.ExcessLevel ?? false;

        public override bool Fault => _lastData?.Fault ?? false;

        protected override double CurrentValue => _lastData?.DewPoint ?? 0;


        public SensorFASW(DataBase.Models.Sensor sensor,
                          int pollingId,
                          ILogger logger,
                          Func<IDbService> dbFactory,
                          ITransferClient transferClient,
                          SensorType type)
            : base(sensor, pollingId, logger, dbFactory, transferClient)
        {
            // Any other type falls back to FASW_DP.
            if (type != SensorType.FASW_DP && type != SensorType.FASW_DCP)
                type = SensorType.FASW_DP;

            _type = type;
            // The register kind is chosen once here, and every update reads that kind.
            _isInputRegisters = RegisterType == ModbusRegisterType.InputRegister;
        }


        protected override bool UpdateRequestFunction(object source)
        {
            if (source is IModbusMaster master)
            {
                if (_isInputRegisters)
                {
                    // Four registers from address 8 hold the dew-point values, and four from
                    // address 28 hold the flags and the error code.
                    _lastData = ParseRegisters(
                        master.ReadInputRegisters(SlaveId, 8, 4),
                        master.ReadInputRegisters(SlaveId, 28, 4));
                }
                else
                {
                    _lastData = ParseRegisters(
                        master.ReadHoldingRegisters(SlaveId, 8, 4),
                        master.ReadHoldingRegisters(SlaveId, 28, 4));
                }

                if (_lastData != null)
                {
                    // Bit 0 of the flags means not ready, and any value above 1 means excess.
                    // Flags 1 give not ready, so ProcessData skips the reading; flags 2 give ready
                    // with excess; 0 gives ready with no excess.
                    _lastData.ExcessLevel = _lastData.DewPointFlags > 1;
                    _lastData.Ready = (_lastData.DewPointFlags & 1) == 0;
                    _lastData.Fault = _lastData.ErrorCode != 0;

                    // A parsed snapshot makes the request succeed even when Fault is set; the base
                    // class then reports the fault through the Fault property.
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }


        private DataInput ParseRegisters(in ushort[] dewPoint, in ushort[] dewPointFlags)
        {
            if (dewPoint == null || dewPointFlags == null)
                return null;

            // Each float or uint takes two registers, so offset 0 picks the first value of the
            // four-register block for FASW_DP and offset 2 picks the second for FASW_DCP.
            int dewPointOffset = _type == SensorType.FASW_DP ? 0 : 2;

            // The dew point is rounded to one decimal, e.g. -12.34 becomes -12.3; the error code
            // is the second value of the flags block.
            return new DataInput
            {
                DewPoint = Math.Round(DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in dewPoint, dewPointOffset, 0.0f), 1),

                DewPointFlags = DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in dewPointFlags, 0, (uint)0),
                ErrorCode = DataConverters.ConvertFromUshorts(ReverseBytes, ReverseWords, in dewPointFlags, 2, (uint)0)
            };
        }
    }
}
