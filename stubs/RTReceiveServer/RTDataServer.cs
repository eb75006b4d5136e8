// The receiver's server object (small working replacement): sessions that receive WITS0 frames over
// TCP or poll a WITSML file store, and the queries the module makes over the received tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataContract.Witsml;
using TGS.DataInterface.DataModel;

namespace RTReceiveServer
{
    /// <summary>
    /// Connect reuses a session whose well code, version and source address match, clearing its
    /// tables on reload and restarting it if stopped, or else creates and starts one with a new id;
    /// an empty id means the source could not be reached. Queries look the session up by id and
    /// read its tables under a lock on the session object, which is the lock Session holds while
    /// adding rows. GetResampleRTCurve interpolates one curve onto a grid of the record's sample
    /// interval. The grid starts at the cursor, or at the first grid multiple at or after the first
    /// point when the data start later. Range serves key ranges and adds one neighbour on each side
    /// for GetContainRangeData.
    /// </summary>
    public class RTDataServer : MarshalByRefObject, IRTDataServer
    {
        private readonly List<Session> _sessions = new List<Session>();

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public string Connect(ConnectParams args, string projPath, bool reload)
        {
            lock (_sessions)
            {
                Session s = Find(args);
                if (s == null)
                {
                    s = new Session(Guid.NewGuid().ToString("N"), args);
                    if (!s.Start())
                    {
                        return "";
                    }
                    _sessions.Add(s);
                    return s.Id;
                }
                if (reload)
                {
                    s.Clear();
                }
                s.Params = args;
                return s.Receiving || s.Start() ? s.Id : "";
            }
        }

        public bool HasSessionPipe(ConnectParams args, string projPath, out string sessionID)
        {
            lock (_sessions)
            {
                sessionID = Find(args)?.Id;
                return sessionID != null;
            }
        }

        public void ContinueData(ConnectParams args, string sessionID)
        {
            Session s = Get(sessionID);
            if (s != null)
            {
                s.Params = args;
                if (!s.Receiving)
                {
                    s.Start();
                }
            }
        }

        public void StopServer(string sessionID)
        {
            Get(sessionID)?.Stop();
        }

        public WitsRecordInfos ImportData(ConnectParams param, string sessionID, WitsRecordInfo record, ImportRtDataInfo info)
        {
            Session s = Get(sessionID);
            WitsmlServiceWrapper service = new WitsmlServiceWrapper();
            if (s == null || !service.Init(param.WitsmlInfo.ServiceUrl, param.WitsmlInfo.User, param.WitsmlInfo.Password))
            {
                return null;
            }
            List<Dictionary<string, double>> rows = new WitsmlObjWrapper { ServiceWraper = service }
                .ReadRows(param.WitsmlInfo.UidWell, param.WitsmlInfo.UidWellBore, record.Name);
            if (rows == null)
            {
                return null;
            }
            string index = Session.IndexField(record).SourceName;
            lock (s)
            {
                s.Tables.Remove(record.Name);
                s.AddRows(record, rows, double.NegativeInfinity);
            }
            WitsRecordInfo selected = param.WitsmlInfo.SelectedInfos.Infos.FirstOrDefault(i => i.Name == record.Name);
            List<double> indexes = rows.Where(r => r.ContainsKey(index)).Select(r => r[index]).ToList();
            if (selected != null && indexes.Count > 0)
            {
                selected.MinValue = indexes.Min();
                selected.MaxValue = indexes.Max();
            }
            return param.WitsmlInfo.SelectedInfos;
        }

        public DataTable GetWildData(SubscribeRecordKey key, double cursorValue, out double endValue)
        {
            endValue = cursorValue;
            Session s = Get(key.SessionID);
            DataTable result = new DataTable(key.RTTable);
            if (s == null)
            {
                return result;
            }
            lock (s)
            {
                DataTable t;
                WitsRecordInfo info = s.Record(key.RTTable);
                if (info == null || !s.Tables.TryGetValue(key.RTTable, out t))
                {
                    return result;
                }
                string index = Session.IndexField(info).Name;
                result = t.Clone();
                foreach (DataRow row in Rows(t, index, v => v > cursorValue))
                {
                    result.ImportRow(row);
                    endValue = Math.Max(endValue, (double)row[index]);
                }
                return result;
            }
        }

