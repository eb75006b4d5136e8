/*
 * End-to-end tests of the WITS0 attach path. A dialog listens on a free port and records which
 * curves it offers. Frames sent to that port are saved as depth curves in the project. The tests
 * also check that stopping the session closes the listener.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using DevExpress.XtraEditors;
using RTDataManager.UI;
using TGS.DataInterface.DataModel;
using TGSProjectManage;
using Xunit;

namespace RTDataManager.Tests
{
    public class Wits0JobTests
    {
        /// <summary>
        /// This is the well-data curve list that receives the received depth curves. The WITSML
        /// import test checks the same name.
        /// </summary>
        private const string CURVES = "TGS_T_C_Curves";

        [Fact]
        public void AttachWits0ByDialogReceivesFramesAndResavesDepthCurves()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port = Wits0.FreePort();
            List<string> selected = new List<string>();

            // AttachWits0 fills selected with the names it subscribes, in "record.mnemonic" form.
            AttachRTDataDialog dlg = Sessions.AttachWits0(project, "J1", port, selected);

            Assert.False(string.IsNullOrEmpty(dlg.SessionID));
            // ROPA and SINC come from different records, and both are subscribed.
            Assert.Contains("WITS01.ROPA", selected);
            Assert.Contains("WITS07.SINC", selected);
            // DMEA is the column the worker tests treat as the WITS0 depth. It and TIME must stay
            // out of the subscribed list.
            Assert.DoesNotContain("WITS01.DMEA", selected);
            Assert.DoesNotContain("WITS01.TIME", selected);
            ICurveList curves = project.getWellDataCurve("J1", CURVES);
            Assert.NotNull(curves.getCurve("ROPA"));

            // The expected 10, 12, 14 from depth 1000 shows that the two frames end up on one
            // curve, with the missing middle sample interpolated between them.
            Wits0.Send(port, Wits0.Frame(110, 1000, 113, 10), Wits0.Frame(110, 1002, 113, 14));
            // Receiving runs in the background, so the check only passes once the curve holds
            // three samples.
            Ui.Wait(() => curves.getCurve("ROPA").getData(0)?.Length == 3);
            Assert.Equal(new[] { 10.0, 12.0, 14.0 }, curves.getCurve("ROPA").getData(0));
            Assert.Equal(1000, curves.getCurve("ROPA").getStartDepth());
        }

        [Fact]
        public void StopButtonEndsReceiving()
        {
            TGSProject project = new TGSProject(Folders.Temp());
            int port = Wits0.FreePort();
            Sessions.AttachWits0(project, "J4", port, new List<string>());

            // Reopening the well that already has a running session yields a dialog whose stop
            // button is live. The result function reports how that dialog closed.
            System.Func<bool> reopened;
            AttachRTDataDialog dlg = Sessions.Open(project, "J4", new List<string>(), out reopened);
            Ui.Run(() =>
            {
                Assert.True(Sessions.Control<SimpleButton>(dlg, "btn_stop").Enabled);
                Sessions.Control<SimpleButton>(dlg, "btn_stop").PerformClick();
                // Stopping re-enables OK. Cancelling afterwards makes the result false.
                Assert.True(Sessions.Control<SimpleButton>(dlg, "btnOK").Enabled);
                Sessions.Control<SimpleButton>(dlg, "btnCancel").PerformClick();
            });
            Assert.False(reopened());
            // After the stop, nothing listens on the port any more, so the send fails with
            // SocketException.
            Assert.Throws<SocketException>(() => Wits0.Send(port, Wits0.Frame(110, 1000)));
        }
    }
}
