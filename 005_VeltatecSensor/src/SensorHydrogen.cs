/*
 * Polls a hydrogen sensor over Modbus RTU: each Update reads nine input registers from address 0
 * into a DataInput snapshot. The overridden properties expose the concentration, excess and fault
 * values to the base class. Ready is not overridden, so the base value true applies and every
 * successful reading is processed.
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
    /// Датчик порога загорания водорода DF74
    /// </summary>
    public class SensorHydrogen : SensorModbusRTU
    {
        public class DataInput
        {
            public ushort Concentration { get; set; }

            public bool ExcessLevel { get; set; }

            public bool Ready { get; set; }

            public bool Fault { get; set; }

            public ushort Resistance { get; set; }

            public ushort Voltage { get; set; }

            public ushort Amperage { get; set; }
        }

        private DataInput _lastData;

        protected override string InfoString => "'{0}': Концентрация водорода {1}PPM";

        protected override string ExcessString => "'{0}': Превышение концентрации водорода";

        protected override ushort FaultErrorCode => 4;

        protected override ushort ExcessErrorCode => 5;

        public override SensorType Type => SensorType.Hydrogen;

        public override bool Excess => _lastData?.ExcessLevel ?? false;

        public override bool Fault => _lastData?.Fault ?? false;

        /// <summary>
        /// The integer concentration becomes the double output, which the base class checks against
        /// the safe zone.
        /// </summary>
        protected override double CurrentValue => _lastData?.Concentration ?? 0;

        private readonly object deviceLock = new object();


        public SensorHydrogen(DataBase.Models.Sensor sensor,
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
                // A missing or short reply yields null, which fails the request, so the base class
                // raises a fault.
                _lastData = ParseRegisters(master.ReadInputRegisters(SlaveId, 0, 9));
                return _lastData != null;
            }
            else
                return false;
        }


        /// <summary>
        /// Registers 0 to 3 give the concentration and the excess, ready and fault flags, and
        /// registers 6 to 8 give resistance, voltage and amperage; registers 4 and 5 are not read.
        /// Each flag is set when its register is nonzero.
        /// </summary>
        private static DataInput ParseRegisters(ushort[] registers)
        {
            if (registers == null)
                return null;

            if (registers.Length < 9)
                return null;

            return new DataInput
            {
                Concentration = registers[0],
                ExcessLevel = registers[1] != 0,
                Ready = registers[2] != 0,
                Fault = registers[3] != 0,

                Resistance = registers[6],
                Voltage = registers[7],
                Amperage = registers[8]
            };
        }
    }
}
