// Stand-in for the Azure IoT Hub device client (Microsoft.Azure.Devices.Client): the MQTT
// transport settings. They are only handed to DeviceClient, which opens no connection.
using System.Net;

namespace Microsoft.Azure.Devices.Client.Transport.Mqtt
{
    /// <summary>The settings of an MQTT transport.</summary>
    public class MqttTransportSettings : ITransportSettings
    {
        public MqttTransportSettings(TransportType transportType)
        {
            TransportType = transportType;
        }

        public TransportType TransportType { get; }

        /// <summary>The proxy that the connection goes through.</summary>
        public IWebProxy Proxy { get; set; }
    }
}
