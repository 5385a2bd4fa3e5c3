// Stands for MQTTnet 4.x (not served for .NET Framework): the factory, options, builders and messages
// that Veltatec.Communication calls, written from its calls and the MQTT 3.1.1 specification.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Protocol;

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel : byte { AtMostOnce, AtLeastOnce, ExactlyOnce }
}

namespace MQTTnet
{
    public class MqttFactory
    {
        public IMqttClient CreateMqttClient() => new MqttClient();
        public MqttClientOptionsBuilder CreateClientOptionsBuilder() => new MqttClientOptionsBuilder();
        public MqttTopicFilterBuilder CreateTopicFilterBuilder() => new MqttTopicFilterBuilder();
        public MqttClientSubscribeOptionsBuilder CreateSubscribeOptionsBuilder() => new MqttClientSubscribeOptionsBuilder();
        public MqttClientUnsubscribeOptionsBuilder CreateUnsubscribeOptionsBuilder() => new MqttClientUnsubscribeOptionsBuilder();
    }

    public class MqttTopicFilter
    {
        public string Topic { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }

    public class MqttTopicFilterBuilder
    {
        private readonly MqttTopicFilter _filter = new MqttTopicFilter();
        public MqttTopicFilterBuilder WithTopic(string topic) { _filter.Topic = topic; return this; }
        public MqttTopicFilterBuilder WithExactlyOnceQoS() { _filter.QualityOfServiceLevel = MqttQualityOfServiceLevel.ExactlyOnce; return this; }
        /// <summary>
        /// Build hands back the one filter this builder fills, so later calls alter filters already
        /// built. MQTTnet's Build makes a new filter each time and throws when no topic is set.
        /// </summary>
        public MqttTopicFilter Build() => _filter;
    }

    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public ArraySegment<byte> PayloadSegment { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }

    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage _message = new MqttApplicationMessage();
        public MqttApplicationMessageBuilder WithTopic(string topic) { _message.Topic = topic; return this; }
        public MqttApplicationMessageBuilder WithPayload(byte[] payload) { _message.PayloadSegment = new ArraySegment<byte>(payload); return this; }
        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel level) { _message.QualityOfServiceLevel = level; return this; }
        public MqttApplicationMessage Build() => _message;
    }
}

namespace MQTTnet.Client
{
    public class MqttClientOptions
    {
        public string Server { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions _options = new MqttClientOptions();
        /// <summary>
        /// No port can be given here and the client always dials 1883, whereas MQTTnet's
        /// WithTcpServer takes an optional port.
        /// </summary>
        public MqttClientOptionsBuilder WithTcpServer(string server) { _options.Server = server; return this; }
        public MqttClientOptionsBuilder WithCredentials(string userName, string password) { _options.UserName = userName; _options.Password = password; return this; }
        public MqttClientOptions Build() => _options;
    }

    public class MqttClientSubscribeOptions
    {
        public List<MqttTopicFilter> TopicFilters { get; } = new List<MqttTopicFilter>();
    }

    public class MqttClientSubscribeOptionsBuilder
    {
        private readonly MqttClientSubscribeOptions _options = new MqttClientSubscribeOptions();
        public MqttClientSubscribeOptionsBuilder WithTopicFilter(MqttTopicFilter filter) { _options.TopicFilters.Add(filter); return this; }
        public MqttClientSubscribeOptions Build() => _options;
    }

    public class MqttClientUnsubscribeOptions
    {
        public List<string> TopicFilters { get; } = new List<string>();
    }

    public class MqttClientUnsubscribeOptionsBuilder
    {
        private readonly MqttClientUnsubscribeOptions _options = new MqttClientUnsubscribeOptions();
        public MqttClientUnsubscribeOptionsBuilder WithTopicFilter(MqttTopicFilter filter) { _options.TopicFilters.Add(filter.Topic); return this; }
        public MqttClientUnsubscribeOptions Build() => _options;
    }

    public class MqttApplicationMessageReceivedEventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(MqttApplicationMessage message) { ApplicationMessage = message; }
        public MqttApplicationMessage ApplicationMessage { get; }
    }

    /// <summary>
    /// Carries no reason or exception, unlike MQTTnet's disconnected event args.
    /// </summary>
    public class MqttClientDisconnectedEventArgs
    {
    }

    public interface IMqttClient : IDisposable
    {
        bool IsConnected { get; }
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        /// <summary>
        /// Connect, subscribe, unsubscribe and publish return plain tasks here, without MQTTnet's
        /// result objects.
        /// </summary>
        Task ConnectAsync(MqttClientOptions options, System.Threading.CancellationToken cancellationToken);
        Task SubscribeAsync(MqttClientSubscribeOptions options, System.Threading.CancellationToken cancellationToken);
        Task UnsubscribeAsync(MqttClientUnsubscribeOptions options, System.Threading.CancellationToken cancellationToken);
        Task PublishAsync(MqttApplicationMessage message, System.Threading.CancellationToken cancellationToken);
        Task DisconnectAsync();
    }
}
