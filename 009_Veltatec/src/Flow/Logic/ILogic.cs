/*
 * Declares one entry point that gets the device, preparation, logger, processor, a database
 * factory and a cancellation source.
 */
using System.Threading;
using Veltatec.DataBase;
using Veltatec.Flow.Device;
using Veltatec.Flow.Processor;
using Veltatec.Tools;

namespace Veltatec.Flow.Logic
{
    public interface ILogic
    {
        void Run(IDevice device, IPreparation preparation, ILogger logger, IProcessor processor, System.Func<IDbService> databaseFactory, CancellationTokenSource cts);
    }
}
