using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NorleRio;
using SolneLor.Location;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// GPS tracking from the own GPS (J18), the Bluetooth tracker, GPS Setup and truck change (J19),
    /// unplanned stops and wait notices (J17), and the rules they rest on.
    /// </summary>
    public class GpsTests : TestBase
    {
        /// <summary>
        /// Four "lat,lon" corners separated by semicolons, spanning lat 43.4442 to 43.4462 and lon
        /// -79.669 to -79.6664; the fence tests below place points just inside or just outside
        /// these edges.
        /// </summary>
        const string AcmeFence = "43.4462,-79.669;43.4462,-79.6664;43.4442,-79.6664;43.4442,-79.669";
        readonly Form parent = new Form();
        readonly TestHandler handler = new TestHandler();
        readonly Client client;
        readonly string dir = Path.Combine(Path.GetTempPath(), "gps-tests");

        /// <summary>GPSHandler with a way to hand it a fix as the GPS driver's event does.</summary>
        class TestHandler : GPSHandler
        {
            public void Fix(GpsPosition p) { gps_LocationChanged(this, new LocationChangedEventArgs(p)); }
        }

        /// <summary>
        /// xUnit builds a new instance for every test, so this setup and Dispose run around each
        /// test and no handler or client state carries between tests.
        /// </summary>
        public GpsTests()
        {
            Directory.CreateDirectory(dir);
            // Reading Handle creates the window handle before the client is built, so the handle
            // exists by the time the client is given the form.
            IntPtr h = parent.Handle;   // the client posts status changes to it
            client = new Client(null, new GetPickups(), new AdHoc(new Panel(), new TabControl()), handler, parent);
            UserAppSettings.Default.LoggedIn = true;
            UserAppSettings.Default.RouteId = 101;
            UserAppSettings.Default.TruckNumber = "T22";
            // Points the track at a file no test writes; only the fence test swaps in a real
            // track, and the others feed fixes through Fix or a tracker.
            Environment.SetEnvironmentVariable("SOLNELOR_GPS_TRACK", Path.Combine(dir, "none.txt"));
            Global.GPSCheck = 1;
        }

        /// <summary>
        /// Tests that close the handler themselves get a second Close(false) here, so closing twice
        /// has to be harmless; the handler closes before the form it was given is disposed.
        /// </summary>
        public override void Dispose()
        {
            handler.Close(false);
            parent.Dispose();
            base.Dispose();
        }

        [Fact]
        public void FenceHoldsPointsInsideItsCornersAndDistanceIsInMetres()
        {
            GeoInfo gi = new GeoInfo(1001, 1, "ACME01", "Acme", AcmeFence, false);
            // Lat 43.4452 lies between the fence's two latitudes and lon -79.6677 between its two
            // longitudes, so it is inside; 59 moves north past 43.4462 and 60 east past -79.6664,
            // each crossing exactly one edge.
            Assert.True(gi.PointInPolygon(43.4452, -79.6677));
            Assert.False(gi.PointInPolygon(43.4472, -79.6677));
            Assert.False(gi.PointInPolygon(43.4452, -79.6650));
            // A fence of only two corners is a line, not an area, so even a point lying on it is
            // not held.
            Assert.False(new GeoInfo(1, 1, "X", "X", "43.4,-79.6;43.5,-79.6", false).PointInPolygon(43.45, -79.6));
            // Corners that do not parse as numbers give a fence that holds nothing rather than
            // throwing.
            Assert.False(new GeoInfo(1, 1, "X", "X", "north;south;east", false).PointInPolygon(43.45, -79.6));

            // One degree of latitude on a sphere of radius 6371 km is 6371000 × π / 180 ≈ 111195
            // m, checked to whole metres.
            Assert.Equal(111195, globe.distance(43.0, -79.0, 44.0, -79.0), 0);
            Assert.Equal(0, globe.distance(43.5, -79.5, 43.5, -79.5));
        }

        [Fact]
        public void OwnGpsDrivingIntoAStopFenceAndOutSendsArrivalDepartureAndG()
        {
            string track = Path.Combine(dir, "fence.txt");
            // One fix per line with latitude and longitude first: the first point is inside the
            // fence and the second is north of it, the same points the test above uses.
            File.WriteAllText(track, "43.4452 -79.6677 0 0 1\n43.4472 -79.6677 20 0 1\n");
            Environment.SetEnvironmentVariable("SOLNELOR_GPS_TRACK", track);
            // With a tolerance of 0 the fence edges are exact, so the first point counts as at the
            // stop and the second as gone.
            ProvisionSettings.Default["GeoFenceTolerance"] = "0";
            handler.AddGeoInfo(1001, 1, "ACME01", "Acme Hardware", AcmeFence);
            GeoInfo gi = handler.FindGeoInfo(1001);

            handler.Open(true, client);
            Assert.True(TestEnv.Until(() => gi.AtStop, 5));
            // Leaving takes longer than arriving because the driver must reach the second line of
            // the track; the longer wait covers that.
            Assert.True(TestEnv.Until(() => !gi.AtStop, 20));
            handler.Close(false);
            handler.FlushGPSData();

            // false selects the normal queue; the priority queue is read with true.
            List<byte[]> recs = Ui.Records(false);
            // Each notice becomes "stopId:code", with the stop id as an int at byte 7 and the code
            // at byte 11, so the order of the three notices for stop 1001 is checked too.
            List<string> notices = recs.FindAll(r => r[2] == 'n').ConvertAll(r => BitConverter.ToInt32(r, 7) + ":" + r[11]);
            Assert.Equal(new[] { "1001:1", "1001:2", "1001:5" }, notices);
            byte[] g = recs.Find(r => r[2] == 'G');
            // The first position in the batch is the fix outside the fence, recorded after the
            // departure.
            Assert.Equal(43.4472f, BitConverter.ToSingle(g, 4 + 21));
        }

        [Fact]
        public void OwnGpsKeepsFixesByDistanceTurnAndIdleAndBatchesThemIntoOneG()
        {
            // An idle limit of 3 s makes the last fix below (3 s after the turn) be kept even
            // though it has hardly moved.
            ProvisionSettings.Default["GPSIdle"] = "3";
            UserAppSettings.Default.GPSOdometer = 5000;
            handler.Open(true, client);
            Thread.Sleep(700);     // the driver's first (empty) reading has come and gone
            DateTime t0 = new DateTime(2026, 5, 4, 13, 0, 0);
            // 0.00045° of latitude × 111195 m per degree ≈ 50 m; the other steps scale the same
            // way.
            double[] north = { 0, 0.00045, 0.00135, 0.00144, 0.001485, 0.00153, 0.001575 };  // 0, 50, 150, 160, 165, 170, 175 m
            float[] heading = { 0, 0, 0, 90, 90, 90, 90 };
            for (int i = 0; i < north.Length; i++)
                handler.Fix(Position(t0.AddSeconds(i), 43.5 + north[i], -79.5, 20, heading[i]));
            // Flushing sends the fixes kept so far as one G record rather than waiting for the
            // batch to fill.
            handler.FlushGPSData();

            byte[] g = Ui.Records(false).Find(r => r[2] == 'G');
            // Index 2 (150 m from the start) opens the batch; 50 m was not enough to keep index 1.
            // Index 3 turns to 90°, indexes 4 and 5 are dropped, and index 6 is kept 3 s after the
            // turn by the idle rule. The result is one 30-byte first fix plus two 14-byte later
            // fixes.
            Assert.Equal(4 + 30 + 2 * 14, g.Length);                    // kept: 150 m, the turn, idle
            Assert.Equal(101, BitConverter.ToInt32(g, 4 + 3));
            // The first fix is the one at t0 + 2 s, index 2 of the loop.
            Assert.Equal(t0.AddSeconds(2), FileUtil.GetDateTime(g, 4 + 7));
            Assert.Equal(5.0f, BitConverter.ToSingle(g, 4 + 13));
            Assert.Equal(-79.5f, BitConverter.ToSingle(g, 4 + 17));
            Assert.Equal((float)(43.5 + north[2]), BitConverter.ToSingle(g, 4 + 21));
            // 20 knots × 1.15078 ≈ 23.02 mph, stored as a whole byte.
            Assert.Equal(23, g[4 + 29]);                                 // 20 knots in mph
            // Each later fix stores its gap to the fix before: 1 s from index 2 to the turn, then
            // 3 s to the idle fix.
            Assert.Equal(new byte[] { 1, 3 }, new[] { g[4 + 30], g[4 + 44] });  // seconds since the fix before
            Assert.Equal(90f, BitConverter.ToSingle(g, 4 + 30 + 9));
        }

        [Fact]
        public void LoginWithTheTrucksTrackerPollsItAndSendsItsRecordsAsG()
        {
            DateTime t = DateTime.UtcNow;
            // Of the four records only the first and last are kept: the second falls within
            // GPSInterval of the first, and the third has a zero position.
            TcpListener tracker = Tracker(Record(t.AddSeconds(20), 43.5f, -79.5f, 1234.5f, 90, 40),
                Record(t.AddSeconds(25), 43.6f, -79.6f, 1235f, 90, 40),      // within GPSInterval of the last
                Record(t.AddSeconds(40), 0, 0, 1236f, 90, 40),               // no position
                Record(t.AddSeconds(50), 43.7f, -79.7f, 1237f, 180, 0));
            // Device list lines are address, name and host:port separated by tabs; the port is the
            // listener's free port chosen at bind time.
            Devices("00:A0:96:12:AB:01\tT30 tracker\t127.0.0.1:" + ((IPEndPoint)tracker.LocalEndpoint).Port);

            // The login reply carries "LY", the time and the tracker's address; the address in it
            // matches the listed device.
            Ui.Call(client, "ProcessLogin", Encoding.ASCII.GetBytes("LY" + t.ToString("yyyyMMddHHmmss") + "0x00A09612AB01"));
            // Logging in with a tracker address turns the handler away from the internal GPS and
            // towards the tracker.
            Assert.False(handler.UsingInternalGPS);
            Assert.True(TestEnv.Until(() => handler.newData, 15));
            handler.Close(false);

            byte[] g = Ui.Records(false).Find(r => r[2] == 'G');
            Assert.Equal(4 + 7 + 23 + 14, g.Length);
            // Compared to the second, since t comes from UtcNow and carries fractions of a second.
            Assert.Equal(t.AddSeconds(20).ToString("s"), FileUtil.GetDateTime(g, 4 + 7).ToString("s"));
            Assert.Equal(1234.5f, BitConverter.ToSingle(g, 4 + 13));
            Assert.Equal(new[] { -79.5f, 43.5f, 90f }, new[] { BitConverter.ToSingle(g, 4 + 17), BitConverter.ToSingle(g, 4 + 21), BitConverter.ToSingle(g, 4 + 25) });
            Assert.Equal(40, g[4 + 29]);
            // The second kept record is at t + 50 s, 30 s after the first, which is the gap stored
            // in the first later fix.
            Assert.Equal(30, g[4 + 30]);
            Assert.Equal(new[] { -79.7f, 43.7f, 180f }, new[] { BitConverter.ToSingle(g, 4 + 31), BitConverter.ToSingle(g, 4 + 35), BitConverter.ToSingle(g, 4 + 39) });
        }

        [Fact]
        public void TrackerRecordWithABadHeaderEndsTheFixesSent()
        {
            DateTime t = DateTime.UtcNow;
            byte[] bad = Record(t.AddSeconds(50), 43.7f, -79.7f, 1237f, 180, 0);
            // Changing the second header byte from 'T' to 'X' makes this record unreadable, so it
            // is dropped and the G record holds only what came before it.
            bad[1] = (byte)'X';
            TcpListener tracker = Tracker(Record(t.AddSeconds(20), 43.5f, -79.5f, 1234.5f, 90, 40), bad);
            Devices("00:A0:96:12:AB:01\tT30 tracker\t127.0.0.1:" + ((IPEndPoint)tracker.LocalEndpoint).Port);

            Ui.Call(client, "ProcessLogin", Encoding.ASCII.GetBytes("LY" + t.ToString("yyyyMMddHHmmss") + "0x00A09612AB01"));
            Assert.True(TestEnv.Until(() => handler.newData, 15));
            handler.Close(false);
            // Header and block part plus a 30-byte first fix, with no 14-byte later fix after it.
            Assert.Equal(4 + 7 + 23, Ui.Records(false).Find(r => r[2] == 'G').Length);     // the first fix only
        }

        [Fact]
        public void GpsSetupDiscoversTrackersAndSendsTheChosenOneForTheTruck()
        {
            // Two trackers are listed so that discovery fills the list with two entries.
            Devices("00:A0:96:12:AB:01\tT30 tracker\t127.0.0.1:9\n00:A0:96:12:AB:02\tT31 tracker\t127.0.0.1:9");
            handler.Open(true, client);
            using (frmGPSSetup f = new frmGPSSetup())
            {
                // what Home's GPS Setup does around the form
                f.handler = handler;
                f.client = client;
                // Reading Handle creates the form's window without showing it, so it stays
                // invisible and the timer below does not close it.
                IntPtr h = f.Handle;
                handler.ParentForm = f;
                handler.GPSStatus = GPSHandler.StatusFlags.Idle;
                handler.DiscoveryComplete += new DiscoveryEventHandler(f.handler_DiscoveryComplete);
                Ui.Invoke(f, "btnDiscover_Click");
                ListBox list = (ListBox)Ui.Field(f, "deviceList");
                Assert.True(TestEnv.Until(() => list.Items.Count == 2));
                // discovering again clears the list and the choice with it
                list.SelectedIndex = 0;
                Ui.Invoke(f, "btnDiscover_Click");
                Assert.True(TestEnv.Until(() => Ui.Field<Button>(f, "btnDiscover").Enabled));
                Assert.False(Ui.Field<Button>(f, "btnSend").Enabled);

                list.SelectedIndex = 1;
                // btnSend_Click opens a modal form; this timer closes the first visible open form
                // every 300 ms so that the click can return.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
                closer.Interval = 300;
                closer.Tick += delegate {
                    foreach (Form o in Application.OpenForms)
                        if (o.Visible) { o.Close(); break; }
                };
                closer.Start();
                Ui.Invoke(f, "btnSend_Click");
                closer.Stop();
            }
            // The held priority message has type 'X' and version 18 at bytes 2 and 3, then the
            // chosen address and the truck number from byte 7.
            Assert.Equal("X" + (char)18 + "0x00A09612AB02T22", Encoding.ASCII.GetString(Priority(), 2, 2) + Encoding.ASCII.GetString(Priority(), 7, 17));
            // The stored address uses dots where the device list uses colons.
            Assert.Equal("00.A0.96.12.AB.02", UserAppSettings.Default.BTAddress);
            Assert.Equal(GPSHandler.StatusFlags.Connect, handler.GPSStatus);
        }

        [Fact]
        public void TrackerOfAnotherTruckAsksForTrucksAndTheDriverPicksOne()
        {
            Devices("00:A0:96:12:AB:02\tT31 tracker\t127.0.0.1:9");
            // The handler expects tracker AB01, but only AB02 is listed, so discovery finds a
            // tracker belonging to another truck.
            handler.SetAddress("0x00A09612AB01");
            handler.GPSStatus = GPSHandler.StatusFlags.Discovery;
            handler.Open(false, client);
            Assert.True(TestEnv.Until(() => Priority() != null, 10));
            // The request for trucks is an 'N' priority message that carries the address of the
            // tracker found.
            Assert.Equal("N0x00A09612AB02", Encoding.ASCII.GetString(Priority(), 2, 1) + Encoding.ASCII.GetString(Priority(), 7, 14));

            // The reply lists truck and address pairs separated by tabs after 'N'; receiving it
            // sets PromptUser so that the driver can choose.
            handler.SaveTrucks(Encoding.ASCII.GetBytes("NT31\t0x00A09612AB02\tT22\t0x00A09612AB03"));
            Assert.True(handler.PromptUser);
            using (FrmMain frm = new FrmMain())
            {
                // what the main timer does with the trucks found
                frm.gpsHandler = handler;
                frm._client = client;
                frmBTNotify prompt = (frmBTNotify)Ui.Field(frm, "frmbtnotify");
                prompt.gpsHandler = handler;
                // Index 0 is the first truck in the reply, T31, whose address is the tracker
                // found.
                foreach (TruckInfo ti in handler.truckInfo)
                    prompt.lstTrucks.Items.Add(ti);
                prompt.lstTrucks.SelectedIndex = 0;
                Ui.Invoke(prompt, "btnSelect_Click");
            }
            Assert.Equal("T31", UserAppSettings.Default.TruckNumber);
            Assert.Equal("00.A0.96.12.AB.02", UserAppSettings.Default.BTAddress);
            // The truck change is queued on the priority queue as a 't' record whose text after
            // byte 7 is the new truck number.
            byte[] t = Ui.Records(true).Find(r => r[2] == 't');
            Assert.Equal("T31", Encoding.ASCII.GetString(t, 7, t.Length - 7));
        }

        [Fact]
        public void StayingPutLongEnoughAndLeavingRecordsAnUnplannedStopAndItsReason()
        {
            DateTime t0 = DateTime.UtcNow.AddMinutes(-10);
            unplan u = Global._unplan;
            // Reset sets the reference point and start time that later positions are measured
            // against.
            u.Reset(new LatLong(43.52, -79.78, t0));
            // After 4 minutes and 0.0002° (about 22 m) the truck has not yet been still long
            // enough, so no stop is flagged.
            Assert.False(u.Stopped(Positions(new LatLong(43.5202, -79.78, t0.AddMinutes(4)))));
            Assert.False(u.StoppedFlag);
            // At 5 minutes the truck is still close, so StoppedFlag is set, but Stopped returns
            // false because the truck has not left.
            Assert.False(u.Stopped(Positions(new LatLong(43.5203, -79.78, t0.AddMinutes(5)))));
            Assert.True(u.StoppedFlag);
            // 0.0097° north of the flagged point (about 1.08 km) is a departure: Stopped returns
            // true and the 'U' record is queued.
            Assert.True(u.Stopped(Positions(new LatLong(43.5300, -79.78, t0.AddMinutes(7)))));

            byte[] rec = Ui.Records(false).Find(r => r[2] == 'U');
            // The reason-index byte holds 255 because the driver has not yet picked a reason.
            Assert.Equal(255, rec[4 + 3]);
            // The latitude is the one from the position that set the flag, not the reset point.
            Assert.Equal(43.5203f, BitConverter.ToSingle(rec, 4 + 8));
            // In 'U' the second and third date-times (at 4 + 22 and 4 + 28) hold the start and the
            // end of the stop.
            Assert.Equal(t0.ToString("s"), FileUtil.GetDateTime(rec, 4 + 22).ToString("s"));
            Assert.Equal(t0.AddMinutes(7).ToString("s"), FileUtil.GetDateTime(rec, 4 + 28).ToString("s"));
            // The stop lasted from t0 to t0 + 7 min, so LastStopMinutes is 7, checked to 3 decimal
            // places.
            Assert.Equal(7, u.unplanData[0].LastStopMinutes, 3);

            // Loading the splash form reads delay.txt from the inbox, so the reason list offers
            // this single entry.
            File.WriteAllText(TestEnv.Inbox + "delay.txt", "N\tFLAT TIRE\n");
            using (frmSplash splash = new frmSplash())
                splash.ShowDialog();
            using (frmUnplanned f = new frmUnplanned())
            {
                // what the main timer does with a queued unplanned stop
                f.btnCancel.Enabled = false;
                // The form is given the date of the queued stop so that its 'u' record refers to
                // that stop.
                f.stopDate = u.unplanData[0].StopDate;
                f.lastStopMinutes = u.unplanData[0].LastStopMinutes;
                f.RefreshUnplanned();
                f.cboReason.SelectedIndex = 0;
                f.txtComments.Text = "KEYS";
                Ui.Invoke(f, "btnDone_Click");
            }
            rec = Ui.Records(false).Find(r => r[2] == 'u');
            Assert.Equal(0, rec[4 + 3]);
            Assert.Equal("KEYS", Encoding.ASCII.GetString(rec, 4 + 10, 4));
        }

        [Fact]
        public void WaitingAtAnArrivedStopPastItsAllowedMinutesSendsOneNotice()
        {
            SqlHelper sh = new SqlHelper();
            sh.Add("route_num", "TESTW");
            sh.Add("stop_id", 777001);
            sh.Add("allow_minutes", 30);
            DbFunc.DoSQL(sh.BuildCmd("stops", true));
            SqlStmt s = new SqlStmt();
            s.Execute("SELECT id FROM stops WHERE stop_id = 777001");
            s.Read();
            unplan u = Global._unplan;
            u.ArrivedStops.Add(s.fetchInt("id"));
            s.Close();
            u.ArrivedName = "Acme";
            u.ArrivedFlag = true;
            // _ArrivedSpan holds an absolute time stored as ticks; setting it 31 minutes back puts
            // the wait one minute past allow_minutes.
            Ui.Set(u, "_ArrivedSpan", TimeSpan.FromTicks(DateTime.UtcNow.AddMinutes(-31).Ticks));
            u.HandleWaitTime();
            // The second call must not send again: only one notice is expected.
            u.HandleWaitTime();
            List<byte[]> notices = Ui.Records(false).FindAll(r => r[2] == 'n');
            Assert.Single(notices);
            // The notice carries the stop_id column (777001), not the row id that ArrivedStops
            // holds.
            Assert.Equal(777001, BitConverter.ToInt32(notices[0], 7));
            Assert.Equal(3, notices[0][11]);
        }

        // ---- helpers

        /// <summary>The priority message the client holds for sending, or null.</summary>
        byte[] Priority()
        {
            // Reads the client's private buffer directly; null means nothing is held for sending.
            return (byte[])Ui.Field(client, "_pbuf");
        }

        static TList<LatLong> Positions(LatLong l)
        {
            TList<LatLong> list = new TList<LatLong>();
            list.Add(l);
            return list;
        }

        void Devices(string lines)
        {
            // Writes the device list to a file and points the environment variable at it,
            // replacing any list from an earlier call.
            string path = Path.Combine(dir, "bt-devices.txt");
            File.WriteAllText(path, lines + "\n");
            Environment.SetEnvironmentVariable("SOLNELOR_BT_DEVICES", path);
        }

        /// <summary>A fix as the GPS driver's position record holds it (see SolneLor.Location.GpsPosition).</summary>
        static GpsPosition Position(DateTime t, double lat, double lon, float knots, float heading)
        {
            // The buffer is filled only at the offsets the position type reads, and everything
            // else stays zero.
            byte[] b = new byte[344];
            BitConverter.GetBytes(0x0F).CopyTo(b, 8);
            // The date fields follow the Win32 SYSTEMTIME order (year, month, day of week, day,
            // hour, minute, second, milliseconds), two bytes each; day of week and milliseconds
            // are left 0.
            int[] st = { t.Year, t.Month, 0, t.Day, t.Hour, t.Minute, t.Second, 0 };
            for (int i = 0; i < st.Length; i++)
                BitConverter.GetBytes((ushort)st[i]).CopyTo(b, 16 + 2 * i);
            // Latitude and longitude are doubles, and speed in knots and heading are floats.
            BitConverter.GetBytes(lat).CopyTo(b, 32);
            BitConverter.GetBytes(lon).CopyTo(b, 40);
            BitConverter.GetBytes(knots).CopyTo(b, 48);
            BitConverter.GetBytes(heading).CopyTo(b, 52);
            return new GpsPosition(b);
        }

        /// <summary>A tracker's 45-byte RT record (layout in GPSHandler.SaveData).</summary>
        static byte[] Record(DateTime t, float lat, float lon, float odometer, float heading, byte mph)
        {
            // Fields are placed at the offsets the handler reads: longitude, latitude, odometer
            // and heading as floats from 15, mph as a byte at 33, and the date-time from 34.
            byte[] b = new byte[45];
            b[0] = (byte)'R';
            b[1] = (byte)'T';
            BitConverter.GetBytes(lon).CopyTo(b, 15);
            BitConverter.GetBytes(lat).CopyTo(b, 19);
            BitConverter.GetBytes(odometer).CopyTo(b, 23);
            BitConverter.GetBytes(heading).CopyTo(b, 27);
            b[33] = mph;
            FileUtil.DateTimeToBytes(b, 34, t);
            return b;
        }

        /// <summary>A tracker on a free port that answers each request with the given records.</summary>
        static TcpListener Tracker(params byte[][] records)
        {
            // Port 0 lets the system pick a free port, which callers read from LocalEndpoint.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            // Stop runs at the end of the test; it also makes AcceptTcpClient throw, which ends
            // the thread through the empty catch.
            TestEnv.AtEnd(l.Stop);
            Thread th = new Thread(delegate() {
                try
                {
                    // Each connection gets the full list of records, so a client that reconnects
                    // sees them again.
                    while (true)
                        using (TcpClient c = l.AcceptTcpClient())
                        {
                            NetworkStream ns = c.GetStream();
                            byte[] buf = new byte[256];
                            int zeros = 0;
                            // A request counts as complete once two zero bytes have arrived, in
                            // one read or across several; a closed stream ends the wait early.
                            while (zeros < 2)
                            {
                                int n = ns.Read(buf, 0, buf.Length);
                                if (n == 0)
                                    break;
                                for (int i = 0; i < n; i++)
                                    if (buf[i] == 0)
                                        zeros++;
                            }
                            foreach (byte[] r in records)
                                ns.Write(r, 0, r.Length);
                            // After answering, reads until the client closes, so the connection is
                            // not dropped while the client is still reading.
                            while (ns.Read(buf, 0, buf.Length) > 0) { }
                        }
                }
                catch (Exception) { }
            });
            // A background thread does not keep the test process alive if the listener is never
            // stopped.
            th.IsBackground = true;
            th.Start();
            return l;
        }
    }
}
