/*
 * Switches the sampled flow by writing a coil pattern to a Modbus TCP device at a configured host
 * and port. Each switch opens a new TCP connection and writes the coils to unit 1 from the
 * configured start address. The flow is recorded as current only after the write returns, so
 * CurrentFlow stays -1 until the first successful switch.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Sockets;
using Veltatec.Flow.Helpers;
using Veltatec.Tools;
using Modbus.Device;

namespace Veltatec.Flow.Device
{
    internal class NetPreparation : IPreparation
    {
        #region Private fields

        private readonly ILogger _logger;
        private readonly ushort _startAddress;
        private readonly string _hostname;
        private readonly int _port;
        private readonly uint _flowCount;

        #endregion
        #region Constructor

        /// <summary>
        /// Конструктор, параметры с ASC
        /// </summary>
        /// <param name="logger">Лог</param>
        public NetPreparation(ILogger logger)
        {
            _logger = logger;

            CurrentFlow = -1;
            _hostname = ConfigurationManager.AppSettings.GetValue("NetPreparationHostName", "192.168.255.1");
            _port = ConfigurationManager.AppSettings.GetValue("NetPreparationPort", 502);
            _startAddress = ConfigurationManager.AppSettings.GetValue("NetPreparationStartAddress", (ushort)0);
            _flowCount = ConfigurationManager.AppSettings.GetValue("NetPreparationFlowCount", 16u);
        }
        #endregion
        public int CurrentFlow { get; private set; }

        public void SwitchToFlow(int number)
        {
            // Valid numbers run from 0 to _flowCount - 1. Anything else is logged and ignored,
            // leaving CurrentFlow unchanged.
            if (number < 0 || number >= _flowCount)
            {
                _logger.Warning("Ошибка переключения потока - -9");
                return;
            }
            try
            {
                using (var client = new TcpClient(_hostname, _port))
                {
                    var master = ModbusIpMaster.CreateIp(client);
                    var data = MakeData(number);
                    master.WriteMultipleCoils(1, _startAddress, data.ToArray());
                }
                CurrentFlow = number;
                // The log shows the flow one-based, so number 2 appears as 3.
                _logger.Info("Поток переключен на {0}", number + 1);
            }
            catch (Exception ex)
            {
                // Argument and socket failures are logged and CurrentFlow keeps its old value;
                // other exceptions propagate.
                if (ex is ArgumentNullException || ex is ArgumentOutOfRangeException || ex is SocketException)
                {
                    _logger.Error(ex.Message);
                    return;
                }
                throw;
            }
        }

        #region Private Methods

        /// <summary>
        /// Builds _flowCount - 1 coil values where only index flow - 1 is true. With 16 flows, flow
        /// 3 sets coil 2 and flow 15 sets the last coil, index 14. Flow 0 yields all coils false.
        /// </summary>
        private IEnumerable<bool> MakeData(int flow)
        {
            var data = new System.Collections.ObjectModel.Collection<bool>();
            for (var i = 0; i < _flowCount - 1; i++)
            {
                data.Add(i + 1 == flow);
            }

            return data;
        }
        #endregion
    }
}
