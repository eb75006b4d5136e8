/*
 * Provides the base for a polling subscription shared by several sub-workers. Start launches a
 * loop that, while at least one sub-worker exists, calls the subclass's OnWork under syncLock
 * every Interval milliseconds; OnWork fetches from cursorValue and advances it. Sub-workers keep
 * their own cursor and task, and take the same syncLock when they switch to live data. Stop
 * cancels and waits for the loop, then stops the sub-workers, while RemoveInvoker stops and
 * removes one by its ID.
 */
using RTDataContract.Contract;
using System.Threading;
using System.Threading.Tasks;
using TGS.Utility;

namespace RTDataManager.Worker
{
    /// <summary>
    /// 订阅数据接收对象体
    /// </summary>
    public abstract class SubscribeWorker
    {
        protected Task task;
        /// <summary>
        /// A mutable struct kept as a field: Enter and Exit must act on this stored instance, as
        /// sub-workers do through parent.syncLock, because a copy would be a separate lock.
        /// </summary>
        internal SpinLock syncLock;
        /// <summary>
        /// Start replaces it after a Stop, since a cancelled source cannot be reset.
        /// </summary>
        protected CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// 轮询间隔（毫秒）
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// 是否已经启动
        /// </summary>
        public bool IsStarted { get { return this.task != null; } }

        /// <summary>
        /// 是否包含自己的更新器
        /// </summary>
        public bool HasInvoker { get { return this.subWorkers.Count != 0; } }

        /// <summary>
        /// AddInvoker adds to it; the polling loop, Stop and RemoveInvoker read it.
        /// </summary>
        internal System.Collections.Generic.List<SubSyncWorker> subWorkers = new System.Collections.Generic.List<SubSyncWorker>();
        internal SubscribeRecordKey key;
        /// <summary>
        /// Depth up to which data has been fetched and raised; sub-workers compare their own cursor
        /// against it.
        /// </summary>
        internal double cursorValue;

        /// <summary>
        /// 初始化订阅接收数据类
        /// </summary>
        /// <param name="skey">订阅字段信息</param>
        public SubscribeWorker(SubscribeRecordKey skey)
        {
            this.key = skey;
            // Polls every 3 seconds by default.
            this.Interval = 3000;
        }

        /// <summary>
        /// 启动订阅信息
        /// </summary>
        public void Start()
        {
            // Lets a stopped worker start again with a fresh token.
            if (cts.IsCancellationRequested)
            {
                cts = new CancellationTokenSource();
            }

            // The loop reads the cts field at each check, so Stop's Cancel ends it after the
            // current sleep.
            this.task = Task.Factory.StartNew(() =>
            {
                while (!cts.IsCancellationRequested)
                {
                    // Nothing is fetched while no sub-worker is attached, so the cursor stays
                    // where it is.
                    if (this.subWorkers.Count > 0)
                    {
                        this.DoWork();
                    }
                    // The sleep follows every pass, including skipped ones, so Stop may wait up to
                    // one Interval.
                    Thread.Sleep(this.Interval);
                }
            });
        }

        /// <summary>
        /// 停止订阅任务
        /// </summary>
        public void Stop()
        {
            this.cts.Cancel();
            if (this.task != null)
            {
                // Waiting first means OnWork has finished before the sub-workers detach.
                this.task.Wait();
            }

            try
            {
                // An exception from one sub-worker's Stop skips the remaining ones and is logged.
                for (int index = 0; index < this.subWorkers.Count; index++)
                {
                    this.subWorkers[index].Stop();
                }
            }
            catch (System.Exception e)
            {
                LogHelper.Instance.Error(string.Format("停止\"{0}\"实时数据接收错误！", this.key.ToKey()), e);
            }
        }

        /// <summary>
        /// 启动一次操作
        /// </summary>
        private void DoWork()
        {
            bool lockTaken = false;
            try
            {
                //加锁
                syncLock.Enter(ref lockTaken);
                // The return value is not used; exceptions are logged and the next poll tries
                // again.
                this.OnWork();
            }
            catch (System.Exception e)
            {
                LogHelper.Instance.Error("实时数据更新失败！", e);
            }
            finally
            {
                if (lockTaken)
                {
                    syncLock.Exit();
                }
            }
        }

        /// <summary>
        /// 根据游标获取数据
        /// </summary>
        protected abstract bool OnWork();

        /// <summary>
        /// 移除更新对象
        /// </summary>
        /// <param name="id">更新对象ID</param>
        public void RemoveInvoker(object id)
        {
            try
            {
                // Only the first match is stopped and removed.
                for (int index = 0; index < this.subWorkers.Count; index++)
                {
                    // Compared by value, so an equal Guid matches as well as the instance
                    // AddInvoker returned.
                    if (Equals(this.subWorkers[index].ID, id))
                    {
                        this.subWorkers[index].Stop();
                        this.subWorkers.RemoveAt(index);
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                LogHelper.Instance.Error(string.Format("停止\"{0}\":\"{1}\"实时数据接收错误！", this.key.ToKey(), id), e);
            }
        }
    }

    /// <summary>
    /// 内部更新器对象
    /// </summary>
    abstract class SubSyncWorker
    {
        internal object ID { get; set; }

        internal Task task;

        /// <summary>
        /// Starts at 0, so a new sub-worker catches up from depth 0.
        /// </summary>
        internal double cursorValue;

        /// <summary>
        /// Set under the parent's lock once the sub-worker is attached to the parent's event; from
        /// then on it only drains its queue.
        /// </summary>
        internal bool isSynchronized;

        /// <summary>
        /// Each sub-worker has its own token, which its Stop cancels.
        /// </summary>
        internal CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// 初始化同步接收器
        /// </summary>
        internal SubSyncWorker()
        {
            // Boxed Guid; RemoveInvoker compares it by value.
            this.ID = System.Guid.NewGuid();
        }

        /// <summary>
        /// 结束从其他同步器的信息获取
        /// </summary>
        internal abstract void Stop();
    }
}
