using RTDataContract.Contract;

namespace RTDataManager
{
    /// <summary>
    /// Settings for automatically connecting to one well; when ConnectParamsGuid is empty, the
    /// Connect parameters are used instead.
    /// </summary>
    public class AutoConnectInfo
    {
        /// <summary>
        /// 井号
        /// </summary>
        public string WellCode;

        /// <summary>
        /// 连接配置Guid，为空情况下使用参数
        /// </summary>
        public string ConnectParamsGuid;

        /// <summary>
        /// 自动数据接收连接参数
        /// </summary>
        public ConnectParams Connect;

        /// <summary>
        /// 是否服务器端进行连接
        /// </summary>
        public bool ConnectServer;
    }
}
