/*
 * Handles a temperature sensor on Modbus RTU. Its init step writes the configured level to holding
 * register 0. Each update reads three input registers holding the temperature, an excess flag and
 * a fault flag.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.Tools;
using Modbus.Device;
using System;

namespace Veltatec.Sensor
{
	public class SensorTemp : SensorModbusRTU
	{
		private readonly ushort _tempLevel;
		private DataInput _lastData;

		protected override string InfoString => "'{0}': Температура пробы {1}°C";
		protected override string ExcessString => "'{0}': Температура пробы ниже заданной";
		protected override ushort FaultErrorCode => 6;
		protected override ushort ExcessErrorCode => 7;
		protected override bool InitRequired => true;

		public override SensorType Type => SensorType.Temp;
		public override bool Excess => _lastData?.ExcessLevel ?? false;
		public override bool Fault => _lastData?.Fault ?? false;
		protected override double CurrentValue => _lastData?.Temperature ?? 0;

		public SensorTemp(DataBase.Models.Sensor sensor, int pollingId, ILogger logger, Func<IDbService> dbFactory, 
			ITransferClient transferClient) : base(sensor, pollingId, logger, dbFactory, transferClient)
		{
			// Level, with 70 as its default, is the value written to the device at init.
			_tempLevel = sensor.Parameters.Get<ushort>("Level", 70);
		}

		protected override bool InitRequestFunction(object source)
		{
			if (source is IModbusMaster master)
			{
				master.WriteSingleRegister(SlaveId, 0, _tempLevel);
				return true;
			}

			return false;
		}

		protected override bool UpdateRequestFunction(object source)
		{
			if (source is IModbusMaster master)
			{
				var response = master.ReadInputRegisters(SlaveId, 0, 3);
				_lastData = ParseRegisters(response);

				return _lastData != null;
			}

			return false;
		}

		private static DataInput ParseRegisters(ushort[] registers)
		{
			if (registers == null)
			{
				return null;
			}

			// Replies shorter than three registers count as failed reads, which leaves Excess and
			// Fault false and CurrentValue 0.
			if(registers.Length < 3)
			{
				return null;
			}

			// For example, registers [72, 0, 1] give Temperature 72, ExcessLevel false and Fault
			// true; any nonzero flag register reads as true.
			return new DataInput
			{
				Temperature = registers[0],
				ExcessLevel = registers[1] != 0,
				Fault = registers[2] != 0
			};
		}

		public class DataInput
		{
			public ushort Temperature { get; set; }
			public bool ExcessLevel { get; set; }
			public bool Fault { get; set; }
		}
	}
}
