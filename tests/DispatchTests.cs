/*
 * Runs the handheld Client against a dispatch server process through Handheld, then checks the
 * settings, the stops table and the server log it leaves. Two tests work without the server: one
 * drives ClientSocket's reply framing against a bare loopback listener, and one drives FileUtil's
 * outbox file directly. Login waits on the settings that the reply sets, so it resets LastError
 * and the logged-in flags first. Replies arrive on other threads, so the tests poll with
 * TestEnv.Until rather than reading state at once.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// Jobs J2, J3, J4, J16 and J24: the handheld's Client against the dispatch stand-in, and the
    /// framing rules they rest on (ClientSocket's reply handling, FileUtil's outbox).
    /// </summary>
    public class DispatchTests : TestBase
    {
        /// <summary>frmLogin.Login's 'L' message; true once logged in, false on an error code.</summary>
        static bool Login(Handheld h, string driver, string password, string truck, string route)
        {
            // Cleared first so that Until waits for this reply rather than flags left by an
            // earlier one.
            UserAppSettings.Default.LastError = 0;
            UserAppSettings.Default.DriverLoggedIn = false;
            UserAppSettings.Default.RouteNumber = route;
            // A truck of "login" asks for the driver-only login and sends no trailer; any other
            // truck sends TR5.
            string trailer = truck == "login" ? "" : "TR5";
            // Tab-joined fields: driver, password, truck, route, a version string, trailer and an
            // empty last field.
            Assert.True(h.Send('L', string.Join("\t", driver, password, truck, route, "1.0.0.0", trailer, "")));
            Assert.True(TestEnv.Until(() => UserAppSettings.Default.LoggedIn || UserAppSettings.Default.DriverLoggedIn ||
                                            UserAppSettings.Default.LastError != 0));
            // Returns true only when no error code came back. The wrong password below gives 3.
            return UserAppSettings.Default.LastError == 0;
        }

        static void Stop(Process p)
        {
            if (!p.HasExited)
                p.Kill();
            // WaitForExit makes sure the process is gone before the test goes on or restarts it.
            p.WaitForExit();
        }

        [Fact]
        public void CommissioningGivesTheHandheldAnId()
        {
            using (Handheld h = new Handheld())
            {
                Assert.Equal(1, UserAppSettings.Default.HandheldName);
                Assert.Contains("commission", h.Log());
            }
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenLogsTheDriverIn()
        {
            using (Handheld h = new Handheld())
            {
                Assert.False(Login(h, "JOE", "9999", "T22", "R1"));
                Assert.Equal(3, UserAppSettings.Default.LastError);
                Assert.False(UserAppSettings.Default.LoggedIn);

                Assert.True(Login(h, "JOE", "1234", "T22", "R1"));
                Assert.True(UserAppSettings.Default.LoggedIn);
                Assert.True(UserAppSettings.Default.RouteLoggedIn);
            }
        }

        [Fact]
        public void DriverOnlyLoginThenTheRouteFromDispatchThenTheRouteLogin()
        {
            using (Handheld h = new Handheld())
            {
                Assert.True(Login(h, "JOE", "1234", "login", ""));
                Assert.True(UserAppSettings.Default.DriverLoggedIn);
                Assert.False(UserAppSettings.Default.LoggedIn);

                // Cleared so that the wait below sees the 'g' reply fill it in.
                UserAppSettings.Default.AutoRoute = string.Empty;
                Assert.True(h.Send('g', "N"));
                Assert.True(TestEnv.Until(() => UserAppSettings.Default.AutoRoute != string.Empty));
                Assert.Equal("T22", UserAppSettings.Default.AutoTruck);
                Assert.Equal("TR5", UserAppSettings.Default.AutoTrailer);

                // the reply to 'g' leaves the link free for the route login at once
                Assert.True(Login(h, "sent", "", UserAppSettings.Default.AutoTruck, UserAppSettings.Default.AutoRoute));
                Assert.True(UserAppSettings.Default.LoggedIn);
            }
        }

        [Fact]
        public void RouteArrivesAfterLoginAndAgainOnRequest()
        {
            using (Handheld h = new Handheld())
            {
                Assert.True(Login(h, "JOE", "1234", "T22", "R1"));
                // Route R1 arrives as seven stops. Three are deliveries and two are pickups,
                // counted in both letter cases.
                Assert.True(TestEnv.Until(() => TestEnv.Stops("route_num = 'R1'") == 7));
                Assert.Equal(3, TestEnv.Stops("stop_type IN ('D', 'd')"));
                Assert.Equal(2, TestEnv.Stops("stop_type IN ('P', 'p')"));

                DbFunc.DoSQL("DELETE FROM stops");
                // Send is retried until it succeeds, because the link may still be busy just after
                // the route arrived.
                Assert.True(TestEnv.Until(() => h.Send('R', "R1")));
                Assert.True(TestEnv.Until(() => TestEnv.Stops("route_num = 'R1'") == 7));
            }
        }

        [Fact]
        public void CancelFromDispatchRemovesTheStop()
        {
            using (Handheld h = new Handheld())
            {
                Assert.True(Login(h, "JOE", "1234", "T22", "R1"));
                Assert.True(TestEnv.Until(() => TestEnv.Stops("stop_id = 1002") == 1));

                h.Push("CANCEL\n1002\n", () => TestEnv.Stops("stop_id = 1002") == 0);   // with the poll TimerProc sends
                // The other six stops of the seven remain.
                Assert.Equal(6, TestEnv.Stops("route_num = 'R1'"));
                Assert.True(TestEnv.Until(() => h.Log().Contains("cancel received '1002'")));
            }
        }

        [Fact]
        public void RecordQueuedWhileDispatchIsDownIsDeliveredOnceItIsBack()
        {
            using (Handheld h = new Handheld())
            {
                Assert.True(Login(h, "JOE", "1234", "T22", "R1"));
                Assert.True(TestEnv.Until(() => h.Log().Contains("stops received")));
                Thread.Sleep(500);

                Stop(h.Server);
                Assert.True(TestEnv.Until(() => h.Send('H', "")));   // a poll lost with the server
                // Queued in the outbox while the server is down. It must reach the server once the
                // server is restarted below.
                Client.SendNotification(1003, 3, "waited");
                Thread.Sleep(1000);                                 // the poll has gone out
                TestEnv.Run(h.Server.StartInfo);

                // Returns true while a record remains in the outbox file. It opens and closes its
                // own FileUtil on each call, so it never holds the file between checks.
                Func<bool> queued = delegate()
                {
                    FileUtil fu = FileUtil.NewFileUtil();
                    bool live = fu.NextRecord(out byte[] b, out int offset);
                    fu.Close();
                    return live;
                };
                Assert.True(queued());
                Assert.True(TestEnv.Until(() => !queued(), 90));
                Assert.Contains("notification stop=1003 type=3", h.Log());
                // Once every record is acknowledged, the outbox file is cut back to zero bytes.
                Assert.Equal(0, new FileInfo(Global.SendFileName("data.txt")).Length);
            }
        }

        [Fact]
        public void ReplyIsJoinedFromItsFragmentsAndMatchedToTheBlockCount()
        {
            // Port 0 lets the system pick a free port, which is read back below for Connect.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            ClientSocket cs = new ClientSocket();
            BlockingCollection<object> got = new BlockingCollection<object>();
            cs.Notify += delegate(NotifyCommand c, object d)
            {
                if (c == NotifyCommand.ReceivedData || c == NotifyCommand.Error)
                    got.Add(d);
            };
            // An empty string from Connect means the connection is made.
            Assert.Equal(string.Empty, cs.Connect("127.0.0.1", ((IPEndPoint)l.LocalEndpoint).Port));
            using (Socket peer = l.AcceptSocket())
            {
                object d;
                // The two-byte little-endian length 5 covers the five bytes from the command on.
                // The block count 7 sits at byte 4, and each reply must carry it back.
                byte[] frame = { 5, 0, (byte)'H', 18, 7, 1, 0 };          // block count 7
                cs.Send(frame, frame.Length);
                Assert.Equal(frame.Length, peer.Receive(new byte[64]));

                byte[] body = Enumerable.Range(0, 600).Select(i => (byte)('a' + i % 26)).ToArray();
                // Reply header: type R, little-endian length 600, block count 7. Only 100 body
                // bytes go now and the rest follow after a pause, so the client must wait and join
                // the two parts.
                peer.Send(new byte[] { (byte)'R', 600 & 0xFF, 600 >> 8, 7 }.Concat(body.Take(100)).ToArray());
                Thread.Sleep(300);
                peer.Send(body.Skip(100).ToArray());
                Assert.True(got.TryTake(out d, 5000));
                // The delivered data is the type byte followed by the body, with the length and
                // count bytes stripped.
                Assert.Equal(new byte[] { (byte)'R' }.Concat(body), (byte[])d);

                peer.Send(new byte[] { (byte)'A', 0, 0, 0 });                // 0 always passes
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal(new byte[] { (byte)'A' }, (byte[])d);
                // Count 9 differs from the 7 sent, so the reply comes back as an error string
                // instead of data.
                peer.Send(new byte[] { (byte)'A', 0, 0, 9 });
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal("Bad block count", d);

                byte[] big = { 2, 0, (byte)'%', 1, (byte)'Z', 3, 42 };      // oversize form: count at byte 6
                cs.Send(big, big.Length);
                Assert.Equal(big.Length, peer.Receive(new byte[64]));
                // This reply's count 42 matches the one taken from byte 6 of the oversize frame.
                peer.Send(new byte[] { (byte)'A', 0, 0, 42 });
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal(new byte[] { (byte)'A' }, (byte[])d);

                peer.Shutdown(SocketShutdown.Send);                         // the server closes first
                Assert.True(got.TryTake(out d, 5000));
                Assert.Equal("Connection closed", d);
            }
            cs.Disconnect();
            l.Stop();
        }

        [Fact]
        public void AckedRecordGoesWhileLaterOnesStayAndAnOversizeRecordCarriesItsLongLength()
        {
            // Queues two records: a three-byte one, and a 70000-byte one too long for a two-byte
            // length.
            FileUtil fu = FileUtil.NewFileUtil();
            fu.Add('n', 1, new byte[] { 1, 2, 3 });
            fu.Add('Z', 3, new byte[70000]);
            fu.Close();

            byte[] b;
            int offset;
            fu = FileUtil.NewFileUtil();
            Assert.False(fu.LookupCmd((byte)'M'));      // no mail queued: the records looked through stay
            fu.Seek(0, SeekOrigin.Begin);
            Assert.True(fu.NextRecord(out b, out offset));
            fu.Delete(offset);                  // as Client.ProcessData does on the ack
            // Returns false while a record still follows. Below, once both records are gone, it
            // returns true and the file is empty.
            Assert.False(fu.Truncate());
            fu.Close();

            fu = FileUtil.NewFileUtil();
            Assert.True(fu.NextRecord(out b, out offset));
            // The 70000 body bytes plus the six header bytes.
            Assert.Equal(70006, b.Length);
            // Length 70002 counts 'Z', 3 and the body. 70002 is 0x011172, so bytes 0 and 1 hold
            // 0x72 and 0x11, the '%' at byte 2 marks the oversize form, and byte 3 holds the high
            // byte 0x01.
            Assert.Equal(new byte[] { 70002 & 0xFF, (70002 >> 8) & 0xFF, (byte)'%', 70002 >> 16, (byte)'Z', 3 }, b.Take(6));
            fu.Delete(offset);
            Assert.True(fu.Truncate());
            fu.Close();
            Assert.Equal(0, new FileInfo(Global.SendFileName("data.txt")).Length);
        }
    }
}
