// The receiver's remoting entry: the factory object that hands out the one server object, and its
// well-known type registration on the IPC channel.
using System;
using System.Runtime.Remoting;
using RTDataContract.Contract;
using RTDataContract.Object;

namespace RTDataContract.Object
{
    /// <summary>
    /// Well-known object of the receiver; a client's new instance is a proxy to the receiver's.
    /// </summary>
    public class RemoteObjectFactory : MarshalByRefObject
    {
        /// <summary>
        /// The receiver's server object, set by the receiver before it registers the factory.
        /// </summary>
        public static IRTDataServer Server { get; set; }

        public IRTDataServer GetRTDataServer()
        {
            return Server;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

namespace RTDataContract.Regist
{
    public static class WellknownTypesConfig
    {
        public const string FACTORY_URI = "RemoteObjectFactory";

        /// <summary>
        /// Makes new RemoteObjectFactory instances proxies to the receiver on the channel.
        /// </summary>
        public static void RegistClient(string channelName)
        {
            RemotingConfiguration.RegisterWellKnownClientType(typeof(RemoteObjectFactory), string.Format("ipc://{0}/{1}", channelName, FACTORY_URI));
        }

        /// <summary>
        /// Serves the factory on the registered channel (receiver side).
        /// </summary>
        public static void RegistService()
        {
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteObjectFactory), FACTORY_URI, WellKnownObjectMode.Singleton);
        }
    }
}
