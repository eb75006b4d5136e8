// One receiving session of the receiver (small working replacement): WITS0 over TCP in server or
// client mode, or WITSML polled from a file store; received rows kept per record in tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataContract.Witsml;

namespace RTReceiveServer
{
    /// <summary>
    /// For WITS0, Start either listens and reads each accepted socket on its own background thread,
    /// or connects once as a client; for WITSML it polls the store every second on a timer. Read
    /// gathers the lines between "&amp;&amp;" and "!!" into one frame. AddFrame then gives each
    /// received record a row from the fields whose numeric SourceName is an item code in that
    /// frame. PollStore passes the highest index already held, so only newer store rows are
    /// appended. Every call to AddRows holds a lock on the session, and Stop clears Receiving, so
    /// frames still being read are dropped.
    /// </summary>
    internal class Session
    {
        private TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private Timer _poll;
        private WitsmlObjWrapper _store;

        public Session(string id, ConnectParams args)
        {
            Id = id;
            Params = args;
        }

        public string Id { get; }
        public ConnectParams Params { get; set; }
        public bool Receiving { get; private set; }
        public Dictionary<string, DataTable> Tables { get; } = new Dictionary<string, DataTable>();

        /// <summary>
        /// Where the session receives from: the WITS0 address and mode, or the WITSML store and wellbore.
        /// </summary>
        public static string Address(ConnectParams p)
        {
            return p.Version == WitsVersion.WITS0
                ? string.Format("{0}:{1}:{2}", p.Wits0Info.IP, p.Wits0Info.Port, p.Wits0Info.IsServerMode)
                : string.Join("|", p.WitsmlInfo.ServiceUrl, p.WitsmlInfo.UidWell, p.WitsmlInfo.UidWellBore);
        }

        /// <summary>
        /// The index field of a record: the one named by MainField, by name or by source.
        /// </summary>
        public static FieldInfo IndexField(WitsRecordInfo record)
        {
            return record.Fields.FirstOrDefault(f => f.Name == record.MainField) ?? record.Fields.First(f => f.SourceName == record.MainField);
        }

        public WitsRecordInfo Record(string name)
        {
            return Params.GetSelectedInfos(Params.Version).Infos.FirstOrDefault(r => r.Name == name);
        }

        /// <summary>
        /// Starts receiving; false when the source cannot be reached.
        /// </summary>
        public bool Start()
        {
            try
            {
                if (Params.Version == WitsVersion.WITS0)
                {
                    StartWits0();
                }
                else
                {
                    WitsmlServiceWrapper service = new WitsmlServiceWrapper();
                    if (!service.Init(Params.WitsmlInfo.ServiceUrl, Params.WitsmlInfo.User, Params.WitsmlInfo.Password))
                    {
                        return false;
                    }
                    _store = new WitsmlObjWrapper { ServiceWraper = service };
                    _poll = new Timer(s => PollStore(), null, 0, 1000);
                }
                Receiving = true;
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("RTReceiveServer: {0}", e.Message);
                return false;
            }
        }

        public void Stop()
        {
            Receiving = false;
            _poll?.Dispose();
            _listener?.Stop();
            lock (_clients)
            {
                _clients.ForEach(c => c.Close());
                _clients.Clear();
            }
        }

        public void Clear()
        {
            lock (this)
            {
                Tables.Clear();
            }
        }

