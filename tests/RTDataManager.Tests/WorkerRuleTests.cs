/*
 * Unit tests for worker rules, mostly private ones reached by reflection. They cover resampling
 * onto a depth grid, dropping depths that do not advance, joining curve packets and trimming them
 * to a cursor, choosing resave items, and cleaning saved logins. Sub-workers are built through
 * their non-public constructor on top of a parent worker created from a subscribe key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataManager.UI;
using RTDataManager.Worker;
using TGS.DataInterface.DataModel;
using Xunit;

namespace RTDataManager.Tests
{
    public class WorkerRuleTests
    {
        /// <summary>
        /// Pins come as flat depth and value pairs, so (100.2, 1, 101.2, 2) becomes two tuples. An
        /// odd count would read past the end. The curve is changed in place and returned.
        /// </summary>
        private static Curve Resample(Curve curve, bool asc, params double[] pins)
        {
            List<Tuple<double, double>> list = new List<Tuple<double, double>>();
            for (int i = 0; i < pins.Length; i += 2)
            {
                list.Add(Tuple.Create(pins[i], pins[i + 1]));
            }
            Priv.CallStatic(typeof(ResaveRTDataMethods), "ResampleValues", curve, list, asc);
            return curve;
        }

        [Fact]
        public void ResampleSnapsToGridInterpolatesAndExtendsEitherWay()
        {
            // Interval 0.5 and a slope of 1 per unit of depth. The start snaps down to 100 and the
            // stop up to 101.5, with values following the line through both pins: 100 gives 0.8,
            // 100.5 gives 1.3, 101 gives 1.8 and 101.5 gives 2.3.
            Curve fresh = Resample(new Curve { Interval = 0.5 }, true, 100.2, 1, 101.2, 2);
            Assert.Equal(100, fresh.StartDepth);
            Assert.Equal(101.5, fresh.StopDepth);
            Assert.Equal(new[] { 0.8, 1.3, 1.8, 2.3 }, fresh.Data, new RoundedComparer());

            // The line from 20 at 100.5 to 50 at 102 has slope 20. It overwrites 100.5 and 101,
            // then extends the curve to 102, giving 1, 20, 30, 40, 50. The sample at 100 keeps its
            // old value.
            Curve right = Resample(new Curve { Interval = 0.5, StartDepth = 100, StopDepth = 101, Data = new[] { 1.0, 2, 3 } }, true, 100.5, 20, 102, 50);
            Assert.Equal(new[] { 1.0, 20, 30, 40, 50 }, right.Data);
            Assert.Equal(100, right.StartDepth);
            Assert.Equal(102, right.StopDepth);

            // The line from 10 at 99 to 40 at 100.5 fills 99 through 100.5 with 10, 20, 30, 40 and
            // moves the start down to 99. The sample at 101 keeps its old value of 3.
            Curve left = Resample(new Curve { Interval = 0.5, StartDepth = 100, StopDepth = 101, Data = new[] { 1.0, 2, 3 } }, true, 99, 10, 100.5, 40);
            Assert.Equal(new[] { 10.0, 20, 30, 40, 3 }, left.Data);
            Assert.Equal(99, left.StartDepth);
            Assert.Equal(101, left.StopDepth);

            // With a negative interval and asc false the grid runs downward, so 100.5 gets the
            // midpoint 2. The start stays at the larger depth.
            Curve down = Resample(new Curve { Interval = -0.5 }, false, 101, 1, 100, 3);
            Assert.Equal(new[] { 1.0, 2, 3 }, down.Data);
            Assert.Equal(101, down.StartDepth);
            Assert.Equal(100, down.StopDepth);
        }

        /// <summary>
        /// Values such as 0.8 come from floating-point arithmetic and are not exact, so they are
        /// compared within 1e-9. The constant hash leaves every decision to Equals.
        /// </summary>
        private class RoundedComparer : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-9; }
            public int GetHashCode(double obj) { return 0; }
        }

        [Fact]
        public void RepeatedAndBackwardDepthsAreDropped()
        {
            DataTable dt = new DataTable("t");
            dt.Columns.Add("md", typeof(double));
            foreach (double d in new[] { 99.0, 101, 101, 103, 102 })
            {
                dt.Rows.Add(d);
            }
            // The third argument is passed by reference, and Invoke writes its new value back into
            // args.
            object[] args = { dt, 0, 100.0 };
            DataTable kept = (DataTable)typeof(ResaveRTDataMethods).GetMethod("GetRepeatData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, args);
            // Only depths above the last kept one survive. 99 is below 100, the second 101
            // repeats, and 102 goes backward, so only 101 and 103 remain. The last depth becomes
            // 103.
            Assert.Equal(new[] { 101.0, 103 }, kept.Rows.Cast<DataRow>().Select(r => (double)r[0]));
            Assert.Equal(103.0, args[2]);
        }

        /// <summary>
        /// The parent worker is created from the key through a public constructor. The sub-worker
        /// is created through a non-public constructor taking null and the parent.
        /// </summary>
        private static object SubWorker(string worker, string sub, SubscribeRecordKey key)
        {
            Type w = typeof(SubscribeWorker).Assembly.GetType("RTDataManager.Worker." + worker);
            Type s = typeof(SubscribeWorker).Assembly.GetType("RTDataManager.Worker." + sub);
            object parent = Activator.CreateInstance(w, key);
            return Activator.CreateInstance(s, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { null, parent }, null);
        }

        private static RTCurveData Packet(double start, params double[] values)
        {
            // A packet has a step of 1, ends at start + count - 1, and has a single column.
            return new RTCurveData { StartDepth = start, EndDepth = start + values.Length - 1, Interval = 1, Dims = new[] { values.Length, 1 }, Values = values };
        }

        [Fact]
        public void CurvePacketsJoinOnSharedSampleAndTrimToCursor()
        {
            // The packets span 0–2, 2–4 and 4–5. They overlap at 2 and 4 with equal values, and
            // each shared sample appears once in the result, six values ending at 5.
            RTCurveData joined = (RTCurveData)Priv.CallStatic(typeof(SubscribeWorker).Assembly.GetType("RTDataManager.Worker.SubSyncRTCurveWorker"), "JoinDatas",
                new List<RTCurveData> { Packet(0, 1, 2, 3), Packet(2, 3, 4, 5), Packet(4, 5, 6) }, 8);
            Assert.Equal(new[] { 1.0, 2, 3, 4, 5, 6 }, joined.Values);
            Assert.Equal(new[] { 6, 1 }, joined.Dims);
            Assert.Equal(5, joined.EndDepth);
            Assert.Equal(1, joined.Interval);

            object sub = SubWorker("SubscribeRTCurveWorker", "SubSyncRTCurveWorker", new SubscribeFieldKey(WitsVersion.WITS0, "s", "w"));
            // With the cursor at 2, samples at depths 0 and 1 are cut. The values 3, 4, 5 remain,
            // starting at 2.
            RTCurveData trimmed = (RTCurveData)Priv.Call(sub, "CheckFirstData", Packet(0, 1, 2, 3, 4, 5), 2.0);
            Assert.Equal(new[] { 3.0, 4, 5 }, trimmed.Values);
            Assert.Equal(2, trimmed.StartDepth);
            Assert.Equal(3, trimmed.Dims[0]);
        }

        [Fact]
        public void RecordTablesAreTrimmedByTheirDepthColumn()
        {
            // WITS0 tables use DMEA as the depth column and WITSML 1.3 tables use md. Each version
            // is trimmed by its own column.
            foreach (Tuple<WitsVersion, string> v in new[] { Tuple.Create(WitsVersion.WITS0, "DMEA"), Tuple.Create(WitsVersion.WITSML_VER_1_3, "md") })
            {
                object sub = SubWorker("SubscribeRTWildWorker", "SubSyncRTWildWorker", new SubscribeRecordKey(v.Item1, "s", "w", "t", RTDataType.Well));
                DataTable dt = new DataTable("t");
                dt.Columns.Add(v.Item2, typeof(double));
                foreach (object d in new object[] { 10.0, 20.0, DBNull.Value, 30.0 })
                {
                    dt.Rows.Add(d);
                }
                // With the cursor at 20, the row at 10 and the row with a null depth are dropped.
                // The returned depth is 20, not the 30 that was passed in.
                Tuple<DataTable, double> trimmed = (Tuple<DataTable, double>)Priv.Call(sub, "CheckFirstData", Tuple.Create(dt, 30.0), 20.0);
                Assert.Equal(new[] { 20.0, 30 }, trimmed.Item1.Rows.Cast<DataRow>().Select(r => (double)r[0]));
                Assert.Equal(20.0, trimmed.Item2);
            }
        }

        [Fact]
        public void ResaveWorkerStopsRightAfterStart()
        {
            // The test passes only if Stop returns without error straight after Start.
            ResaveStaticDataWorker resave = new ResaveStaticDataWorker("none", new TGSProjectManage.TGSProject(Folders.Temp()));
            resave.Start();
            resave.Stop();
        }

        /// <summary>
        /// Resave items name this method by type and method name. It returns true only for target
        /// table T2.
        /// </summary>
        public static bool Handler(ResaveInfo info)
        {
            return info.TargetTable == "T2";
        }

        [Fact]
        public void ResaveItemsMatchByTypeAndTableAndLowestPriorityWins()
        {
            TypeResaveItem byTable = new TypeResaveItem { SourceType = RTDataType.WLogData, SourceTables = { "A" }, Priority = 5, TargetTable = "T1" };
            TypeResaveItem anyLog = new TypeResaveItem { SourceType = RTDataType.WLogData, Priority = 1, TargetTable = "T2", ResaveType = typeof(WorkerRuleTests).AssemblyQualifiedName, ResaveMethod = "Handler" };
            TypeResaveItem survey = new TypeResaveItem { SourceType = RTDataType.Well, TargetTable = "T3", ResaveType = "No.Such.Type", ResaveMethod = "Handler" };
            RTResaveConfig config = new RTResaveConfig { ResaveItems = { byTable, anyLog, survey } };
            Func<RTDataType, string, AbstractResaveItem> find = (t, n) => config.FindResaveItem(new ResaveSurpportParam { RecordInfo = new WitsRecordInfo { DataType = t, Name = n } });

            // A lower Priority wins. anyLog (priority 1) beats byTable (priority 5) even though
            // byTable names table A, until byTable drops to 0.
            Assert.Same(anyLog, find(RTDataType.WLogData, "A"));
            byTable.Priority = 0;
            Assert.Same(byTable, find(RTDataType.WLogData, "A"));
            // Table B matches only the item with no table list. A type with no item at all gives
            // null.
            Assert.Same(anyLog, find(RTDataType.WLogData, "B"));
            Assert.Same(survey, find(RTDataType.Well, "A"));
            Assert.Null(find(RTDataType.fracData, "A"));

            // The true result means the handler saw the item's own target table, T2. A type name
            // that cannot be resolved makes ResaveData return false instead of throwing.
            Assert.True(anyLog.ResaveData(new ResaveInfo()));
            Assert.False(survey.ResaveData(new ResaveInfo()));
            // In the default configuration, log data and well data map to these two resave
            // methods.
            Assert.Equal(new[] { "ResampleTimeLog", "ResampleTimeTrajectory" }, new[] { RTDataType.WLogData, RTDataType.Well }
                .Select(t => RTResaveConfig.Instance.FindResaveItem(new ResaveSurpportParam { RecordInfo = new WitsRecordInfo { DataType = t } }).ResaveMethod));
        }

        [Fact]
        public void SavedLoginsDropRecordsWithoutUrl()
        {
            Ui.Run(SaveLogins);
        }

        private static void SaveLogins()
        {
            string user = "nourl" + Guid.NewGuid().ToString("N");
            RtDataRecordList list = RtDataRecordConfig.Instance;
            // The first record has an empty URL and the second has a URL.
            list.ImportFilters.Add(new RtDataRecord(-1, "", user, "p"));
            list.ImportFilters.Add(new RtDataRecord(1, "http://store", user + "b", "p"));
            list.SaveAllData();
            // SaveAllData removes records without a URL from the in-memory list as well as from
            // the file.
            Assert.DoesNotContain(list.ImportFilters, r => r.User == user);
            string saved = File.ReadAllText(RtDataRecordConfig.CONFIG_PATH);
            // The second user name begins with the first, so the check includes the closing quote
            // to match the first name exactly.
            Assert.DoesNotContain(user + "\"", saved);
            Assert.Contains(user + "b", saved);
            // A negative version number such as -3 comes out as VersionNo 0.
            Assert.Equal(0, new RtDataRecord(-3, "u", "x", "p").VersionNo);
        }
    }
}
