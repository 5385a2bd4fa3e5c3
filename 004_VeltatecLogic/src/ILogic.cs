/*
 * Contract for running one task: the caller passes the task name and data id, whether to check
 * registration, the device, preparation, processing and messaging services, a database factory and
 * a cancellation source.
 */
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.Device;
using Veltatec.Preparation;
using Veltatec.Processor;
using Veltatec.Sensor;
using Veltatec.Tools;
using System;
using System.Threading;

namespace Veltatec.Logic
{
    public interface ILogic
    {
        void Run(
          string logicName,
          int dataIndex,
          bool checkRegistration,
          IDevice device,
          IPreparation preparation,
          ILogger logger,
          IProcessor processor,
          Func<IDbService> databaseFactory,
          ITransferClient transferClient,
          ISensorList sensors,
          IVeltatecInfoProvider VeltatecInfoProvider,
          IExternalParameterProvider externalParameterProvider,
          CancellationTokenSource cts);
    }
}
