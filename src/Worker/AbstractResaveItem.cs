/*
 * Base for resave rules loaded from XML. Attributes give the target table, the type and method to
 * call, and a priority. Subclasses decide which records they accept and perform the save.
 */
using System.Xml.Serialization;

namespace RTDataManager.Worker
{
    public abstract class AbstractResaveItem
    {
        [XmlAttribute]
        public string TargetTable { get; set; }

        [XmlAttribute]
        public string ResaveType
        {
            get;
            set;
        }

        [XmlAttribute]
        public string ResaveMethod
        {
            get;
            set;
        }

        [XmlAttribute]
        public int Priority { get; set; }

        public abstract bool IsTableSupported(ResaveSurpportParam info);

        public abstract bool ResaveData(ResaveInfo info);
    }
}
