using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using NorleRio;
using OpenNETCF.Windows.Forms;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// Jobs J2, J3, J4, J16 and J24: the handheld's Client against the dispatch stand-in, and the
    /// framing rules they rest on (ClientSocket's reply handling, FileUtil's outbox).
    /// </summary>
    public class DispatchTests
    {
        /// <summary>
        /// The handheld's side as FrmMain_Load builds it: a Client with its status bar, pickups,
        /// ad hoc panel, GPS handler and main window, its TimerProc called every 100 ms off the
        /// window's thread as CommChecker does, and the window's messages pumped while waiting.
        /// </summary>
        sealed class Handheld : IDisposable
        {
            readonly Form form = new Form();
            readonly GPSHandler gps = new GPSHandler();
            readonly Thread ticker;
            volatile bool running = true;
            public readonly Client Client;

            public Handheld()
            {
                TestEnv.Start();
                IntPtr handle = form.Handle;
                StatusBarEx bar = new StatusBarEx();
                bar.Panels.Add(new OpenNETCF.Windows.Forms.StatusBarPanel());
                bar.Panels.Add(new OpenNETCF.Windows.Forms.StatusBarPanel());
                Client = new Client(bar, new GetPickups(), new AdHoc(new Panel(), new TabControl()), gps, form);
                File.Delete(Global.SendFileName("data.txt"));
                File.Delete(Global.SendFileName("hpdata.txt"));
                UserAppSettings.Default.LoggedIn = false;
                ticker = new Thread(delegate() { while (running) { Client.TimerProc(); Thread.Sleep(100); } });
                ticker.IsBackground = true;
                ticker.Start();
            }

            public bool Until(Func<bool> done, int seconds)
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

            /// <summary>A priority message with the handheld prefix, as the forms build them.</summary>
            public bool Send(char cmd, string text)
            {
                byte[] b = new byte[3 + text.Length];
                Global.HandHeldToBytes(b, 0);
                FileUtil.StringToBytes(b, 3, text.Length, text);
                return Client.PriorityMessage(cmd, b);
            }

            /// <summary>frmLogin.Commission's 'P' message.</summary>
            public void Commission()
            {
                UserAppSettings.Default.Commissioned = false;
                string s = DateTime.UtcNow.ToString("yyyyMMddHHmmss") + "\tUTC\t\t0\t459721410602624";
                byte[] b = new byte[s.Length + 1];
                FileUtil.StringToBytes(b, 1, s.Length, s);
                b[0] = Global.blkCountIP++;
                Assert.True(Client.PriorityMessage('P', b));
                Assert.True(Until(() => UserAppSettings.Default.Commissioned, 10));
            }

            /// <summary>frmLogin.Login's 'L' message; true once logged in, false on an error code.</summary>
            public bool Login(string driver, string password, string truck, string route)
            {
                UserAppSettings.Default.LastError = 0;
                UserAppSettings.Default.DriverLoggedIn = false;
                UserAppSettings.Default.RouteNumber = route;
                string trailer = truck == "login" ? "" : "TR5";
                Assert.True(Send('L', string.Join("\t", driver, password, truck, route, "1.0.0.0", trailer, "")));
                Assert.True(Until(() => UserAppSettings.Default.LoggedIn || UserAppSettings.Default.DriverLoggedIn ||
                                        UserAppSettings.Default.LastError != 0, 10));
                return UserAppSettings.Default.LastError == 0;
            }

            public void Dispose()
            {
                running = false;
                ticker.Join();
                gps.Close(false);
                UserAppSettings.Default.LoggedIn = false;
                UserAppSettings.Default.Save();
                form.Dispose();
            }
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

        static string DispatchLog()
        {
            string f = Path.Combine(TestEnv.DispatchState, "log", UserAppSettings.Default.HandheldName + ".log");
            return File.Exists(f) ? File.ReadAllText(f) : string.Empty;
        }

        static void Stop(Process p)
        {
            if (!p.HasExited)
                p.Kill();
            p.WaitForExit();
        }

        [Fact]
        public void CommissioningGivesTheHandheldAnId()
        {
            Process server = TestEnv.StartDispatch();
            try
            {
                using (Handheld h = new Handheld())
                {
                    UserAppSettings.Default.HandheldName = 0;
                    h.Commission();
                    Assert.Equal(1, UserAppSettings.Default.HandheldName);
                    Assert.Contains("commission", DispatchLog());
                }
            }
            finally { Stop(server); }
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenLogsTheDriverIn()
        {
            Process server = TestEnv.StartDispatch();
            try
            {
                using (Handheld h = new Handheld())
                {
                    h.Commission();
                    Assert.False(h.Login("JOE", "9999", "T22", "R1"));
                    Assert.Equal(3, UserAppSettings.Default.LastError);
                    Assert.False(UserAppSettings.Default.LoggedIn);

                    Assert.True(h.Login("JOE", "1234", "T22", "R1"));
                    Assert.True(UserAppSettings.Default.LoggedIn);
                    Assert.True(UserAppSettings.Default.RouteLoggedIn);
                }
            }
            finally { Stop(server); }
        }

        [Fact]
        public void DriverOnlyLoginThenTheRouteFromDispatchThenTheRouteLogin()
        {
            Process server = TestEnv.StartDispatch();
            try
            {
                using (Handheld h = new Handheld())
                {
                    h.Commission();
                    Assert.True(h.Login("JOE", "1234", "login", ""));
                    Assert.True(UserAppSettings.Default.DriverLoggedIn);
                    Assert.False(UserAppSettings.Default.LoggedIn);

                    UserAppSettings.Default.AutoRoute = string.Empty;
                    Assert.True(h.Send('g', "N"));
                    Assert.True(h.Until(() => UserAppSettings.Default.AutoRoute != string.Empty, 10));
                    Assert.Equal("T22", UserAppSettings.Default.AutoTruck);
                    Assert.Equal("TR5", UserAppSettings.Default.AutoTrailer);

                    // the reply to 'g' leaves the link free for the route login at once
                    Assert.True(h.Login("sent", "", UserAppSettings.Default.AutoTruck, UserAppSettings.Default.AutoRoute));
                    Assert.True(UserAppSettings.Default.LoggedIn);
                }
            }
            finally { Stop(server); }
        }

        [Fact]
        public void RouteArrivesAfterLoginAndAgainOnRequest()
        {
            Process server = TestEnv.StartDispatch();
            try
            {
                using (Handheld h = new Handheld())
                {
                    h.Commission();
                    Assert.True(h.Login("JOE", "1234", "T22", "R1"));
                    Assert.True(h.Until(() => Stops("route_num = 'R1'") == 7, 10));
                    Assert.Equal(3, Stops("stop_type IN ('D', 'd')"));
                    Assert.Equal(2, Stops("stop_type IN ('P', 'p')"));

                    DbFunc.DoSQL("DELETE FROM stops");
                    Assert.True(h.Until(() => h.Send('R', "R1"), 10));
                    Assert.True(h.Until(() => Stops("route_num = 'R1'") == 7, 10));
                }
            }
            finally { Stop(server); }
        }

        [Fact]
        public void CancelFromDispatchRemovesTheStop()
        {
            Process server = TestEnv.StartDispatch();
            try
            {
                using (Handheld h = new Handheld())
                {
                    h.Commission();
                    Assert.True(h.Login("JOE", "1234", "T22", "R1"));
                    Assert.True(h.Until(() => Stops("stop_id = 1002") == 1, 10));

                    string outbox = Path.Combine(TestEnv.DispatchState, "outbox", UserAppSettings.Default.HandheldName.ToString());
                    Directory.CreateDirectory(outbox);
                    File.WriteAllText(Path.Combine(outbox, "cancel.txt"), "CANCEL\n1002\n");
                    Assert.True(h.Until(() => h.Send('H', ""), 10));    // the poll TimerProc sends

                    Assert.True(h.Until(() => Stops("stop_id = 1002") == 0, 10));
                    Assert.Equal(6, Stops("route_num = 'R1'"));
                    Assert.True(h.Until(() => DispatchLog().Contains("cancel received '1002'"), 10));
                }
            }
            finally { Stop(server); }
        }

        [Fact]
        public void RecordQueuedWhileDispatchIsDownIsDeliveredOnceItIsBack()
        {
            Process server = TestEnv.StartDispatch();
            try
            {
                using (Handheld h = new Handheld())
                {
                    h.Commission();
                    Assert.True(h.Login("JOE", "1234", "T22", "R1"));
                    Assert.True(h.Until(() => DispatchLog().Contains("stops received"), 10));
                    Thread.Sleep(500);

                    Stop(server);
                    Assert.True(h.Until(() => h.Send('H', ""), 10));   // a poll lost with the server
                    Client.SendNotification(1003, 3, "waited");
                    Thread.Sleep(1000);                                 // the poll has gone out
                    server = Process.Start(server.StartInfo);

                    Func<bool> queued = delegate()
                    {
                        FileUtil fu = FileUtil.NewFileUtil();
                        bool live = fu.NextRecord(out byte[] b, out int offset);
                        fu.Close();
                        return live;
                    };
                    Assert.True(queued());
                    Assert.True(h.Until(() => !queued(), 90));
                    Assert.Contains("notification stop=1003 type=3", DispatchLog());
                    Assert.Equal(0, new FileInfo(Global.SendFileName("data.txt")).Length);
                }
            }
            finally { Stop(server); }
        }

        [Fact]
        public void ReplyIsJoinedFromItsFragmentsAndMatchedToTheBlockCount()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            ClientSocket cs = new ClientSocket();
            BlockingCollection<object> got = new BlockingCollection<object>();
            cs.Notify += delegate(NotifyCommand c, object d)
            {
                if (c == NotifyCommand.ReceivedData || c == NotifyCommand.Error)
                    got.Add(d);
            };
            Assert.Equal(string.Empty, cs.Connect("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port));
            using (Socket peer = l.AcceptSocket())
            {
                object d;
                byte[] frame = { 5, 0, (byte)'H', 18, 7, 1, 0 };          // block count 7
                cs.Send(frame, frame.Length);
                Assert.Equal(frame.Length, peer.Receive(new byte[64]));

                byte[] body = Enumerable.Range(0, 600).Select(i => (byte)('a' + i % 26)).ToArray();
                peer.Send(new byte[] { (byte)'R', 600 & 0xFF, 600 >> 8, 7 }.Concat(body.Take(100)).ToArray());
                Thread.Sleep(300);
                peer.Send(body.Skip(100).ToArray());
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal(new byte[] { (byte)'R' }.Concat(body), (byte[])d);

                peer.Send(new byte[] { (byte)'A', 0, 0, 0 });                // 0 always passes
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal(new byte[] { (byte)'A' }, (byte[])d);
                peer.Send(new byte[] { (byte)'A', 0, 0, 9 });
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal("Bad block count", d);

                byte[] big = { 2, 0, (byte)'%', 1, (byte)'Z', 3, 42 };      // oversize form: count at byte 6
                cs.Send(big, big.Length);
                Assert.Equal(big.Length, peer.Receive(new byte[64]));
                peer.Send(new byte[] { (byte)'A', 0, 0, 42 });
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal(new byte[] { (byte)'A' }, (byte[])d);
            }
            cs.Disconnect();
            l.Stop();
        }

        [Fact]
        public void AckedRecordGoesWhileLaterOnesStayAndAnOversizeRecordCarriesItsLongLength()
        {
            File.Delete(Global.SendFileName("data.txt"));
            FileUtil fu = FileUtil.NewFileUtil();
            fu.Add('n', 1, new byte[] { 1, 2, 3 });
            fu.Add('Z', 3, new byte[70000]);
            fu.Close();

            byte[] b;
            int offset;
            fu = FileUtil.NewFileUtil();
            Assert.True(fu.NextRecord(out b, out offset));
            fu.Delete(offset);                  // as Client.ProcessData does on the ack
            Assert.False(fu.Truncate());
            fu.Close();

            fu = FileUtil.NewFileUtil();
            Assert.True(fu.NextRecord(out b, out offset));
            Assert.Equal(70006, b.Length);
            Assert.Equal(new byte[] { 70002 & 0xFF, (70002 >> 8) & 0xFF, (byte)'%', 70002 >> 16, (byte)'Z', 3 }, b.Take(6));
            fu.Delete(offset);
            Assert.True(fu.Truncate());
            fu.Close();
            Assert.Equal(0, new FileInfo(Global.SendFileName("data.txt")).Length);
        }
    }
}
