/*
 * Drives the attach dialog against a WITSML store built on disk by Folders.Store. The steps
 * covered are login, choosing a well and wellbore, reading the curve tree, and reusing remembered
 * logins. One test calls ImportCurve directly without the dialog. Every test but that one goes
 * through Login, which fills the named controls and clicks the login button. Each test reads its
 * outcome from the returned result function. Each test uses its own well name, so rows in the
 * shared RTManager.Instance tables stay apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataManager.UI;
using TGS.DataInterface.DataModel;
using TGSProjectManage;
using Xunit;

namespace RTDataManager.Tests
{
    public class WitsmlJobTests
    {
        /// <summary>
        /// Opens the dialog for a well, chooses WITSML 1.3, types the store and logs in.
        /// </summary>
        private static AttachRTDataDialog Login(TGSProject project, string well, string store, string user, string password, out Func<bool> result, List<string> selected = null)
        {
            // When no list is passed, the selected names go into a throwaway list.
            AttachRTDataDialog dlg = Sessions.Open(project, well, selected ?? new List<string>(), out result);
            Ui.Run(() =>
            {
                // The version is chosen before the store and credentials. The login-memory test
                // shows that the remembered users change with the version.
                Sessions.Control<ComboBoxEdit>(dlg, "versionEditor").SelectedIndex = 2;
                Sessions.Control<ComboBoxEdit>(dlg, "serverEditor").Text = store;
                Sessions.Control<ComboBoxEdit>(dlg, "userEditror").Text = user;
                Sessions.Control<ComboBoxEdit>(dlg, "passwordEditor").Text = password;
                Sessions.Control<SimpleButton>(dlg, "btnLogin").PerformClick();
            });
            return dlg;
        }

        [Fact]
        public void AttachWitsmlStoreListsWellsLogsAndReceivesCheckedCurves()
        {
            // Each "|"-separated row gives a timestamp, a depth and a value. The same rows are
            // passed again when the logs are rewritten later in the test.
            string timeRows = "2026-12-14T12:30:00,1000,5|2026-12-14T13:30:10,1010,6";
            string store = Folders.Store(timeRows: timeRows);
            TGSProject project = new TGSProject(Folders.Temp());
            List<string> selected = new List<string>();
            Func<bool> result;
            AttachRTDataDialog dlg = Login(project, "J2", store, "u", "p", out result, selected);
            TreeList tree = Sessions.Control<TreeList>(dlg, "curveTree");
            Ui.Run(() =>
            {
                // The store holds one well, W1. Picking it and then the first wellbore fills the
                // tree with the Time, Drilling and Survey records.
                ComboBoxEdit well = Sessions.Control<ComboBoxEdit>(dlg, "uidEditor");
                Assert.Equal(new object[] { "W1" }, well.Properties.Items.ToArray());
                well.SelectedIndex = 0;
                Sessions.Control<ComboBoxEdit>(dlg, "uidWellboreEditor").SelectedIndex = 0;
                Assert.Equal(new[] { "Time", "Drilling", "Survey" }, tree.Nodes.Select(n => n.GetValue("col_name")));
                TreeListNode drilling = tree.Nodes[1];
                // Drilling and all three of its curves come checked, and the units shown are the
                // store's own.
                Assert.True(drilling.Checked);
                Assert.Equal(new[] { true, true, true }, drilling.Nodes.Select(n => n.Checked));
                Assert.Equal(new[] { "m", "m/h", "kN" }, drilling.Nodes.Select(n => n.GetValue("col_unitRt")));
                // The start depth of 1000 may sit on the record node or on its first curve, so
                // either place is accepted.
                Assert.Equal("1000", drilling.GetValue("col_strat") ?? drilling.Nodes[0].GetValue("col_strat"));
                // The second curve of the Time log starts unchecked. Its start and end columns
                // show the first and last timestamps, formatted with a space between date and
                // time.
                Assert.False(tree.Nodes[0].Nodes[1].Checked);
                Assert.Equal(new object[] { "2026-12-14 12:30:00", "2026-12-14 13:30:10" }, new[] { "col_strat", "col_end" }.Select(c => tree.Nodes[0].Nodes[1].GetValue(c)));
                Sessions.Control<SimpleButton>(dlg, "btnOK").PerformClick();
            });
            Assert.True(result());

            // Checked curves are reported as "record.curve". The DEPT index curve is left out even
            // though its record is checked.
            Assert.Contains("Drilling.ROP", selected);
            Assert.Contains("Survey.incl", selected);
            Assert.DoesNotContain("Drilling.DEPT", selected);
            // New rows written to the store after the attach must reach the live table. Polling
            // for three ROP rows shows that the session keeps reading the log.
            Folders.WriteLogs(store, "1000,10,50|1002,12,52|1004,14,54", timeRows);
            TGSColumnIndex rop = new TGSColumnIndex { WellName = "J2", TableName = "Drilling", Name = "ROP" };
            Ui.Wait(() => RTManager.Instance.GetDynamicDataTable(rop)?.Rows.Count == 3);
        }

        [Fact]
        public void WrongStoreFailsLoginWithMessage()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            Func<bool> result;
            // The store path is a folder that was never created, so the login cannot succeed.
            AttachRTDataDialog dlg = Login(project, "J2b", Path.Combine(Folders.Temp(), "missing"), "u", "p", out result);
            Assert.Contains("登录失败", Ui.TakeMessages());
            Ui.Run(() =>
            {
                // After the failure the login button is back to its initial caption and can be
                // tried again.
                Assert.Equal("登录", Sessions.Control<SimpleButton>(dlg, "btnLogin").Text);
                Sessions.Control<SimpleButton>(dlg, "btnCancel").PerformClick();
            });
            Assert.False(result());
        }

        [Fact]
        public void SuccessfulLoginIsRememberedForTheVersion()
        {
            string store = Folders.Store();
            // A fresh user name keeps the file check from matching records left by earlier runs.
            string user = "user" + Guid.NewGuid().ToString("N");
            TGSProject project = new TGSProject(Folders.Temp());
            Func<bool> first, second;
            AttachRTDataDialog dlg = Login(project, "J3a", store, user, "secret", out first);
            Ui.Run(() => Sessions.Control<SimpleButton>(dlg, "btnCancel").PerformClick());
            Assert.False(first());
            // The login is remembered even though the dialog was cancelled. The user name is
            // written to the config file, but the password is not stored as plain text.
            string saved = Ui.Run(() => File.ReadAllText(RtDataRecordConfig.CONFIG_PATH));
            Assert.Contains(user, saved);
            Assert.DoesNotContain("secret", saved);

            // A different well still sees the remembered login, so records are not kept per well.
            dlg = Sessions.Open(project, "J3b", new List<string>(), out second);
            Ui.Run(() =>
            {
                Sessions.Control<ComboBoxEdit>(dlg, "versionEditor").SelectedIndex = 2;
                ComboBoxEdit server = Sessions.Control<ComboBoxEdit>(dlg, "serverEditor");
                ComboBoxEdit users = Sessions.Control<ComboBoxEdit>(dlg, "userEditror");
                server.SelectedIndex = server.Properties.Items.IndexOf(store);
                users.SelectedIndex = users.Properties.Items.IndexOf(user);
                // Picking the saved store and user refills the password with its original text.
                Assert.Equal("secret", Sessions.Control<ComboBoxEdit>(dlg, "passwordEditor").Text);
                Sessions.Control<ComboBoxEdit>(dlg, "versionEditor").SelectedIndex = 1;
                // Switching to another version drops the user from the list, so remembered logins
                // are kept per version.
                Assert.DoesNotContain(user, users.Properties.Items);
                Sessions.Control<SimpleButton>(dlg, "btnCancel").PerformClick();
            });
            Assert.False(second());
        }

        [Fact]
        public void ImportCurveLoadsWholeLogIntoSession()
        {
            string store = Folders.Store();
            TGSProject project = new TGSProject(Folders.Temp());
            // Time is the main and dynamic field, and ROP depends on DEPT. Only ROP is marked for
            // resampling.
            WitsRecordInfo time = new WitsRecordInfo { Name = "Time", MainField = "TIME", DynamicField = "TIME", IsNeedReceive = true };
            foreach (string m in new[] { "TIME", "DEPT", "ROP" })
            {
                time.Fields.Add(new FieldInfo { Name = m, SourceName = m, IsNeedReceive = true });
            }
            time["ROP"].RelyField = "DEPT";
            time.Resample.SampleFields.Add("ROP");
            ConnectParams p = new ConnectParams { Version = WitsVersion.Version_140, WellCode = "J7", WellName = "J7" };
            p.WitsmlInfo = new WitsmlParams { ServiceUrl = store, UidWell = "W1", UidWellBore = "B1" };
            p.WitsmlInfo.SelectedInfos.Infos.Add(time);
            ImportRtDataInfo info = new ImportRtDataInfo { ConnectParams = p, IsResample = true };
            List<string> selected = new List<string>();

            // The callback gets one key per subscribed field. The cast to SubscribeFieldKey gives
            // its RTCurve name.
            Assert.True(RTManager.Instance.ImportCurve(project, info, (k, r, g, f) => selected.Add(((SubscribeFieldKey)k).RTCurve), project.GetTemplateManager()));

            // TIME, the record's main field, is not reported. DEPT and ROP are reported in field
            // order.
            Assert.Equal(new[] { "DEPT", "ROP" }, selected);
            Assert.NotNull(project.getWellDataCurve("J7", "TGS_T_C_Curves").getCurve("ROP"));
            // ImportCurve sets TabConnectParamsGuid and saves the parameters under the project
            // path. Reading them back shows that the record's range was widened to 1 through 3.
            WitsRecordInfo saved = ConnectParams.GetConnectParams(project.getProjectPath(), info.TabConnectParamsGuid).WitsmlInfo.SelectedInfos.Infos[0];
            Assert.Equal(1, saved.MinValue);
            Assert.Equal(3, saved.MaxValue);
            TGSColumnIndex rop = new TGSColumnIndex { WellName = "J7", TableName = "Time", Name = "ROP" };
            // The whole stored log is loaded into the session table at once.
            Assert.Equal(new object[] { 5.0, 6.0, 7.0 }, RTManager.Instance.GetDynamicDataTable(rop).Rows.Cast<System.Data.DataRow>().Select(r => r["ROP"]));
        }
    }
}
