// Small working replacement of the real-time receiver process: serves the receiver's server object
// over the IPC channel named by IPCChannelName, and ends with the process that started it.
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using RTDataContract.Object;
using RTDataContract.Regist;

namespace RTReceiveServer
{
    internal static class Program
    {
        private static int Main()
        {
            IDictionary props = new Hashtable { { "portName", ConfigurationManager.AppSettings["IPCChannelName"] } };
            try
            {
                ChannelServices.RegisterChannel(new IpcServerChannel(props, new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full }), false);
            }
            catch (Exception)
            {
                // Another receiver already serves the channel.
                return 0;
            }
            RemoteObjectFactory.Server = new RTDataServer();
            WellknownTypesConfig.RegistService();

            int parent = ParentId();
            while (parent > 1 && ParentId() == parent)
            {
                Thread.Sleep(1000);
            }
            if (parent <= 1)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        /// <summary>
        /// The id of the parent process, from /proc; 0 where there is no /proc.
        /// </summary>
        private static int ParentId()
        {
            try
            {
                string stat = File.ReadAllText("/proc/self/stat");
                return int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
