/*
 * Tracks real-time data sessions for wells through one shared instance and answers queries about
 * them. The attach, import and auto-connect paths each get a receiver server object from
 * RTConnectHelper, obtain a session ID from it, and cache that session's ConnectParams in
 * _connParams keyed by session ID. Most lookup and delete methods then scan those cached
 * parameters by well code or table name, using each session's currently selected record infos.
 * Several connect paths also start one static-data resave worker per session, and they hand each
 * receivable field to a caller-supplied handler. Subscriptions share one background worker per
 * session, type, table and curve key; the worker starts with the first subscriber and stops when
 * the last one is removed.
 */
using DevExpress.XtraEditors;
using ModuleInteropData;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataContract.Object;
using RTDataManager.Connect;
using RTDataManager.UI;
using RTDataManager.Worker;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TGS.DataInterface.DataModel;
using TGS.ModuleInterface.EventCenter;
using TGS.ModuleInterface.UI.FrameEnvironment;
using TGS.Template;
using TGS.Utility;
using TGSProjectManage;

namespace RTDataManager
{
	/// <summary>
	/// 实时数据管理器类
	/// </summary>
	public class RTManager
	{
		/// <summary>
		/// 本对象实例
		/// </summary>
		private static RTManager instance = new RTManager();
		/// <summary>
		/// 本对象实例
		/// </summary>
		public static RTManager Instance { get { return instance; } }

        /// <summary>
        /// Raised by AttachRTData with the well code after the attach dialog is confirmed, whether
        /// or not the connect produced a session ID.
        /// </summary>
        public AttachRTData AttachRTDataEvent;

        /// <summary>
        /// Raised with the session ID once a connect returns a non-empty ID, in the import, attach
        /// and auto-connect paths alike.
        /// </summary>
        public ServerConnect ServerConnectEvent;

        /// <summary>
        /// Subscription workers keyed by the strings from MakeWorkerKey and MakeWildKey. Curve
        /// workers and trajectory workers share this one map and differ only in how their key
        /// strings are built. Unlike the other caches here it is a ConcurrentDictionary, so
        /// GetOrAdd and TryRemove are atomic.
        /// </summary>
        private ConcurrentDictionary<string, SubscribeWorker> workers = new ConcurrentDictionary<string, SubscribeWorker>();

        /// <summary>
        /// 数据库服务连接参数缓存
        /// </summary>
        private Dictionary<string, ConnectParams> _connParams = new Dictionary<string, ConnectParams>();

        /// <summary>
        /// 静态数据重存任务缓存
        /// </summary>
        private Dictionary<string, ResaveStaticDataWorker> _connResave = new Dictionary<string, ResaveStaticDataWorker>();

        /// <summary>
        /// 井名与实时数据挂接缓存
        /// </summary>
        private Dictionary<string, AttachRTDataDialog> _wellAndRtDlg = new Dictionary<string, AttachRTDataDialog>();

        /// <summary>
        /// 自动连接信息缓存
        /// </summary>
        private Dictionary<string, AutoConnectInfo> _autoConnectInfos = new Dictionary<string, AutoConnectInfo>();

        /// <summary>
        /// 获取一个挂接地址对应的挂接参数
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public ConnectParams GetSessionParam(string sessionID)
        {
            // Returns null for a session ID that is not cached. A null sessionID makes TryGetValue
            // throw ArgumentNullException.
            ConnectParams args = null;
            if (_connParams.TryGetValue(sessionID, out args))
            {
                return args;
            }
            return null;
        }

        /// <summary>
        /// 获取所有已挂接数据表名
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAllTables()
        {
            // Gathers table names across every cached session. Key and value are the same name, so
            // the dictionary acts as a set. Tables not marked IsNeedReceive are skipped, and a
            // name listed by several sessions is added once.
            Dictionary<string, string> tabs = new Dictionary<string, string>();
            foreach (var con in _connParams.Values)
            {
                var fs = con.GetSelectedInfos(con.Version).Infos;
                foreach (var item in fs)
                {
                    if (!tabs.ContainsKey(item.Name) && item.IsNeedReceive)
                    {
                        tabs.Add(item.Name, item.Name);
                    }
                }
            }
            return tabs;
        }

        /// <summary>
        /// 获取指定井的已挂接数据表名
        /// </summary>
        /// <param name="wellCode"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetAllTablesByWell(string wellCode)
        {
            // Same as GetAllTables but limited to sessions whose WellCode equals wellCode.
            // Example: two sessions for well W that both list a receivable table T give the single
            // entry T->T. An unknown well gives an empty dictionary.
            Dictionary<string, string> tabs = new Dictionary<string, string>();
            foreach (var con in _connParams.Values.Where(p => p.WellCode == wellCode))
            {
                var fs = con.GetSelectedInfos(con.Version).Infos;
                foreach (var item in fs)
                {
                    if (!tabs.ContainsKey(item.Name) && item.IsNeedReceive)
                    {
                        tabs.Add(item.Name, item.Name);
                    }
                }
            }
            return tabs;
        }

        /// <summary>
        /// 获取指定井的挂接表
        /// </summary>
        /// <param name="wellCode">来自TGS_T_WellBore表中内部编码列UIDWellBore</param>
        /// <returns>List中，对象值UIDWellBore赋值为传入参数，对象值TableName赋值为表名</returns>
        public List<TGSTableIndex> GetWellCodeTables(string wellCode)
        {
            // Unlike GetAllTablesByWell, this keeps tables without IsNeedReceive and does not
            // remove duplicates, so a table selected in two sessions of the same well appears
            // twice. WellName is set to the passed code.
            List<TGSTableIndex> tabs = new List<TGSTableIndex>();
            foreach (var con in _connParams.Values.Where(p => p.WellCode == wellCode))
            {
                var infos = con.GetSelectedInfos(con.Version).Infos;
                for (int i = 0; i < infos.Count; i++)
                {
                    TGSTableIndex item = new TGSTableIndex();
                    // TableAlias is set to the table name, because the selected infos carry no
                    // separate alias.
                    item.TableName = item.TableAlias = infos[i].Name;
                    item.WellName = wellCode;
                    tabs.Add(item);
                }
            }
            return tabs;
        }

