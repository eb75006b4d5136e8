// Stand-in for the host platform's utility library (logging, paths, XML settings, reflection, network).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Serialization;

namespace TGS.Utility
{
    /// <summary>
    /// Host logger; this stand-in writes every entry to stderr.
    /// </summary>
    public class LogHelper
    {
        public static LogHelper Instance { get; } = new LogHelper();

        public void Debug(string message) { Write("DEBUG", message, null); }
        public void Info(string message) { Write("INFO", message, null); }
        public void InfoFormat(string format, params object[] args) { Write("INFO", string.Format(format, args), null); }
        public void Warn(string message) { Write("WARN", message, null); }
        public void WarnFormat(string format, params object[] args) { Write("WARN", string.Format(format, args), null); }
        public void Error(string message, Exception ex = null) { Write("ERROR", message, ex); }
        public void ErrorFormat(string format, params object[] args) { Write("ERROR", string.Format(format, args), null); }

        private static void Write(string level, string message, Exception ex)
        {
            Console.Error.WriteLine("{0:HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, message, ex == null ? "" : " " + ex);
        }
    }
}

namespace TGS.Utility.Path
{
    /// <summary>
    /// Host paths.
    /// </summary>
    public static class CommonPath
    {
        /// <summary>
        /// The folder the module is loaded from, with a trailing separator.
        /// </summary>
        public static string ModulePath()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            return dir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? dir : dir + System.IO.Path.DirectorySeparatorChar;
        }
    }
}

namespace TGS.Utility.XmlSerialize
{
    /// <summary>
    /// Host XML settings reader.
    /// </summary>
    public static class XmlConfigSerializer
    {
        public static T LoadConfigFile<T>(string path) where T : class
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return new XmlSerializer(typeof(T)).Deserialize(fs) as T;
            }
        }
    }
}

namespace TGS.Utility.Reflection
{
    /// <summary>
    /// A compiled call of a method: target (null for static methods) and arguments.
    /// </summary>
    public delegate object DynamicInvokeHandler(object target, object[] args);

    public static class MethodEmit
    {
        public static DynamicInvokeHandler GetDynamicInvoker(MethodInfo method)
        {
            return (target, args) => method.Invoke(target, args);
        }
    }
}

namespace TGS.Utility.Net
{
    public static class NetUtility
    {
        /// <summary>
        /// The first address of this host in the given family, or loopback when it has none.
        /// </summary>
        public static IPAddress GetHostIpAddress(AddressFamily family)
        {
            try
            {
                return Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == family)
                       ?? IPAddress.Loopback;
            }
            catch (SocketException)
            {
                return IPAddress.Loopback;
            }
        }
    }
}
