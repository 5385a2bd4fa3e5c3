// Stands for MQTTnet 4.x's MQTT client: MQTT 3.1.1 (OASIS standard) over TCP port 1883, clean session,
// CONNECT with user name and password, SUBSCRIBE/UNSUBSCRIBE, PUBLISH with QoS 0/1/2, PINGREQ keep-alive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Protocol;

namespace MQTTnet.Client
{
    internal class MqttClient : IMqttClient
    {
        private const int Port = 1883, KeepAliveSeconds = 15;
        private readonly SemaphoreSlim _writeLock = new SemaphoreSlim(1, 1);
        private readonly Dictionary<int, TaskCompletionSource<bool>> _pending = new Dictionary<int, TaskCompletionSource<bool>>();
        private readonly HashSet<int> _awaitingRelease = new HashSet<int>();
        private TcpClient _tcp;
        private Stream _stream;
        private int _packetId;

        public bool IsConnected { get; private set; }
        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;

        /// <summary>
        /// Every method here ignores its cancellation token, which MQTTnet honours.
        /// </summary>
        public async Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken)
        {
            var tcp = new TcpClient();
            if (Interlocked.CompareExchange(ref _tcp, tcp, null) != null)
                throw new InvalidOperationException("The client is already connected.");
            try
            {
                await tcp.ConnectAsync(options.Server, Port);
                _stream = tcp.GetStream();
                var body = new List<byte>();
                AddString(body, "MQTT");
                body.AddRange(new byte[] { 4, 0xC2, 0, KeepAliveSeconds }); // level 4; user name, password, clean session
                AddString(body, Guid.NewGuid().ToString("N"));
                AddString(body, options.UserName);
                AddString(body, options.Password);
                await Write(Packet(0x10, body));
                var (type, ack) = await ReadPacket(_stream);
                // A refused connection throws IOException here, while MQTTnet throws its
                // connecting-failed exception carrying the result code.
                if (type != 0x20 || ack[1] != 0)
                    throw new IOException("Connection refused by the broker, CONNACK code " + ack[1]);
                _awaitingRelease.Clear();
                IsConnected = true;
            }
            catch (Exception)
            {
                Close(tcp);
                throw;
            }
            _ = ReadLoop(tcp, _stream);
            _ = PingLoop(tcp);
        }

