/*
 * A plain pair of unit type and unit name. The Description and DisplayName attributes supply the
 * caption and help text that property grids and editors show for each property.
 */
using System.ComponentModel;
namespace RTDataManager.UI
{
    /// <summary>
    /// 单位和单位类型
    /// </summary>
    public class UnitAndType
    {
        /// <summary>
        /// 单位类型
        /// </summary>
        [Description("单位类型"), DisplayName("单位类型")]
        public string UnitType
        {
            get;
            set;
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Description("单位名称"), DisplayName("单位名称")]
        public string UnitName
        {
            get;
            set;
        }
    }
}
