/*
 * Checks that the Mapper, configured by a mapper.xml written into the working folder, fills a test
 * slave's holding registers from a stored analysis and writes command values on request. The
 * chromatogram is stored first, then the config is written, and only then is the Mapper built,
 * because the test reads the registers right after construction. The config deliberately includes
 * a bad byte order, a group without a type and an unreachable device, so the test also shows how
 * each of those is handled.
 */
using System;
using System.Linq;
using MySql.Data.MySqlClient;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    // 015's Mapper writing results and commands to an I/O module (a test slave) as mapper.xml in the working folder says.
    [Collection("MariaDB")]
    public class MapperTests
    {
        [Fact]
        public void MapperWritesResultsAndCommandsToItsModules()
        {
            using (var slave = new TestSlave())
            {
                // This connection is disposed before the Mapper exists; the Mapper opens its own
                // connections through the factory passed to it.
                using (var db = new DbServiceMySQL(new MySqlConnection()))
                {
                    // Flow 5, which no other test stores, so no analysis of the same second is read instead.
                    var chromatogram = new Chromatogram { Id = Guid.NewGuid(), AssayDate = DateTime.Now, FlowNumber = 5 };
                    // The peak's last argument, 91.5, is the value the register assertions below
                    // expect to read back.
                    chromatogram.AddPeak("methane", 60, 1000, 50, 91.5);
                    db.Chromatogram.InsertChromatogram(chromatogram);
                }
                // The second device uses this port, and the test expects its connection to fail
                // and be logged while the first device is still served.
                var deadPort = TestSlave.FreePort();
                // update_at_start makes the Mapper write the groups while it is being constructed.
                // The register addresses are 0, 4, 6 and 30, so a float takes two registers and
                // the untyped group takes one.
                System.IO.File.WriteAllText("mapper.xml", $@"<mapper update_at_start=""true"">
  <device host=""127.0.0.1"" port=""{slave.Port}"" id=""1"">
    <group flow=""5"" addr=""0"" type=""float"" byte_order=""4321""><param name=""Component.methane"" /></group>
    <group flow=""5"" addr=""4"" type=""float"" byte_order=""bogus""><param name=""Component.methane"" /></group>
    <group flow=""5"" addr=""6""><param name=""Component.methane"" /></group>
    <group flow=""3"" addr=""30""><command name=""OutCommand.AnalysisEnded"" dmax=""1000"" /></group>
  </device>
  <device host=""127.0.0.1"" port=""{deadPort}""><group flow=""3"" addr=""0"" type=""float""><param name=""Component.methane"" /></group></device>
</mapper>");
                try
                {
                    var logger = new ListLogger();
                    var mapper = new Veltatec.Mapper.Mapper(logger, () => new DbServiceMySQL(new MySqlConnection()));
                    var registers = slave.Store.HoldingRegisters.Take(7).ToArray();
                    // Registers 0 and 1 hold 91.5 as a float in byte order 4321.
                    Assert.Equal(91.5f, registers.ConvertFromUshorts<float>(false, true));
                    // An unknown byte order is taken as 4321; without a type the value is scaled from 0..100 to 0..65535.
                    Assert.Equal(registers.Skip(4).Take(2), registers.Take(2));
                    // 91.5 / 100 × 65535 = 59964.525, which the register holds as 59964.
                    Assert.Equal(59964, registers[6]);
                    Assert.True(logger.Has($"Mapper: не удалось выполнить подключение к 127.0.0.1:{deadPort}"));

                    // Setting the command to true writes its dmax (1000) to address 30 of flow 3's
                    // group; setting it to false writes 0.
                    mapper.SendCommand(OutCommand.AnalysisEnded, 3, true);
                    Assert.Equal(1000, slave.Store.HoldingRegisters[30]);
                    mapper.SendCommand(OutCommand.AnalysisEnded, 3, false);
                    Assert.Equal(0, slave.Store.HoldingRegisters[30]);
                }
                finally
                {
                    // Deleting in finally keeps a failed assertion from leaving this mapper.xml in
                    // the working folder.
                    System.IO.File.Delete("mapper.xml");
                }
            }
        }
    }
}
