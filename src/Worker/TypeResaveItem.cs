/*
 * A resave rule that matches records by data type and optional table names. It saves by calling a
 * method named in configuration, with a null target, through a dynamically built invoker. The
 * invoker is resolved on first use and the outcome is cached. A bad type or method name is
 * therefore logged once, and every later save returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TGS.Utility.Reflection;
using TGS.Utility;
using System.Reflection;
using RTDataContract.Contract;
using RTDataContract.Config;

namespace RTDataManager.Worker
{
    public class TypeResaveItem : AbstractResaveItem
    {
        [XmlAttribute]
        public RTDataType SourceType { get; set; }

        [XmlElement("SourceTable")]
        public List<string> SourceTables { get; set; }

        public TypeResaveItem()
        {
            SourceTables = new List<string>();
        }

        private DynamicInvokeHandler _invoker;
        private bool _initInvoker;

        public override bool IsTableSupported(ResaveSurpportParam info)
        {
            if (info.RecordInfo.DataType != SourceType)
                return false;

            // An empty SourceTables list accepts every record of SourceType; otherwise the record
            // name must be in the list exactly.
            return SourceTables.Count == 0 || SourceTables.Contains(info.RecordInfo.Name);
        }

        public override bool ResaveData(ResaveInfo info)
        {
            if (!CheckInvokerValid())
                return false;

            try
            {
                // TargetTable is written onto the shared info so the called method knows where to
                // save.
                info.TargetTable = TargetTable;

                // The method's return value is converted to bool. An exception inside it is logged
                // and counts as failure.
                return Convert.ToBoolean(_invoker.Invoke(null, new object[] { info }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("实时数据另存委托执行异常! Type:{0}, Method: {1}", ResaveType, ResaveMethod), ex);
                return false;
            }
        }

        private bool CheckInvokerValid()
        {
            if (_initInvoker)
                return _invoker != null;

            try
            {
                Type type = Type.GetType(ResaveType);
                MethodInfo mi = type.GetMethod(ResaveMethod);

                _invoker = MethodEmit.GetDynamicInvoker(mi);
                return _invoker != null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("无法创建实时数据另存操作委托! Type:{0}, Method: {1}", ResaveType, ResaveMethod), ex);
                return false;
            }
            finally
            {
                _initInvoker = true;
            }        
        }
    }
}