        private void StartWits0()
        {
            Wits0Params p = Params.Wits0Info;
            if (p.IsServerMode)
            {
                TcpListener listener = new TcpListener(p.IP, p.Port);
                listener.Start();
                _listener = listener;
                Run(() =>
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        Run(() => Read(client));
                    }
                });
            }
            else
            {
                TcpClient client = new TcpClient();
                client.Connect(p.IP, p.Port);
                Run(() => Read(client));
            }
        }

        private static void Run(Action action)
        {
            new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception)
                {
                    // The socket was closed by Stop or by the peer.
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Reads WITS0 frames: "&amp;&amp;", lines of a four-digit item code and its value, "!!".
        /// </summary>
        private void Read(TcpClient client)
        {
            lock (_clients)
            {
                _clients.Add(client);
            }
            StreamReader reader = new StreamReader(client.GetStream());
            Dictionary<int, string> frame = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                int code;
                if (line == "&&")
                {
                    frame = new Dictionary<int, string>();
                }
                else if (line == "!!" && frame != null)
                {
                    AddFrame(frame);
                    frame = null;
                }
                else if (frame != null && line.Length > 4 && int.TryParse(line.Substring(0, 4), out code))
                {
                    frame[code] = line.Substring(4).Trim();
                }
            }
        }

        /// <summary>
        /// Adds one row to each received record that the frame has a value for.
        /// </summary>
        private void AddFrame(Dictionary<int, string> frame)
        {
            if (!Receiving)
            {
                return;
            }
            lock (this)
            {
                foreach (WitsRecordInfo record in Params.Wits0Info.SelectedInfos.Infos.Where(r => r.IsNeedReceive))
                {
                    Dictionary<string, double> row = new Dictionary<string, double>();
                    foreach (FieldInfo field in record.Fields)
                    {
                        int code;
                        string value;
                        if (int.TryParse(field.SourceName, out code) && frame.TryGetValue(code, out value))
                        {
                            row[field.SourceName] = ToNumber(value);
                        }
                    }
                    if (row.Count > 0)
                    {
                        AddRows(record, new List<Dictionary<string, double>> { row }, double.NegativeInfinity);
                    }
                }
            }
        }

        /// <summary>
        /// Appends, for each received record, the store's rows past the last index held.
        /// </summary>
        private void PollStore()
        {
            try
            {
                foreach (WitsRecordInfo record in Params.WitsmlInfo.SelectedInfos.Infos.Where(r => r.IsNeedReceive))
                {
                    List<Dictionary<string, double>> rows = _store.ReadRows(Params.WitsmlInfo.UidWell, Params.WitsmlInfo.UidWellBore, record.Name);
                    if (rows == null)
                    {
                        continue;
                    }
                    lock (this)
                    {
                        DataTable t;
                        string index = IndexField(record).Name;
                        double last = Tables.TryGetValue(record.Name, out t)
                            ? t.Rows.Cast<DataRow>().Where(r => r[index] is double).Select(r => (double)r[index]).DefaultIfEmpty(double.NegativeInfinity).Max()
                            : double.NegativeInfinity;
                        AddRows(record, rows, last);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("RTReceiveServer: {0}", e.Message);
            }
        }

        /// <summary>
        /// Appends rows (values by source name) whose index is past after (all rows for negative
        /// infinity) to the record's table, one column per received field.
        /// </summary>
        public void AddRows(WitsRecordInfo record, List<Dictionary<string, double>> rows, double after)
        {
            DataTable t;
            if (!Tables.TryGetValue(record.Name, out t))
            {
                t = new DataTable(record.Name);
                Tables.Add(record.Name, t);
            }
            List<FieldInfo> fields = record.Fields.Where(f => f.IsNeedReceive).ToList();
            foreach (FieldInfo f in fields.Where(f => !t.Columns.Contains(f.Name)))
            {
                t.Columns.Add(f.Name, typeof(double));
            }
            string index = IndexField(record).SourceName;
            foreach (Dictionary<string, double> values in rows)
            {
                double key;
                if (after > double.NegativeInfinity && (!values.TryGetValue(index, out key) || key <= after))
                {
                    continue;
                }
                DataRow row = t.NewRow();
                foreach (FieldInfo f in fields)
                {
                    double v;
                    if (values.TryGetValue(f.SourceName, out v) && !double.IsNaN(v))
                    {
                        row[f.Name] = v;
                    }
                }
                t.Rows.Add(row);
            }
        }

        private static double ToNumber(string text)
        {
            double d;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : double.NaN;
        }
    }
}
