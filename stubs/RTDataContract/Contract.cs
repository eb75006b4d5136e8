// The real-time receiver's contract: versions, connection parameters, subscription keys and the
// server interface the module calls over IPC remoting.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using RTDataContract.Config;
using TGS.DataInterface.DataModel;

namespace RTDataContract.Contract
{
    /// <summary>
    /// Data source version; aliases of one value name the same version.
    /// </summary>
    public enum WitsVersion
    {
        NONE = 0,
        WITS0 = 0,
        V0 = 0,
        Version_0 = 0,
        WITSML1_2 = 1,
        WITSML_VER_1_2 = 1,
        Version_111 = 1,
        WITSML1_3 = 2,
        WITSML_VER_1_3 = 2,
        Version_131 = 2,
        Version_140 = 3,
        WITSML_VER_1_4_1 = 4,
        Version_141 = 4,
        OSTRQ = 5
    }

    /// <summary>
    /// Kind of a received record.
    /// </summary>
    public enum RTDataType
    {
        /// <summary>Log records: WITSML logs, WITS0 record 01.</summary>
        WLogData,
        /// <summary>Records indexed by measured depth: WITSML trajectories, WITS0 record 07.</summary>
        Well,
        /// <summary>Records subscribed as a whole table.</summary>
        fracData
    }

    /// <summary>
    /// Identifies a received table of one session.
    /// </summary>
    [Serializable]
    public class SubscribeRecordKey
    {
        public WitsVersion Version { get; set; }
        public string SessionID { get; set; }
        public string WellCode { get; set; }
        public string RTTable { get; set; }
        public RTDataType RTType { get; set; }

        public SubscribeRecordKey(WitsVersion version, string sessionID, string wellCode, string table = null, RTDataType type = RTDataType.WLogData)
        {
            Version = version;
            SessionID = sessionID;
            WellCode = wellCode;
            RTTable = table;
            RTType = type;
        }

        public virtual string ToKey()
        {
            return string.Join("|", SessionID, WellCode, RTTable, RTType);
        }
    }

    /// <summary>
    /// Identifies a received curve (a field of a table) of one session.
    /// </summary>
    [Serializable]
    public class SubscribeFieldKey : SubscribeRecordKey
    {
        public string RTCurve { get; set; }

        public SubscribeFieldKey(WitsVersion version, string sessionID, string wellCode)
            : base(version, sessionID, wellCode)
        {
        }

        public override string ToKey()
        {
            return base.ToKey() + "|" + RTCurve;
        }
    }

    /// <summary>
    /// A packet of a resampled curve: Dims[0] samples from StartDepth to EndDepth every Interval.
    /// </summary>
    [Serializable]
    public class RTCurveData
    {
        public double StartDepth { get; set; }
        public double EndDepth { get; set; }
        public double Interval { get; set; }
        public int[] Dims { get; set; }
        public double[] Values { get; set; }

        /// <summary>
        /// Values per sample: the product of every dimension after the first.
        /// </summary>
        public int OnePtNums()
        {
            int n = 1;
            for (int i = 1; i < Dims.Length; i++)
            {
                n *= Dims[i];
            }
            return n;
        }
    }

    [Serializable]
    public class Wits0Params
    {
        [XmlIgnore]
        public IPAddress IP { get; set; }

        [XmlElement("IP")]
        public string IPText
        {
            get { return IP?.ToString(); }
            set { IP = value == null ? null : IPAddress.Parse(value); }
        }

        public int Port { get; set; }
        public bool IsServerMode { get; set; }
        public WitsRecordInfos SelectedInfos { get; set; } = new WitsRecordInfos();
    }

    [Serializable]
    public class WitsmlParams
    {
        public string ServiceUrl { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string UidWell { get; set; }
        public string UidWellBore { get; set; }
        public WitsRecordInfos SelectedInfos { get; set; } = new WitsRecordInfos();
    }

    /// <summary>
    /// What a well is attached to; saved as one XML file per guid under the project folder.
    /// </summary>
    [Serializable]
    public class ConnectParams
    {
        [XmlIgnore]
        public WitsVersion Version { get; set; }

        [XmlElement("Version")]
        public int VersionNo
        {
            get { return (int)Version; }
            set { Version = (WitsVersion)value; }
        }

        public string WellCode { get; set; }
        public string WellName { get; set; }
        public string SurveyHeaderId { get; set; }
        public Wits0Params Wits0Info { get; set; }
        public WitsmlParams WitsmlInfo { get; set; } = new WitsmlParams();

        public ConnectParams()
        {
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        public ConnectParams(ConnectParams other)
        {
            XmlSerializer xs = new XmlSerializer(typeof(ConnectParams));
            StringWriter sw = new StringWriter();
            xs.Serialize(sw, other);
            ConnectParams copy = (ConnectParams)xs.Deserialize(new StringReader(sw.ToString()));
            Version = copy.Version;
            WellCode = copy.WellCode;
            WellName = copy.WellName;
            SurveyHeaderId = copy.SurveyHeaderId;
            Wits0Info = copy.Wits0Info;
            WitsmlInfo = copy.WitsmlInfo;
        }

        public WitsRecordInfos GetSelectedInfos(WitsVersion version)
        {
            return version == WitsVersion.WITS0 ? Wits0Info.SelectedInfos : WitsmlInfo.SelectedInfos;
        }

        public void SaveData(string projPath, string guid)
        {
            string file = FilePath(projPath, guid);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream fs = File.Create(file))
            {
                new XmlSerializer(typeof(ConnectParams)).Serialize(fs, this);
            }
        }

        public static ConnectParams GetConnectParams(string projPath, string guid)
        {
            using (FileStream fs = File.OpenRead(FilePath(projPath, guid)))
            {
                return (ConnectParams)new XmlSerializer(typeof(ConnectParams)).Deserialize(fs);
            }
        }

        private static string FilePath(string projPath, string guid)
        {
            return Path.Combine(projPath, "RTData", guid + ".xml");
        }
    }

    /// <summary>
    /// An import of an existing WITSML log.
    /// </summary>
    [Serializable]
    public class ImportRtDataInfo
    {
        public ConnectParams ConnectParams { get; set; }
        public string TabConnectParamsGuid { get; set; }
        public bool IsResample { get; set; }
    }

    /// <summary>
    /// The receiver's server object.
    /// </summary>
    public interface IRTDataServer
    {
        /// <summary>
        /// Opens a session, or finds the one for the same well, version and address; reload
        /// clears its tables. Returns "" when the source cannot be received.
        /// </summary>
        string Connect(ConnectParams args, string projPath, bool reload);

        bool HasSessionPipe(ConnectParams args, string projPath, out string sessionID);

        void ContinueData(ConnectParams args, string sessionID);

        void StopServer(string sessionID);

        WitsRecordInfos ImportData(ConnectParams param, string sessionID, WitsRecordInfo record, ImportRtDataInfo info);

        RTCurveData GetResampleRTCurve(SubscribeFieldKey key, double cursorValue);

        DataTable GetWildData(SubscribeRecordKey key, double cursorValue, out double endValue);

        DataTable GetDynamicData(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, List<TGSColumnIndex> cols, double startKey, double endKey);

        DataTable GetContainRangeData(string sessionID, TGSTableIndex table, TGSColumnIndex keyCol, bool orderASC, List<TGSColumnIndex> cols, double startKey, double endKey);
    }
}