        /// <summary>
        /// 通过表名返回连接地址和表名信息类
        /// </summary>
        /// <param name="tableName">实时表名</param>
        /// <returns></returns>
        public List<TGSTableIndex> GetTablesFromName(string tableName)
        {
            // Gives one entry per matching record in every cached session, each carrying that
            // session's well code. A table attached for three wells yields three entries. Matching
            // uses exact, case-sensitive string equality, and IsNeedReceive is not checked.
            List<TGSTableIndex> tabs = new List<TGSTableIndex>();
            foreach (var param in _connParams)
            {
                var fs = param.Value.GetSelectedInfos(param.Value.Version).Infos;
                foreach (var item in fs)
                {
                    if (item.Name == tableName)
                    {
                        TGSTableIndex table = new TGSTableIndex();
                        table.WellName = param.Value.WellCode;
                        table.TableName = table.TableAlias = item.Name;
                        tabs.Add(table);
                    }
                }
            }
            return tabs;
        }

        /// <summary>
        /// 根据实时挂接地址及表名获取挂接信息
        /// </summary>
        /// <param name="sessionID">实时挂接地址</param>
        /// <param name="tableName">挂接表名</param>
        /// <returns></returns>
        public WitsRecordInfo GetRecordInfo(string sessionID, string tableName)
        {
            // Returns the first selected record info of the session whose Name equals tableName
            // exactly, or null when none does.
            var param = GetSessionParam(sessionID);
            var fs = param.GetSelectedInfos(param.Version).Infos;
            foreach (var item in fs)
            {
                if (item.Name == tableName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取动态表数据
        /// </summary>
        /// <param name="keyCol">主键对象</param>
        /// <param name="col">所需数据列对象</param>
        /// <param name="startKey">查询的开始键值</param>
        /// <param name="endKey">查询的结束键值</param>
        /// <returns>成功为true，失败为false</returns>
        /// <remarks>键值即主关联字段MD值</remarks>
        public bool GetDynamicData(
            TGSColumnIndex keyCol,
            TGSColumnIndex col,
            List<double> times,
            List<double> vals,
            double startKey = double.MinValue,
            double endKey = double.MaxValue)
        {
            // Resolves the session and record definition that own the column from its well and
            // table names, taking the first match GetWellTableRecordInfo finds. Returns false when
            // no cached session has that table for that well.
            var pair = GetWellTableRecordInfo(col);
            if (pair == null)
            {
                return false;
            }
            // The record's DynamicField names the column used as the x value. It is requested
            // together with col, so each returned row holds both values.
            TGSColumnIndex timeCol = new TGSColumnIndex();
            timeCol.Name = timeCol.NameAlias = pair.Item2.DynamicField;
            List<TGSColumnIndex> cols = new List<TGSColumnIndex>() { timeCol, col };
            // In this overload the caller's keyCol goes in the argument position where the
            // overload below passes timeCol. startKey and endKey default to the full double range.
            DataTable dt = RTConnectHelper.Instance.GetDynamicData(pair.Item1, col, keyCol, cols, startKey, endKey);
            // times receives values of the dynamic field and vals receives values of col. Both
            // lists are appended to, not cleared, so callers pass empty lists to get only this
            // query's rows.
            return ConvertDataTableToList(dt, timeCol, col, times, vals);
        }

        /// <summary>
        /// 获取动态表数据
        /// </summary>
        /// <param name="col">所需数据列对象</param>
        /// <param name="startKey">查询的开始键值</param>
        /// <param name="endKey">查询的结束键值</param>
        /// <returns>成功为true，失败为false</returns>
        /// <remarks>键值即主关联字段MD值</remarks>
        public bool GetDynamicData(
            TGSColumnIndex col,
            List<double> times,
            List<double> vals,
            double startKey = double.MinValue,
            double endKey = double.MaxValue)
        {
            // Same as the overload above, except that the dynamic field itself is passed as the
            // key column of the query.
            var pair = GetWellTableRecordInfo(col);
            if (pair == null)
            {
                return false;
            }
            TGSColumnIndex timeCol = new TGSColumnIndex();
            timeCol.Name = timeCol.NameAlias = pair.Item2.DynamicField;
            List<TGSColumnIndex> cols = new List<TGSColumnIndex>() { timeCol, col };
            DataTable dt = RTConnectHelper.Instance.GetDynamicData(pair.Item1, col, timeCol, cols, startKey, endKey);
            return ConvertDataTableToList(dt, timeCol, col, times, vals);
        }

        /// <summary>
        /// 获取动态表数据
        /// </summary>
        /// <param name="col">所需数据列对象</param>
        /// <param name="startKey">查询的开始键值</param>
        /// <param name="endKey">查询的结束键值</param>
        /// <returns>查询到的数据表，失败为null</returns>
        /// <remarks>键值即主关联字段MD值</remarks>
        public DataTable GetDynamicDataTable(
            TGSColumnIndex col,
            double startKey = double.MinValue,
            double endKey = double.MaxValue)
        {
            // Runs the same query as the keyless GetDynamicData but returns the raw DataTable
            // without conversion. Returns null when no cached session owns the column's table.
            var pair = GetWellTableRecordInfo(col);
            if (pair == null)
            {
                return null;
            }
            TGSColumnIndex timeCol = new TGSColumnIndex();
            timeCol.Name = timeCol.NameAlias = pair.Item2.DynamicField;
            List<TGSColumnIndex> cols = new List<TGSColumnIndex>() { timeCol, col };
            DataTable dt = RTConnectHelper.Instance.GetDynamicData(pair.Item1, col, timeCol, cols, startKey, endKey);
            return dt;
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="dt">待转换的表数据</param>
        /// <param name="timeField">时间字段对象</param>
        /// <param name="valField">深度字段对象</param>
        /// <param name="times">输出的时间列表</param>
        /// <param name="vals">输出的数值列表</param>
        /// <returns>成功为true，失败为false</returns>
        private bool ConvertDataTableToList(DataTable dt, TGSColumnIndex timeField, TGSColumnIndex valField, List<double> times, List<double> vals)
        {
            // A null table stands for a failed query, so nothing is added and false is returned.
            if (dt == null)
            {
                return false;
            }
            // Columns are found by Name, not by alias. If either column is absent, false is
            // returned and both lists stay untouched.
            int timeIndex = dt.Columns.IndexOf(timeField.Name);
            int valIndex = dt.Columns.IndexOf(valField.Name);
            if (timeIndex == -1 || valIndex == -1)
            {
                return false;
            }
            double time = 0, val = 0;
            // Rows whose time or value does not parse as a double are skipped, so times and vals
            // always grow by the same count. DBNull converts to an empty string, which fails to
            // parse. Example: rows (10, 1.5), (11, null), (12, 2.0) add times 10 and 12 and vals
            // 1.5 and 2.0. Parsing uses the current culture, and true is returned even when every
            // row is skipped.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (double.TryParse(Convert.ToString(dt.Rows[i][timeIndex]), out time) &&
                    double.TryParse(Convert.ToString(dt.Rows[i][valIndex]), out val))
                {
                    times.Add(time);
                    vals.Add(val);
                }
            }
            return true;
        }

        /// <summary>
        /// 获取实时数据表中的所有字段
        /// </summary>
        /// <param name="table">数据表的对象</param>
        /// <returns>列对象列表</returns>
        public List<TGSColumnIndex> GetTableCols(TGSTableIndex table)
        {
            // Returns an empty list rather than null when no cached session has this table for the
            // well, so callers can iterate the result directly.
            var pair = GetWellTableRecordInfo(table);
            if (pair == null)
            {
                return new List<TGSColumnIndex>();
            }
            // The columns come from all of the record definition's Fields, whatever their
            // IsNeedReceive flag.
            return GetTableCols(table.WellName, pair.Item2);
        }

        /// <summary>
        /// 获取井和表名的连接参数对和连接信息
        /// </summary>
        /// <param name="table">表对象</param>
        /// <returns>连接参数和连接信息的一对数据</returns>
        private Tuple<string, WitsRecordInfo> GetWellTableRecordInfo(TGSTableIndex table)
        {
            // Scans the sessions of the table's well in dictionary enumeration order. It returns
            // the first record with the exact table name, paired with that session's ID. When two
            // sessions of one well hold the same table, the one reached first wins, and null means
            // no match.
            var infoKey = _connParams.Where(p => p.Value.WellCode == table.WellName);
            foreach (var item in infoKey)
            {
                var fs = item.Value.GetSelectedInfos(item.Value.Version).Infos;
                for (int i = 0; i < fs.Count; i++)
                {
                    if (fs[i].Name == table.TableName)
                    {
                        return new Tuple<string, WitsRecordInfo>(item.Key, fs[i]);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取实时数据表中的所有字段
        /// </summary>
        /// <param name="wellcode">井号</param>
        /// <param name="info">表定义信息</param>
        /// <returns>列对象列表</returns>
        private List<TGSColumnIndex> GetTableCols(string wellcode, WitsRecordInfo info)
        {
            // Builds one column per field. WellName comes from the argument rather than the
            // record, and each alias repeats its name.
            List<TGSColumnIndex> cols = new List<TGSColumnIndex>();
            for (int j = 0; j < info.Fields.Count; j++)
            {
                TGSColumnIndex col = new TGSColumnIndex();
                col.WellName = wellcode;
                col.TableName = col.TableAlias = info.Name;
                col.Name = col.NameAlias = info.Fields[j].Name;
                cols.Add(col);
            }
            return cols;
        }

        /// <summary>
        /// 删除实时数据表的字段
        /// </summary>
        /// <param name="projPath">项目路径</param>
        /// <param name="wellcode">井号</param>
        /// <param name="connectParamsGuid">挂接参数的唯一标识</param>
        /// <param name="tableName">表名</param>
        /// <param name="logName">需要删除的字段名</param>
        public void DeleteTableCol(string projPath, string wellcode, string connectParamsGuid, string tableName, string logName)
        {
            // First removes every field named logName from the matching table in each cached
            // session of the well. kv keeps the last such session found.
            var pair = _connParams.Where(p => p.Value.WellCode == wellcode);
            ConnectParams kv = null;
            foreach (var item in pair)
            {
                var fs = item.Value.GetSelectedInfos(item.Value.Version).Infos;
                for (int i = 0; i < fs.Count; i++)
                {
                    if (fs[i].Name == tableName)
                    {
                        kv = item.Value;
                        fs[i].Fields.RemoveAll(d => d.Name == logName);
                    }
                }
            }
            // When no cached session held the table, the stored parameters are loaded by guid and
            // edited instead. FirstOrDefault with ?. leaves them unchanged if the table is absent
            // there too.
            if (kv == null)
            {
                kv = ConnectParams.GetConnectParams(projPath, connectParamsGuid);
                var fs = kv.GetSelectedInfos(kv.Version).Infos;
                fs.FirstOrDefault(d => d.Name == tableName)?.Fields.RemoveAll(d => d.Name == logName);
            }
            // Only kv is written, and it is written under connectParamsGuid. If several cached
            // sessions matched, the edits to the others stay in memory only.
            kv.SaveData(projPath, connectParamsGuid);
        }

        /// <summary>
        /// 删除实时数据的表
        /// </summary>
        /// <param name="projPath">项目路径</param>
        /// <param name="wellcode">井号</param>
        /// <param name="connectParamsGuid">挂接参数的唯一标识</param>
        /// <param name="tableName">表名</param>
        public void DeleteTable(string projPath, string wellcode, string connectParamsGuid, string tableName)
        {
            // Removes the table from the selected infos of every cached session of the well. kv
            // ends up as the last session that listed the table. RemoveAll on a session without
            // the table changes nothing.
            var pair = _connParams.Where(p => p.Value.WellCode == wellcode);
            ConnectParams kv = null;
            foreach (var item in pair)
            {
                var fs = item.Value.GetSelectedInfos(item.Value.Version).Infos;
                if (fs.Any(d => d.Name == tableName))
                {
                    kv = item.Value;
                }
                fs.RemoveAll(d => d.Name == tableName);
            }
            if (kv == null)
            {
                // Same fallback as in DeleteTableCol: when no cached session listed the table, the
                // stored parameters are loaded by guid and the table is removed there.
                kv = ConnectParams.GetConnectParams(projPath, connectParamsGuid);
                var fs = kv.GetSelectedInfos(kv.Version).Infos;
                fs.RemoveAll(d => d.Name == tableName);
            }
            // Writes kv under connectParamsGuid, replacing what was stored for that guid.
            kv.SaveData(projPath, connectParamsGuid);
        }

        /// <summary>
        /// 导入已有实时数据
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="info">实时导入设置对象</param>
        /// <param name="selRTData">查询实时数据</param>
        /// <returns></returns>
        public bool ImportCurve(TGSProject project, ImportRtDataInfo info, SelectRTRecordHandler selRTData, TemplateManager templateManager)
        {
            // An import without a stored guid gets a new one, and its parameters are saved under
            // it before connecting. The connect below reloads the parameters from that store by
            // guid, so this save has to happen first.
            if (string.IsNullOrEmpty(info.TabConnectParamsGuid))
            {
                var guid = Guid.NewGuid().ToString();
                info.ConnectParams.SaveData(project.getProjectPath(), guid);
                info.TabConnectParamsGuid = guid;
            }
            // Only the first selected record is imported. First throws InvalidOperationException
            // when the selection is empty.
            var recordInfo = info.ConnectParams.WitsmlInfo.SelectedInfos.Infos.First();
            // 验证实时数据接收器服务接口是否可用
            IRTDataServer frmServer = ValidateServer();
            if (frmServer == null)
            {
                LogHelper.Instance.Error("实时数据接收器服务连接验证失败！");
                return false;
            }
            var param = info.ConnectParams;
            // Connect receives the stored copy loaded by guid, while ImportData and the caches use
            // info.ConnectParams. The false argument is the same flag the AutoConnect overloads
            // pass as connectServer.
            var storedParams = ConnectParams.GetConnectParams(project.getProjectPath(), info.TabConnectParamsGuid);
            string sessionID = frmServer.Connect(storedParams, project.getProjectPath(), false);
            if (string.IsNullOrEmpty(sessionID))
            {
                LogHelper.Instance.Error("无法连接至Witsml数据服务");
                return false;
            }
            // A non-null result replaces the selected infos and is saved under the same guid.
            // recordInfo still refers to the record read before the import, and the field loop
            // below uses that record.
            var infos = frmServer.ImportData(param, sessionID, recordInfo, info);
            if (infos != null)
            {
                param.WitsmlInfo.SelectedInfos = infos;
                param.SaveData(project.getProjectPath(), info.TabConnectParamsGuid);
            }
            ServerConnectEvent?.Invoke(sessionID);
            // Resample curves and the session's resave worker are set up only for imports with
            // IsResample. Other imports get neither.
            if (info.IsResample)
            {
                AddRTCurve(info.ConnectParams, project, sessionID);
                UpdateConnectParams(param, sessionID, project);
            }
            // Caches param itself under the session. When IsResample was set, this replaces the
            // ConnectParams that UpdateConnectParams built from it just above.
            if (!_connParams.ContainsKey(sessionID))
            {
                _connParams.Add(sessionID, param);
            }
            else
            {
                _connParams[sessionID] = param;
            }

            // One key is reused for every field, and only RTCurve changes between handler calls.
            SubscribeFieldKey key = new SubscribeFieldKey(param.Version, sessionID, param.WellCode);
            key.RTTable = recordInfo.Name;
            foreach (var item in recordInfo.Fields)
            {
                // Skips fields not marked for receipt and the record's date, dynamic and time
                // fields, so only value curves reach the handler. Example: with fields DATE, TIME,
                // DEPTH as the dynamic field, ROP and WOB, all receivable, the handler is called
                // for ROP and WOB only.
                if (!item.IsNeedReceive || item.Name == recordInfo.DateField || item.Name == recordInfo.DynamicField || item.Name == recordInfo.TimeField)
                {
                    continue;
                }
                key.RTCurve = item.Name;
                selRTData.Invoke(key, recordInfo, info.TabConnectParamsGuid, item);
            }

            // Raises ImportRT with the well code, including when ImportData returned null.
            EventHelper.Instance.Invoke((int)InterActionEventID.ImportRT, info.ConnectParams.WellCode);
            return true;
        }

        /// <summary>
        /// 挂接实时数据
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="wellCode">井号</param>
        /// <param name="wellName">井名</param>
        /// <param name="selRTData">每表回调方法</param>
        /// <param name="deleteRtRecord">带卡之前删除数据方法</param>
        /// <param name="surveyHeaderId">测量ID</param>
        /// <returns></returns>
        public bool AttachRTData(TGSProject project, string wellCode, string wellName, SelectRTRecordHandler selRTData, DeleteRTRecordTableHandler deleteRtRecord, TemplateManager templateManager, string surveyHeaderId = "")
        {
            // Reuses the per-well dialog from GetAttachUI, so a second attach for the same well
            // shows the earlier settings, guid and session. The well code, well name and survey
            // header are overwritten on each call.
            AttachRTDataDialog dlgAttach = GetAttachUI(wellCode, project);
            dlgAttach.InitTemplateManager(templateManager);
            dlgAttach.Params.WellCode = wellCode;
            dlgAttach.Params.WellName = wellName;
            dlgAttach.Params.SurveyHeaderId = surveyHeaderId;
            if (dlgAttach.ShowDialog() == DialogResult.OK)
            {
                // A dialog that already holds a guid keeps saving under it. Repeated attaches for
                // a well therefore update one stored parameter set.
                string guid = Guid.NewGuid().ToString();
                if (!string.IsNullOrEmpty(dlgAttach.ConnectParamsGuid))
                {
                    guid = dlgAttach.ConnectParamsGuid;
                }
                else
                {
                    dlgAttach.ConnectParamsGuid = guid;
                }
                // The parameters are saved before connecting, whether or not the connect then
                // succeeds.
                dlgAttach.Params.SaveData(project.getProjectPath(), guid);
                // Versions not listed here, Version_141 among them, leave SessionID unchanged and
                // go straight to the events below.
                switch (dlgAttach.Params.Version)
                {
                    // Step 1：连接成功之后：
                    // 启动监视数据的服务
                    // 发送添加实时数据请求
                    case WitsVersion.Version_0:
                        dlgAttach.SessionID = AttachWits0Server(project, dlgAttach.Params, selRTData, guid, deleteRtRecord);
                        break;
                    // Step 1：连接成功之后：
                    case WitsVersion.Version_111:
                    case WitsVersion.Version_131:
                    case WitsVersion.Version_140:
                        dlgAttach.SessionID = AttachWitsmlServer(project, dlgAttach.Params, selRTData, guid, deleteRtRecord);
                        break;
                }
                // Raised with the well code after any confirmed dialog, even if the connect
                // returned an empty session ID. A true result means the user confirmed; it does
                // not report a working session.
                if (AttachRTDataEvent != null)
                {
                    AttachRTDataEvent(wellCode);
                }
                EventHelper.Instance.Invoke((int)InterActionEventID.ImportRT, wellCode);
                return true;
            }
            // Cancelling the dialog saves nothing, raises no event and returns false.
            return false;
        }

        /// <summary>
        /// 验证实时数据接收器服务接口是否可用
        /// </summary>
        /// <returns>服务对象</returns>
        /// <remarks>
        /// 一旦调用该接口就会自动启动并返回服务对象
        /// 如果有错误则反回null
        /// </remarks>
        private IRTDataServer ValidateServer()
        {
            // Returns null only when no server object can be obtained. If an object exists but the
            // receiver process is not running, a reset is tried and a fresh object is fetched.
            // When the reset fails, the original object is returned.
            IRTDataServer frmServer = RTConnectHelper.Instance.GetServerObject();
            if (frmServer == null)
            {
                LogHelper.Instance.Error("无法连接到实时数据接收程序服务！");
                return null;
            }
            else
            {
                if (!ServerHelper.IsServerRunning())
                {
                    LogHelper.Instance.Info("准备重启实时数据接收器！");
                    if (RTConnectHelper.Reset())
                    {
                        frmServer = RTConnectHelper.Instance.GetServerObject();
                    }
                }
            }
            return frmServer;
        }

        /// <summary>
        /// 挂接Witsml数据类
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="args">挂接参数</param>
        /// <param name="selRTData">查询实时数据</param>
        /// <returns>
        /// 挂接地址
        /// </returns>
        /// <remarks>
        /// 数型关系如下：
        /// WitsRecordInfo->WitsRecordInfos->ConnectParams->IRTDataServer
        /// </remarks>
        private string AttachWitsmlServer(TGSProject project, ConnectParams args, SelectRTRecordHandler selRTData, string connectParamsGuid, DeleteRTRecordTableHandler deleteRtRecord)
        {
            // Step 2-1: 验证实时数据接收器服务接口是否可用
            IRTDataServer frmServer = ValidateServer();
            if (frmServer == null)
            {
                LogHelper.Instance.Error("实时数据接收器服务连接验证失败！");
                return "";
            }
            string sessionID;
            // When the server already has a session pipe for these parameters, that session is
            // resumed with ContinueData and its ID reused. Otherwise a new connection is opened
            // with reload set to true.
            if (frmServer.HasSessionPipe(args, project.getProjectPath(), out sessionID))
            {
                frmServer.ContinueData(args, sessionID);
            }
            else
            {
                sessionID = frmServer.Connect(args, project.getProjectPath(), true);
            }

            // A null or empty ID ends the attach before any curves, caches or handlers are set up.
            // That value becomes the dialog's SessionID.
            if (string.IsNullOrEmpty(sessionID))
            {
                LogHelper.Instance.Error("无法连接至Witsml数据服务");
                return sessionID;
            }
            // Curves are created in the project first, then UpdateConnectParams caches the session
            // and starts its resave worker. Handlers are called last, after the session is cached,
            // so lookups made from them by session ID, such as GetSessionParam, find it.
            ServerConnectEvent?.Invoke(sessionID);
            AddRTCurve(args, project, sessionID);
            UpdateConnectParams(args, sessionID, project);
            // 定义订阅对象，设置所有共性属性和方法。
            UpdateWitsRecordInfo(args.Version, sessionID, args.WellCode, args.WitsmlInfo.SelectedInfos, selRTData, connectParamsGuid, deleteRtRecord);
            return sessionID;
        }

        /// <summary>
        /// 更新实时挂接参数
        /// </summary>
        /// <param name="args">挂接参数</param>
        /// <param name="sessionID">会话ID</param>
        private void UpdateConnectParams(ConnectParams args, string sessionID, TGSProject project)
        {
            // Stores a new ConnectParams built from args, replacing any earlier entry for the
            // session.
            if (_connParams.ContainsKey(sessionID))
            {
                _connParams[sessionID] = new ConnectParams(args);
            }
            else
            {
                _connParams.Add(sessionID, new ConnectParams(args));
            }
            // One resave worker per session: the first call creates and starts it, and later calls
            // only set Modified on the existing worker.
            if (!_connResave.ContainsKey(sessionID))
            {
                ResaveStaticDataWorker saveWorker = new ResaveStaticDataWorker(sessionID, project);
                _connResave.Add(sessionID, saveWorker);
                saveWorker.Start();
            }
            else
            {
                _connResave[sessionID].Modified = true;
            }
        }

        /// <summary>
        /// 添加带卡曲线记录
        /// </summary>
        /// <param name="args">挂接信息</param>
        /// <param name="project">项目对象</param>
        /// <param name="sessionID">会话session</param>
        private void AddRTCurve(ConnectParams args, TGSProject project, string sessionID)
        {
            // Every version that the attach routes is handled here. Version 141 is handled too,
            // although the attach switch does not route it.
            switch (args.Version)
            {
                // WITS0 reads its records from Wits0Info, while every other handled version reads
                // WitsmlInfo. Versions not listed fall to default and add no curves.
                case WitsVersion.Version_0:
                    AddResaveDepthCurve(args.WellCode, args.Wits0Info.SelectedInfos, project, sessionID, args.Version);
                    break;
                case WitsVersion.Version_111:
                    AddResaveDepthCurve(args.WellCode, args.WitsmlInfo.SelectedInfos, project, sessionID, args.Version);
                    break;
                case WitsVersion.Version_131:
                case WitsVersion.Version_140:
                    AddResaveDepthCurve(args.WellCode, args.WitsmlInfo.SelectedInfos, project, sessionID, args.Version);
                    break;
                case WitsVersion.Version_141:
                    AddResaveDepthCurve(args.WellCode, args.WitsmlInfo.SelectedInfos, project, sessionID, args.Version);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 遍历挂接实时表，并依次添加带卡曲线记录
        /// </summary>
        /// <param name="wellCode">井号</param>
        /// <param name="selectedInfos">挂接实时表</param>
        /// <param name="project">项目对象</param>
        private void AddResaveDepthCurve(string wellCode, WitsRecordInfos selectedInfos, TGSProject project, string sessionID, WitsVersion version)
        {
            // One ResaveInfo is built per call, and its RecordInfo is swapped for each record to
            // look up that record's resave target table in RTResaveConfig.
            ResaveInfo key = new ResaveInfo()
            {
                WellCode = wellCode,
                Version = version,
                Project = project,
                SessionID = sessionID
            };
            NewCurveArgs curveArgs;
            string table;
            ICurveList curveList;
            foreach (var rec in selectedInfos.Infos)
            {
                // Curves are set up only for records that are both received and marked for
                // resampling.
                if (!rec.IsNeedReceive || !rec.IsNeedResample)
                {
                    continue;
                }
                key.RecordInfo = rec;
                var item = RTResaveConfig.Instance.FindResaveItem(key);
                table = item.TargetTable;

                // Records whose target table has no curve list for this well in the project are
                // skipped, and nothing is saved or announced for them.
                curveList = project.getWellDataCurve(wellCode, table);
                if (curveList == null)
                {
                    continue;
                }
                curveArgs = new NewCurveArgs(wellCode, item.TargetTable);
                // Each sample field must exist in the record's Fields and be marked for receipt;
                // other sample fields are skipped.
                foreach (var field in rec.Resample.SampleFields)
                {
                    var fi = rec.Fields.FirstOrDefault(d => d.Name == field);
                    if (fi == null || !fi.IsNeedReceive)
                    {
                        continue;
                    }
                    // Existing curves are kept as they are. Only a missing curve is created, named
                    // after the field, with the record's sample interval and the well code.
                    ICurve curve = curveList.getCurve(field);
                    if (curve == null)
                    {
                        // 增加新的曲线
                        curve = curveList.newCurve();
                        curve.setCurveName(field);
                        curve.setInterval(rec.Resample.SampleInterval);
                        curve.setWellName(wellCode);
                        curveList.setCurveData(curve, true);
                    }
                    // Each announced field carries the curve's current version and the field's log
                    // template.
                    NewLogData dt = new NewLogData(field, curve.getVersion());
                    dt.TemplateName = fi.LogTemplate;
                    curveArgs.NewLogDatas.Add(dt);
                }
                // The curve list is saved and AddCurve is raised once per record. This also
                // happens when no field qualified, in which case NewLogDatas is empty.
                project.saveWellDataCurve(wellCode, table);
                EventHelper.Instance.Invoke((int)InterActionEventID.AddCurve, curveArgs);
            }

        }

        /// <summary>
        /// 获取带卡曲线记录的数据表名
        /// </summary>
        /// <param name="rtTable"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private string GetResaveDepthTableName(string rtTable, string field)
        {
            return "BELNEZA_T_C_Curves";
        }

        /// <summary>
        /// 挂接WITS0数据类
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="args">挂接参数对象</param>
        /// <param name="selRTData">回调方法</param>
        /// <returns>
        /// 连接地址
        /// </returns>
        /// <remarks>
        /// 数型关系如下：
        /// WitsRecordInfo->WitsRecordInfos->ConnectParams->IRTDataServer
        /// </remarks>
        private string AttachWits0Server(TGSProject project, ConnectParams args, SelectRTRecordHandler selRTData, string connectParamsGuid, DeleteRTRecordTableHandler deleteRtRecord)
        {
            // Step 2-1: 验证实时数据接收器服务接口是否可用
            IRTDataServer frmServer = ValidateServer();
            // Follows the same flow as AttachWitsmlServer with two differences. Exceptions are
            // caught and logged, and an empty string is returned. When an existing pipe is
            // resumed, that session's resave worker is stopped and removed first, so
            // UpdateConnectParams below creates and starts a new one.
            if (frmServer == null)
            {
                LogHelper.Instance.Error("实时数据接收器服务连接验证失败！");
                return "";
            }

            try
            {
                string sessionID;
                if (frmServer.HasSessionPipe(args, project.getProjectPath(), out sessionID))
                {
                    if (_connResave.ContainsKey(sessionID))
                    {
                        _connResave[sessionID].Stop();
                        _connResave.Remove(sessionID);
                    }
                    frmServer.ContinueData(args, sessionID);
                }
                else
                {
                    sessionID = frmServer.Connect(args, project.getProjectPath(), true);
                }

                if (string.IsNullOrEmpty(sessionID))
                {
                    LogHelper.Instance.Error("无法连接至WITS0数据服务");
                    return sessionID;
                }
                ServerConnectEvent?.Invoke(sessionID);
                AddRTCurve(args, project, sessionID);
                UpdateConnectParams(args, sessionID, project);
                // 定义订阅对象，设置所有共性属性和方法。
                UpdateWitsRecordInfo(WitsVersion.Version_0, sessionID, args.WellCode, args.Wits0Info.SelectedInfos, selRTData, connectParamsGuid, deleteRtRecord);
                return sessionID;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("无法连接至WITS0数据服务", ex);
                return "";
            }
        }

        /// <summary>
        /// 更新实时数据挂接信息
        /// </summary>
        /// <param name="version">数据格式版本信息</param>
        /// <param name="sessionID">会话ID</param>
        /// <param name="wellCode">井号</param>
        /// <param name="selInfos">井次</param>
        /// <param name="selRTData">回调方法</param>
        /// <param name="connectParamsGuid">挂接参数guid</param>
        private static void UpdateWitsRecordInfo(
            WitsVersion version,
            string sessionID,
            string wellCode,
            WitsRecordInfos selInfos,
            SelectRTRecordHandler selRTData,
            string connectParamsGuid,
            DeleteRTRecordTableHandler deleteRtRecord)
        {
            // A single key is shared by all records. RTTable and RTCurve are overwritten as
            // records and fields are walked.
            SubscribeFieldKey key = new SubscribeFieldKey(version, sessionID, wellCode);
            // 获取需要更新的井，井次，钻头等信息
            foreach (var recordInfo in selInfos.Infos.Where(p => p.IsNeedReceive))
            {
                // The delete handler runs once for each receivable record, before any of that
                // record's fields are handed out.
                if (deleteRtRecord != null)
                {
                    deleteRtRecord(key, recordInfo);
                }
                // Records other than fracData are offered field by field with the shared field
                // key. A fracData record is offered once, as a whole, with a new record key and
                // its first field.
                if (recordInfo.DataType != RTDataType.fracData)
                {
                    key.RTTable = recordInfo.Name;
                    foreach (var item in recordInfo.Fields)
                    {
                        if (!item.IsNeedReceive || item.Name == recordInfo.DateField || item.Name == recordInfo.DynamicField || item.Name == recordInfo.TimeField)
                        {
                            continue;
                        }
                        key.RTCurve = item.Name;
                        selRTData(key, recordInfo, connectParamsGuid, item);
                    }
                }
                else
                {
                    // First throws InvalidOperationException if a fracData record has no fields.
                    selRTData(new SubscribeRecordKey(version, sessionID, wellCode, recordInfo.Name, recordInfo.DataType), recordInfo, connectParamsGuid, recordInfo.Fields.First());
                }
            }
        }

        /// <summary>
        /// 订阅实时曲线
        /// </summary>
        /// <param name="key">挂接订阅key</param>
        /// <param name="invoker">接收实时数据的委托</param>
        /// <returns></returns>
        public object SubscribeRTCurve(SubscribeFieldKey key, Action<SubscribeFieldKey, RTCurveData> invoker)
        {
            // GetOrAdd gives every subscriber with the same session, type, table and curve the
            // same worker, so one worker serves all listeners of a curve. Under contention the
            // factory may run more than once, but only one worker is stored and returned.
            var worker = workers.GetOrAdd(MakeWorkerKey(key), (k) =>
            {
                return new SubscribeRTCurveWorker(key);
            });
            // The returned id is what RemoveSubscribe needs to detach this invoker later.
            var id = (worker as SubscribeRTCurveWorker).AddInvoker(invoker);
            // The worker is started only when it has not started yet, so later subscribers join a
            // running worker.
            if (!worker.IsStarted)
            {
                worker.Start();
            }
            return id;
        }

        /// <summary>
        /// 通过项目对象和挂接参数guid连接实时数据库
        /// </summary>
        /// <param name="projPath">项目对象路径</param>
        /// <param name="connectParamsGuid">挂接参数guid</param>
        /// <returns>是否成功</returns>
        public bool AutoConnect(string projPath, string connectParamsGuid)
        {
            return true;
        }

        /// <summary>
        /// 通过项目对象和挂接参数guid连接实时数据库
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="connectParamsGuid">挂接参数guid</param>
        /// <returns>是否成功</returns>
        public bool AutoConnect(TGSProject project, string connectParamsGuid)
        {
            // Unlike the attach paths, this does not run ValidateServer's restart check. It asks
            // the user whether to reload, passes that answer to Connect, and uses it to decide
            // whether a resave worker is set up.
            string projPath = project.getProjectPath();
            // 验证实时数据接收器服务接口是否可用
            IRTDataServer frmServer = RTConnectHelper.Instance.GetServerObject();
            if (frmServer == null)
            {
                XtraMessageBox.Show("无法启动实时数据服务端！", "提示");
                return false;
            }

            // 获取连接参数
            ConnectParams args = ConnectParams.GetConnectParams(projPath, connectParamsGuid);
            // The prompt names the well from the stored parameters, and choosing OK means reload.
            bool connectServer = XtraMessageBox.Show(string.Format("将重新获取井{0}下所有实时曲线数据，\r\n同意请点击“确定”，不同意请点击“取消”", args.WellName), "提示", MessageBoxButtons.OKCancel) == DialogResult.OK;
            string sessionID = frmServer.Connect(args, projPath, connectServer);
            // A failed connect is reported before anything is cached or announced under its id.
            if (string.IsNullOrEmpty(sessionID))
            {
                MessageBox.Show("无法连接至WITS0数据服务");
                return false;
            }

            // The session may already be cached from an earlier connect. In that case only the
            // parameters are replaced. When a reload was requested, its resave worker is marked
            // Modified, or started when an earlier connect without reload left it without one.
            if (_connParams.ContainsKey(sessionID))
            {
                _connParams[sessionID] = new ConnectParams(args);
                if (connectServer)
                {
                    UpdateConnectParams(args, sessionID, project);
                }
            }
            else
            {
                _connParams.Add(sessionID, new ConnectParams(args));
                if (connectServer)
                {
                    ResaveStaticDataWorker saveWorker = new ResaveStaticDataWorker(sessionID, project);
                    _connResave.Add(sessionID, saveWorker);
                    saveWorker.Start();
                }
            }

            ServerConnectEvent?.Invoke(sessionID);

            // Records only the first auto-connect per well, and none for Version_141. GetAttachUI
            // later fills a new dialog from this entry, and later auto-connects for the same well
            // do not replace it.
            if (args.Version != WitsVersion.Version_141 && !_autoConnectInfos.ContainsKey(args.WellCode))
            {
                _autoConnectInfos.Add(args.WellCode, new AutoConnectInfo()
                {
                    Connect = args,
                    ConnectParamsGuid = connectParamsGuid,
                    ConnectServer = connectServer,
                    WellCode = args.WellCode
                });
            }
            return true;
        }

        /// <summary>
        /// 通过项目对象和挂接参数guid连接实时数据库
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="connectParamsGuid">挂接参数guid</param>
        /// <param name="connectServer">是否重新装载</param>
        /// <returns>是否成功</returns>
        public bool AutoConnect(TGSProject project, string connectParamsGuid, bool connectServer)
        {
            // Same as the prompting overload, except that the reload flag comes from the caller.
            // Apart from error boxes, it needs no user interaction.
            string projPath = project.getProjectPath();
            // 验证实时数据接收器服务接口是否可用
            IRTDataServer frmServer = RTConnectHelper.Instance.GetServerObject();
            if (frmServer == null)
            {
                XtraMessageBox.Show("无法启动实时数据服务端！", "提示");
                return false;
            }

            // 获取连接参数
            ConnectParams args = ConnectParams.GetConnectParams(projPath, connectParamsGuid);
            string sessionID = frmServer.Connect(args, projPath, connectServer);
            if (string.IsNullOrEmpty(sessionID))
            {
                MessageBox.Show("无法连接至WITS0数据服务");
                return false;
            }

            if (_connParams.ContainsKey(sessionID))
            {
                _connParams[sessionID] = new ConnectParams(args);
                if (connectServer)
                {
                    UpdateConnectParams(args, sessionID, project);
                }
            }
            else
            {
                _connParams.Add(sessionID, new ConnectParams(args));
                if (connectServer)
                {
                    ResaveStaticDataWorker saveWorker = new ResaveStaticDataWorker(sessionID, project);
                    _connResave.Add(sessionID, saveWorker);
                    saveWorker.Start();
                }
            }

            ServerConnectEvent?.Invoke(sessionID);

            if (args.Version != WitsVersion.Version_141 && !_autoConnectInfos.ContainsKey(args.WellCode))
            {
                _autoConnectInfos.Add(args.WellCode, new AutoConnectInfo()
                {
                    Connect = args,
                    ConnectParamsGuid = connectParamsGuid,
                    ConnectServer = connectServer,
                    WellCode = args.WellCode
                });
            }
            return true;
        }

        /// <summary>
        /// 通过集合连接实时数据库
        /// </summary>
        /// <param name="project">项目对象</param>
        /// <param name="connectParamsGuidList">挂接参数guid集合</param>
        /// <param name="connectServer">是否重新装载</param>
        /// <returns>是否成功</returns>
        public bool AutoAllConnect(TGSProject project, List<string> connectParamsGuidList, bool connectServer)
        {
            // Connects each guid in list order and ignores the individual results. It returns true
            // even when some or all of the connects failed, and for an empty list.
            foreach (var item in connectParamsGuidList)
            {
                AutoConnect(project, item, connectServer);
            }
            return true;
        }

        /// <summary>
        /// 订阅实时轨迹
        /// </summary>
        /// <param name="key">挂接订阅key</param>
        /// <param name="invoker">接收实时数据的委托</param>
        /// <returns></returns>
        public object SubscribeRTTrajectory(SubscribeRecordKey key, Action<SubscribeRecordKey, DataTable> invoker)
        {
            // Trajectory workers are keyed by session, type and table only, so every subscriber to
            // one record shares a single worker.
            var worker = workers.GetOrAdd(MakeWildKey(key), (k) =>
            {
                return new SubscribeRTWildWorker(key);
            });
            var id = (worker as SubscribeRTWildWorker).AddInvoker(invoker);
            if (!worker.IsStarted)
            {
                worker.Start();
            }
            return id;
        }

        /// <summary>
        /// 断开服务器
        /// </summary>
        /// <param name="sessionID">会话ID</param>
        public void StopServer(string sessionID)
        {
            // Only asks the server to stop the session. The cached parameters, resave worker and
            // subscription workers for that session are left in place.
            IRTDataServer frmServer = RTConnectHelper.Instance.GetServerObject();
            if (frmServer == null)
            {
                LogHelper.Instance.Error("无法启动实时数据服务端！");
                return;
            }
            frmServer.StopServer(sessionID);
        }

        /// <summary>
        /// 移除订阅者
        /// </summary>
        /// <param name="key">订阅key</param>
        /// <param name="id">订阅时注册的Id</param>
        public void RemoveSubscribe(SubscribeFieldKey key, object id)
        {
            // Unknown keys are ignored. When the last invoker leaves, the worker is removed from
            // the map before it is stopped, so a later subscriber with the same key gets a new
            // worker.
            SubscribeWorker worker = null;
            string uk = MakeWorkerKey(key);
            if (workers.TryGetValue(uk, out worker))
            {
                worker.RemoveInvoker(id);
                if (!worker.HasInvoker)
                {
                    workers.TryRemove(uk, out worker);
                    worker.Stop();
                }
            }
        }

        /// <summary>
        /// Record-key counterpart of the method above. It looks the worker up by MakeWildKey.
        /// </summary>
        public void RemoveSubscribe(SubscribeRecordKey key, object id)
        {
            SubscribeWorker worker = null;
            string uk = MakeWildKey(key);
            if (workers.TryGetValue(uk, out worker))
            {
                worker.RemoveInvoker(id);
                if (!worker.HasInvoker)
                {
                    workers.TryRemove(uk, out worker);
                    worker.Stop();
                }
            }
        }

        /// <summary>
        /// Dialogs are cached per well code and not removed here, so settings and SessionID carry
        /// over between attaches. The dialog's stop event is wired to StopServer once, when the
        /// dialog is created.
        /// </summary>
        private AttachRTDataDialog GetAttachUI(string wellCode, TGSProject project)
        {
            if (_wellAndRtDlg.ContainsKey(wellCode))
            {
                return _wellAndRtDlg[wellCode];
            }
            AttachRTDataDialog dlg = new AttachRTDataDialog();
            dlg.StopServerEvent += new AttachRTDataDialog.StopServer(StopServer);
            _wellAndRtDlg.Add(wellCode, dlg);

            // A new dialog for a well that was auto-connected earlier is filled from the stored
            // auto-connect info, including the reload flag chosen then. It then shows the existing
            // connection.
            if (_autoConnectInfos.ContainsKey(wellCode))
            {
                UIFrame.StartProgress("提示", "正在加载之前的挂接信息");
                AutoConnectInfo info = _autoConnectInfos[wellCode];
                dlg.InitTemplateManager(project.GetTemplateManager());
                dlg.LoadData(info.ConnectParamsGuid, info.Connect, info.ConnectServer);
                // Stop in the restored dialog ends the well's auto-connected session.
                dlg.SessionID = _connParams.FirstOrDefault(p => p.Key != "" && p.Value.WellCode == wellCode).Key;
                UIFrame.EndProgress("加载完成");
            }
            return dlg;
        }

        /// <summary>
        /// 获取井次列表
        /// </summary>
        /// <param name="version"></param>
        private void GetUIDWell(WitsVersion version)
        {
            // Logs a warning for WITS0 and for versions not listed. Version_111 and Version_131 do
            // nothing.
            switch (version)
            {
                case WitsVersion.Version_0:
                    LogHelper.Instance.Warn("WITS0不需要获取uidWell");
                    break;
                case WitsVersion.Version_111:
                case WitsVersion.Version_131:
                    break;
                default:
                    LogHelper.Instance.WarnFormat("未处理的WITS版本：{0}", version);
                    break;
            }
        }

        /// <summary>
        /// 每个订阅者一个唯一的订阅IDkey
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string MakeWorkerKey(SubscribeFieldKey key)
        {
            // Joins the parts with no separator. Example: session "s1", table "Drill" and curve
            // "ROP" give "s1", then the string form of RTType, then "DrillROP".
            return string.Format("{0}{1}{2}{3}", key.SessionID, key.RTType, key.RTTable, key.RTCurve);
        }

        private static string MakeWildKey(SubscribeRecordKey key)
        {
            // Same scheme without the curve part. It keys the record-level workers used for
            // trajectories.
            return string.Format("{0}{1}{2}", key.SessionID, key.RTType, key.RTTable);
        }

        /// <summary>
        /// 获取井筒名称
        /// </summary>
        /// <param name="version"></param>
        /// <param name="uidWell"></param>
        private void GetUIDWelLBore(WitsVersion version, string uidWell)
        {
        }

        /// <summary>
        /// 获取曲线列表
        /// </summary>
        /// <param name="version"></param>
        /// <param name="uidWell"></param>
        /// <param name="uidWellbore"></param>
        private void GetCurves(string version, string uidWell = "", string uidWellbore = "")
        {
        }
    }
}