        public async Task SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken)
        {
            int id = NextId();
            var body = new List<byte> { (byte)(id >> 8), (byte)id };
            foreach (var filter in options.TopicFilters)
            {
                AddString(body, filter.Topic);
                body.Add((byte)filter.QualityOfServiceLevel);
            }
            await Request(Packet(0x82, body), 9, id);
        }

        public async Task UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken)
        {
            int id = NextId();
            var body = new List<byte> { (byte)(id >> 8), (byte)id };
            foreach (var topic in options.TopicFilters)
                AddString(body, topic);
            await Request(Packet(0xA2, body), 11, id);
        }

        /// <summary>
        /// There is no connected check here: before ConnectAsync this fails on the null stream,
        /// where MQTTnet throws MqttClientNotConnectedException.
        /// </summary>
        public async Task PublishAsync(MqttApplicationMessage message, CancellationToken cancellationToken)
        {
            int qos = (int)message.QualityOfServiceLevel, id = qos > 0 ? NextId() : 0;
            var body = new List<byte>();
            AddString(body, message.Topic);
            if (qos > 0)
                body.AddRange(new[] { (byte)(id >> 8), (byte)id });
            body.AddRange(message.PayloadSegment);
            var packet = Packet(0x30 | qos << 1, body);
            if (qos == 0)
                await Write(packet);
            else if (qos == 1)
                await Request(packet, 4, id);
            else
            {
                await Request(packet, 5, id);
                await Request(Packet(0x62, new List<byte> { (byte)(id >> 8), (byte)id }), 7, id);
            }
        }

        public async Task DisconnectAsync()
        {
            var tcp = _tcp;
            if (tcp == null)
                return;
            try
            {
                await Write(new byte[] { 0xE0, 0 });
            }
            catch (Exception)
            {
            }
            Close(tcp);
        }

        public void Dispose() => _tcp?.Dispose();

        private async Task ReadLoop(TcpClient tcp, Stream stream)
        {
            try
            {
                while (true)
                {
                    var (type, body) = await ReadPacket(stream);
                    int id = body.Length >= 2 ? body[0] << 8 | body[1] : 0;
                    if (type >> 4 == 3)
                        await Received(type, body);
                    else if (type >> 4 == 6)
                    {
                        _awaitingRelease.Remove(id);
                        await Write(Packet(0x70, new List<byte> { body[0], body[1] }));
                    }
                    else
                    {
                        TaskCompletionSource<bool> request;
                        lock (_pending)
                            if (_pending.TryGetValue(type >> 4 << 16 | id, out request))
                                _pending.Remove(type >> 4 << 16 | id);
                        request?.TrySetResult(true);
                    }
                }
            }
            catch (Exception)
            {
                Close(tcp);
            }
        }

        // QoS 2 is delivered on PUBLISH; the packet id is held until PUBREL so that a resent PUBLISH is not delivered twice.
        private async Task Received(int type, byte[] body)
        {
            int qos = type >> 1 & 3, topicLength = body[0] << 8 | body[1], offset = 2 + topicLength, id = 0;
            if (qos > 0)
            {
                id = body[offset] << 8 | body[offset + 1];
                offset += 2;
            }
            if (qos < 2 || _awaitingRelease.Add(id))
            {
                var message = new MqttApplicationMessage
                {
                    Topic = Encoding.UTF8.GetString(body, 2, topicLength),
                    PayloadSegment = new ArraySegment<byte>(body, offset, body.Length - offset),
                    QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos
                };
                await (ApplicationMessageReceivedAsync?.Invoke(new MqttApplicationMessageReceivedEventArgs(message)) ?? Task.CompletedTask);
            }
            if (qos > 0)
                await Write(Packet(qos == 1 ? 0x40 : 0x50, new List<byte> { (byte)(id >> 8), (byte)id }));
        }

        /// <summary>
        /// Pings every 15 seconds whatever other traffic there was and ignores PINGRESP. MQTTnet
        /// pings only after idle time and treats a missing response as a lost connection.
        /// </summary>
        private async Task PingLoop(TcpClient tcp)
        {
            while (true)
            {
                await Task.Delay(KeepAliveSeconds * 1000);
                if (_tcp != tcp)
                    return;
                try
                {
                    await Write(new byte[] { 0xC0, 0 });
                }
                catch (Exception)
                {
                    Close(tcp);
                }
            }
        }

        private void Close(TcpClient tcp)
        {
            tcp.Dispose();
            if (Interlocked.CompareExchange(ref _tcp, null, tcp) != tcp)
                return;
            IsConnected = false;
            lock (_pending)
            {
                foreach (var request in _pending.Values)
                    request.TrySetException(new IOException("The connection to the broker is closed."));
                _pending.Clear();
            }
            Task.Run(() => DisconnectedAsync?.Invoke(new MqttClientDisconnectedEventArgs()));
        }

        private async Task Request(byte[] packet, int ackType, int id)
        {
            var request = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (_pending)
                _pending[ackType << 16 | id] = request;
            await Write(packet);
            await request.Task;
        }

        private async Task Write(byte[] packet)
        {
            await _writeLock.WaitAsync();
            try
            {
                await _stream.WriteAsync(packet, 0, packet.Length);
            }
            finally
            {
                _writeLock.Release();
            }
        }

        private int NextId()
        {
            int id;
            while ((id = Interlocked.Increment(ref _packetId) & 0xFFFF) == 0) { }
            return id;
        }

        private static void AddString(List<byte> body, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            body.Add((byte)(bytes.Length >> 8));
            body.Add((byte)bytes.Length);
            body.AddRange(bytes);
        }

        private static byte[] Packet(int header, List<byte> body)
        {
            var packet = new List<byte> { (byte)header };
            int length = body.Count;
            do
            {
                packet.Add((byte)(length % 128 | (length > 127 ? 128 : 0)));
                length /= 128;
            } while (length > 0);
            packet.AddRange(body);
            return packet.ToArray();
        }

        private static async Task<(int, byte[])> ReadPacket(Stream stream)
        {
            int header = (await Read(stream, 1))[0], length = 0, shift = 0, digit;
            do
            {
                digit = (await Read(stream, 1))[0];
                length |= (digit & 127) << shift;
                shift += 7;
            } while ((digit & 128) != 0);
            return (header, await Read(stream, length));
        }

        private static async Task<byte[]> Read(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = await stream.ReadAsync(buffer, read, count - read)) == 0)
                    throw new EndOfStreamException();
            return buffer;
        }
    }
}
