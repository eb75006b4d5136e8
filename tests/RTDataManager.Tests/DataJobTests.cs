/*
 * Exercises RTManager's data side and the resave worker over live sessions. It covers curve and
 * record subscriptions that catch up and then follow a WITS0 feed, lookups of tables, columns and
 * records, and key-range reads. It also covers deleting tables and columns from saved parameters,
 * survey stations recomputed from a trajectory record, per-field resample cursors, and a WITSML
 * curve that takes its depth from another log by time. Each test builds a temp project. The WITS0
 * tests connect a session on a free port, send frames, and poll with Ui.Wait until the effect
 * appears, because receiving and re-saving run in the background.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataContract.Witsml;
using RTDataManager.Worker;
using TGS.DataInterface.DataModel;
using TGS.DataInterface.DataModel.Entity;
using TGSProjectManage;
using Xunit;

namespace RTDataManager.Tests
{
    public class DataJobTests
    {
        /// <summary>
        /// Connects a WITS0 session for the well on a fresh port and returns its id; edit, when
        /// given, changes the parameters before they are used.
        /// </summary>
        private static string Wits0Session(TGSProject project, string well, out int port, Action<ConnectParams> edit = null)
        {
            port = Wits0.FreePort();
            ConnectParams p = Sessions.Wits0(well, port);
            edit?.Invoke(p);
            return Sessions.Connect(project, p, false);
        }

        private static TGSColumnIndex Col(string well, string table, string name)
        {
            return new TGSColumnIndex { WellName = well, TableName = table, Name = name, NameAlias = name };
        }

        [Fact]
        public void CurveSubscribersCatchUpFromZeroThenFollowLiveFeed()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port;
            string session = Wits0Session(project, "J8", out port);
            Wits0.Send(port, Wits0.Frame(110, 1000, 113, 10), Wits0.Frame(110, 1002, 113, 14));
            SubscribeFieldKey key = new SubscribeFieldKey(WitsVersion.WITS0, session, "J8") { RTTable = "WITS01", RTCurve = "ROPA" };
            Dictionary<double, double> first = new Dictionary<double, double>(), late = new Dictionary<double, double>();
            // Points are keyed by depth, so a point delivered twice overwrites itself, which lets
            // the two collections be compared for equality.
            Action<Dictionary<double, double>, RTCurveData> collect = (d, c) =>
            {
                lock (d)
                {
                    for (int i = 0; i < c.Dims[0]; i++)
                    {
                        d[c.StartDepth + i * c.Interval] = c.Values[i];
                    }
                }
            };

            object id1 = RTManager.Instance.SubscribeRTCurve(key, (k, c) => collect(first, c));
            Ui.Wait(() => first.ContainsKey(1002));
            Wits0.Send(port, Wits0.Frame(110, 1004, 113, 18));
            Ui.Wait(() => first.ContainsKey(1004));
            // The second subscriber starts after 1004 is already held, yet it must still catch up
            // from the start of the curve.
            object id2 = RTManager.Instance.SubscribeRTCurve(key, (k, c) => collect(late, c));
            Ui.Wait(() => late.ContainsKey(1004));

            // Frames at 1000, 1002 and 1004 carry 10, 14 and 18; at a step of 1 the gaps are
            // filled linearly, giving 12 at 1001 and 16 at 1003.
            Assert.Equal(new[] { 10.0, 12, 14, 16, 18 }, first.OrderBy(p => p.Key).Select(p => p.Value));
            Assert.Equal(first, late);
            // A caller may hand back an equal Guid rather than the returned instance.
            RTManager.Instance.RemoveSubscribe(key, (Guid)id1);
            RTManager.Instance.RemoveSubscribe(key, id2);
            Wits0.Send(port, Wits0.Frame(110, 1006, 113, 22));
            // The wait gives any subscriber still registered time to be handed the frame at 1006;
            // after removal, neither may receive it.
            System.Threading.Thread.Sleep(4000);
            Assert.False(first.ContainsKey(1006) || late.ContainsKey(1006));
        }

        [Fact]
        public void RecordSubscriberGetsNewRowsUntilRemoved()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port;
            string session = Wits0Session(project, "J9", out port);
            SubscribeRecordKey key = new SubscribeRecordKey(WitsVersion.WITS0, session, "J9", "WITS07", RTDataType.Well);
            List<double> first = new List<double>(), late = new List<double>();
            Func<List<double>, Action<SubscribeRecordKey, DataTable>> collect = d => (k, t) =>
            {
                lock (d)
                {
                    // Each delivered table adds its DMEA values, so the list records every row
                    // handed over, repeats included.
                    d.AddRange(t.Rows.Cast<DataRow>().Select(r => (double)r["DMEA"]));
                }
            };
            object id1 = RTManager.Instance.SubscribeRTTrajectory(key, collect(first));
            Wits0.Send(port, Wits0.Frame(708, 1000, 713, 2, 715, 100));
            Ui.Wait(() => first.Contains(1000));
            // Sent right after the shared poll, so the late subscriber catches up past it.
            Wits0.Send(port, Wits0.Frame(708, 1030, 713, 5, 715, 102), Wits0.Frame(708, 1060, 713, 6, 715, 103));
            object id2 = RTManager.Instance.SubscribeRTTrajectory(key, collect(late));
            Ui.Wait(() => first.Contains(1060) && late.Contains(1060));
            RTManager.Instance.RemoveSubscribe(key, id1);
            RTManager.Instance.RemoveSubscribe(key, id2);
            Wits0.Send(port, Wits0.Frame(708, 1090, 713, 7, 715, 104));
            System.Threading.Thread.Sleep(4000);

            // Only the row at a subscriber's cursor may come again, where its catch-up meets the live feed.
            foreach (List<double> d in new[] { first, late })
            {
                // Where keeps the first value and each value that differs from the one before it,
                // so 1000, 1030, 1030, 1060 passes, while a missing or reordered row fails.
                Assert.Equal(new[] { 1000.0, 1030, 1060 }, d.Where((v, i) => i == 0 || v != d[i - 1]));
            }
        }

        [Fact]
        public void AttachedTablesAndColumnsAreLookedUp()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port;
            // The second record is not received, so GetAllTablesByWell lists only WITS01, while
            // the selected-record lookups below still see WITS07 and its columns.
            string session = Wits0Session(project, "J10", out port, p => p.Wits0Info.SelectedInfos.Infos[1].IsNeedReceive = false);

            Assert.Equal("J10", RTManager.Instance.GetSessionParam(session).WellCode);
            Assert.Contains("WITS01", RTManager.Instance.GetAllTables().Keys);
            Assert.Equal(new[] { "WITS01" }, RTManager.Instance.GetAllTablesByWell("J10").Keys);
            Assert.Equal(new[] { "WITS01", "WITS07" }, RTManager.Instance.GetWellCodeTables("J10").Select(t => t.TableName));
            Assert.Contains(RTManager.Instance.GetTablesFromName("WITS07"), t => t.WellName == "J10");
            Assert.Equal("DMEA", RTManager.Instance.GetRecordInfo(session, "WITS01").MainField);
            // An unknown record gives null, and an unknown table gives an empty column list.
            Assert.Null(RTManager.Instance.GetRecordInfo(session, "WITS99"));
            Assert.Equal(new[] { "DMEA", "SINC", "SAZC" }, RTManager.Instance.GetTableCols(new TGSTableIndex { WellName = "J10", TableName = "WITS07" }).Select(c => c.Name));
            Assert.Empty(RTManager.Instance.GetTableCols(new TGSTableIndex { WellName = "J10", TableName = "WITS99" }));
        }

        [Fact]
        public void DynamicDataIsReadByKeyRange()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port;
            Wits0Session(project, "J11", out port);
            Wits0.Send(port, Wits0.Frame(110, 1000, 113, 10), Wits0.Frame(110, 1001, 113, 11), Wits0.Frame(110, 1002, 113, 12));
            TGSColumnIndex rop = Col("J11", "WITS01", "ROPA");
            Ui.Wait(() => RTManager.Instance.GetDynamicDataTable(rop)?.Rows.Count == 3);

            List<double> times = new List<double>(), vals = new List<double>();
            // The range starts between rows, so 1000 is left out and 1001 and 1002 are returned
            // with their ROPA values.
            Assert.True(RTManager.Instance.GetDynamicData(rop, times, vals, 1000.5, 1002));
            Assert.Equal(new[] { 1001.0, 1002 }, times);
            Assert.Equal(new[] { 11.0, 12 }, vals);

            times.Clear();
            vals.Clear();
            // With ROPA also given as the key column, the range applies to ROPA's own values: only
            // 11 lies within 10.5 to 11.5, and times still receives that row's index, 1001.
            Assert.True(RTManager.Instance.GetDynamicData(rop, rop, times, vals, 10.5, 11.5));
            Assert.Equal(new[] { 1001.0 }, times);
            Assert.Equal(new[] { 11.0 }, vals);

            // The table at a key carries the index column DMEA ahead of the requested column.
            Assert.Equal(new[] { "DMEA", "ROPA" }, RTManager.Instance.GetDynamicDataTable(rop, 1001).Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.False(RTManager.Instance.GetDynamicData(Col("J11", "WITS99", "ROPA"), times, vals));
        }

        [Fact]
        public void TablesAndColumnsAreDeletedFromSavedParameters()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port = Wits0.FreePort();
            string guid = Sessions.Save(project, Sessions.Wits0("J12", port));
            Sessions.Connect(() => RTManager.Instance.AutoConnect(project, guid, false));

            // Deleting a column keeps its record and the other columns; deleting a table drops the
            // whole record from the saved parameters.
            RTManager.Instance.DeleteTableCol(project.getProjectPath(), "J12", guid, "WITS01", "ROPA");
            RTManager.Instance.DeleteTable(project.getProjectPath(), "J12", guid, "WITS07");

            List<WitsRecordInfo> saved = ConnectParams.GetConnectParams(project.getProjectPath(), guid).Wits0Info.SelectedInfos.Infos;
            Assert.Equal(new[] { "WITS01" }, saved.Select(r => r.Name));
            Assert.Null(saved[0]["ROPA"]);
            Assert.NotNull(saved[0]["WOBA"]);
            // Connecting the guid again must give a session whose record also lacks ROPA.
            Assert.Null(RTManager.Instance.GetRecordInfo(Sessions.Connect(() => RTManager.Instance.AutoConnect(project, guid, false)), "WITS01")["ROPA"]);

            // The same deletions must work on saved parameters that were never connected.
            string other = Sessions.Save(project, Sessions.Wits0("J12-not-connected", port));
            RTManager.Instance.DeleteTable(project.getProjectPath(), "J12-not-connected", other, "WITS01");
            Assert.Equal(new[] { "WITS07" }, ConnectParams.GetConnectParams(project.getProjectPath(), other).Wits0Info.SelectedInfos.Infos.Select(r => r.Name));
        }

        [Fact]
        public void SurveyRecordIsResavedAsRecomputedStations()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            // A survey header, and a scenario that makes it the wellbore's default, are added
            // before connecting, with SurveyHeaderId naming the same header.
            project.addEntityList(new List<SurveyHeader> { new SurveyHeader { survey_header_id = "SH13", wellbore_id = "J13" } });
            project.addEntityList(new List<SurveyScenario> { new SurveyScenario { wellbore_id = "J13", def_survey_header_id = "SH13" } });
            int port = Wits0.FreePort();
            ConnectParams p = Sessions.Wits0("J13", port);
            p.SurveyHeaderId = "SH13";
            Sessions.Connect(project, p);

            Wits0.Send(port, Wits0.Frame(708, 0, 713, 0, 715, 30), Wits0.Frame(708, 30, 713, 3, 715, 30));
            Ui.Wait(() => project.getEntityList<SurveyStation>().Count == 2);
            // The station at 30 is sent again along with one at 60; the later check of depths 0,
            // 30 and 60 shows the repeat is not stored twice.
            Wits0.Send(port, Wits0.Frame(708, 30, 713, 3, 715, 30), Wits0.Frame(708, 60, 713, 6, 715, 30));
            Ui.Wait(() => project.getEntityList<SurveyStation>().Count == 3);

            // A new project object on the same path reads the stations back, so they must have
            // been saved and not only held in memory.
            List<SurveyStation> stations = new TGSProject(project.getProjectPath()).getEntityList<SurveyStation>().OrderBy(s => s.MD).ToList();
            Assert.Equal(new[] { 0.0, 30, 60 }, stations.Select(s => s.MD));
            Assert.Equal(new[] { 1, 0, 0 }, stations.Select(s => s.station_type));
            Assert.Equal(0, stations[0].TVD, 6);
            // Minimum curvature from 0 to 3 degrees over 30 m along azimuth 30.
            double dl = 3 * Math.PI / 180;
            // With a dogleg of 3 degrees (0.05236 rad), the ratio factor 2/dl times tan(dl/2) is
            // about 1.00023. Half of 30 m times sin 3 degrees times that factor gives a horizontal
            // step of about 0.7852, so NS is about 0.6800 and TVD about 29.986.
            double step = 15 * Math.Sin(dl) * (2 / dl * Math.Tan(dl / 2));
            Assert.Equal(step * Math.Cos(Math.PI / 6), stations[1].NS, 6);
            Assert.Equal(15 * (1 + Math.Cos(dl)) * (2 / dl * Math.Tan(dl / 2)), stations[1].TVD, 6);
            // The second interval also turns 3 degrees over 30 m at constant azimuth, so the
            // station at 60 expects a dogleg severity of 3.
            Assert.Equal(3, stations[2].DLS, 6);
        }

        [Fact]
        public void EachSampleFieldIsResampledFromItsOwnCursor()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port;
            string session = Wits0Session(project, "J14", out port);
            // Five frames at 1000 to 1004 are sent; the wait is on WOBA, whose values run from 50
            // to 54.
            Wits0.Send(port, Enumerable.Range(0, 5).Select(i => Wits0.Frame(110, 1000 + i, 113, 10 + i, 117, 50 + i)).ToArray());
            Ui.Wait(() => RTManager.Instance.GetDynamicDataTable(Col("J14", "WITS01", "WOBA"))?.Rows.Count == 5);
            ICurveList curves = project.getWellDataCurve("J14", "TGS_T_C_Curves");
            foreach (string name in new[] { "ROPA", "WOBA" })
            {
                // Empty ROPA and WOBA curves at interval 1 are created in the target table before
                // resampling.
                ICurve curve = curves.newCurve();
                curve.setCurveName(name);
                curve.setInterval(1);
                curves.setCurveData(curve, true);
            }
            // ROPA was re-saved up to 1002 before; WOBA, newly sampled, starts from the beginning.
            ResaveInfo info = new ResaveInfo { SessionID = session, WellCode = "J14", Version = WitsVersion.WITS0, Project = project, TargetTable = "TGS_T_C_Curves",
                RecordInfo = RTManager.Instance.GetRecordInfo(session, "WITS01"), LastCursor = new Dictionary<string, double> { { "ROPA", 1002 } } };

            // Resampling WOBA from its start fills all five values and moves its cursor to the
            // last index, 1004.
            Assert.True(ResaveRTDataMethods.ResampleTimeLog(info));
            Assert.Equal(new[] { 50.0, 51, 52, 53, 54 }, curves.getCurve("WOBA").getData(0));
            Assert.Equal(1004, info.LastCursor["WOBA"]);
        }

        [Fact]
        public void CurveTakesDepthFromAnotherTableByTime()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            string store = Folders.Store();
            // Writes a file store with two logs indexed by TIME, Time carrying DEPTH and Mud
            // carrying FLOW, each filled from the rows given.
            Action<string, string> logs = (timeRows, mudRows) => File.WriteAllText(Path.Combine(store, "logs.xml"), "<logs>" +
                "<log uidWell=\"W1\" uidWellbore=\"B1\" uid=\"L1\"><name>Time</name><indexType>date time</indexType><indexCurve>TIME</indexCurve>" +
                "<logCurveInfo><mnemonic>TIME</mnemonic></logCurveInfo><logCurveInfo><mnemonic>DEPTH</mnemonic></logCurveInfo><logData>" + timeRows + "</logData></log>" +
                "<log uidWell=\"W1\" uidWellbore=\"B1\" uid=\"L2\"><name>Mud</name><indexType>date time</indexType><indexCurve>TIME</indexCurve>" +
                "<logCurveInfo><mnemonic>TIME</mnemonic></logCurveInfo><logCurveInfo><mnemonic>FLOW</mnemonic></logCurveInfo><logData>" + mudRows + "</logData></log></logs>");
            // Three times 10 seconds apart, with depths 500, 501 and 503 and flows 30, 32 and 36.
            logs("<data>2026-12-14T01:00:00,500</data><data>2026-12-14T01:00:10,501</data><data>2026-12-14T01:00:20,503</data>",
                "<data>2026-12-14T01:00:00,30</data><data>2026-12-14T01:00:10,32</data><data>2026-12-14T01:00:20,36</data>");
            // The records come from the store client, as in the dialog, so the sample interval is the one it hands.
            WitsmlObjWrapper client = WitsmlObjWrapper.CreateObjWrapper(WitsVersion.WITSML_VER_1_3);
            client.ServiceWraper = new WitsmlServiceWrapper();
            client.ServiceWraper.Init(store, "u", "p");
            List<WitsRecordInfo> infos = client.GetLogInfos("W1", "B1", "");
            infos.ForEach(r => { r.IsNeedReceive = true; r.Fields.ForEach(f => f.IsNeedReceive = true); });
            WitsRecordInfo time = infos[0];
            WitsRecordInfo mud = infos[1];
            // Mud's depth comes from the Time table: FLOW takes Time's DEPTH at the same time, and
            // FLOW is resampled.
            mud.DepthTable = "Time";
            mud["FLOW"].RelyField = "DEPTH";
            mud.Resample.SampleFields.Add("FLOW");
            ConnectParams p = new ConnectParams { Version = WitsVersion.WITSML_VER_1_3, WellCode = "J13b", WellName = "J13b" };
            p.WitsmlInfo = new WitsmlParams { ServiceUrl = store, UidWell = "W1", UidWellBore = "B1" };
            p.WitsmlInfo.SelectedInfos.Infos.AddRange(new[] { mud, time });
            // The host stand-in logs each curve it is told has changed.
            StringWriter log = new StringWriter();
            // Console.Error is swapped for a synchronized writer so that lines logged in the
            // background can be read under its lock; the finally block puts the original back.
            TextWriter stderr = Console.Error, logged = TextWriter.Synchronized(log);
            Console.SetError(logged);
            Sessions.Connect(project, p);
            ICurveList curves = project.getWellDataCurve("J13b", "TGS_T_C_Curves");

            try
            {
                // The flows map to depths 500, 501 and 503; at a step of 1 that gives four
                // samples, with 502 getting 34, halfway between 32 and 36.
                Ui.Wait(() => curves.getCurve("FLOW")?.getData(0)?.Length == 4);
                Ui.Wait(() => { lock (logged) { return log.ToString().Contains("curve changed: FLOW"); } });
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Equal(new[] { 30.0, 32, 34, 36 }, curves.getCurve("FLOW").getData(0));

            // A fourth row adds depth 505 with flow 40, so 504 is interpolated to 38 and the curve
            // grows to six values ending at 505.
            logs("<data>2026-12-14T01:00:00,500</data><data>2026-12-14T01:00:10,501</data><data>2026-12-14T01:00:20,503</data><data>2026-12-14T01:00:30,505</data>",
                "<data>2026-12-14T01:00:00,30</data><data>2026-12-14T01:00:10,32</data><data>2026-12-14T01:00:20,36</data><data>2026-12-14T01:00:30,40</data>");
            Ui.Wait(() => curves.getCurve("FLOW").getData(0).Length == 6);
            Assert.Equal(new[] { 30.0, 32, 34, 36, 38, 40 }, curves.getCurve("FLOW").getData(0));
            Assert.Equal(505, curves.getCurve("FLOW").getStopDepth());
        }
    }
}
