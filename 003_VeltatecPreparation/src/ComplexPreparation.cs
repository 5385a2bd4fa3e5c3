/*
 * Runs an external sample preparation as a state machine on top of the device-based flow switching
 * it inherits. Run moves Ready to Run and sends a start or force command through the transfer
 * client. The external side then reports back through SetStarted (Run to Started) and SetState
 * (usually Complete or Error). Finalization returns to Ready and sends the stop command. The
 * chromatogram time is cleared on every new run and stamped with the local clock only while
 * Started.
 */
using System.Collections.Generic;
using Veltatec.Tools;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Communication;

namespace Veltatec.Preparation
{
    public class ComplexPreparation : VeltatecPreparation
    {
        private readonly ITransferClient _transferClient;
        private readonly ILogger _logger;

        public ComplexPreparation(IDevice device, ITransferClient transferClient, ILogger logger)
            : base(device)
        {
            _transferClient = transferClient;
            _logger = logger;

            _currentChromatogramTime = System.DateTime.MinValue;
        }

        /// <summary>
        /// Holds DateTime.MinValue until SetCurrentChromatogramTime runs in the Started state.
        /// </summary>
        private System.DateTime _currentChromatogramTime;
        public override System.DateTime CurrentChromatogramTime => _currentChromatogramTime;
        
        public override void Run(Dictionary<PreparationParameters, int> parameters = null)
        {
            // Only a Ready preparation is reset here; a repeated Run while already in Run skips
            // this block, keeps the stored time and just re-sends the command below.
            if (State == PreparationState.Ready)
            {
                State = PreparationState.Run;
                _currentChromatogramTime = System.DateTime.MinValue;
                _logger.Info("Запуск внешней пробоподготовки");
            }

            // Also true right after the transition above, so one call from Ready both changes
            // state and sends.
            if (State == PreparationState.Run)
            {
                // Any nonzero ForcePrepare value selects the force command; a null dictionary, a
                // missing key or zero gives the normal start.
                if (parameters != null &&
                   parameters.TryGetValue(PreparationParameters.ForcePrepare, out var forcePrepare) &&
                   forcePrepare != 0)
                {
                    _transferClient.Send("has", "send_command", 3, 0); //force prepare
                }
                else
                {
                    _transferClient.Send("has", "send_command", 1, 0); //start prepare
                }
            }
        }

        public override void SetStarted()
        {
            if (State == PreparationState.Run)
            {
                State = PreparationState.Started;
                _logger.Info("Внешняя пробоподготовка запущена");
            }
        }

        public override void SetState(PreparationState state)
        {
            // Reports are accepted only during Run or Started; any value, even Ready, is stored,
            // and calls in other states are ignored.
            if (State == PreparationState.Started || State == PreparationState.Run)
            {
                State = state;
                // Only Error and Complete are logged; other states are set silently.
                switch (State)
                {
                    case PreparationState.Error:
                        _logger.Error("Ошибка внешней пробоподготовки");
                        break;
                    case PreparationState.Complete:
                        _logger.Info("Внешняя пробоподготовка завершена");
                        break;
                }
            }
        }

        public override void Finalization()
        {
            // The stop command goes out only after a finished or failed run; in any other state
            // Finalization sends nothing.
            if (State == PreparationState.Complete || State == PreparationState.Error)
            {
                State = PreparationState.Ready;
                _transferClient.Send("has", "send_command", 2, 0); //stop prepare
            }
        }

        public override void SetCurrentChromatogramTime()
        {
            // Outside Started the previous value, or MinValue after Run, is kept.
            if (State == PreparationState.Started)
            {
                var dt = System.DateTime.Now;

                _logger.Info("Пробоподготовкой задано время измерения: {0}", dt);
                _currentChromatogramTime = dt;
            }
        }
    }
}
