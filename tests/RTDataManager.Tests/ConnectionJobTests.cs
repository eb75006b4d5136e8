/*
 * Drives RTManager's connection paths end to end against the receiver process: auto-connecting
 * saved parameters with and without reload, a connect that cannot reach its source, restoring an
 * attached session into the dialog, and restarting a killed receiver. RTManager.Instance and the
 * receiver are shared by all tests, so each connect test uses its own well code and a free port.
 * Success is shown by data: WITS0 frames sent to the port must appear in the project's ROPA curve,
 * or, after stopping, sending must fail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataManager.Connect;
using RTDataManager.UI;
using TGS.DataInterface.DataModel;
using TGSProjectManage;
using Xunit;

namespace RTDataManager.Tests
{
    public class ConnectionJobTests
    {
        [Fact]
        public void AutoConnectReconnectsSavedParametersInEveryForm()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port = Wits0.FreePort();
            string guid = Sessions.Save(project, Sessions.Wits0("J6", port));

            Ui.Answer = System.Windows.Forms.DialogResult.OK;
            string session = Sessions.Connect(() => Assert.True(Ui.Run(() => RTManager.Instance.AutoConnect(project, guid))));
            Assert.Contains("J6", Ui.TakeMessages());
            Assert.Equal("J6", RTManager.Instance.GetSessionParam(session).WellCode);

            // Connecting the same saved guid again, first without reload and then through
            // AutoAllConnect, must give back the first session id, because the receiver's Connect
            // reuses a session whose well code, version and address match.
            Assert.Equal(session, Sessions.Connect(() => Assert.True(RTManager.Instance.AutoConnect(project, guid, false))));
            Assert.Equal(session, Sessions.Connect(() => Assert.True(RTManager.Instance.AutoAllConnect(project, new List<string> { guid }, true))));
            // Both frames must reach the project's ROPA curve, which shows the session still
            // re-saves after three connects.
            Wits0.Send(port, Wits0.Frame(110, 1000, 113, 10), Wits0.Frame(110, 1001, 113, 11));
            Ui.Wait(() => project.getWellDataCurve("J6", "TGS_T_C_Curves").getCurve("ROPA")?.getData(0)?.Length == 2);
        }

        [Fact]
        public void ReloadAfterConnectWithoutReloadStartsResave()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port = Wits0.FreePort();
            string guid = Sessions.Save(project, Sessions.Wits0("J6b", port));
            Sessions.Connect(() => Assert.True(RTManager.Instance.AutoConnect(project, guid, false)));
            // This call asks for reload on a session that the first call opened without it; the
            // curve check below passes only if re-saving starts here.
            Sessions.Connect(() => Assert.True(RTManager.Instance.AutoConnect(project, guid, true)));
            Wits0.Send(port, Wits0.Frame(110, 1000, 113, 10), Wits0.Frame(110, 1001, 113, 11));
            Ui.Wait(() => project.getWellDataCurve("J6b", "TGS_T_C_Curves").getCurve("ROPA")?.getData(0)?.Length == 2);
        }

        [Fact]
        public void FailedAutoConnectKeepsAndAnnouncesNoSession()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            ConnectParams p = Sessions.Wits0("J6c", Wits0.FreePort());
            // Client mode on a free port has no listener to reach, so the receiver cannot start
            // the session.
            p.Wits0Info.IsServerMode = false;
            string guid = Sessions.Save(project, p);
            List<string> announced = new List<string>();
            ServerConnect handler = s => announced.Add(s);
            RTManager.Instance.ServerConnectEvent += handler;
            // On failure AutoConnect waits on a modal box, so it runs through Ui.Begin while the
            // test finds that box among the open forms and closes it with OK.
            Func<bool> result = Ui.Begin(() => RTManager.Instance.AutoConnect(project, guid, true));
            Form box = null;
            Ui.Wait(() => (box = Ui.Run(() => Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Modal))) != null);
            Ui.Run(() => box.DialogResult = DialogResult.OK);
            Assert.False(result());
            // The handler is removed before asserting because RTManager.Instance outlives this
            // test.
            RTManager.Instance.ServerConnectEvent -= handler;
            Assert.Empty(announced);
            Assert.Empty(RTManager.Instance.GetAllTablesByWell("J6c"));
        }

        [Fact]
        public void ReopenedDialogRestoresAutoConnectedAttachment()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port = Wits0.FreePort();
            Sessions.Connect(project, Sessions.Wits0("J5", port));

            Func<bool> result;
            AttachRTDataDialog dlg = Sessions.Open(project, "J5", new List<string>(), out result);
            Ui.Run(() =>
            {
                // The dialog must restore the attached session: the version, the loopback address
                // with the port, server mode, both records, and Stop enabled with OK disabled.
                Assert.Equal("WITS0", Sessions.Control<ComboBoxEdit>(dlg, "versionEditor").EditValue);
                Assert.Equal("127.0.0.1:" + port, Sessions.Control<ComboBoxEdit>(dlg, "serverEditor").EditValue);
                Assert.Equal(true, Sessions.Control<RadioGroup>(dlg, "wits0ModeGroup").EditValue);
                Assert.Equal(new[] { "WITS01", "WITS07" }, Sessions.Control<TreeList>(dlg, "curveTree").Nodes.Select(n => n.GetValue("col_name")));
                Assert.True(Sessions.Control<SimpleButton>(dlg, "btn_stop").Enabled);
                Assert.False(Sessions.Control<SimpleButton>(dlg, "btnOK").Enabled);
                Sessions.Control<SimpleButton>(dlg, "btn_stop").PerformClick();
                Sessions.Control<SimpleButton>(dlg, "btnCancel").PerformClick();
            });
            Assert.False(result());
            // After Stop the port no longer accepts connections, so a new send must throw.
            Assert.ThrowsAny<System.Net.Sockets.SocketException>(() => Wits0.Send(port, Wits0.Frame(110, 1000)));
        }

        [Fact]
        public void ReceiverIsRestartedByReset()
        {
            IPCNetRemotingClient client = RTConnectHelper.Instance;
            Assert.NotNull(client.GetServerObject());
            // Once every receiver process is gone, calls through the old proxy must fail, and
            // Reset must start exactly one new receiver that the same client reaches.
            foreach (int pid in ReceiverPids())
            {
                System.Diagnostics.Process.GetProcessById(pid).Kill();
            }
            Ui.Wait(() => ReceiverPids().Count == 0);
            Assert.ThrowsAny<Exception>(() => client.GetServerObject().StopServer("none"));

            Assert.True(RTConnectHelper.Reset());
            client.GetServerObject().StopServer("none");
            Assert.Single(ReceiverPids());
        }

        private static List<int> ReceiverPids()
        {
            // Process ids are the numeric /proc directories; a process that exits during the scan
            // makes reading its cmdline throw, and it is skipped.
            return System.IO.Directory.GetDirectories("/proc").Select(d => System.IO.Path.GetFileName(d)).Where(n => n.All(char.IsDigit))
                .Where(n => { try { return System.IO.File.ReadAllText("/proc/" + n + "/cmdline").Contains("RTReceiveServer.exe"); } catch (Exception) { return false; } })
                .Select(int.Parse).ToList();
        }
    }
}