        public RTCurveData GetResampleRTCurve(SubscribeFieldKey key, double cursorValue)
        {
            Session s = Get(key.SessionID);
            WitsRecordInfo info = s?.Record(key.RTTable);
            if (info == null || info.Resample.SampleInterval <= 0)
            {
                return null;
            }
            double interval = info.Resample.SampleInterval;
            List<Tuple<double, double>> points;
            lock (s)
            {
                DataTable t;
                if (!s.Tables.TryGetValue(key.RTTable, out t))
                {
                    return null;
                }
                string index = Session.IndexField(info).Name;
                if (!t.Columns.Contains(key.RTCurve))
                {
                    return null;
                }
                points = Rows(t, index, v => true).Where(r => r[key.RTCurve] is double)
                    .Select(r => Tuple.Create((double)r[index], (double)r[key.RTCurve]))
                    .GroupBy(p => p.Item1).Select(g => g.Last()).ToList();
            }
            if (points.Count == 0)
            {
                return null;
            }
            double start = cursorValue >= points[0].Item1 ? cursorValue : Math.Ceiling(points[0].Item1 / interval - 1e-9) * interval;
            int n = (int)Math.Floor((points[points.Count - 1].Item1 - start) / interval + 1e-9) + 1;
            if (n < 1 || start + (n - 1) * interval <= cursorValue + 1e-9)
            {
                return null;
            }
            double[] values = new double[n];
            for (int i = 0; i < n; i++)
            {
                values[i] = Interpolate(points, start + i * interval);
            }
            return new RTCurveData { StartDepth = start, EndDepth = start + (n - 1) * interval, Interval = interval, Dims = new[] { n, 1 }, Values = values };
        }

        public DataTable GetDynamicData(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, List<TGSColumnIndex> cols, double startKey, double endKey)
        {
            return Range(sessionID, table, keyCol, true, cols, startKey, endKey, false);
        }

        public DataTable GetContainRangeData(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, bool orderASC, List<TGSColumnIndex> cols, double startKey, double endKey)
        {
            return Range(sessionID, table, keyCol, orderASC, cols, startKey, endKey, true);
        }

        /// <summary>
        /// Rows whose key lies in [start, end] (with the nearest row on each side when asked), in
        /// key order, one column per distinct name in cols that the table has.
        /// </summary>
        private DataTable Range(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, bool orderASC, List<TGSColumnIndex> cols, double start, double end, bool withNeighbours)
        {
            Session s = Get(sessionID);
            if (s == null)
            {
                return null;
            }
            lock (s)
            {
                DataTable t;
                if (!s.Tables.TryGetValue(table.TableName, out t) || !t.Columns.Contains(keyCol.Name))
                {
                    return null;
                }
                List<DataRow> rows = Rows(t, keyCol.Name, v => true).ToList();
                List<double> keys = rows.Select(r => (double)r[keyCol.Name]).ToList();
                int first = keys.FindIndex(k => k >= start);
                int last = keys.FindLastIndex(k => k <= end);
                first = first < 0 ? rows.Count : first;
                if (withNeighbours)
                {
                    first = Math.Max(0, first - 1);
                    last = Math.Min(rows.Count - 1, last + 1);
                }
                List<string> names = (cols ?? new List<TGSColumnIndex> { keyCol }).Select(c => c.Name)
                    .Where(n => n != null && t.Columns.Contains(n)).Distinct().ToList();
                DataTable result = new DataTable(t.TableName);
                foreach (string name in names)
                {
                    result.Columns.Add(name, typeof(double));
                }
                IEnumerable<DataRow> range = rows.Skip(first).Take(Math.Max(0, last - first + 1));
                foreach (DataRow row in orderASC ? range : range.Reverse())
                {
                    result.Rows.Add(names.Select(n => row[n]).ToArray());
                }
                return result;
            }
        }

        private static IEnumerable<DataRow> Rows(DataTable t, string index, Func<double, bool> filter)
        {
            return t.Rows.Cast<DataRow>().Where(r => r[index] is double && filter((double)r[index])).OrderBy(r => (double)r[index]);
        }

        private static double Interpolate(List<Tuple<double, double>> points, double x)
        {
            int i = points.FindIndex(p => p.Item1 >= x);
            if (i <= 0)
            {
                return points[Math.Max(i, 0)].Item2;
            }
            Tuple<double, double> a = points[i - 1], b = points[i];
            return a.Item2 + (b.Item2 - a.Item2) * (x - a.Item1) / (b.Item1 - a.Item1);
        }

        private Session Find(ConnectParams args)
        {
            return _sessions.FirstOrDefault(s => s.Params.WellCode == args.WellCode && s.Params.Version == args.Version && Session.Address(s.Params) == Session.Address(args));
        }

        private Session Get(string sessionID)
        {
            lock (_sessions)
            {
                return _sessions.FirstOrDefault(s => s.Id == sessionID);
            }
        }
    }
}
