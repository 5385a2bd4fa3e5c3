/*
 * Talks to a Modbus device over a serial port using RTU framing. Port settings are read once in
 * the constructor. For polling sensors with ConfigureConverterV2 set, the converter is also
 * configured there through a short-lived port. Each Communicate call opens a new port with those
 * settings, wraps it in an RTU master, runs the request function on it, and closes the port when
 * that returns.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.ModBus;
using Veltatec.Tools;
using System;
using System.IO.Ports;
using Modbus.Device;

namespace Veltatec.Sensor
{
	public class SensorModbusRTU : SensorModbus
	{
		private readonly string _portName;
		private readonly int _baudRate;
		private readonly int _dataBits;
		private readonly Parity _parity;
		private readonly StopBits _stopBits;
		private readonly int _readTimeout;
		private readonly int _writeTimeout;
		private readonly bool _useRTSControl;
		private readonly bool _configureConverter;

		public override SensorType Type => SensorType.ModbusRTU;

		public SensorModbusRTU(DataBase.Models.Sensor sensor, int pollingId, ILogger logger, Func<IDbService> dbFactory, 
			ITransferClient transferClient) : base(sensor, pollingId, logger, dbFactory, transferClient)
		{
			_portName = sensor.Parameters.Get<string>("PortName", "COM3");
			_baudRate = sensor.Parameters.Get<int>("BaudRate", 9600);
			_dataBits = sensor.Parameters.Get<int>("DataBits", 8);
			_parity = sensor.Parameters.Get<Parity>("Parity", Parity.None);
			_stopBits = sensor.Parameters.Get<StopBits>("StopBits", StopBits.One);
			_readTimeout = sensor.Parameters.Get<int>("ReadTimeout", 500);
			_writeTimeout = sensor.Parameters.Get<int>("WriteTimeout", 500);
			_useRTSControl = sensor.Parameters.Get<bool>("UseRTSControl", false);
			_configureConverter = sensor.Parameters.Get<bool>("ConfigureConverterV2", false);

			// Errors while configuring the converter are only logged, so construction still
			// succeeds.
			if (sensor.IsPolling && _configureConverter)
			{
				try
				{
					using (var serialPort = new SerialPortEx(_portName))
					{
						serialPort.BaudRate = _baudRate;
						serialPort.DataBits = _dataBits;
						serialPort.Parity = _parity;
						serialPort.StopBits = _stopBits;
						serialPort.ReadTimeout = _readTimeout;
						serialPort.WriteTimeout = _writeTimeout;
						serialPort.ConfigureConverter(true);
					}
				}
				catch (Exception ex)
				{
					LogError($"Датчик '{Name}': не удалось настроить COM-порт {_portName} – {ex.Message}");
				}
			}
		}

		protected override bool Communicate(Func<object, bool> requestFunction)
		{
			using (var serialPort = new SerialPortEx(_portName))
			{
				serialPort.BaudRate = _baudRate;
				serialPort.DataBits = _dataBits;
				serialPort.Parity = _parity;
				serialPort.StopBits = _stopBits;
				serialPort.ReadTimeout = _readTimeout;
				serialPort.WriteTimeout = _writeTimeout;

				// An exception from Open and a port that still reports closed both end the call
				// with false after logging.
				try
				{
					serialPort.Open();
				}
				catch (Exception ex)
				{
					LogError($"Датчик '{Name}': не удалось открыть COM-порт {_portName} – {ex.Message}");
					return false;
				}
				if (!serialPort.IsOpen)
				{
					LogError($"Датчик '{Name}': не удалось открыть COM-порт {_portName}");
					return false;
				}

				// RTS toggling, turned on by UseRTSControl, is set before the master is created.
				if(_useRTSControl)
				{
					serialPort.SetRtsControlToggle();
				}
					
				var master = ModbusSerialMaster.CreateRtu(serialPort);

				// The master is only usable inside requestFunction, because the port is disposed
				// when the using block ends; the request function's result is returned as is.
				return requestFunction(master);
			}
		}
	}
}
