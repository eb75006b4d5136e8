/*
 * A background loop that, for one session, keeps handing each received WITS record to its matching
 * resave rule. Start runs a task that reloads the session parameters from RTManager when Modified
 * is set, then calls DoWork and sleeps Interval milliseconds. Stop cancels the task and waits for
 * it. Rule lookups and per-record cursors are cached by record name across passes. A cursor is
 * stored back only when the rule reports success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using RTDataContract.Contract;
using TGSProjectManage;
using RTDataContract.Config;
using System.Configuration;

namespace RTDataManager.Worker
{
    public class ResaveStaticDataWorker
    {
        /// <summary>
        /// 检查更新间隔
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// 信息是否被修改
        /// </summary>
        public bool Modified { get; set; }

        private CancellationTokenSource _cts = new CancellationTokenSource();
        private Dictionary<string, AbstractResaveItem> _resaveItems = new Dictionary<string, AbstractResaveItem>();
        private Dictionary<string, Dictionary<string, double>> _recordCursor = new Dictionary<string,Dictionary<string,double>>();

        private ConnectParams _params;
        private TGSProject _project;

        private string _sessionID { get; set; }

        protected Task _task;


        public ResaveStaticDataWorker(string sessionID, TGSProject project)
        {
            Interval = GetInterval();
            _sessionID = sessionID;
            _project = project;
            // Starting as modified forces the first loop pass to load the session parameters.
            Modified = true;
        }

        private int GetInterval()
        {
            // A missing or non-numeric ResaveInterval setting falls back to 3000 ms.
            try
            {
                int interval = 3000;
                if (int.TryParse(ConfigurationManager.AppSettings["ResaveInterval"], out interval))
                    return interval;
                else
                    return 3000;
            }
            catch (Exception)
            {
                return 3000;
            }
        }

        public void Start()
        {
            // A cancelled source cannot be reset, so starting again after Stop needs a fresh one.
            if (_cts.IsCancellationRequested)
                _cts = new CancellationTokenSource();
            _task = Task.Factory.StartNew(() =>
            {
                while(!_cts.IsCancellationRequested)
                {
                    if (UpdateInfos())
                    {
                        DoWork();
                        Thread.Sleep(Interval);
                    }
                }
            });
        }

        public void Stop()
        {
            _cts.Cancel();
            if (_task != null)
                _task.Wait();
        }

        private bool UpdateInfos()
        {
            // Parameters are re-read only after Modified is set; otherwise the cached _params are
            // reused.
            if (!Modified)
                return true;

            var param = RTManager.Instance.GetSessionParam(_sessionID);
            if (param == null)
                return false;

            _params = param;

            Modified = false;
            return true;
        }

        private void DoWork()
        {
            List<WitsRecordInfo> infos = _params.GetSelectedInfos(_params.Version).Infos;
            // One ResaveInfo is reused for every record in the pass, and RecordInfo, LastCursor
            // and TargetTable are overwritten for each record.
            ResaveInfo rinfo = MakeResaveInfo();
            for (int i = 0; i < infos.Count; i++)
            {
                WitsRecordInfo info = infos[i];

                if (!info.IsNeedReceive)
                    continue;

                rinfo.RecordInfo = info;
                rinfo.LastCursor = GetRecordLastCursor(info);

                AbstractResaveItem item = null;
                // A null match is cached too, so a record with no rule is not looked up again for
                // the life of this worker.
                if (!_resaveItems.TryGetValue(info.Name, out item))
                {
                    item = RTResaveConfig.Instance.FindResaveItem(rinfo);
                    _resaveItems.Add(info.Name, item);
                }
                
                if (item != null && item.ResaveData(rinfo))
                {
                    // Storing the rule's LastCursor lets a rule replace the dictionary rather than
                    // only edit it. On failure the stored entry is not reassigned.
                    _recordCursor[info.Name] = rinfo.LastCursor;
                }
            }
        }

        private ResaveInfo MakeResaveInfo()
        {
            return new ResaveInfo() { 
                WellCode = _params.WellCode,
                Version = _params.Version,
                Project = _project,
                SessionID = _sessionID,
                SurveyHeaderId = _params.SurveyHeaderId,
            };
        }

        /// <summary>
        /// Returns the stored cursor for the record name, creating and registering an empty one on
        /// first use, so changes a rule makes to that same dictionary are kept.
        /// </summary>
        private Dictionary<string, double> GetRecordLastCursor(WitsRecordInfo info)
        {
            Dictionary<string, double> cursor = null;
            if (_recordCursor.TryGetValue(info.Name, out cursor))
            {
                return cursor;
            }

            cursor = new Dictionary<string, double>();
            _recordCursor.Add(info.Name, cursor);
            return cursor;            
        }
    }
}
