/*
 * Starts the Modbus slave on a free TCP port with its RTU servers off, and talks to it as a Modbus
 * IP master over loopback. The database is seeded first with a flow 0 chromatogram and automation
 * switched off, so the registers hold known values. Reads check the published status and results,
 * and coil writes drive commands. A ListTransfer captures every message the slave sends on, and
 * the list is compared after Stop.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Modbus.Device;
using MySql.Data.MySqlClient;
using Veltatec.DataBase.Models;
using Veltatec.DataBase.Services;
using Veltatec.Tools;
using Xunit;

namespace Veltatec.Tests
{
    // The Flow's Modbus slave (006) over TCP on loopback, with the shipped 009_Veltatec/modbus.xml.
    [Collection("MariaDB")]
    public class ModbusTests
    {
        [Fact]
        public void SlavePublishesStoredResultsAndRunsWrittenCommands()
        {
            // A port that is free now, for the slave to listen on.
            var port = TestSlave.FreePort();
            using (var db = new DbServiceMySQL(new MySqlConnection()))
            {
                var options = db.Option.SelectModbusOptions();
                options.ServerTcp = true;
                options.TcpPort = port;
                // Sets each RTU entry to false while the list keeps its length.
                options.ServerRtuEnable = options.ServerRtuEnable.ConvertAll(x => false);
                db.Option.UpdateModbusOptions(options);
                var startup = db.Option.SelectStartupOptions();
                startup.IsAutomationEnabled = false;
                db.Option.UpdateStartupOptions(startup);
                var chromatogram = new Chromatogram { Id = Guid.NewGuid(), AssayDate = DateTime.Now, FlowNumber = 0 };
                // The last argument is the concentration that input registers 10 onward are
                // expected to publish.
                chromatogram.AddPeak("methane", 60, 1000, 50, 91.5);
                chromatogram.AddPeak("ethane", 80, 100, 5, 4.25);
                db.Chromatogram.InsertChromatogram(chromatogram);
            }
            var transfer = new ListTransfer();
            var modbus = new Veltatec.Modbus.Modbus(new ListLogger(), () => new DbServiceMySQL(new MySqlConnection()), transfer, null, null);
            modbus.Start(new Dictionary<string, int>());
            try
            {
                using (var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 2000 })
                {
                    var master = ModbusIpMaster.CreateIp(client);
                    // TcpByteOrder _4321 (the default) reverses bytes and words.
                    Assert.Equal(1, master.ReadInputRegisters(1, 0, 1).ConvertFromUshorts<ushort>(true, true));
                    // Six registers from 10 hold three floats of two registers each: methane,
                    // ethane and then 0 for the slot with no peak. Offsets 0, 2 and 4 pick them.
                    var results = master.ReadInputRegisters(1, 10, 6);
                    Assert.Equal(91.5f, results.ConvertFromUshorts<float>(true, true));
                    Assert.Equal(4.25f, results.ConvertFromUshorts<float>(true, true, 2));
                    Assert.Equal(0f, results.ConvertFromUshorts<float>(true, true, 4));

                    // AnalysisEnded for flow 0 is expected to set discrete input 1 and leave input
                    // 2 false.
                    modbus.SendCommand(OutCommand.AnalysisEnded, 0, true);
                    Assert.Equal(new[] { true, false }, master.ReadInputs(1, 1, 2));

                    // Coil 3 switches automation on; the options are then read back from the
                    // database to show that the write was stored.
                    master.WriteMultipleCoils(1, 3, new[] { true });
                    using (var db = new DbServiceMySQL(new MySqlConnection()))
                        modbus.StartupOptions = db.Option.SelectStartupOptions();
                    Assert.True(modbus.StartupOptions.IsAutomationEnabled);
                    // A read refreshes the block from the current state (Device.AutomationStatus).
                    Assert.Equal(1, master.ReadInputRegisters(1, 2, 1).ConvertFromUshorts<short>(true, true));
                    // A command runs on the coil's rising edge only.
                    master.WriteMultipleCoils(1, 1, new[] { true });
                    // A second true is no edge and runs nothing; false followed by true is a new
                    // edge, so this sequence gives two runs.
                    master.WriteMultipleCoils(1, 1, new[] { true });
                    master.WriteMultipleCoils(1, 1, new[] { false });
                    master.WriteMultipleCoils(1, 1, new[] { true });
                }
            }
            finally
            {
                // Stop runs even when an assertion fails, so the slave does not outlive the test.
                modbus.Stop();
            }
            // update_startup and send_intervention come before the two scheduler_runjob messages
            // from coil 1's two rising edges.
            Assert.Equal(new[] { "update_startup 0 0", "send_intervention 0 0", "scheduler_runjob 0 0", "scheduler_runjob 0 0" }, transfer.Sent);
        }
    }
}
