using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DevExpress.XtraEditors;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataManager.UI;
using TGSProjectManage;
using Xunit;

namespace RTDataManager.Tests
{
    /// <summary>
    /// Opens receiving sessions the way the host does: through the dialog, or by AutoConnect on saved
    /// parameters.
    /// </summary>
    internal static class Sessions
    {
        public static ConnectParams Wits0(string well, int port, WitsRecordInfos layout = null)
        {
            return new ConnectParams
            {
                Version = WitsVersion.WITS0,
                WellCode = well,
                WellName = well,
                Wits0Info = new Wits0Params
                {
                    IP = IPAddress.Loopback,
                    Port = port,
                    IsServerMode = true,
                    SelectedInfos = new WitsRecordInfos(layout ?? Wits0RecordInfoConfig.Instance)
                }
            };
        }

        /// <summary>
        /// Saves the parameters under a new guid and connects them with AutoConnect; returns the
        /// session id.
        /// </summary>
        public static string Connect(TGSProject project, ConnectParams p, bool reload = true)
        {
            string guid = Save(project, p);
            return Connect(() => Assert.True(RTManager.Instance.AutoConnect(project, guid, reload)));
        }

        public static string Save(TGSProject project, ConnectParams p)
        {
            string guid = Guid.NewGuid().ToString();
            p.SaveData(project.getProjectPath(), guid);
            return guid;
        }

        /// <summary>
        /// The session id that the action connects.
        /// </summary>
        public static string Connect(Action connect)
        {
            string session = null;
            ServerConnect handler = s => session = s;
            RTManager.Instance.ServerConnectEvent += handler;
            try
            {
                connect();
            }
            finally
            {
                RTManager.Instance.ServerConnectEvent -= handler;
            }
            Assert.False(string.IsNullOrEmpty(session));
            return session;
        }

        /// <summary>
        /// Opens the attach dialog for a well as the host does; the keys offered at Start are
        /// collected as table.curve in selected.
        /// </summary>
        public static AttachRTDataDialog Open(TGSProject project, string well, List<string> selected, out Func<bool> result)
        {
            result = Ui.Begin(() => RTManager.Instance.AttachRTData(project, well, well, (k, r, g, f) =>
            {
                lock (selected)
                {
                    selected.Add(k.RTTable + "." + ((SubscribeFieldKey)k).RTCurve);
                }
            }, null, project.GetTemplateManager()));
            return Ui.Window<AttachRTDataDialog>();
        }

        /// <summary>
        /// Attaches a well to WITS0 on 127.0.0.1:port in server mode through the dialog, as a user
        /// would; returns the dialog.
        /// </summary>
        public static AttachRTDataDialog AttachWits0(TGSProject project, string well, int port, List<string> selected)
        {
            Func<bool> result;
            AttachRTDataDialog dlg = Open(project, well, selected, out result);
            Ui.Run(() =>
            {
                Control<ComboBoxEdit>(dlg, "versionEditor").SelectedIndex = 0;
                Control<ComboBoxEdit>(dlg, "serverEditor").Text = "127.0.0.1:" + port;
                Control<RadioGroup>(dlg, "wits0ModeGroup").EditValue = true;
                Control<SimpleButton>(dlg, "btnOK").PerformClick();
            });
            Assert.True(result());
            return dlg;
        }

        public static T Control<T>(AttachRTDataDialog dlg, string name)
        {
            return Priv.Get<T>(dlg, name);
        }
    }
}
