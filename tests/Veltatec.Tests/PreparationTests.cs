/*
 * Checks NetPreparation against an in-process Modbus TCP slave. Each test writes the controller's
 * host, port, start address 10, four flows and coil layout into the bot options and creates the
 * preparation. It then switches a flow and reads coils 10 to 13 of the slave's store. A task row
 * is made first because a switch is expected to write the new flow into it. The last test runs
 * with no slave listening and checks how errors are handled.
 */
using System.Linq;
using MySql.Data.MySqlClient;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Preparation;
using Xunit;

namespace Veltatec.Tests
{
    // 003's NetPreparation switching flows through the coils of a Modbus TCP controller (a test slave).
    [Collection("MariaDB")]
    public class PreparationTests
    {
        private static DbServiceMySQL Open() => new DbServiceMySQL(new MySqlConnection());

        /// <summary>
        /// Saves the options before the preparation is created; linear chooses between the two coil
        /// layouts.
        /// </summary>
        private static NetPreparation Create(int port, ListLogger logger, bool linear = false)
        {
            using (var db = Open())
            {
                var bot = db.Option.SelectBotOptions();
                bot.NetPreparationHostName = "127.0.0.1";
                bot.NetPreparationPort = port;
                bot.NetPreparationStartAddress = 10;
                bot.NetPreparationFlowCount = 4;
                bot.NetPreparationLinear = linear;
                db.Option.UpdateBotOptions(bot);
            }
            return new NetPreparation(logger, Open);
        }

        [Fact]
        public void NetPreparationSwitchesAndStopsFlowsOnItsController()
        {
            using (var slave = new TestSlave())
            {
                using (var db = Open())
                    db.TaskData.CreateTaskData(new TaskData { Id = 31, ActionCode = SchedulerAction.Validation, AnalysingFlow = 0 });
                var preparation = Create(slave.Port, new ListLogger());
                // Not linear: flow 2 sets the second of flowCount - 1 coils.
                preparation.SwitchToFlow(31, 2);
                // Flow 2 lands on coil 11, the second of the three coils 10 to 12.
                Assert.Equal(new[] { false, true, false, false }, slave.Store.CoilDiscretes.Skip(10).Take(4));
                Assert.Equal(2, preparation.CurrentFlow);
                using (var db = Open())
                    Assert.Equal(2, db.TaskData.SelectTaskDataById(31).AnalysingFlow);
                // StopFlow is expected to clear all four coils and leave the preparation Ready.
                preparation.StopFlow();
                Assert.DoesNotContain(true, slave.Store.CoilDiscretes.Skip(10).Take(4));
                Assert.Equal(PreparationState.Ready, preparation.State);
            }
        }

        [Fact]
        public void NetPreparationLinearOpensTheLastFlow()
        {
            using (var slave = new TestSlave())
            {
                using (var db = Open())
                    db.TaskData.CreateTaskData(new TaskData { Id = 32, ActionCode = SchedulerAction.Validation, AnalysingFlow = 0 });
                // Linear: flow i sets coil i, so the last of flowCount flows has a coil of its own.
                Create(slave.Port, new ListLogger(), true).SwitchToFlow(32, 3);
                // Flow 3 lands on coil 13, that is, 10 plus the flow number.
                Assert.Equal(new[] { false, false, false, true }, slave.Store.CoilDiscretes.Skip(10).Take(4));
            }
        }

        [Fact]
        public void NetPreparationRejectsUnknownFlowsAndFailsWithoutController()
        {
            var logger = new ListLogger();
            // A free port with nothing listening, so no controller answers.
            var preparation = Create(TestSlave.FreePort(), logger);
            // Flow 4 equals the flow count: it is refused with -9 in the log while the state stays
            // Ready. Flow 1 then fails against the silent port, which leaves the state Error and
            // CurrentFlow -1.
            preparation.SwitchToFlow(0, 4);
            Assert.True(logger.Has("Ошибка переключения потока - -9"));
            Assert.Equal(PreparationState.Ready, preparation.State);
            preparation.SwitchToFlow(0, 1);
            Assert.Equal(PreparationState.Error, preparation.State);
            Assert.Equal(-1, preparation.CurrentFlow);
        }
    }
}
