/*
 * Sends and receives small messages, each a string plus two uint values, through an MQTT broker on
 * localhost, encoding them with MessagePack as ObjMsg. PipeClient publishes to the topic
 * MqttPrefix plus pipe name with exactly-once QoS, and connects on the first send that finds it
 * disconnected. PipeServer subscribes to the same topic, decodes each payload and passes its three
 * values to the callbacks given to Listen. After an unexpected disconnect, the server retries
 * connect-and-subscribe every three seconds until Stop or Dispose sets its stop flag. Send, Listen
 * and Stop start background tasks and return without waiting for them.
 */
using MessagePack;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Protocol;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltatec.Communication
{
    public interface ITransferClient
    {
        void Send(string pipeName, string message, uint wParam = 0, uint lParam = 0);
    }

    public interface ITransferServer
    {
        void Listen(string pipeName, Action<string, uint, uint> action);
        void Stop();
    }

    /// <summary>
    /// Serialized by MessagePack as an array ordered by the Key numbers, so sender and receiver
    /// must keep keys 0, 1 and 2 on the same properties.
    /// </summary>
    [MessagePackObject]
    public class ObjMsg
    {
        [Key(0)]
        public string Message { get; set; }
        [Key(1)]
        public uint WParam { get; set; }
        [Key(2)]
        public uint LParam { get; set; }

        public ObjMsg()
        {
            WParam = 0;
            LParam = 0;
        }
        /// <summary>
        /// Deserializes a whole ObjMsg from the payload and copies its three values; malformed
        /// bytes make this throw, which MqttMsgSubscribed catches.
        /// </summary>
        public ObjMsg(ArraySegment<byte> bytes)
        {
            var messageObject = MessagePackSerializer.Deserialize<ObjMsg>(bytes);
            Message = messageObject.Message;
            WParam = messageObject.WParam;
            LParam = messageObject.LParam;
        }

        public byte[] ToBytes()
        {
            return MessagePackSerializer.Serialize(this);
        }
    }

    public class PipeServer : ITransferServer, IDisposable
    {
        /// <summary>
        /// Guards the flag changes and the detaching of the message handler, which the disconnect
        /// handler, ConnectAndSubscribeAsync and StopAsync can run on different threads.
        /// </summary>
        private readonly object deviceLock = new object();
        private IMqttClient _client;
        private MqttClientUnsubscribeOptions _mqttUnsubscribeOptions;
        private MqttClientSubscribeOptions _mqttSubscribeOptions;
        private MqttClientOptions _mqttClientOptions;

        /// <summary>
        /// True while a disconnect is being handled or was asked for, so only one reconnect loop
        /// runs; a successful connect clears it.
        /// </summary>
        private bool _disconnectRequested;
        /// <summary>
        /// Once set by StopAsync or Dispose, the reconnect loop stops retrying.
        /// </summary>
        private bool _stopRequested;

        const string MqttHostName = "localhost";
        const string MqttUsername = "veltatecflow";
        const string MqttPassword = "<mqtt-password>";
        const string MqttPrefix = "/pgh/";

        private delegate void DelegateMessage(string message, uint wParam, uint lParam);
        /// <summary>
        /// Holds every callback passed to Listen; each call adds one more, and each received
        /// message invokes them all.
        /// </summary>
        private event DelegateMessage TopicMessage;

        public void Listen(string pipeName, Action<string, uint, uint> action)
        {
            Task.Run(() => ListenAsync(pipeName, action));
        }

        /// <summary>
        /// Builds the topic, subscribe and client options once and keeps them in fields so
        /// reconnects and stopping reuse the same settings; an exception during setup or the first
        /// connect is caught and dropped.
        /// </summary>
        private async Task ListenAsync(string pipeName, Action<string, uint, uint> action)
        {
            _disconnectRequested = false;
            _stopRequested = false;

            TopicMessage += new DelegateMessage(action.Invoke);

            try
            {
                var mqttFactory = new MqttFactory();

                // With pipe name "main" the topic is "/pgh/main", the same one PipeClient
                // publishes to for that name.
                var topicFilter = mqttFactory.CreateTopicFilterBuilder()
                    .WithTopic(MqttPrefix + pipeName)
                    .WithExactlyOnceQoS()
                    .Build();

                _mqttUnsubscribeOptions = mqttFactory.CreateUnsubscribeOptionsBuilder()
                    .WithTopicFilter(topicFilter)
                    .Build();
                _mqttSubscribeOptions = mqttFactory.CreateSubscribeOptionsBuilder()
                    .WithTopicFilter(topicFilter)
                    .Build();

                _client = mqttFactory.CreateMqttClient();
                _mqttClientOptions = mqttFactory.CreateClientOptionsBuilder()
                    .WithTcpServer(MqttHostName)
                    .WithCredentials(MqttUsername, MqttPassword)
                    .Build();

                // Returns at once when the disconnect was requested or is already being handled;
                // otherwise it detaches the message handler so the reconnect can attach it again
                // without doubling it, then retries with a 3000 ms pause after each failure.
                _client.DisconnectedAsync += async e =>
                {
                    if (_disconnectRequested)
                        return;

                    lock (deviceLock)
                    {
                        _disconnectRequested = true;
                        _client.ApplicationMessageReceivedAsync -= MqttMsgSubscribed;
                    }

                    while (!_stopRequested && !_client.IsConnected)
                        try
                        {
                            await ConnectAndSubscribeAsync();
                        }
                        catch (Exception)
                        {
                            await Task.Delay(3000);
                        }
                };

                await ConnectAndSubscribeAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Serves both the first connect and every reconnect; it drops any subscription to the
        /// filter before subscribing again, then attaches the handler.
        /// </summary>
        private async Task ConnectAndSubscribeAsync()
        {
            await _client.ConnectAsync(_mqttClientOptions, CancellationToken.None);

            if (_client.IsConnected)
            {
                lock (deviceLock)
                {
                    _disconnectRequested = false;
                }
                await _client.UnsubscribeAsync(_mqttUnsubscribeOptions, CancellationToken.None);
                await _client.SubscribeAsync(_mqttSubscribeOptions, CancellationToken.None);
                // The disconnect handler detached this handler before reconnecting, so after each
                // reconnect it is attached once.
                _client.ApplicationMessageReceivedAsync += MqttMsgSubscribed;
            }
        }

        /// <summary>
        /// Sets both flags under the lock before disconnecting, so the DisconnectedAsync handler
        /// sees the disconnect as requested and does not reconnect.
        /// </summary>
        public void Stop() => Task.Run(StopAsync);

        private async Task StopAsync()
        {
            lock (deviceLock)
            {
                _disconnectRequested = true;
                _stopRequested = true;
            }
            if (_client?.IsConnected ?? false)
            {
                try
                {
                    await _client.UnsubscribeAsync(_mqttUnsubscribeOptions, CancellationToken.None);
                    await _client.DisconnectAsync();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Runs the callbacks synchronously inside the client's receive event; decode errors and
        /// callback exceptions are caught and dropped, and the message counts as handled.
        /// </summary>
        private Task MqttMsgSubscribed(MqttApplicationMessageReceivedEventArgs e)
        {
            try
            {
                var rcvMessage = new ObjMsg(e.ApplicationMessage.PayloadSegment);
                TopicMessage(rcvMessage.Message, rcvMessage.WParam, rcvMessage.LParam);
            }
            catch (Exception)
            {
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sets the flags so the disconnect below starts no reconnect, then blocks until
        /// unsubscribe and disconnect finish before disposing the client.
        /// </summary>
        public void Dispose()
        {
            _disconnectRequested = true;
            _stopRequested = true;
            if (_client?.IsConnected ?? false)
            {
                Task.Run(() => _client.UnsubscribeAsync(_mqttUnsubscribeOptions, CancellationToken.None)).GetAwaiter().GetResult();
                Task.Run(() => _client.DisconnectAsync()).GetAwaiter().GetResult();
            }
            _client?.Dispose();
        }
    }

    public class PipeClient : ITransferClient, IDisposable
    {
        private readonly IMqttClient _client;
        /// <summary>
        /// Lets one send at a time check and open the connection, so parallel sends don't call
        /// ConnectAsync together; publishing happens after the lock is released.
        /// </summary>
        private readonly SemaphoreSlim _connectLock = new SemaphoreSlim(1, 1);

        public PipeClient()
        {
            var mqttFactory = new MqttFactory();

            _client = mqttFactory.CreateMqttClient();
        }

        const string MqttHostName = "localhost";
        const string MqttUsername = "veltatecflow";
        const string MqttPassword = "<mqtt-password>";
        const string MqttPrefix = "/pgh/";

        /// <summary>
        /// Connects when needed, packs the values into an ObjMsg and publishes it with exactly-once
        /// QoS to MqttPrefix plus pipeName.
        /// </summary>
        private async Task SendAsync(string pipeName, string message, uint wParam = 0, uint lParam = 0)
        {
            try
            {
                await _connectLock.WaitAsync();
                try
                {
                    if (!_client.IsConnected)
                    {
                        var mqttClientOptions = new MqttClientOptionsBuilder()
                            .WithTcpServer(MqttHostName)
                            .WithCredentials(MqttUsername, MqttPassword)
                            .Build();

                        await _client.ConnectAsync(mqttClientOptions, CancellationToken.None);
                    }
                }
                finally
                {
                    _connectLock.Release();
                }

                var msg = new ObjMsg
                {
                    Message = message,
                    WParam = wParam,
                    LParam = lParam
                };

                var applicationMessage = new MqttApplicationMessageBuilder()
                    .WithTopic(MqttPrefix + pipeName)
                    .WithPayload(msg.ToBytes())
                    .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.ExactlyOnce)
                    .Build();

                await _client.PublishAsync(applicationMessage, CancellationToken.None);
            }
            catch (System.IO.IOException)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns before the message is published, and the started task is not awaited, so errors
        /// from connecting or publishing don't reach the caller.
        /// </summary>
        public void Send(string pipeName, string message, uint wParam = 0, uint lParam = 0) => Task.Run(() => SendAsync(pipeName, message, wParam, lParam));

        /// <summary>
        /// Blocks until the disconnect completes, then disposes the client.
        /// </summary>
        public void Dispose()
        {
            if (_client?.IsConnected ?? false)
            {
                Task.Run(() => _client.DisconnectAsync()).GetAwaiter().GetResult();
            }
            _client?.Dispose();
        }
    }
}
