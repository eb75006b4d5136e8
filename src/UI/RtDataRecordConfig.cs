/*
 * Keeps the saved list of real-time data server logins in RtDataRecord.xml under the application
 * folder. Instance loads it once, on first access, and gives an empty list when the file is
 * missing. Callers edit ImportFilters and then call SaveAllData, which drops entries without a
 * service URL and rewrites the whole file. LoadConfigFile is the shared XML reader, and the
 * receive configuration uses it too. Passwords are written Base64-encoded and protected for the
 * current Windows user, and they are read back through the same property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using TGS.Utility;

namespace RTDataManager.UI
{
    public class RtDataRecordConfig
    {
        public readonly static string CONFIG_PATH = AppDomain.CurrentDomain.BaseDirectory + @"Config\RTData\RtDataRecord.xml";

        private readonly static object _lockObject = new object();
        private static RtDataRecordList _instance = null;
        public static RtDataRecordList Instance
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



        private static RtDataRecordList Load(string path)
        {
            if (!File.Exists(path))
            {
                return new RtDataRecordList();
            }

            return LoadConfigFile<RtDataRecordList>(path);
        }


        /// <summary>
        /// 反序列化文件 返回相应的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T LoadConfigFile<T>(string path) where T : class
        {
            // Opened read-only with FileShare.Read, so other readers can open the file at the same
            // time; a root element that does not match T throws from Deserialize rather than
            // returning null.
            XmlSerializer xSerializer = new XmlSerializer(typeof(T));
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return xSerializer.Deserialize(fs) as T;
            }
        }

    }

    /// <summary>
    /// 实时数据导入配置文件根节点
    /// </summary>
    [XmlRoot]
    public class RtDataRecordList
    {
        /// <summary>
        /// 任务数据列表
        /// </summary>
        [XmlElement("Record")]
        public List<RtDataRecord> ImportFilters;

        /// <summary>
        /// 保存到配置文件并更新导入任务对象
        /// </summary>
        public void SaveAllData()
        {
            // Entries with a null or empty ServiceUrl are removed from the live list before
            // saving, so they disappear from memory as well as from the file.
            ImportFilters.RemoveAll(d => string.IsNullOrEmpty(d.ServiceUrl));
            // A file that cannot be written is reported, not passed over.
            if (!SaveConfigFile(this, RtDataRecordConfig.CONFIG_PATH))
            {
                LogHelper.Instance.Error("保存实时数据登录记录失败！" + RtDataRecordConfig.CONFIG_PATH);
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public RtDataRecordList()
        {
            ImportFilters = new List<RtDataRecord>();
        }

        public static bool SaveConfigFile(object o, string path)
        {
            // Serializes by the runtime type of o, so the root element follows the object passed
            // in.
            XmlSerializer xs = new XmlSerializer(o.GetType());
            FileStream fs = null;
            try
            {
                // FileMode.Create replaces any existing file; any exception from opening or
                // serializing is swallowed and reported only as false, and the stream is closed in
                // finally.
                fs = new FileStream(path, FileMode.Create);
                xs.Serialize(fs, o);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }

    /// <summary>
    /// Each property is written as an XML attribute of a Record element; the password is stored
    /// encrypted for the current user.
    /// </summary>
    public class RtDataRecord
    {
        [XmlAttribute]
        public int VersionNo { get; set; }

        [XmlAttribute]
        public string ServiceUrl { get; set; }
        [XmlAttribute]
        public string User { get; set; }
        [XmlIgnore]
        public string Password { get; set; }

        /// <summary>
        /// The Password attribute: the password encrypted for the current user (DPAPI) in Base64. A
        /// value that does not decrypt is a password saved in clear text before, and is read as it is.
        /// </summary>
        [XmlAttribute("Password")]
        public string ProtectedPassword
        {
            get
            {
                // A null or empty password is written as it is. Otherwise the UTF-8 bytes are
                // encrypted with DPAPI without extra entropy, so only the same Windows user can
                // decrypt the stored value.
                return string.IsNullOrEmpty(Password) ? Password
                    : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.CurrentUser));
            }
            set
            {
                try
                {
                    Password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception e) when (e is FormatException || e is CryptographicException)
                {
                    Password = value;
                }
            }
        }

        public RtDataRecord()
        {

        }
        public RtDataRecord(int versionNo, string serviceUrl, string user, string password)
        {
            // Negative version numbers are clamped to 0; XmlSerializer uses the parameterless
            // constructor when reading.
            if (versionNo < 0)
            {
                versionNo = 0;
            }

            this.VersionNo = versionNo;
            this.ServiceUrl = serviceUrl;
            this.User = user;
            this.Password = password;
        }
    }
}
