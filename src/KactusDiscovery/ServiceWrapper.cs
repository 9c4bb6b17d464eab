using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF session channel of contract T to the app server at net.tcp://valueA:valueB/.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The WCF channel; it is also an IClientChannel.
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// valueA is the app server's host, valueB its port.
        /// </summary>
        public ServiceWrapper(String valueA, String valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            Channel = factory.CreateChannel();
        }
    }
}
