/*
 * Declares four delegate types with no return value; they only fix the argument lists that
 * handlers of these callbacks receive.
 */
using RTDataContract.Contract;
using RTDataContract.Config;

namespace RTDataManager
{
    public delegate void ServerConnect(string sessionId);
    public delegate void DeleteRTRecordTableHandler(SubscribeRecordKey key, WitsRecordInfo recordInfo);
    public delegate void AttachRTData(string wellCode);

    public delegate void SelectRTRecordHandler(SubscribeRecordKey key, WitsRecordInfo recordInfo, string connectParamsGuid, FieldInfo fieldInfo);
}
