using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel of T to the service named serviceName under the gateway's baseAddress. The
    /// contract requires a session, so the binding is net.tcp.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string baseAddress, string serviceName)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(new Uri(new Uri(baseAddress), serviceName)));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
