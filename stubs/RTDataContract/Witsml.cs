// WITSML client over a file store that stands in for a WITSML server: the service URL is a folder
// (path or file:// URI) holding wells.xml, wellbores.xml, logs.xml and trajectorys.xml written with
// WITSML 1.4.1 element names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RTDataContract.Config;
using RTDataContract.Contract;

namespace RTDataContract.Witsml
{
    public class WitsmlServiceWrapper
    {
        private string _url;
        private string _folder;

        /// <summary>
        /// Succeeds when the store's wells can be read.
        /// </summary>
        public bool Init(string url, string user, string password)
        {
            _url = url;
            try
            {
                Uri uri;
                _folder = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url;
                Load("wells");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetUrl()
        {
            return _url;
        }

        /// <summary>
        /// The elements of one store file (wells, wellbores, logs, trajectorys); none when the file
        /// is missing, except for wells.
        /// </summary>
        internal List<XElement> Load(string kind)
        {
            string file = Path.Combine(_folder, kind + ".xml");
            if (kind != "wells" && !File.Exists(file))
            {
                return new List<XElement>();
            }
            string name = kind.TrimEnd('s');
            return XDocument.Load(file).Descendants().Where(e => e.Name.LocalName == name).ToList();
        }
    }

    /// <summary>
    /// Reads wells, wellbores, logs and trajectories from the store as records.
    /// </summary>
    public class WitsmlObjWrapper
    {
        public WitsVersion Version { get; private set; }
        public WitsmlServiceWrapper ServiceWraper { get; set; }

        /// <summary>
        /// A wrapper for WITSML 1.2, 1.3 and 1.4.1; null for other versions.
        /// </summary>
        public static WitsmlObjWrapper CreateObjWrapper(WitsVersion version)
        {
            switch (version)
            {
                case WitsVersion.WITSML_VER_1_2:
                case WitsVersion.WITSML_VER_1_3:
                case WitsVersion.WITSML_VER_1_4_1:
                    return new WitsmlObjWrapper { Version = version };
                default:
                    return null;
            }
        }

        public List<string> GetWellIds()
        {
            return ServiceWraper.Load("wells").Select(e => Attr(e, "uid")).ToList();
        }

        public List<string> GetWellboreIds(string uidWell)
        {
            return ServiceWraper.Load("wellbores").Where(e => Attr(e, "uidWell") == uidWell).Select(e => Attr(e, "uid")).ToList();
        }

        /// <summary>
        /// Logs that are not growing; name "" for all.
        /// </summary>
        public List<WitsRecordInfo> GetLogInfos(string uidWell, string uidWellbore, string name)
        {
            return Logs(uidWell, uidWellbore).Where(l => Child(l, "objectGrowing") != "true" && (name == "" || Child(l, "name") == name))
                .Select(ToRecordInfo).ToList();
        }

        /// <summary>
        /// Growing logs.
        /// </summary>
        public List<WitsRecordInfo> GetRealtimeInfos(string uidWell, string uidWellbore)
        {
            return Logs(uidWell, uidWellbore).Where(l => Child(l, "objectGrowing") == "true").Select(ToRecordInfo).ToList();
        }

        public List<WitsRecordInfo> GetTrajectoryInfos(string uidWell, string uidWellbore)
        {
            return Trajectories(uidWell, uidWellbore).Select(t =>
            {
                XElement first = Stations(t).FirstOrDefault();
                WitsRecordInfo info = new WitsRecordInfo
                {
                    Name = Child(t, "name"),
                    DataType = RTDataType.Well,
                    MainField = "md",
                    DynamicField = "md",
                    LogIndexType = "measured depth"
                };
                foreach (string s in new[] { "md", "incl", "azi" })
                {
                    info.Fields.Add(new FieldInfo { Name = s, SourceName = s, Unit = first == null ? null : Attr(first.Elements().FirstOrDefault(e => e.Name.LocalName == s), "uom") });
                }
                SetRange(info, ReadRows(uidWell, uidWellbore, info.Name).Select(r => r["md"]).ToList());
                return info;
            }).ToList();
        }

        /// <summary>
        /// The rows of a log or trajectory by mnemonic; index values that are dates are OLE
        /// Automation dates. Null when the store has no such record.
        /// </summary>
        public List<Dictionary<string, double>> ReadRows(string uidWell, string uidWellbore, string recordName)
        {
            XElement log = Logs(uidWell, uidWellbore).FirstOrDefault(l => Child(l, "name") == recordName);
            if (log != null)
            {
                List<string> mnemonics = log.Elements().Where(e => e.Name.LocalName == "logCurveInfo").Select(c => Child(c, "mnemonic")).ToList();
                return log.Descendants().Where(e => e.Name.LocalName == "data").Select(d =>
                {
                    string[] values = d.Value.Split(',');
                    Dictionary<string, double> row = new Dictionary<string, double>();
                    for (int i = 0; i < mnemonics.Count && i < values.Length; i++)
                    {
                        row[mnemonics[i]] = ToNumber(values[i]);
                    }
                    return row;
                }).ToList();
            }
            XElement trajectory = Trajectories(uidWell, uidWellbore).FirstOrDefault(t => Child(t, "name") == recordName);
            return trajectory == null ? null : Stations(trajectory).Select(s => new[] { "md", "incl", "azi" }
                .ToDictionary(k => k, k => ToNumber(Child(s, k)))).ToList();
        }

        private WitsRecordInfo ToRecordInfo(XElement log)
        {
            string index = Child(log, "indexCurve");
            WitsRecordInfo info = new WitsRecordInfo
            {
                Name = Child(log, "name"),
                DataType = RTDataType.WLogData,
                MainField = index,
                DynamicField = index,
                LogIndexType = Child(log, "indexType")
            };
            foreach (XElement c in log.Elements().Where(e => e.Name.LocalName == "logCurveInfo"))
            {
                info.Fields.Add(new FieldInfo { Name = Child(c, "mnemonic"), SourceName = Child(c, "mnemonic"), Unit = Child(c, "unit") });
            }
            SetRange(info, ReadRows(Attr(log, "uidWell"), Attr(log, "uidWellbore"), info.Name)
                .Where(r => r.ContainsKey(index)).Select(r => r[index]).ToList());
            return info;
        }

        /// <summary>
        /// Index range, and the sample interval: the spacing of the first two rows for a depth
        /// index, and 1, the step of the WITS0 layout's resampled records, for a date index or a
        /// log with fewer than two rows.
        /// </summary>
        private static void SetRange(WitsRecordInfo info, List<double> index)
        {
            info.Resample.SampleInterval = index.Count > 1 && info.LogIndexType?.Contains("date") != true ? Math.Abs(index[1] - index[0]) : 1;
            if (index.Count == 0)
            {
                return;
            }
            info.MinValue = index.Min();
            info.MaxValue = index.Max();
        }

        private IEnumerable<XElement> Logs(string uidWell, string uidWellbore)
        {
            return ServiceWraper.Load("logs").Where(l => Attr(l, "uidWell") == uidWell && Attr(l, "uidWellbore") == uidWellbore);
        }

        private IEnumerable<XElement> Trajectories(string uidWell, string uidWellbore)
        {
            return ServiceWraper.Load("trajectorys").Where(l => Attr(l, "uidWell") == uidWell && Attr(l, "uidWellbore") == uidWellbore);
        }

        private static IEnumerable<XElement> Stations(XElement trajectory)
        {
            return trajectory.Elements().Where(e => e.Name.LocalName == "trajectoryStation");
        }

        private static string Attr(XElement e, string name)
        {
            return e?.Attribute(name)?.Value;
        }

        private static string Child(XElement e, string name)
        {
            return e.Elements().FirstOrDefault(c => c.Name.LocalName == name)?.Value.Trim();
        }

        private static double ToNumber(string text)
        {
            double d;
            DateTime t;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return d;
            }
            // A date is handed as its OLE Automation date cut to the 15 significant digits that the
            // module keeps when it reads a value back as text, so a range it asks by that value
            // still holds the row.
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)
                ? double.Parse(t.ToOADate().ToString("G15", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : double.NaN;
        }
    }
}
