/*
 * Runs every test window on one background STA thread with a message loop, and marshals test code
 * onto it synchronously or asynchronously. A timer on that thread answers each message box with
 * Answer and keeps its text, which TakeMessages returns and clears. Priv reaches private fields
 * and methods by reflection, Wits0 sends framed WITS0 text to a local TCP port, and Folders writes
 * temporary project folders and a small WITSML file store. Test parallelization is off, so the
 * shared UI thread, Messages and Answer see one test at a time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using RTDataManager.Worker;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RTDataManager.Tests
{
    /// <summary>
    /// One UI thread for every window of the tests; message boxes on it are answered and recorded.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Created on the UI thread, so Invoke and BeginInvoke through it run code on that thread.
        /// </summary>
        private static readonly Control _marshal;
        public static readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Result given to every message box the timer finds.
        /// </summary>
        public static DialogResult Answer = DialogResult.OK;

        static Ui()
        {
            // The runner's AppDomain base folder lacks the trailing separator a host's has, and the
            // module appends "Config\RTData\..." to it.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain, null);
            if (!setup.ApplicationBase.EndsWith("/"))
            {
                setup.ApplicationBase += "/";
            }
            // Under Mono, unloading this AppDomain waits until its thread-pool jobs end, and a worker in a remoting call
            // can swallow the abort and loop on, so the runner hung after the last test: every worker is stopped first.
            AppDomain.CurrentDomain.DomainUnload += (s, e) =>
            {
                // The private worker dictionaries are read at unload time, so workers started by
                // any test are stopped.
                foreach (SubscribeWorker w in Priv.Get<ConcurrentDictionary<string, SubscribeWorker>>(RTManager.Instance, "workers").Values)
                {
                    w.Stop();
                }
                foreach (ResaveStaticDataWorker w in Priv.Get<Dictionary<string, ResaveStaticDataWorker>>(RTManager.Instance, "_connResave").Values)
                {
                    w.Stop();
                }
            };
            // Set only after the marshal control exists, so the static constructor never returns
            // with _marshal null.
            ManualResetEvent ready = new ManualResetEvent(false);
            Control marshal = null;
            Thread t = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                // The timer also fires while a modal dialog or message box runs its own loop on
                // this thread, which is how boxes shown in the middle of a call get answered.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (XtraMessageBox box in Application.OpenForms.OfType<XtraMessageBox>().ToList())
                    {
                        lock (Messages)
                        {
                            // The text of the box's child named "message" is recorded before the
                            // box is closed by setting its DialogResult.
                            Messages.Add(box.Controls["message"].Text);
                        }
                        box.DialogResult = Answer;
                    }
                };
                timer.Start();
                ready.Set();
                // Application.Run with no form keeps pumping messages for the life of the process.
                Application.Run();
            }) { IsBackground = true };
            // WinForms controls need a single-threaded apartment.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            ready.WaitOne();
            _marshal = marshal;
        }

        public static T Run<T>(Func<T> f)
        {
            // Blocks the test thread until f finishes on the UI thread; its exception surfaces in
            // the caller.
            return (T)_marshal.Invoke(f);
        }

        public static void Run(Action a)
        {
            _marshal.Invoke(a);
        }

        /// <summary>
        /// Starts a call that shows a modal window; its result is read from the returned handle.
        /// </summary>
        public static Func<T> Begin<T>(Func<T> f)
        {
            // Returns at once, so the test thread can drive a modal window that keeps this call
            // from finishing.
            IAsyncResult r = _marshal.BeginInvoke(f);
            return () =>
            {
                // After 30 seconds every modal form is cancelled so EndInvoke can return, and the
                // test fails with whatever messages were recorded.
                if (!r.AsyncWaitHandle.WaitOne(30000))
                {
                    Run(() => Application.OpenForms.OfType<Form>().Where(w => w.Modal).ToList().ForEach(w => w.DialogResult = DialogResult.Cancel));
                    Assert.True(false, "the window did not close: " + TakeMessages());
                }
                return (T)_marshal.EndInvoke(r);
            };
        }

        public static string TakeMessages()
        {
            // Waits three timer periods so boxes still open get answered and recorded first.
            Thread.Sleep(300);
            lock (Messages)
            {
                string all = string.Join("\n", Messages);
                Messages.Clear();
                return all;
            }
        }

        /// <summary>
        /// The open window of a type, waiting for it to show.
        /// </summary>
        public static T Window<T>() where T : Form
        {
            T form = null;
            // Polls on the UI thread for the most recently opened visible form of type T.
            Wait(() => (form = Run(() => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible))) != null);
            return form;
        }

        public static void Wait(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                // The deadline is checked before each 100 ms sleep, so a false condition fails
                // after about the given seconds.
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(100);
            }
        }
    }

    internal static class Priv
    {
        private const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static T Get<T>(object o, string name)
        {
            // Only fields visible on the runtime type are found; a missing name gives a null
            // FieldInfo and a NullReferenceException.
            return (T)o.GetType().GetField(name, ALL).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return Invoke(o.GetType(), o, name, args);
        }

        public static object CallStatic(Type t, string name, params object[] args)
        {
            return Invoke(t, null, name, args);
        }

        private static object Invoke(Type t, object o, string name, object[] args)
        {
            // The first method with that name and argument count is taken; argument types are not
            // compared.
            MethodInfo m = t.GetMethods(ALL).First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try
            {
                return m.Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the method's own exception so asserts and tests see it rather than the
                // reflection wrapper.
                throw e.InnerException;
            }
        }
    }

    /// <summary>
    /// A WITS0 source: frames of item code and value lines sent over loopback TCP.
    /// </summary>
    internal static class Wits0
    {
        public static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released for the
            // caller to bind.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static string Frame(params object[] codesAndValues)
        {
            // Frame(108, 1500.5) gives "&&\r\n01081500.5\r\n!!\r\n": each code is padded to four
            // digits and followed by its value.
            StringBuilder sb = new StringBuilder("&&\r\n");
            for (int i = 0; i < codesAndValues.Length; i += 2)
            {
                sb.AppendFormat("{0:0000}{1}\r\n", codesAndValues[i], codesAndValues[i + 1]);
            }
            return sb.Append("!!\r\n").ToString();
        }

        public static void Send(int port, params string[] frames)
        {
            using (TcpClient c = new TcpClient())
            {
                c.Connect(IPAddress.Loopback, port);
                // All frames go out as one ASCII write on a single connection.
                byte[] data = Encoding.ASCII.GetBytes(string.Concat(frames));
                c.GetStream().Write(data, 0, data.Length);
                // The pause keeps the connection open long enough for the receiver to read before
                // it is closed.
                Thread.Sleep(300);
            }
        }
    }

    internal static class Folders
    {
        public static string Temp()
        {
            // A new GUID per call gives each caller its own empty folder.
            string dir = Path.Combine(Path.GetTempPath(), "rtdm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A WITSML file store with well W1, wellbore B1, a growing depth log "Drilling" (DEPT,
        /// ROP, WOB), a finished time log "Time" (TIME, DEPT, ROP) and a trajectory "Survey".
        /// </summary>
        public static string Store(string drillingRows = "1000,10,50|1002,12,52", string timeRows = "1,1000,5|2,1010,6|3,1020,7")
        {
            string dir = Temp();
            File.WriteAllText(Path.Combine(dir, "wells.xml"), "<wells><well uid=\"W1\"><name>Well 1</name></well></wells>");
            File.WriteAllText(Path.Combine(dir, "wellbores.xml"), "<wellbores><wellbore uidWell=\"W1\" uid=\"B1\"><name>Main</name></wellbore></wellbores>");
            WriteLogs(dir, drillingRows, timeRows);
            File.WriteAllText(Path.Combine(dir, "trajectorys.xml"), "<trajectorys><trajectory uidWell=\"W1\" uidWellbore=\"B1\" uid=\"T1\"><name>Survey</name>" +
                "<trajectoryStation><md uom=\"m\">500</md><incl uom=\"dega\">1</incl><azi uom=\"dega\">30</azi></trajectoryStation>" +
                "<trajectoryStation><md uom=\"m\">530</md><incl uom=\"dega\">3</incl><azi uom=\"dega\">35</azi></trajectoryStation></trajectory></trajectorys>");
            return dir;
        }

        public static void WriteLogs(string dir, string drillingRows, string timeRows)
        {
            // "1000,10,50|1002,12,52" becomes "<data>1000,10,50</data><data>1002,12,52</data>".
            Func<string, string> data = rows => string.Concat(rows.Split('|').Select(r => "<data>" + r + "</data>"));
            Func<string, string, string> curve = (m, u) => "<logCurveInfo><mnemonic>" + m + "</mnemonic><unit>" + u + "</unit></logCurveInfo>";
            File.WriteAllText(Path.Combine(dir, "logs.xml"), "<logs>" +
                "<log uidWell=\"W1\" uidWellbore=\"B1\" uid=\"L1\"><name>Drilling</name><indexType>measured depth</indexType><indexCurve>DEPT</indexCurve><objectGrowing>true</objectGrowing>" +
                curve("DEPT", "m") + curve("ROP", "m/h") + curve("WOB", "kN") + "<logData>" + data(drillingRows) + "</logData></log>" +
                "<log uidWell=\"W1\" uidWellbore=\"B1\" uid=\"L2\"><name>Time</name><indexType>date time</indexType><indexCurve>TIME</indexCurve><objectGrowing>false</objectGrowing>" +
                curve("TIME", "s") + curve("DEPT", "m") + curve("ROP", "m/h") + "<logData>" + data(timeRows) + "</logData></log></logs>");
        }
    }
}
