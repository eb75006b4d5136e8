/*
 * Streams generic real-time table data to several subscribers that share one polling fetch. Driven
 * by the base class's timer loop, the parent fetches a DataTable from its cursor together with the
 * next cursor, raises its event with both and moves to the next cursor. Each sub-worker from
 * AddInvoker catches up on its own task from its own cursor until it reaches the parent's, then
 * attaches to the parent's event under the parent's lock. In the live phase it passes each queued
 * table on separately, after removing rows whose depth column lies below its cursor.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using RTDataContract.Contract;
using TGS.Utility;

using System;
using System.Data;
using RTDataManager.Connect;

namespace RTDataManager.Worker
{
    /// <summary>
    /// 订阅数据接收对象体
    /// </summary>
    public class SubscribeRTWildWorker : SubscribeWorker
    {
        /// <summary>
        /// Item2 is the cursor after this table; sub-workers use it to skip or trim overlap. An
        /// event, so sub-workers attaching and detaching at the same moment change it atomically.
        /// </summary>
        internal event Action<Tuple<DataTable, double>> invoker;
        /// <summary>
        /// Unlike the curve worker, the record key is used without a cast.
        /// </summary>
        internal SubscribeRecordKey Key { get { return this.key; } }

        /// <summary>
        /// 初始化订阅接收数据类
        /// </summary>
        /// <param name="skey">订阅字段信息</param>
        public SubscribeRTWildWorker(SubscribeRecordKey skey)
            : base(skey)
        {
        }

        /// <summary>
        /// 增加一个更新对象
        /// </summary>
        /// <param name="action">同步内部事件对象</param>
        /// <returns></returns>
        public object AddInvoker(Action<SubscribeRecordKey, DataTable> action)
        {
            // Catch-up starts at once on the sub-worker's own task; the returned Guid is the
            // handle for RemoveInvoker.
            SubSyncRTWildWorker w = new SubSyncRTWildWorker(action, this);
            this.subWorkers.Add(w);
            w.Start();
            return w.ID;
        }

        /// <summary>
        /// 根据游标获取数据
        /// </summary>
        protected override bool OnWork()
        {
            double nextCursor = 0;
            DataTable data = RTConnectHelper.Instance.GetWildData(this.key, this.cursorValue, out nextCursor);
            // An unchanged cursor means no new rows, so nothing is raised, the same as when no
            // table comes back.
            if (data == null || this.cursorValue == nextCursor)
            {
                return false;
            }
            // Raising the event and moving the cursor both happen inside syncLock, so DoSyncInvoke
            // never attaches between the two steps.
            this.invoker?.Invoke(new Tuple<DataTable, double>(data, nextCursor));
            //更新读取数据
            this.cursorValue = nextCursor;

            return true;
        }
    }

    /// <summary>
    /// 内部更新器对象
    /// </summary>
    class SubSyncRTWildWorker : SubSyncWorker
    {
        private Action<SubscribeRecordKey, DataTable> invoker;
        private SubscribeRTWildWorker parent;
        private ConcurrentQueue<Tuple<DataTable, double>> queue = new ConcurrentQueue<Tuple<DataTable, double>>();
        /// <summary>
        /// Column holding depth; the live phase filters rows by it.
        /// </summary>
        private string depthColumn = "md";
        
        /// <summary>
        /// 初始化同步接收器
        /// </summary>
        /// <param name="action">订阅接收完成之后的事件</param>
        /// <param name="parent">调用者</param>
        internal SubSyncRTWildWorker(Action<SubscribeRecordKey, DataTable> action, SubscribeWorker parent)
        {
            this.invoker = action;
            this.parent = parent as SubscribeRTWildWorker;
            // WITS0 records carry depth in DMEA, and other versions use md.
            depthColumn = this.parent.key.Version == WitsVersion.WITS0 ? "DMEA" : "md";
        }

        internal void Start()
        {
            // Runs two phases as in the curve worker: catch-up by direct fetch from this worker's
            // cursor, then draining tables pushed by the parent. A worker ahead of the parent but
            // not yet synchronized falls into the else branch and idles on its empty queue.
            this.task = Task.Factory.StartNew(() =>
            {
                while (!cts.IsCancellationRequested)
                {
                    //未同步至最新数据
                    if (this.cursorValue <= parent.cursorValue && !this.isSynchronized)
                    {
                        double nextCursor = 0;
                        // Catch-up tables are passed on unfiltered, starting from this worker's
                        // cursor, which is 0 for a new worker.
                        DataTable data = RTConnectHelper.Instance.GetWildData(this.parent.Key, this.cursorValue, out nextCursor);
                        if (data == null)
                        {
                            this.Idle();
                            continue;
                        }
                        this.invoker(parent.Key, data);
                        // The source supplies the next cursor, so this worker takes the same steps
                        // as the parent.
                        this.cursorValue = nextCursor;
                        if (this.cursorValue >= this.parent.cursorValue)
                        {
                            // DoSyncInvoke repeats the comparison under the lock, since the parent
                            // may advance in between.
                            this.DoSyncInvoke();
                        }
                    }
                    else
                    {
                        //进行实时数据更新
                        this.InvokeDatas();
                    }
                }
            }, this.cts.Token);
        }

        /// <summary>
        /// 空闲状态
        /// </summary>
        private void Idle()
        {
            // Fixed 100 ms wait when there is nothing to fetch or drain.
            Thread.Sleep(100);
        }

        /// <summary>
        /// 结束从其他同步器的信息获取
        /// </summary>
        internal override void Stop()
        {
            // Cancel ends the loop at its next check, and removing the handler stops new tables
            // from being queued.
            this.cts.Cancel();
            this.parent.invoker -= this.ReceiveData;
        }

        /// <summary>
        /// 再次同步至实时数据
        /// </summary>
        private void DoSyncInvoke()
        {
            bool lockTaken = false;
            try
            {
                //加锁
                parent.syncLock.Enter(ref lockTaken);

                // With the parent's lock held, OnWork cannot be between raising its event and
                // moving its cursor. The parent's next fetch therefore starts at or below this
                // cursor and no rows are missed; overlap is removed by ReceiveData or
                // CheckFirstData.
                if (this.cursorValue >= parent.cursorValue)
                {
                    this.parent.invoker += this.ReceiveData;
                    this.isSynchronized = true;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    parent.syncLock.Exit();
                }
            }
        }

        /// <summary>
        /// 更新队列中的数据至各个任务
        /// </summary>
        private void InvokeDatas()
        {
            // Unlike the curve worker, each pass handles one table, each in its own callback.
            if (this.queue.IsEmpty)
            {
                this.Idle();
                return;
            }
            Tuple<DataTable, double> data = null;
            if (!this.queue.TryDequeue(out data))
            {
                return;
            }

            // Rows below the cursor came in catch-up; only the first table after it holds any, later ones keep all rows.
            data = this.CheckFirstData(data, this.cursorValue);
           
            // A table whose rows all lie below the cursor is not passed on at all.
            if (data.Item1.Rows.Count == 0)
            {
                return;
            }

            try
            {
                // A subscriber exception is logged and the table dropped; the loop carries on.
                this.invoker(parent.Key, data.Item1);
            }
            catch (System.Exception e)
            {
                LogHelper.Instance.Error("批量更新实时曲线错误！", e);
            }
        }

        /// <summary>
        /// 检查第一个数据包是否与游标重叠
        /// </summary>
        /// <param name="data">第一个数据包</param>
        /// <param name="cursorValue">游标值</param>
        /// <returns></returns>
        Tuple<DataTable, double> CheckFirstData(Tuple<DataTable, double> data, double cursorValue)
        {
            // Clone copies only the schema, so rows are added back selectively, and the original
            // table, which every attached sub-worker receives, stays unchanged.
            Tuple<DataTable, double> d = new Tuple<DataTable, double>(data.Item1.Clone(), cursorValue);
            //重新加工数据
            foreach (DataRow row in data.Item1.Rows)
            {
                double depth;
                // Rows whose depth cell does not parse as a number are dropped, and a row exactly
                // at the cursor is kept; for example, a cursor of 1500 keeps depths 1500 and
                // 1500.5 and drops 1499.8.
                if (double.TryParse(System.Convert.ToString(row[depthColumn]), out depth) && depth >= cursorValue)
                {
                    d.Item1.ImportRow(row);
                }
            }
            return d;
        }

        /// <summary>
        /// 从订阅中接收数据
        /// </summary>
        /// <param name="data"></param>
        private void ReceiveData(Tuple<DataTable, double> data)
        {
            // Runs on the parent's polling thread. Tables whose next cursor is below this worker's
            // cursor were already covered in catch-up, and tables without the depth column cannot
            // be filtered, so both are ignored.
            if (data.Item2 < this.cursorValue || data.Item1 == null || !data.Item1.Columns.Contains(depthColumn))
            {
                return;
            }
            this.queue.Enqueue(data);
        }
    }
}
