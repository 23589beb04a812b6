using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorleRio;
using Xunit;

// The program keeps one database, one outbox and one settings store at fixed places, as on the device,
// so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SolneLor.Tests
{
    /// <summary>
    /// Base of every test class. The program keeps its state in statics, its settings, one database
    /// and the outbox files, so each test starts from what the program's first start on a fresh
    /// handheld leaves (TestEnv.Reset), and what it started is stopped after it (TestEnv.CleanUp).
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected TestBase()
        {
            TestEnv.Reset();
        }

        public virtual void Dispose()
        {
            TestEnv.CleanUp();
        }
    }

    /// <summary>
    /// What the tests share: the program's own start-up (the splash creates the database and imports
    /// the inbox lists), the reset to it before each test, and the dispatch server stand-in on a free
    /// port of 127.0.0.1.
    /// </summary>
    static class TestEnv
    {
        public const string Inbox = @"\program files\solnelor\inbox\";
        static readonly FieldInfo settingsList = typeof(BaseAppSettings).GetField("_list", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly string[] routeTables = { "stops", "orders", "items", "details", "cube", "images", "returns", "billitems" };
        static readonly string[] envVars = { "SOLNELOR_GPS_TRACK", "SOLNELOR_BT_DEVICES" };
        static readonly List<Action> stops = new List<Action>();
        static Hashtable userSettings, provisionSettings;
        static string[] envValues;

        /// <summary>The checkout's root folder (the one holding src/ and stubs/).</summary>
        public static string RepoRoot
        {
            get
            {
                string dir = Path.GetDirectoryName(typeof(TestEnv).Assembly.Location);
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>
        /// Runs the program's splash once per test run, as FrmMain_Load does at start, over the settings
        /// and with no database of a fresh handheld (none saved by the driver, provisioning as shipped),
        /// whatever an earlier run left in the settings files; what it leaves is what Reset goes back to.
        /// </summary>
        public static void Start()
        {
            if (userSettings != null)
                return;
            Directory.CreateDirectory("/My Documents");
            File.Delete("/My Documents/Alderex.sdf");       // what an earlier run or the program left
            Directory.CreateDirectory("/my documents/my pictures");
            Process.Start("ln", "-sfn \"/my documents/my pictures\" \"/My Documents/My Pictures\"").WaitForExit();     // one folder, as on the device
            Directory.CreateDirectory(Inbox);
            Restore(UserAppSettings.Default, new Hashtable());
            Restore(ProvisionSettings.Default, (Hashtable)settingsList.GetValue(new ProvisionSettings(Path.Combine(RepoRoot, "src/provision.config"))));
            envValues = Array.ConvertAll(envVars, Environment.GetEnvironmentVariable);
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
            userSettings = (Hashtable)((Hashtable)settingsList.GetValue(UserAppSettings.Default)).Clone();
            provisionSettings = (Hashtable)((Hashtable)settingsList.GetValue(ProvisionSettings.Default)).Clone();
        }

        /// <summary>
        /// Puts back what the start left: settings, the program's statics, no stops (route tables
        /// empty), no queued records, no photos, no messages, the stand-ins' environment.
        /// </summary>
        public static void Reset()
        {
            Start();
            Restore(UserAppSettings.Default, userSettings);
            Restore(ProvisionSettings.Default, provisionSettings);
            for (int i = 0; i < envVars.Length; i++)
                Environment.SetEnvironmentVariable(envVars[i], envValues[i]);
            Global._unplan = new unplan();
            Global.LastLatitude = Global.LastLongitude = 0;
            Global.LastGPSDate = DateTime.MinValue;
            Global.GPSCheck = 5;
            Global.MailCheckFlag = false;
            Global.OkToPopup = true;
            foreach (string table in routeTables)
                DbFunc.DoSQL("DELETE FROM " + table);
            File.Delete(Global.SendFileName("data.txt"));
            File.Delete(Global.SendFileName("hpdata.txt"));
            foreach (string photo in Directory.GetFiles("/my documents/my pictures"))
                File.Delete(photo);
            if (Directory.Exists(Messages))
                Directory.Delete(Messages, true);
        }

        /// <summary>The program's message folder.</summary>
        public static string Messages
        {
            get { return FileUtil.ApplicationPath() + "messages/"; }
        }

        static void Restore(BaseAppSettings settings, Hashtable values)
        {
            Hashtable list = (Hashtable)settingsList.GetValue(settings);
            list.Clear();
            foreach (DictionaryEntry e in values)
                list[e.Key] = e.Value;
        }

        /// <summary>Runs stop (e.g. a helper's Dispose) when the test ends, whether it passed or not.</summary>
        public static void AtEnd(Action stop)
        {
            stops.Add(stop);
        }

        /// <summary>Stops what the test started (last first) and closes the forms it left open.</summary>
        public static void CleanUp()
        {
            Exception failed = null;
            for (int i = stops.Count - 1; i >= 0; i--)
            {
                try { stops[i](); }
                catch (Exception e) { failed = failed ?? e; }
            }
            stops.Clear();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            if (failed != null)
                throw failed;
        }

        /// <summary>Starts a process that ends with the test.</summary>
        public static Process Run(ProcessStartInfo psi)
        {
            Process p = Process.Start(psi);
            AtEnd(delegate
            {
                if (!p.HasExited)
                    p.Kill();
                p.WaitForExit();
            });
            return p;
        }

        /// <summary>
        /// Starts the dispatch server stand-in with fresh state on a free port and points the
        /// program's settings at it (in memory only). It runs until the test ends.
        /// </summary>
        public static Process StartDispatch()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string state = Path.Combine(Path.GetTempPath(), "dispatch-" + port);
            if (Directory.Exists(state))
                Directory.Delete(state, true);
            ProcessStartInfo psi = new ProcessStartInfo("python3",
                string.Format("\"{0}\" --port {1} --state \"{2}\"", Path.Combine(RepoRoot, "stubs/dispatch/server.py"), port, state));
            psi.UseShellExecute = false;
            Process p = Run(psi);
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { Thread.Sleep(50); }
            }
            ProvisionSettings.Default.PrimaryDataServer = "127.0.0.1";
            ProvisionSettings.Default.PrimaryPortNumber = port;
            DispatchState = state;
            return p;
        }

        /// <summary>The state folder of the last dispatch server started (its logs and outbox).</summary>
        public static string DispatchState;

        /// <summary>Waits for done, pumping the window messages (the client's replies come as such).</summary>
        public static bool Until(Func<bool> done, int seconds = 10)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Imports a list shipped with the program (src/inbox) through the splash, once.</summary>
        public static void Shipped(string list)
        {
            if (new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM " + list) > 0)
                return;
            File.Copy(Path.Combine(RepoRoot, "src/inbox/" + list + ".txt"), Inbox + list + ".txt");
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
        }

        /// <summary>How many stops match the condition.</summary>
        public static int Stops(string where)
        {
            return new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM stops WHERE " + where);
        }
    }

    /// <summary>
    /// Drives the program's forms in tests: members by name, a main form with its client but without
    /// the start-up, the queued records, and drivers answering dialogs.
    /// </summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)Field(o, name);
        }

        public static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, Any).SetValue(o, value);
        }

        /// <summary>Calls an event handler, e.g. a button's Click, as the control would.</summary>
        public static void Invoke(object o, string handler)
        {
            Call(o, handler, null, EventArgs.Empty);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Any).Invoke(o, args);
        }

        /// <summary>
        /// The main form as FrmMain_Load joins it up (AdHoc on its panel, GPS handler, Client), without
        /// the start-up (no splash, lock file, comm timer or login); handheld 7.
        /// </summary>
        public static FrmMain NewMain()
        {
            UserAppSettings.Default.HandheldName = 7;
            FrmMain main = new FrmMain();
            IntPtr handle = main.Handle;
            AdHoc adHoc = new AdHoc(Field<Panel>(main, "pnlAdHoc"), Field<Control>(main, "tabMain"));
            Set(main, "adHoc", adHoc);
            main.gpsHandler = new GPSHandler();
            main._client = new Client(Field<OpenNETCF.Windows.Forms.StatusBarEx>(main, "stsBar"), Field<GetPickups>(main, "getp"), adHoc, main.gpsHandler, main);
            TestEnv.AtEnd(delegate { main.gpsHandler.Close(false); main.Dispose(); });
            return main;
        }

        /// <summary>The live records of data.txt or hpdata.txt, each with its 2-byte length first.</summary>
        public static List<byte[]> Records(bool highPriority = false)
        {
            List<byte[]> list = new List<byte[]>();
            FileUtil fu = FileUtil.NewFileUtil(highPriority);
            byte[] b;
            int offset;
            while (fu.NextRecordTrunc(out b, out offset, false))
                list.Add(b);
            fu.Close();
            return list;
        }

        /// <summary>
        /// Runs the action; returns the caption of the message box it shows (closed at once), or
        /// null when none shows.
        /// </summary>
        public static string Shown(Action action)
        {
            string caption = null;
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer())
            {
                t.Interval = 100;
                t.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f.GetType().Name.Contains("MessageBox"))
                        {
                            caption = f.Text;
                            f.Close();
                            break;
                        }
                    }
                };
                t.Start();
                action();
            }
            return caption;
        }

        public static KeyValuePair<string, Action<Form>> Step(string formType, Action<Form> act)
        {
            return new KeyValuePair<string, Action<Form>>(formType, act);
        }

        /// <summary>
        /// Answers the dialogs in the order given, each once its form (by type name) is the topmost
        /// one shown; a step left over fails the test.
        /// </summary>
        public class Driver : IDisposable
        {
            readonly Queue<KeyValuePair<string, Action<Form>>> steps;
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

            public Driver(params KeyValuePair<string, Action<Form>>[] steps)
            {
                this.steps = new Queue<KeyValuePair<string, Action<Form>>>(steps);
                timer.Interval = 200;
                timer.Tick += Tick;
                timer.Start();
            }

            void Tick(object sender, EventArgs e)
            {
                Form top = null;
                foreach (Form f in Application.OpenForms)
                    if (f.Visible && f.Modal)
                        top = f;
                if (top != null && steps.Count > 0 && top.GetType().Name == steps.Peek().Key)
                {
                    // Run from the message loop, not the tick, so the timer keeps ticking under a
                    // dialog the step opens.
                    Action<Form> act = steps.Dequeue().Value;
                    top.BeginInvoke((MethodInvoker)delegate { act(top); });
                }
            }

            public void Dispose()
            {
                timer.Dispose();
                Assert.Empty(steps);
            }
        }

        /// <summary>
        /// Answers each modal form matching which that the code under test shows, as the driver would
        /// by pressing a button giving result; Seen is the last one answered, Shown counts them.
        /// </summary>
        public sealed class Answer : IDisposable
        {
            public Form Seen;
            public int Shown;
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

            public Answer(Func<Form, bool> which, DialogResult result)
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f.Visible && f.DialogResult == DialogResult.None && which(f))
                        {
                            Seen = f;
                            Shown++;
                            f.DialogResult = result;
                            return;
                        }
                    }
                };
                timer.Start();
            }

            /// <summary>Answers every message box.</summary>
            public Answer(DialogResult result) : this(IsMessageBox, result) { }

            public static bool IsMessageBox(Form f)
            {
                return f.GetType().DeclaringType == typeof(System.Windows.Forms.MessageBox);
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }
    }

    /// <summary>
    /// The handheld against a dispatch stand-in of its own: Ui.NewMain's window, commissioned (frmLogin's
    /// 'P'), with Client.TimerProc called every 100 ms off the window's thread as CommChecker does. Wait
    /// with TestEnv.Until, which pumps the window's messages.
    /// </summary>
    sealed class Handheld : IDisposable
    {
        public Process Server = TestEnv.StartDispatch();
        public readonly FrmMain Main = Ui.NewMain();
        readonly Thread ticker;
        volatile bool running = true;

        public Handheld()
        {
            ticker = new Thread(delegate() { while (running) { Main._client.TimerProc(); Thread.Sleep(100); } });
            ticker.IsBackground = true;
            ticker.Start();
            TestEnv.AtEnd(Dispose);
            UserAppSettings.Default.Commissioned = false;
            string s = DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "\tUTC\t\t0\t459721410602624";     // time, zone, serial
            byte[] b = new byte[s.Length + 1];
            FileUtil.StringToBytes(b, 1, s.Length, s);
            b[0] = Global.blkCountIP++;
            Assert.True(Client.PriorityMessage('P', b));
            Assert.True(TestEnv.Until(() => UserAppSettings.Default.Commissioned && Idle));
        }

        public Client Client
        {
            get { return Main._client; }
        }

        /// <summary>True while the client neither sends nor holds a priority message.</summary>
        public bool Idle
        {
            get { return !(bool)Ui.Field(Client, "sending") && !(bool)Ui.Field(Client, "_pRequest"); }
        }

        /// <summary>A priority message with the handheld prefix, as the forms build them.</summary>
        public bool Send(char cmd, string text)
        {
            byte[] b = new byte[3 + text.Length];
            Global.HandHeldToBytes(b, 0);
            FileUtil.StringToBytes(b, 3, text.Length, text);
            return Client.PriorityMessage(cmd, b);
        }

        /// <summary>What the stand-in logged for this handheld.</summary>
        public string Log()
        {
            string f = Path.Combine(TestEnv.DispatchState, "log", UserAppSettings.Default.HandheldName + ".log");
            return File.Exists(f) ? File.ReadAllText(f) : string.Empty;
        }

        /// <summary>Hands dispatch a tester drop, then polls ('H') until done and the line is idle again.</summary>
        public void Push(string drop, Func<bool> done)
        {
            string dir = Path.Combine(TestEnv.DispatchState, "outbox", UserAppSettings.Default.HandheldName.ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, DateTime.UtcNow.Ticks + ".txt"), drop);
            Assert.True(TestEnv.Until(() => Send('H', "")));
            Assert.True(TestEnv.Until(() => done() && Idle));
        }

        /// <summary>
        /// Stops the ticker and hangs up as the client does: a socket left open to a stand-in that
        /// then ends keeps its receive loop spinning on the closed connection for the rest of the run.
        /// </summary>
        public void Dispose()
        {
            running = false;
            ticker.Join();
            Ui.Call(Client, "DisconnectFromServer");
            Main.gpsHandler.Close(false);
            Main.Dispose();
        }
    }
}
