/*
 * Drives a Modbus RTU flowmeter. Init writes the configured flow level and timeout to the device,
 * Reset writes a command to register 3, and each Update reads four input registers into a
 * DataInput snapshot. The base class reads consumption, ready, excess and fault from that snapshot
 * through the overridden properties. Its Ready check skips readings while the device reports not
 * ready.
 */
using System;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;
using Modbus.Device;

namespace Veltatec.Sensor
{
    class SensorFlowmeter : SensorModbusRTU
    {
        public class DataInput
        {
            public double Consumption { get; set; }

            public bool ExcessLevel { get; set; }

            public bool Ready { get; set; }

            public bool Fault { get; set; }
        }

        private readonly double _flowLevel;
        private readonly ushort _switchTimeout;

        private DataInput _lastData;

        protected override string InfoString => "'{0}': Расход пробы {1} L/h";

        protected override string ExcessString => "'{0}': Пониженный уровень расхода пробы";

        protected override ushort FaultErrorCode => 8;

        protected override ushort ExcessErrorCode => 9;

        protected override bool InitRequired => true;

        protected override bool ResetRequired => true;

        protected override bool Ready => _lastData?.Ready ?? false;

        public override SensorType Type => SensorType.Flowmeter;

        public override bool Excess => _lastData?.ExcessLevel ?? false;

        public override bool Fault => _lastData?.Fault ?? false;

        protected override double CurrentValue => _lastData?.Consumption ?? 0;


        public SensorFlowmeter(DataBase.Models.Sensor sensor, int pollingId, ILogger logger, Func<IDbService> dbFactory, ITransferClient transferClient)
            : base(sensor, pollingId, logger, dbFactory, transferClient)
        {
            _flowLevel = sensor.Parameters.Get("Level", 10.0);
            _switchTimeout = sensor.Parameters.Get<ushort>("Timeout", 30);
        }


        protected override bool InitRequestFunction(object source)
        {
            if (source is IModbusMaster master)
            {
                // The level is sent in thousandths, e.g. 10.0 becomes 10000; one register holds at
                // most 65535, which is a level of 65.535.
                master.WriteSingleRegister(SlaveId, 1, (ushort)(_flowLevel * 1000.0));
                master.WriteSingleRegister(SlaveId, 2, _switchTimeout);

                return true;
            }
            else
                return false;
        }

        protected override bool UpdateRequestFunction(object source)
        {
            if (source is IModbusMaster master)
            {
                // Registers 0 to 3 hold consumption, excess, ready and fault.
                _lastData = ParseRegisters(master.ReadInputRegisters(SlaveId, 0, 4));
                return _lastData != null;
            }
            else
                return false;
        }

        protected override bool ResetRequestFunction(object source)
        {
            if (source is IModbusMaster master)
            {
                // Writes 2 to register 3. Reset then adopts the last snapshot as its output, since
                // no new reading is taken.
                master.WriteSingleRegister(SlaveId, 3, 2);

                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Fewer than four registers gives null, which the update reports as a failed request.
        /// Consumption is in thousandths, so 1250 gives 1.25, and each flag is set when its
        /// register is nonzero.
        /// </summary>
        private static DataInput ParseRegisters(ushort[] registers)
        {
            if (registers == null)
                return null;

            if (registers.Length < 4)
                return null;

            return new DataInput
            {
                Consumption = registers[0] * 0.001,
                ExcessLevel = registers[1] != 0,
                Ready = registers[2] != 0,
                Fault = registers[3] != 0
            };
        }
    }
}
