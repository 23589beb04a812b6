using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// Jobs J14 (ad hoc pickup offers) and J15 (messages to and from dispatch), and the rules they
    /// rest on: the message files' fields, the 'M' record and the 'Y' answers both ways.
    /// </summary>
    public class MessageTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly string Messages = FileUtil.ApplicationPath() + "messages/";

        static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }

        static void Set(object o, string name, object value) { o.GetType().GetField(name, Any).SetValue(o, value); }

        /// <summary>Calls an event handler as its control would.</summary>
        static void Call(object o, string handler)
        {
            o.GetType().GetMethod(handler, Any).Invoke(o, new object[] { null, EventArgs.Empty });
        }

        static bool Until(Func<bool> done, int seconds = 10)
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

        static List<byte[]> Queued()
        {
            List<byte[]> list = new List<byte[]>();
            FileUtil fu = FileUtil.NewFileUtil();
            byte[] b;
            int len;
            while (fu.NextRecordTrunc(out b, out len, false))
                list.Add(b);
            fu.Close();
            return list;
        }

        static int Stops(string where)
        {
            SqlStmt s = new SqlStmt();
            s.Execute("SELECT COUNT(*) AS n FROM stops WHERE " + where);
            s.Read();
            int n = (int)s.fetchInt64("n");
            s.Close();
            return n;
        }

        /// <summary>Answers every message box with the given result and counts them.</summary>
        sealed class Answer : IDisposable
        {
            readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            public int Shown;

            public Answer(DialogResult result)
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms)
                        if (f.GetType().Name == "MessageBoxForm" && f.Visible && f.DialogResult == DialogResult.None)
                        {
                            Shown++;
                            f.DialogResult = result;
                            return;
                        }
                };
                timer.Start();
            }

            public void Dispose() { timer.Dispose(); }
        }

        /// <summary>
        /// The main window as FrmMain_Load joins it up (Client, AdHoc on its own panel, GPS handler),
        /// commissioned by the dispatch stand-in, with Client.TimerProc every 100 ms as CommChecker runs it.
        /// </summary>
        sealed class Handheld : IDisposable
        {
            public readonly FrmMain Main = new FrmMain();
            public readonly AdHoc AdHoc;
            readonly Process server = TestEnv.StartDispatch();
            readonly Thread ticker;
            volatile bool running = true;

            public Handheld()
            {
                TestEnv.Start();
                File.Delete(Global.SendFileName("data.txt"));
                File.Delete(Global.SendFileName("hpdata.txt"));
                if (Directory.Exists(Messages))
                    Directory.Delete(Messages, true);
                DbFunc.DoSQL("DELETE FROM orders WHERE stop_id IN (SELECT id FROM stops WHERE accept_flag = 0 OR stop_id > 9000)");
                DbFunc.DoSQL("DELETE FROM stops WHERE accept_flag = 0 OR stop_id > 9000");
                UserAppSettings.Default.LoggedIn = false;
                UserAppSettings.Default.RouteNumber = "R1";
                IntPtr handle = Main.Handle;
                AdHoc = new AdHoc((Panel)Field(Main, "pnlAdHoc"), (Control)Field(Main, "tabMain"));
                Set(Main, "adHoc", AdHoc);
                Main.gpsHandler = new GPSHandler();
                Main._client = new Client((OpenNETCF.Windows.Forms.StatusBarEx)Field(Main, "stsBar"), new GetPickups(), AdHoc, Main.gpsHandler, Main);
                ticker = new Thread(delegate() { while (running) { Main._client.TimerProc(); Thread.Sleep(100); } });
                ticker.IsBackground = true;
                ticker.Start();
                string s = "20260101000000\tUTC\t\t0\tMSGTEST";      // frmLogin's 'P': time, zone, serial
                byte[] b = new byte[s.Length + 1];
                FileUtil.StringToBytes(b, 1, s.Length, s);
                UserAppSettings.Default.Commissioned = false;
                Assert.True(Main._client.PriorityMessage('P', b));
                Assert.True(Until(() => UserAppSettings.Default.Commissioned));
            }

            /// <summary>Hands dispatch a tester drop, then polls ('H') until done and the line is idle again.</summary>
            public void Push(string drop, Func<bool> done)
            {
                string dir = Path.Combine(TestEnv.DispatchState, "outbox", UserAppSettings.Default.HandheldName.ToString());
                File.WriteAllText(Path.Combine(dir, DateTime.UtcNow.Ticks + ".txt"), drop);
                byte[] b = new byte[3];
                Global.HandHeldToBytes(b, 0);
                Assert.True(Until(() => Main._client.PriorityMessage('H', b)));
                Assert.True(Until(() => done() && !(bool)Field(Main._client, "sending") && !(bool)Field(Main._client, "_pRequest")));
            }

            public string Log()
            {
                return File.ReadAllText(Path.Combine(TestEnv.DispatchState, "log", UserAppSettings.Default.HandheldName + ".log"));
            }

            public void Dispose()
            {
                running = false;
                ticker.Join();
                Main.gpsHandler.Close(false);
                Main.Dispose();
                if (!server.HasExited)
                    server.Kill();
                server.WaitForExit();
            }
        }

        [Fact]
        public void J15_MessageFromDispatchPopsUpWithItsAlarmIsRepliedToAndDeletedAndTheReplyMovesToSent()
        {
            string sounds = FileUtil.ApplicationPath() + "sound.log";
            File.Delete(sounds);
            ProvisionSettings.Default["AlarmRuntime"] = "5";
            UserAppSettings.Default.TruckNumber = "T22";
            UserAppSettings.Default.DriverName = "JOE";
            TestEnv.Start();
            File.WriteAllText(TestEnv.Inbox + "toaddr.txt", "DISPATCH\nSAFETY\n");
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
            using (Handheld h = new Handheld())
            {
                h.Push("MESSAGE\nfrom: DISPATCH\nsubject: Load ready\n\nDock 4|after lunch\n", () => h.Main.newMessages.Count > 0);
                string inFile = h.Main.newMessages[0];
                Assert.Equal("DISPATCH\tLoad ready\tDock 4\r\nafter lunch\tDISPATCH", File.ReadAllText(Messages + inFile));

                // FrmMain's timer, in its message pass, shows it with the alarm.
                UserAppSettings.Default.LoggedIn = true;
                Set(h.Main, "gpsTick", 0);
                Call(h.Main, "tmrMain_Tick");
                ((System.Windows.Forms.Timer)Field(h.Main, "tmrMain")).Enabled = false;
                UserAppSettings.Default.LoggedIn = false;
                frmMesg popup = h.Main.frmmesg;
                Assert.True(popup.Visible);
                Assert.Equal("Load ready", popup.txtSubject.Text);
                Assert.Equal(FrmMain.NtMesg, h.Main.ResetNotificationBits);
                Assert.True(Until(() => !popup.AlarmFlag));       // AlarmRuntime 5: one ring
                Assert.Contains(ProvisionSettings.Default.RingTone, File.ReadAllText(sounds));

                Call(popup, "btnReply_Click");
                Assert.Equal(0, h.Main.ResetNotificationBits);      // Notify
                frmMesg reply = Application.OpenForms.OfType<frmMesg>().Single(f => f != popup && f.Visible);
                Assert.Equal("DISPATCH", ((TextBox)Field(reply, "cboTo")).Text);
                Assert.Equal("Re: Load ready", reply.txtSubject.Text);
                reply.txtMessage.Text = "ON MY WAY";
                Call(reply, "btnSend_Click");
                reply.Dispose();
                Assert.Single(Directory.GetFiles(Messages, "out*.txt"));
                Assert.True(Until(() => !Queued().Any(r => r[2] == 'M'), 25));      // sent on the next 10 s round
                Assert.Contains("['T22', 'DISPATCH', 'Re: Load ready', 'ON MY WAY', 'JOE']", h.Log());
                using (frmMail mail = new frmMail())
                    Call(mail, "frmMessage_Load");
                Assert.Empty(Directory.GetFiles(Messages, "out*.txt"));
                Assert.Single(Directory.GetFiles(Messages, "snd*.txt"));

                using (new Answer(DialogResult.Yes))
                    Call(popup, "btnDelete_Click");
                Assert.False(File.Exists(Messages + inFile));
            }
            ProvisionSettings.Default["AlarmRuntime"] = "0";
        }

        [Fact]
        public void J14_AdHocOffersShowTheirOwnOrdersAndTheDriversAnswerKeepsOrRemovesThem()
        {
            using (Handheld h = new Handheld())
            {
                Panel pnl = (Panel)Field(h.Main, "pnlAdHoc");
                Func<bool> show = () => { bool on = false; for (int i = 0; i < 21; i++) on = h.AdHoc.Execute(); return on; };
                h.Push("ADHOC\ncustomer: CRATE3\norder: AH200 500 4 12\norder: AH201 250.5 2\n", () => Stops("stop_id = 9001") == 1);
                Assert.Equal(1, Stops("stop_id = 9001 AND accept_flag = 0"));
                Assert.True(show());
                Assert.Equal("Crate & Co", pnl.Controls["lblAHName"].Text);
                Assert.Equal("750.5", pnl.Controls["lblAHWeight"].Text);
                Assert.Equal("12.0", pnl.Controls["lblAHVolume"].Text);
                Assert.Equal("6", pnl.Controls["lblAHPieces"].Text);
                Assert.True(show());                                 // still waiting on the driver
                Call(h.Main, "btnAHAccept_Click");
                Assert.True(Until(() => Stops("stop_id = 9001 AND accept_flag = 1 AND route_num = 'R1'") == 1));

                h.Push("ADHOC\ncustomer: GLASS7\norder: AH300 90 1\n", () => Stops("stop_id = 9002") == 1);
                Assert.True(show());
                Assert.Equal("Glassworks Ltd", pnl.Controls["lblAHName"].Text);
                pnl.Controls["txtAHReason"].Text = "FULL";
                Call(h.Main, "btnAHReject_Click");
                Assert.True(Until(() => Stops("stop_id = 9002") == 0));
                Assert.Contains("driver accepted, dispatch answers Y", h.Log());
                Assert.Contains("driver rejected (FULL), dispatch answers N", h.Log());
            }
        }

        [Fact]
        public void MessageFilesKeepTheirFieldsAndTheMRecordDatesTheOutFileFrmMailKeepsUntilSent()
        {
            TestEnv.Start();
            File.Delete(Global.SendFileName("data.txt"));
            if (Directory.Exists(Messages))
                Directory.Delete(Messages, true);
            UserAppSettings.Default.HandheldName = 7;
            UserAppSettings.Default.TruckNumber = "T22";
            UserAppSettings.Default.DriverName = "JOE";
            UserAppSettings.Default.RouteId = 101;
            using (frmMesg m = new frmMesg())
            {
                m.RefreshMesg();
                m.txtSubject.Text = "FUEL";
                m.txtMessage.Text = "STOPPING";
                using (Answer a = new Answer(DialogResult.OK))
                {
                    Call(m, "btnSend_Click");                         // no recipient: refused
                    Assert.Equal(1, a.Shown);
                }
                Assert.Empty(Queued());
                ((TextBox)Field(m, "cboTo")).Text = "SAFETY";
                Global.blkCountIP = 3;
                Call(m, "btnSend_Click");
            }
            string outFile = Path.GetFileName(Directory.GetFiles(Messages, "out*.txt").Single());
            Assert.Equal("T22\tSAFETY\tFUEL\tSTOPPING\tJOE", File.ReadAllText(Messages + outFile));
            byte[] r = Queued().Single();
            string text = "T22\tSAFETY\tFUEL\tSTOPPING\tJOE";
            // length, 'M', version 5, block 3 and handheld 7, the date at 7, the route id at 13, the text at 17
            Assert.Equal(new byte[] { (byte)(r.Length - 2), 0, (byte)'M', 5, 3, 7, 0 }, r.Take(7).ToArray());
            Assert.Equal(outFile, "out" + FileUtil.GetDateTime(r, 7).ToString("yyMMdd_HHmmss") + ".txt");
            Assert.Equal(101, BitConverter.ToInt32(r, 13));
            Assert.Equal(text, Encoding.ASCII.GetString(r, 17, r.Length - 17));

            // Read back: a driver's file has the truck first; an incoming one with no reply-to
            // answers its sender.
            File.WriteAllText(Messages + "msg260105_080000.txt", "BILLING\tINVOICE\tSEND SLIP");
            foreach (string[] c in new[] { new[] { outFile, "SAFETY", "FUEL", "STOPPING", "JOE" },
                                           new[] { "msg260105_080000.txt", "BILLING", "INVOICE", "SEND SLIP", "BILLING" } })
                using (frmMesg m = new frmMesg())
                {
                    m.FileName = c[0];
                    Assert.True(m.RefreshMesg());
                    Assert.Equal(c.Skip(1), new[] { m.txtFrom.Text, m.txtSubject.Text, m.txtMessage.Text, m.txtDriver.Text });
                }

            using (frmMail mail = new frmMail())
            {
                Call(mail, "frmMessage_Load");                        // record still queued: stays in the outbox
                ListView folders = (ListView)Field(mail, "listFolders");
                Assert.Equal(new[] { "InBox(1)", "Out(1)", "Sent" }, folders.Items.Cast<ListViewItem>().Select(i => i.Text));
                ListViewItem item = ((ListView)Field(mail, "lstMesgs")).Items[0];
                Assert.Equal("BILLING", item.SubItems[1].Text);
                Assert.Equal("INVOICE", item.SubItems[2].Text);
            }
            Assert.True(File.Exists(Messages + outFile));
        }

        [Fact]
        public void TheYAnswerCarriesTheServersStopIdAndADispatchRefusalTheDriverDidNotAskForIsARecall()
        {
            TestEnv.Start();
            UserAppSettings.Default.HandheldName = 7;
            DbFunc.DoSQL("DELETE FROM stops WHERE accept_flag = 0");
            foreach (int id in new[] { 7001, 7002 })
            {
                SqlHelper sh = new SqlHelper();
                sh.Add("stop_id", id);
                sh.Add("stop_type", "P");
                sh.Add("accept_flag", false);
                DbFunc.DoSQL(sh.BuildCmd("stops", true));
            }
            using (Form parent = new Form())
            using (Panel pnl = new Panel())
            {
                IntPtr handle = parent.Handle;
                foreach (string n in new[] { "lblAHName", "lblAHAddress", "lblAHCity", "lblAHPhone", "lblAHWeight", "lblAHVolume",
                                             "lblAHPieces", "btnAHAccept", "btnAHReject", "txtAHReason", "lblAHStatus" })
                    pnl.Controls.Add(new TextBox { Name = n });
                AdHoc adHoc = new AdHoc(pnl, new Panel());
                Client client = new Client(null, new GetPickups(), adHoc, new GPSHandler(), parent);
                Func<bool> show = () => { bool on = false; for (int i = 0; i < 21; i++) on = adHoc.Execute(); return on; };
                Assert.True(show());
                using (Answer a = new Answer(DialogResult.OK))
                {
                    Assert.False(adHoc.Response(new byte[] { (byte)'Y', 0x59, 0x1B, 0, 0, (byte)'N' }));    // 7001 recalled
                    Assert.Equal(1, a.Shown);
                }
                Assert.Equal(0, Stops("stop_id = 7001"));

                Assert.True(show());
                pnl.Controls["txtAHReason"].Text = "LATE";
                Global.blkCountIP = 3;
                adHoc.Reject();
                // length, 'Y', version 18, block 3 and handheld 7, the server's stop id 7002, 'N' and the reason
                Assert.Equal(new byte[] { 14, 0, (byte)'Y', 18, 3, 7, 0, 0x5A, 0x1B, 0, 0, (byte)'N', (byte)'L', (byte)'A', (byte)'T', (byte)'E' },
                             (byte[])Field(client, "_pbuf"));
            }
            DbFunc.DoSQL("DELETE FROM stops WHERE accept_flag = 0");
        }
    }
}
