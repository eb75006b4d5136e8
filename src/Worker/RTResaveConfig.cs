/*
 * Loads the resave rules once from Config\RTData\Resave.xml under the module path. For a given
 * record it picks the supported rule with the lowest Priority value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TGS.Utility.XmlSerialize;
using TGS.Utility.Path;

namespace RTDataManager.Worker
{
    [XmlRoot("Config")]
    public class RTResaveConfig
    {
        private static object _lockObject = new object();
        private static RTResaveConfig _instance = null;

        public RTResaveConfig()
        {
            ResaveItems = new List<AbstractResaveItem>();
        }

        /// <summary>
        /// Elements are read as TypeResaveItem, since the abstract base type cannot be created by
        /// the deserializer.
        /// </summary>
        [XmlArrayItem(typeof(TypeResaveItem))]
        public List<AbstractResaveItem> ResaveItems { get; set; }

        public AbstractResaveItem FindResaveItem(ResaveSurpportParam param)
        {
            // Lower Priority wins: if rules with priority 5 and 1 both support the record, the
            // priority-1 rule is returned. Null is returned when none match.
            return ResaveItems
                    .Where(p => p.IsTableSupported(param))
                    .OrderBy(p => p.Priority)
                    .FirstOrDefault();
        }

        public static RTResaveConfig Instance
        {
            get
            {
                // Double-checked locking makes concurrent first calls load the file only once.
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                            _instance = CreateInstance();
                    }
                }

                return _instance;
            }
        }

        private static RTResaveConfig CreateInstance()
        {
            return XmlConfigSerializer.LoadConfigFile<RTResaveConfig>(string.Format("{0}Config\\RTData\\Resave.xml", CommonPath.ModulePath()));
        }
    }
}
