/*
 * Streams real-time curve packets to several subscribers that share one polling fetch. The parent
 * worker is driven by the base class's timer loop: it fetches the packet starting at its cursor,
 * raises its event and moves the cursor to the packet's EndDepth. Each sub-worker added through
 * AddInvoker first catches up on its own task, fetching from its own cursor until it reaches the
 * parent's cursor. It then attaches to the parent's event under the parent's lock. From then on it
 * merges queued live packets into one callback per batch, trimming the first packet at its cursor
 * and dropping the boundary point each later packet shares with the one before it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RTDataContract.Contract;
using TGS.Utility;

using System;
using RTDataManager.Connect;

namespace RTDataManager.Worker
{
    /// <summary>
    /// 订阅数据接收对象体
    /// </summary>
    class SubscribeRTCurveWorker : SubscribeWorker
    {
        /// <summary>
        /// An event, so sub-workers attaching and detaching at the same moment change it atomically.
        /// </summary>
        internal event Action<RTCurveData> invoker;
        /// <summary>
        /// Null when the record key given to the constructor is not a SubscribeFieldKey, because
        /// the cast uses as.
        /// </summary>
        internal SubscribeFieldKey Key { get { return this.key as SubscribeFieldKey; } }

        /// <summary>
        /// 初始化订阅接收数据类
        /// </summary>
        /// <param name="skey">订阅字段信息</param>
        public SubscribeRTCurveWorker(SubscribeRecordKey skey)
            : base(skey)
        {
        }

        /// <summary>
        /// 根据游标获取数据
        /// </summary>
        protected override bool OnWork()
        {
            // Runs inside the base class's syncLock, so a sub-worker attaching in DoSyncInvoke
            // never falls between raising the event and advancing the cursor.
            RTCurveData cd = RTConnectHelper.Instance.GetRTCurve(this.Key, this.cursorValue);
            if (cd == null)
            {
                // The cursor stays put, so the next poll asks for the same depth again.
                return false;
            }
            // Both raising the event and advancing the cursor happen under the lock, so the next
            // fetch starts at this packet's EndDepth.
            this.invoker?.Invoke(cd);
            //更新读取数据
            this.cursorValue = cd.EndDepth;
            
            return true;
        }

        /// <summary>
        /// 增加一个更新对象
        /// </summary>
        /// <param name="action">同步内部事件对象</param>
        /// <returns></returns>
        public object AddInvoker(Action<SubscribeFieldKey, RTCurveData> action)
        {
            // The sub-worker starts catching up at once on its own task; the returned Guid is the
            // handle RemoveInvoker expects.
            SubSyncRTCurveWorker w = new SubSyncRTCurveWorker(action, this);
            this.subWorkers.Add(w);
            w.Start();
            return w.ID;
        }
    }

    /// <summary>
    /// 内部更新器对象
    /// </summary>
    class SubSyncRTCurveWorker : SubSyncWorker
    {
        /// <summary>
        /// Subscriber callback, given the parent's key with every packet in both the catch-up and
        /// live phases.
        /// </summary>
        private Action<SubscribeFieldKey, RTCurveData> invoker;
        private SubscribeRTCurveWorker parent;
        /// <summary>
        /// Filled by ReceiveData on the parent's polling thread and drained by InvokeDatas on this
        /// worker's task.
        /// </summary>
        private ConcurrentQueue<RTCurveData> queue = new ConcurrentQueue<RTCurveData>();

        /// <summary>
        /// 初始化同步接收器
        /// </summary>
        /// <param name="action">订阅接收完成之后的事件</param>
        /// <param name="parent">调用者</param>
        internal SubSyncRTCurveWorker(Action<SubscribeFieldKey, RTCurveData> action, SubscribeWorker parent)
        {
            this.invoker = action;
            this.parent = parent as SubscribeRTCurveWorker;
        }

        internal void Start()
        {
            // The loop has two phases: catch-up, which fetches directly by this worker's cursor,
            // and live, which drains packets pushed by the parent. A worker ahead of the parent
            // but not yet synchronized takes the else branch, finds its queue empty and idles
            // until the parent catches up.
            this.task = Task.Factory.StartNew(() =>
            {
                while (!cts.IsCancellationRequested)
                {
                    //未同步至最新数据
                    if (this.cursorValue <= parent.cursorValue && !this.isSynchronized)
                    {
                        // Catch-up reads from the same source as the parent, starting from this
                        // worker's own cursor, which is 0 for a new worker.
                        RTCurveData cd = RTConnectHelper.Instance.GetRTCurve(this.parent.Key, this.cursorValue);
                        if(cd == null)
                        {
                            // No packet yet, so wait 100 ms and retry instead of spinning.
                            this.Idle();
                            continue;
                        }
                        this.invoker(parent.Key, cd);
                        // Moving to EndDepth makes the next request start where this packet ended,
                        // as the parent does.
                        this.cursorValue = cd.EndDepth;
                        if(this.cursorValue >= this.parent.cursorValue)
                        {
                            // DoSyncInvoke repeats the comparison under the lock; if the parent
                            // has moved on meanwhile, catch-up simply continues.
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
            // Fixed 100 ms back-off, used in both phases when there is nothing to do.
            Thread.Sleep(100);
        }

        /// <summary>
        /// 结束从其他同步器的信息获取
        /// </summary>
        internal override void Stop()
        {
            // Cancelling ends the loop at its next check, and detaching stops the parent from
            // queuing more packets; removing a handler that was never attached does nothing.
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

                // With the parent's syncLock held, OnWork cannot be between fetching and
                // advancing. The parent's next fetch therefore starts at or below this cursor and
                // no packet is skipped; any overlap is dropped by ReceiveData or trimmed by
                // CheckFirstData.
                if (this.cursorValue >= parent.cursorValue)
                {
                    this.parent.invoker += this.ReceiveData;
                    // From here on the loop stays in the live branch.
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
            // Idling on an empty queue also covers a worker that is ahead of the parent but not
            // yet synchronized.
            if (this.queue.IsEmpty)
            {
                this.Idle();
                return;
            }
            RTCurveData cd = null;
            int totalNums = 0;
            List<RTCurveData> datas = new List<RTCurveData>(100);
            // At most 1000 packets are merged into one callback per pass.
            for (int i = 0; i < 1000; i++)
            {
                if (!this.queue.TryDequeue(out cd))
                {
                    break;
                }
                // Sums value counts before any trimming; JoinDatas sizes its result from this
                // total.
                totalNums += cd.Values.Length;
                datas.Add(cd);
            }
            // Reached only if the queue emptied between the IsEmpty check and the first
            // TryDequeue.
            if(datas.Count == 0)
            {
                LogHelper.Instance.Warn("无法从队列中获取数据！");
                return;
            }

            //第一次更新的数据进行重新加工
            if(datas[0].StartDepth < this.cursorValue)
            {
                // The first packet may overlap depths already delivered, so it is cut to start at
                // the cursor.
                datas[0] = this.CheckFirstData(datas[0], this.cursorValue);
            }

            if (datas.Count == 1)
            {
                // A single packet is passed on unchanged, skipping the copy in JoinDatas.
                this.invoker(parent.Key, datas[0]);
                return;
            }

            try
            {
                // Several packets become one callback; if joining or the callback throws, the
                // error is logged and the already dequeued batch is lost.
                cd = JoinDatas(datas, totalNums);
                this.invoker(parent.Key, cd);
            }
            catch (System.Exception e)
            {
                LogHelper.Instance.Error("批量更新实时曲线错误！", e);
            }
        }

        /// <summary>
        /// 检查第一个数据包是否与游标重叠
        /// </summary>
        /// <param name="data"></param>
        /// <param name="checkValue"></param>
        /// <returns></returns>
        RTCurveData CheckFirstData(RTCurveData data, double checkValue)
        {
            LogHelper.Instance.Debug(string.Format("Start:{0}, End: {1}, Cursor: {2}", data.StartDepth, data.EndDepth, checkValue));
            // Builds a new packet covering the cursor up to EndDepth and leaves the input packet
            // unchanged.
            RTCurveData exactlyData = new RTCurveData();
            exactlyData.StartDepth = checkValue;
            exactlyData.EndDepth = data.EndDepth;
            exactlyData.Interval = data.Interval;
            exactlyData.Dims = (System.Int32[])data.Dims.Clone();
            // Number of depth points to drop, rounded to absorb floating-point error; for example
            // StartDepth 100, Interval 0.5 and cursor 101 give offset 2.
            int offset = (int)System.Math.Round((checkValue - data.StartDepth) / data.Interval);
            // Dims[0] holds the point count, so it shrinks by the dropped points.
            exactlyData.Dims[0] = data.Dims[0] - offset;
            // Each point takes OnePtNums values. With 2 values per point the example drops 4
            // values, so 20 become 16; BlockCopy counts in bytes and copies the last 16 doubles,
            // starting at byte 32 of the source.
            int valuesOffset = offset * data.OnePtNums();
            exactlyData.Values = new double[data.Values.Length - valuesOffset];
            //从后至前进行拷贝
            System.Buffer.BlockCopy(data.Values, System.Buffer.ByteLength(data.Values) - System.Buffer.ByteLength(exactlyData.Values), exactlyData.Values, 0, System.Buffer.ByteLength(exactlyData.Values));
            return exactlyData;
        }

        /// <summary>
        /// Concatenates consecutive packets into one. Each later packet was requested from the
        /// previous packet's EndDepth, so its first point is treated as a repeat and skipped.
        /// </summary>
        private static RTCurveData JoinDatas(List<RTCurveData> datas, int totalNum)
        {
            LogHelper.Instance.Debug(string.Format("Join: {0}, Start: {1}, End: {2}", datas.Count, datas[0].StartDepth, datas[0].EndDepth));
            RTCurveData data = new RTCurveData();
            data.StartDepth = datas[0].StartDepth;
            data.EndDepth = datas[datas.Count - 1].EndDepth;
            data.Interval = datas[0].Interval;
            // Values per depth point, the product of every dimension after the first.
            int onePtNums = 1;
            int len;
            for (int i = 1; i < datas[0].Dims.Length; i++)
            {
                onePtNums *= datas[0].Dims[i];
            }
            // Example: three packets with Dims [5, 2] give onePtNums 2 and totalNum 30; dropping
            // one point from each of the two later packets leaves 26 values.
            data.Values = new double[totalNum - onePtNums * (datas.Count - 1)];
            int offset = 0;
            // The first packet is copied whole, including its first point.
            System.Array.Copy(datas[0].Values, 0, data.Values, offset, datas[0].Values.Length);
            offset = datas[0].Values.Length;
            for (int i = 1; i < datas.Count; i++)
            {
                len = datas[i].Values.Length - onePtNums;
                System.Array.Copy(datas[i].Values, onePtNums, data.Values, offset, len);
                offset += len;
                LogHelper.Instance.Debug(string.Format("Join Start: {0}, End: {1}", datas[i].StartDepth, datas[i].EndDepth));
            }
            // The other dimensions come from the first packet; Dims[0] becomes the joined point
            // count, 13 in the example.
            data.Dims = (System.Int32[])datas[0].Dims.Clone();
            data.Dims[0] = data.Values.Length / onePtNums;
            return data;
        }

        /// <summary>
        /// 从订阅中接收数据
        /// </summary>
        /// <param name="data"></param>
        private void ReceiveData(RTCurveData data)
        {
            // Runs on the parent's polling thread inside its lock; packets that end below this
            // worker's cursor were already covered in catch-up and are ignored.
            if (data.EndDepth < this.cursorValue)
            {
                return;
            }
            this.queue.Enqueue(data);
        }
    }
}
