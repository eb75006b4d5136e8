/*
 * Loads the list of receive tables and their curve names from ReceiveRtData.xml under the
 * application folder, once per process, on first access to Instance. A missing file yields an
 * empty list. An unreadable or malformed file lets the exception escape from Instance and leaves
 * the cache null, so the next access tries again.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace RTDataManager.UI
{
    public class ReceiveRtDataConfig
    {
        public readonly static string CONFIG_PATH = AppDomain.CurrentDomain.BaseDirectory + @"Config\RTData\ReceiveRtData.xml";

        private readonly static object _lockObject = new object();
        private static ReceiveRtDataList _instance = null;
        public static ReceiveRtDataList Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = Load(CONFIG_PATH);
                        }
                    }
                }
                return _instance;
            }
        }

        private static ReceiveRtDataList Load(string path)
        {
            if (!File.Exists(path))
            {
                return new ReceiveRtDataList();
            }

            return RtDataRecordConfig.LoadConfigFile<ReceiveRtDataList>(path);
        }
    }

    public class ReceiveRtDataList
    {
        /// <summary>
        /// Each Data element becomes a ReceiveRtData; because the constructor starts the list
        /// empty, a file without Data elements still gives an empty list.
        /// </summary>
        [XmlElement("Data")]
        public List<ReceiveRtData> ReceiveRtDatas;

        public ReceiveRtDataList()
        {
            ReceiveRtDatas = new List<ReceiveRtData>();
        }

        public List<string> GetAllCurveList()
        {
            List<string> curveAll = new List<string>();
            foreach (ReceiveRtData data in ReceiveRtDatas)
            { 
                // Curves are concatenated in table order, and duplicates across tables are kept.
                curveAll.AddRange(data.CurveList);
            }
            return curveAll;
        }
    }

    public class ReceiveRtData
    {
        [XmlAttribute]
        public string TableName;

        [XmlElement("Curve")]
        public List<string> CurveList;
    }
}
