/*
 * Connects this process to the real-time data receiver through .NET Remoting over an IPC channel,
 * and forwards data queries to it. Init starts the receiver executable if it is not already
 * running, then registers the channel and the client well-known types. GetServerObject then lazily
 * fetches the remote IRTDataServer proxy that the queries use. Each query logs any exception and
 * returns null, and GetRTCurve and GetWildData return null at once while no proxy is held. Reset
 * unregisters all channels, starts the receiver if needed, registers a new channel and fetches a
 * new proxy.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Remoting;

using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using RTDataContract.Object;
using RTDataContract.Contract;
using RTDataContract.Regist;
using TGS.DataInterface.DataModel;
using TGS.Utility;
using System.Data;

namespace RTDataManager.Connect
{
    public class IPCNetRemotingClient
    {
        /// <summary>
        /// Read once, when the type is first used; the name is passed to
        /// WellknownTypesConfig.RegistClient when the client types are registered.
        /// </summary>
        public static readonly string IPC_CHANNEL_NAME = ConfigurationManager.AppSettings["IPCChannelName"];
        private IRTDataServer server;

        private static object _lockObject = new object();
        public void Init()
        {
            StartServer();
            StartNetRemoting();
        }

        public IRTDataServer GetServerObject()
        {
            if (server == null)
            {
                lock (_lockObject)
                {
                    // Checked again under the lock so that two threads that both saw null create
                    // only one proxy.
                    if (server == null)
                    {
                        RemoteObjectFactory factory = new RemoteObjectFactory();
                        server = factory.GetRTDataServer();
                    }
                }
            }
            return server;
        }

        public bool IsConn()
        {
            return server != null;
        }

        public RTCurveData GetRTCurve(SubscribeFieldKey key, double cursorValue)
        {
            if (server == null)
                return null;
            try
            {
                return server.GetResampleRTCurve(key, cursorValue);
            }
            catch (Exception ex)
            {
                TGS.Utility.LogHelper.Instance.Error("获取服务端数据失败! ", ex);
                return null;
            }
        }

        public DataTable GetWildData(SubscribeRecordKey key, double cursorValue, out double endValue)
        {
            // An out parameter must be assigned on every path, so it is set first and callers get
            // 0 whenever no server is set.
            endValue = 0;
            if (server == null)
                return null;
            try
            {
                return server.GetWildData(key, cursorValue, out endValue);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取服务端数据失败!", ex);
                return null;
            }
        }

        //动态增加传入是实时数据字段KEY,但字段展示设置好的字段
        public DataTable GetDynamicData(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, List<TGSColumnIndex> cols = null,
               double startKey = double.MinValue, double endKey = double.MaxValue)
        {
            try
            {
                return server.GetDynamicData(sessionID, table, keyCol, cols, startKey, endKey);
            }
            catch (Exception ex)
            {
                TGS.Utility.LogHelper.Instance.Error("获取服务端数据失败!", ex);
                return null;
            }
        }
        //动态增加传入字段 原始字段拆分结果字段
        public DataTable GetContainRangeData(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, bool orderASC,
            List<TGSColumnIndex> cols = null,
                double startKey = double.MinValue, double endKey = double.MaxValue)
        {
            try
            {
                return server.GetContainRangeData(sessionID, table, keyCol, orderASC, cols, startKey, endKey);
            }
            catch (Exception ex)
            {
                TGS.Utility.LogHelper.Instance.Error("获取服务端数据失败!", ex);
                return null;
            }
        }

        private void StartServer()
        {
            if (ServerHelper.IsServerRunning())
            {
                return;
            }
            ServerHelper.StartServer();
        }

        private void StartNetRemoting()
        {
            RegistChannel();
            WellknownTypesConfig.RegistClient(IPC_CHANNEL_NAME);
        }

        private static void RegistChannel()
        {
            // The second argument asks for channel security except under Mono, which is detected
            // by the presence of the Mono.Runtime type.
            ChannelServices.RegisterChannel(new IpcChannel(), Type.GetType("Mono.Runtime") == null);
        }

        //重启服务端
        public bool Reset()
        {
            // Cleared first so IsConn reports false while the reset runs, and stays false if the
            // reset fails.
            server = null;
            try
            {
                // Removing every registered channel, not only the IPC one, lets RegistChannel add
                // a new default-named IpcChannel without it already being registered.
                foreach (IChannel channel in ChannelServices.RegisteredChannels)
                {
                    ChannelServices.UnregisterChannel(channel);
                }
                StartServer();
                RegistChannel();
                var factory = new RemoteObjectFactory();
                // Fetched directly rather than through GetServerObject; success means only that
                // the factory returned a proxy.
                server = factory.GetRTDataServer();
                return server != null;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("重启实时数据失败！", e);
                return false;
            }
        }
    }
}
