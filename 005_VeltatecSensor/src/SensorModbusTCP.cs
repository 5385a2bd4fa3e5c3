/*
 * Reaches a Modbus device over TCP. Each Communicate call connects a new TcpClient to the
 * configured host and port, builds an IP master on it, runs the request function, and closes the
 * connection afterwards.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.Tools;
using System;
using System.Net.Sockets;
using Modbus.Device;

namespace Veltatec.Sensor
{
	public class SensorModbusTCP : SensorModbus
	{
		private readonly string _host;
		private readonly int _port;
		private readonly int _readTimeout;
		private readonly int _writeTimeout;

		public override SensorType Type => SensorType.ModbusTCP;

		public SensorModbusTCP(DataBase.Models.Sensor sensor, int pollingId, ILogger logger, Func<IDbService> dbFactory, 
			ITransferClient transferClient) : base(sensor, pollingId, logger, dbFactory, transferClient)
		{
			_host = sensor.Parameters.Get<string>("Host", "127.0.0.1");
			_port = sensor.Parameters.Get<int>("Port", 502);
			_readTimeout = sensor.Parameters.Get<int>("ReadTimeout", 500);
			_writeTimeout = sensor.Parameters.Get<int>("WriteTimeout", 500);
		}

		protected override bool Communicate(Func<object, bool> requestFunction)
		{
			// The TcpClient constructor connects at once, so an unreachable host raises a
			// SocketException here that this method does not catch.
			using (var tcpClient = new TcpClient(_host, _port) { ReceiveTimeout = _readTimeout, SendTimeout = _writeTimeout })
			{
				if (!tcpClient.Connected)
				{
					LogError($"Датчик '{Name}': не удалось подключиться к узлу {_host}:{_port}");
					return false;
				}

				var master = ModbusIpMaster.CreateIp(tcpClient);

				return requestFunction(master);
			}
		}
	}
}
