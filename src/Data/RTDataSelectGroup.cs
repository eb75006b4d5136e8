/*
 * Plain data holders. A group pairs an RTDataType and a name with a list of items, and each item
 * has a selection flag, a number, data and system unit names, a coefficient and a start and end
 * depth.
 */
using System.Collections.Generic;

namespace RTDataManager.Data
{
    public class RTDataSelectItem
    {
        public bool Selected { get; set; }
        public int No { get; set; }
        public string DataUnit { get; set; }
        public string SystemUnit { get; set; }
        public float Coefficient { get; set; }
        public float StartDepth { get; set; }
        public float EndDepth { get; set; }
    }

    public class RTDataSelectGroup
    {
        public RTDataContract.Contract.RTDataType GroupType { get; set; }
        public string GroupName { get; set; }
        public List<RTDataSelectItem> Items { get; set; }
    }
}
