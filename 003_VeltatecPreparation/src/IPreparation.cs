/*
 * Contract for a sample preparation: it switches, stops and starts analysis flows, records the
 * measured flow on a task, and runs a lifecycle driven by Run, SetStarted, SetState and
 * Finalization, with State and CurrentChromatogramTime reporting the outcome.
 */
using System;
using Veltatec.DataBase.Models;
using System.Collections.Generic;

namespace Veltatec.Preparation
{
    public interface IPreparation
    {
        DateTime CurrentChromatogramTime { get; }
        int CurrentFlow { get; }

        PreparationState State { get; }
        bool IsFlowStopping { get; }

        void SwitchToFlow(int dataIndex, int number);
        void StopFlow();
        void Run(Dictionary<PreparationParameters, int> parameters = null);
        void SetStarted();
        void SetState(PreparationState state);
        void SetCurrentChromatogramTime();
        void Finalization();

        void StartFlow(int flow);
        void UpdateFlowData(int dataIndex);
    }
}
