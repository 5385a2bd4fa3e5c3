/*
 * Reads a pressure sensor over Modbus RTU. Each update reads four input registers from address 2,
 * decodes a float pressure, and derives the excess, ready and fault flags from it.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.Tools;
using Modbus.Device;
using System;

namespace Veltatec.Sensor
{
	public class SensorMIDA15 : SensorModbusRTU
	{
		/// <summary>
		/// Null until a read succeeds; while it is null, Ready, Excess and Fault are false and
		/// CurrentValue is 0.
		/// </summary>
		private DataInput _lastData;

		protected override string InfoString => "'{0}': Измеренное давление {1} кПа";
		protected override ushort FaultErrorCode => 15;
		protected override ushort ExcessErrorCode => 16;
		protected override bool Ready => _lastData?.Ready ?? false;

		public override SensorType Type => SensorType.MIDA15;
		public override bool Excess => _lastData?.ExcessLevel ?? false;
		public override bool Fault => _lastData?.Fault ?? false;
		protected override double CurrentValue => _lastData?.Pressure ?? 0;

		public SensorMIDA15(DataBase.Models.Sensor sensor, int pollingId, ILogger logger, Func<IDbService> dbFactory, 
			ITransferClient transferClient) : base(sensor, pollingId, logger, dbFactory, transferClient)
		{
		}

		protected override bool UpdateRequestFunction(object source)
		{
			if (source is IModbusMaster master)
			{
				var raw = master.ReadInputRegisters(SlaveId, 2, 4);
				// A null reply leaves _lastData null, and the update returns false.
				_lastData = ParseRegisters(in raw);
				if (_lastData != null)
				{
					// An infinite decoded pressure is treated as exceeding the level.
					_lastData.ExcessLevel = float.IsInfinity(_lastData.Pressure);
					_lastData.Ready = true;
					_lastData.Fault = _lastData.ErrorCode != 0;

					return true;
				}

				return false;
			}

			return false;
		}

		private DataInput ParseRegisters(in ushort[] readings)
		{
			if (readings == null)
			{
				return null;
			}

			LogInfo("{0}: Измеренная температура {1} °C", Name, readings.ConvertFromUshorts<float>(ReverseBytes, ReverseWords, 2));
			// Pressure is decoded with the byte and word order configured in SensorModbus.
			return new DataInput
			{
				Pressure = readings.ConvertFromUshorts<float>(ReverseBytes, ReverseWords),
				ErrorCode = 0
			};
		}

		public class DataInput
		{
			public float Pressure { get; set; }
			public uint ErrorCode { get; set; }
			public bool ExcessLevel { get; set; }
			public bool Ready { get; set; }
			public bool Fault { get; set; }
		}
	}
}
