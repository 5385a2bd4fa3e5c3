using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Veltatec.Communication;
using Xunit;

namespace Veltatec.Tests
{
    // PipeClient/PipeServer through mosquitto on 127.0.0.1:1883 (the port the code uses), started as .ci/run does.
    public class CommunicationTests
    {
        private readonly PipeClient _client = new PipeClient();

        public CommunicationTests() => StartBroker();

        /// <summary>
        /// Reuses a broker that is already running. Otherwise it walks up from the test binary
        /// folder to the first directory containing .ci/mosquitto.conf and starts mosquitto there
        /// with -d, so the call returns at once and Until waits for the port.
        /// </summary>
        internal static void StartBroker()
        {
            if (BrokerUp())
                return;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(Path.Combine(root, ".ci/mosquitto.conf")))
                root = Path.GetDirectoryName(root);
            Process.Start(new ProcessStartInfo("mosquitto", "-d -c .ci/mosquitto.conf") { WorkingDirectory = root, UseShellExecute = false }).WaitForExit();
            Until(BrokerUp);
        }

        private static bool BrokerUp()
        {
            // A successful TCP connect is the only readiness check, and the connection is closed
            // straight away.
            try { using (new TcpClient("127.0.0.1", 1883)) return true; }
            catch (SocketException) { return false; }
        }

        private static void Until(Func<bool> condition)
        {
            // Polls every 100 ms and fails the test once 10 seconds pass without the condition
            // holding.
            var end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < end);
                Thread.Sleep(100);
            }
        }

        private static BlockingCollection<Tuple<string, uint, uint>> Listen(PipeServer server, string pipe)
        {
            var received = new BlockingCollection<Tuple<string, uint, uint>>();
            // Each callback's text and two numbers are queued as one tuple for the test thread to
            // take.
            server.Listen(pipe, (m, w, l) => received.Add(Tuple.Create(m, w, l)));
            return received;
        }

        // Listen returns before the server has subscribed, so the message is sent again until it arrives.
        private Tuple<string, uint, uint> Deliver(string pipe, string text, BlockingCollection<Tuple<string, uint, uint>> received)
        {
            // Makes up to 50 tries of 300 ms each, about 15 seconds in all. Queued messages with
            // other text, such as copies of earlier sends, are taken and dropped.
            for (int i = 0; i < 50; i++)
            {
                // Every Deliver sends the numbers 7 and 42; MessageReachesListenerOfItsNameOnly
                // checks that both arrive unchanged.
                _client.Send(pipe, text, 7, 42);
                if (received.TryTake(out var message, 300) && message.Item1 == text)
                    return message;
            }
            throw new TimeoutException(pipe);
        }

        [Fact]
        public void MessageReachesListenerOfItsNameOnly()
        {
            var other = Listen(new PipeServer(), "test_other");
            var mine = Listen(new PipeServer(), "test_mine");
            Deliver("test_other", "update_task", other);
            Assert.Equal(Tuple.Create("scheduler_runjob", 7u, 42u), Deliver("test_mine", "scheduler_runjob", mine));
            // After the wait, the test_other listener must hold no copy of the message sent to
            // test_mine.
            Thread.Sleep(300);
            Assert.DoesNotContain(other, m => m.Item1 == "scheduler_runjob");
        }

        [Fact]
        public void ServerReconnectsAfterBrokerRestart()
        {
            var received = Listen(new PipeServer(), "test_restart");
            var stopped = new PipeServer();
            var stoppedReceived = Listen(stopped, "test_restart_stopped");
            Deliver("test_restart", "update_startup", received);
            Deliver("test_restart_stopped", "update_startup", stoppedReceived);
            // The broker's pid is read from a fixed pid file, and the name check makes sure the
            // process killed is mosquitto.
            var broker = Process.GetProcessById(int.Parse(System.IO.File.ReadAllText("/tmp/veltatec-mosquitto.pid").Trim()));
            Assert.Equal("mosquitto", broker.ProcessName);
            broker.Kill();
            Until(() => !BrokerUp());
            // A server stopped while it waits for the broker does not come back with it.
            stopped.Stop();
            Thread.Sleep(500);
            StartBroker();
            Deliver("test_restart", "update_chromatogram", received);
            // Allows the stopped server time in which it could have reconnected; its queue is then
            // emptied, and a message is sent that must not arrive.
            Thread.Sleep(3500);
            while (stoppedReceived.TryTake(out _)) { }
            _client.Send("test_restart_stopped", "dump_database");
            Assert.False(stoppedReceived.TryTake(out _, 1000));
        }

        [Fact]
        public void TwoSendsOfANewClientBothArrive()
        {
            var received = Listen(new PipeServer(), "test_twice");
            Deliver("test_twice", "update_task", received);
            using (var client = new PipeClient())
            {
                client.Send("test_twice", "update_startup");
                client.Send("test_twice", "update_chromatogram");
                var texts = new List<string>();
                // Both texts must arrive, in either order, within 3 s per take; leftover copies of
                // the priming update_task are skipped.
                while (texts.Count < 2 && received.TryTake(out var message, 3000))
                    if (message.Item1 != "update_task")
                        texts.Add(message.Item1);
                Assert.Equal(new[] { "update_chromatogram", "update_startup" }, texts.OrderBy(x => x));
            }
        }

        [Fact]
        public void StopEndsListening()
        {
            var server = new PipeServer();
            var received = Listen(server, "test_stop");
            Deliver("test_stop", "modbus_reload", received);
            server.Stop();
            Thread.Sleep(500);
            // Leftovers are drained after Stop and a short pause, so only the later send could
            // show up.
            while (received.TryTake(out _)) { }
            _client.Send("test_stop", "dump_database");
            Assert.False(received.TryTake(out _, 1000));
        }
    }
}
