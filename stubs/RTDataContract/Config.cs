// The receiver's record and field layouts, and the default WITS0 layout read from Config/RTData/Wits0Record.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RTDataContract.Contract;
using TGS.Utility.Path;
using TGS.Utility.XmlSerialize;

namespace RTDataContract.Config
{
    /// <summary>
    /// One field of a record. SourceName is the WITSML mnemonic, or for WITS0 the item code as a
    /// number (110 = record 01 item 10).
    /// </summary>
    [Serializable]
    public class FieldInfo
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string SourceName { get; set; }
        [XmlAttribute] public string Unit { get; set; }
        [XmlAttribute] public string SysUnit { get; set; }
        [XmlAttribute] public double Coefficient { get; set; } = 1.0;
        [XmlAttribute] public string LogTemplate { get; set; }
        [XmlAttribute] public string RelyField { get; set; }
        [XmlAttribute] public double ZeroLength { get; set; }
        [XmlAttribute] public bool IsNeedReceive { get; set; }

        public FieldInfo Copy()
        {
            return (FieldInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// Which fields of a record are resampled onto a depth grid, and its interval and order.
    /// </summary>
    [Serializable]
    public class ResampleInfo
    {
        [XmlElement("SampleField")] public List<string> SampleFields { get; set; } = new List<string>();
        [XmlAttribute] public double SampleInterval { get; set; }
        [XmlAttribute] public bool OrderAsc { get; set; } = true;
    }

    /// <summary>
    /// One record (table) of a source: its fields, index field and index range.
    /// </summary>
    [Serializable]
    public class WitsRecordInfo
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public RTDataType DataType { get; set; }
        [XmlAttribute] public bool IsNeedReceive { get; set; }
        /// <summary>The index (depth) field.</summary>
        [XmlAttribute] public string MainField { get; set; }
        /// <summary>The key of dynamic data: time for time logs, depth otherwise.</summary>
        [XmlAttribute] public string DynamicField { get; set; }
        [XmlAttribute] public string DateField { get; set; }
        [XmlAttribute] public string TimeField { get; set; }
        /// <summary>The record depth is taken from; empty or the own name for itself.</summary>
        [XmlAttribute] public string DepthTable { get; set; }
        /// <summary>"measured depth" or "date time".</summary>
        [XmlAttribute] public string LogIndexType { get; set; }
        /// <summary>Index range; OLE Automation dates for time indexes.</summary>
        [XmlAttribute] public double MinValue { get; set; }
        [XmlAttribute] public double MaxValue { get; set; }
        [XmlArrayItem("Field")] public List<FieldInfo> Fields { get; set; } = new List<FieldInfo>();
        public ResampleInfo Resample { get; set; } = new ResampleInfo();

        public WitsRecordInfo()
        {
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        public WitsRecordInfo(WitsRecordInfo other)
        {
            Name = other.Name;
            DataType = other.DataType;
            IsNeedReceive = other.IsNeedReceive;
            MainField = other.MainField;
            DynamicField = other.DynamicField;
            DateField = other.DateField;
            TimeField = other.TimeField;
            DepthTable = other.DepthTable;
            LogIndexType = other.LogIndexType;
            MinValue = other.MinValue;
            MaxValue = other.MaxValue;
            Fields = other.Fields.Select(f => f.Copy()).ToList();
            Resample = new ResampleInfo
            {
                SampleFields = new List<string>(other.Resample.SampleFields),
                SampleInterval = other.Resample.SampleInterval,
                OrderAsc = other.Resample.OrderAsc
            };
        }

        /// <summary>
        /// The field of that name, or null.
        /// </summary>
        public FieldInfo this[string name]
        {
            get { return Fields.FirstOrDefault(f => f.Name == name); }
        }

        /// <summary>
        /// True when the record has fields to resample.
        /// </summary>
        public bool IsNeedResample
        {
            get { return Resample.SampleFields.Count > 0; }
        }
    }

    [Serializable]
    public class WitsRecordInfos
    {
        [XmlElement("Record")] public List<WitsRecordInfo> Infos { get; set; } = new List<WitsRecordInfo>();

        public WitsRecordInfos()
        {
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        public WitsRecordInfos(WitsRecordInfos other)
        {
            Infos = other.Infos.Select(i => new WitsRecordInfo(i)).ToList();
        }
    }

    /// <summary>
    /// The default WITS0 layout.
    /// </summary>
    public static class Wits0RecordInfoConfig
    {
        private static WitsRecordInfos _instance;

        public static WitsRecordInfos Instance
        {
            get
            {
                return _instance ?? (_instance = XmlConfigSerializer.LoadConfigFile<WitsRecordInfos>(
                    Path.Combine(CommonPath.ModulePath(), "Config", "RTData", "Wits0Record.xml")));
            }
        }
    }
}
