/*
 * Reads one configured value from a Modbus device and keeps it as the sensor's current value. The
 * constructor reads the slave, register type, start address, data type, RS420 scaling range and
 * byte order from the sensor's parameters. UpdateRequestFunction takes the Modbus master handed to
 * it, checks that the data type fits the register type, reads the needed registers or bits, and
 * converts them to a double. The RTU and TCP subclasses supply that master through their
 * Communicate overrides.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.Tools;
using Modbus.Device;
using System;

namespace Veltatec.Sensor
{
	public class SensorModbus : SensorBase
	{
		protected readonly byte SlaveId;
		protected readonly ModbusRegisterType RegisterType;
		protected readonly ushort StartAddress;
		protected readonly ModbusParameterType ParameterType;

		protected readonly double Rs420ValueMin;
		protected readonly double Rs420ValueMax;

		/// <summary>
		/// Decoding flags passed to ConvertFromUshorts on every register read.
		/// </summary>
		protected readonly bool ReverseBytes;
		protected readonly bool ReverseWords;

		private double _value;

		protected override double CurrentValue => _value;

		public SensorModbus(DataBase.Models.Sensor sensor, int pollingId, ILogger logger, Func<IDbService> dbFactory, 
			ITransferClient transferClient) : base(sensor, pollingId, logger, dbFactory, transferClient)
		{
			_value = 0;
			SlaveId = sensor.Parameters.Get("SlaveId", (byte)1);
			RegisterType = sensor.Parameters.Get("RegisterType", ModbusRegisterType.HoldingRegisters);
			StartAddress = sensor.Parameters.Get("StartAddress", (ushort)0);
			ParameterType = sensor.Parameters.Get("ParameterType", ModbusParameterType.UInt16);

			Rs420ValueMin = sensor.Parameters.Get("Rs420ValueMin", 0.0);
			Rs420ValueMax = sensor.Parameters.Get("Rs420ValueMax", 100.0);

			// The default ReverseWordBytes, and any value not listed, gives ReverseBytes false and
			// ReverseWords true. BigEndian flips only the bytes, BigEndianSwap flips both, and
			// LittleEndian flips neither.
			switch (sensor.Parameters.Get("ByteOrder", ByteOrder.ReverseWordBytes))
			{
				case ByteOrder.BigEndian:
					ReverseBytes = true;
					ReverseWords = false;
					break;
				case ByteOrder.LittleEndian:
					ReverseBytes = false;
					ReverseWords = false;
					break;
				case ByteOrder.BigEndianSwap:
					ReverseBytes = true;
					ReverseWords = true;
					break;
				default:
					ReverseBytes = false;
					ReverseWords = true;
					break;
			}
		}

		protected override bool UpdateRequestFunction(object source)
		{
			if (source is IModbusMaster master)
			{

				// Bit fields must come from coils or discrete inputs, and every other type from
				// holding or input registers. A mismatch is logged and the read fails without
				// touching the device.
				if ((ParameterType == ModbusParameterType.BitField && RegisterType != ModbusRegisterType.Coil &&
					RegisterType != ModbusRegisterType.DiscreteInput) || (ParameterType != ModbusParameterType.BitField &&
					RegisterType != ModbusRegisterType.HoldingRegisters && RegisterType != ModbusRegisterType.InputRegisters))
				{
					LogError("Датчик '{0}': Тип данных {1} не соответствует типу регистра {2}", Name, ParameterType, RegisterType);
					return false;
				}

				// Both readers are chosen up front, but only the one that matches ParameterType is
				// called.
				Func<byte, ushort, ushort, bool[]> boolReadFunc = (RegisterType == ModbusRegisterType.Coil) ?
					(Func<byte, ushort, ushort, bool[]>)master.ReadCoils : master.ReadInputs;

				Func<byte, ushort, ushort, ushort[]> ushortReadFunc = (RegisterType == ModbusRegisterType.HoldingRegisters) ?
					(Func<byte, ushort, ushort, ushort[]>)master.ReadHoldingRegisters : master.ReadInputRegisters;

				// The register count follows the width: 1 for 16-bit types, 2 for 32-bit types and
				// Single, and 4 for 64-bit types and Double.
				switch (ParameterType)
				{
					case ModbusParameterType.Int16:
						_value = ushortReadFunc(SlaveId, StartAddress, 1).ConvertFromUshorts<short>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.UInt16:
						_value = ushortReadFunc(SlaveId, StartAddress, 1).ConvertFromUshorts<ushort>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.Int32:
						_value = ushortReadFunc(SlaveId, StartAddress, 2).ConvertFromUshorts<int>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.UInt32:
						_value = ushortReadFunc(SlaveId, StartAddress, 2).ConvertFromUshorts<uint>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.Int64:
						_value = ushortReadFunc(SlaveId, StartAddress, 4).ConvertFromUshorts<long>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.UInt64:
						_value = ushortReadFunc(SlaveId, StartAddress, 4).ConvertFromUshorts<ulong>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.Single:
						_value = (double)ushortReadFunc(SlaveId, StartAddress, 2).ConvertFromUshorts<float>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.Double:
						_value = ushortReadFunc(SlaveId, StartAddress, 4).ConvertFromUshorts<double>(
							ReverseBytes, ReverseWords);
						break;
					case ModbusParameterType.BitField:
						// Reads one bit; true becomes 1 and false becomes 0.
						_value = boolReadFunc(SlaveId, StartAddress, 1)[0] ? 1 : 0;
						break;
					case ModbusParameterType.RS420:
						double temp = ushortReadFunc(SlaveId, StartAddress, 1).ConvertFromUshorts<ushort>(
							ReverseBytes, ReverseWords);

						// Scales the raw 0..65535 reading linearly onto
						// Rs420ValueMin..Rs420ValueMax. With the defaults 0 and 100, a raw 32768
						// gives 100 / 65535 × 32768 ≈ 50.0008.
						_value = (Rs420ValueMax - Rs420ValueMin) / (ushort.MaxValue - 0) * (temp - 0) + Rs420ValueMin;
						break;
					// An unlisted type leaves _value as it was, yet the method still returns true.
					default:
						break;
				}

				return true;
			}

			return false;
		}
	}
}
