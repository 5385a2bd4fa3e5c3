/*
 * Switches analysis flows on a remote device by writing Modbus coils over TCP. Host, port, start
 * address, flow count and coil layout are read once from the bot options in the constructor. Each
 * switch or stop opens a new TCP connection, writes the coils to unit 1 at the start address, and
 * closes it. A successful switch also stores the flow on the task record. The preparation
 * lifecycle is trivial: Run and SetState mark it Complete at once. Any exception during a switch
 * or stop sets State to Error, which Finalization turns back into Ready.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Modbus.Device;
using System.Net.Sockets;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.Preparation
{
    /// <summary>
    /// Пробоподготовка по ethernet
    /// </summary>
    public class NetPreparation : IPreparation
    {
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;

        private readonly ushort _startAddress;
        private readonly string _hostname;
        private readonly int _port;
        private readonly uint _flowCount;
        private readonly bool _isLinear;

        /// <summary>
        /// All-false coil array written by StopFlow; it has at least one element even when the flow
        /// count is zero.
        /// </summary>
        private readonly bool[] _closeAll;

        public NetPreparation(ILogger logger, Func<IDbService> dbFactory)
        {
            _logger = logger;
            _dbFactory = dbFactory;

            // -1 means no flow has been switched yet, which StopFlow logs as flow 0.
            CurrentFlow = -1;
            IsFlowStopping = false;

            State = PreparationState.Ready;

            using (var db = dbFactory())
            {
                var data = db.Option.SelectBotOptions();

                _hostname = data.NetPreparationHostName;
                _port = data.NetPreparationPort;
                _startAddress = data.NetPreparationStartAddress;
                _flowCount = data.NetPreparationFlowCount;
                _isLinear = data.NetPreparationLinear;
                _closeAll = new bool[_flowCount > 0 ? _flowCount : 1];
            }
        }

        public int CurrentFlow { get; private set; }
        public virtual System.DateTime CurrentChromatogramTime => System.DateTime.MinValue;
        public PreparationState State { get; private set; }
        public bool IsFlowStopping { get; }

        public void Finalization()
        {
            if (State == PreparationState.Complete || State == PreparationState.Error)
                State = PreparationState.Ready;
        }

        public void SetCurrentChromatogramTime()
        {

        }

        public virtual void Run(Dictionary<PreparationParameters, int> parameters = null)
        {
            // No preparation step is performed; the parameters are ignored and the run counts as
            // complete at once.
            State = PreparationState.Complete;
        }

        public void SetStarted()
        {

        }

        /// <summary>
        /// The argument is ignored, so every reported state, Error included, becomes Complete.
        /// </summary>
        public void SetState(PreparationState state)
        {
            State = PreparationState.Complete;
        }

        /// <summary>
        /// Переключает поток
        /// </summary>
        public void SwitchToFlow(int dataIndex, int number)
        {
            // Valid numbers are 0 to flowCount - 1; with a flow count of zero every request is
            // rejected. A rejected request leaves State and CurrentFlow unchanged.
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

                    var bools = MakeData(number);
                    master.WriteMultipleCoils(1, _startAddress, bools.ToArray());
                }

                // Set only after the coil write succeeded; if the connection or write throws,
                // CurrentFlow keeps its previous value.
                CurrentFlow = number;

                // Flows are logged 1-based, so flow 0 appears as 1.
                _logger.Info("Поток переключен на {0}", number + 1);

                // A database exception here is caught below and sets Error even though the device
                // has already switched.
                using (var db = _dbFactory())
                {
                    var data = db.TaskData.SelectTaskDataById(dataIndex);

                    if (data != null)
                    {
                        data.AnalysingFlow = number;
                        db.TaskData.UpdateTaskData(data);
                    }
                    else
                    {
                        _logger.Error("Обновление измеряемого потока: Задание {0} не найдено", dataIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                State = PreparationState.Error;
            }
        }
        
        /// <summary>
        /// Builds flowCount coils (linear) or flowCount - 1 coils (otherwise) with at most one
        /// set. Linear: coil i is set for flow i.
        /// Otherwise coil i is set for flow i + 1, so flow 0 sets none. Example, 4 flows
        /// non-linear, flow 2: false, true, false.
        /// </summary>
        private IEnumerable<bool> MakeData(int flow)
        {
            var bools = new Collection<bool>();

            // SwitchToFlow calls this only after its range check, so the flow count is at least 1
            // here. Example: 3 flows linear, flow 0 gives true, false, false.
            for (int i = 0; i < (_isLinear ? _flowCount : _flowCount - 1); i++)
            {
                bools.Add(i + (_isLinear ? 0 : 1) == flow);
            }

            return bools;
        }

        /// <summary>
        /// Останавливает все потоки
        /// </summary>
        public void StopFlow()
        {
            // With no flows configured there are no coils to clear and nothing is sent.
            if (_flowCount <= 0) return;

            try
            {
                // CurrentFlow is not changed by stopping, so it still names the last switched
                // flow.
                _logger.Info("Остановка потока {0}", CurrentFlow + 1);

                using (var client = new TcpClient(_hostname, _port))
                {
                    var master = ModbusIpMaster.CreateIp(client);
                    // All coils false; the array length is flowCount, one more than a non-linear
                    // switch writes.
                    master.WriteMultipleCoils(1, _startAddress, _closeAll);
                }

                _logger.Info("Поток {0} остановлен", CurrentFlow + 1);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                State = PreparationState.Error;
            }
        }

        public void StartFlow(int flow)
        {
            // The argument is ignored: the last switched flow is written again, with task id 0.
            // Before any switch CurrentFlow is -1, so the range check rejects it with a warning.
            SwitchToFlow(0, CurrentFlow);
        }

        /// <summary>
        /// Writes the last switched flow, or -1 before any switch, to the task without contacting
        /// the device.
        /// </summary>
        public void UpdateFlowData(int dataIndex)
        {
            _logger.Info("Поток переключен на {0}", CurrentFlow + 1);

            using (var db = _dbFactory())
            {
                var data = db.TaskData.SelectTaskDataById(dataIndex);

                if (data != null)
                {
                    data.AnalysingFlow = CurrentFlow;
                    db.TaskData.UpdateTaskData(data);
                }
                else
                {
                    _logger.Error("Обновление измеряемого потока: Задание {0} не найдено", dataIndex);
                }
            }
        }
    }
}
