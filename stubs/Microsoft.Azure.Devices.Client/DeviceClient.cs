// Stand-in for the Azure IoT Hub device client (Microsoft.Azure.Devices.Client). The cloud push
// service is not rebuilt: the client opens no connection, and ReceiveAsync waits out its receive
// time and hands over no message, as the real client does when nothing is pushed.
using System;
using System.Threading.Tasks;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>The protocol a device client talks.</summary>
    public enum TransportType
    {
        Mqtt_WebSocket_Only
    }

    /// <summary>The settings of one transport.</summary>
    public interface ITransportSettings
    {
    }

    /// <summary>Further client options.</summary>
    public class ClientOptions
    {
    }

    /// <summary>A message pushed from the cloud to the device.</summary>
    public class Message
    {
        private readonly byte[] m_oBytes;

        internal Message(byte[] oBytes)
        {
            m_oBytes = oBytes ?? new byte[0];
        }

        public byte[] GetBytes()
        {
            return m_oBytes;
        }
    }

    /// <summary>A device's connection to the IoT hub.</summary>
    public class DeviceClient
    {
        /// <summary>How long ReceiveAsync waits for a message before it returns null (one minute).</summary>
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromMinutes(1);

        private DeviceClient()
        {
        }

        public static DeviceClient CreateFromConnectionString(string connectionString, ITransportSettings[] transportSettings, ClientOptions options = null)
        {
            return new DeviceClient();
        }

        /// <summary>The time limit of one operation (open, complete).</summary>
        public uint OperationTimeoutInMilliseconds { get; set; }

        public Task OpenAsync()
        {
            return Task.FromResult(0);
        }

        /// <summary>Waits for a pushed message; none comes, so it returns null once the wait is over.</summary>
        public async Task<Message> ReceiveAsync()
        {
            await Task.Delay(ReceiveTimeout).ConfigureAwait(false);
            return null;
        }

        /// <summary>Tells the hub that a message was handled.</summary>
        public Task CompleteAsync(Message message)
        {
            return Task.FromResult(0);
        }
    }
}
