/*
 * Drives the handheld's stop-completion forms in process and checks the database rows and outbox
 * records they leave behind. Each test inserts stops with Stop and opens a form with the shared
 * Client. It sets the form's private controls through Ui.Field and presses buttons through
 * Ui.Invoke. Complete wraps a press in Ui.Shown, so a refused Complete shows up as a message box
 * caption. Queued reads the outbox through Ui.Records and names each record by its command byte,
 * stop type byte and stop id. These are the same offsets that the layout test checks in full.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// Completing stops through the forms' own Complete buttons: deliveries (J6), start and end of
    /// day (J10), trailer pick and drop (J11); the 'S' record they queue and what Complete refuses.
    /// </summary>
    public class DeliveryTests : TestBase
    {
        readonly Form owner = new Form();
        readonly Client client;

        public DeliveryTests()
        {
            TestEnv.Shipped("rescodes");       // the status codes
            UserAppSettings.Default.RouteNumber = "R1";
            UserAppSettings.Default.TrailerNumber = "TR5";
            UserAppSettings.Default.TrailerNumber2 = "TR8";
            // Route R1 and trailers TR5 and TR8 are set before any test runs. The trailer test
            // expects TR5 and TR8 to fill the empty trailer fields of its drop.
            client = new Client(null, new GetPickups(), new AdHoc(new Panel(), new TabControl()), new GPSHandler(), owner);
        }

        public override void Dispose()
        {
            owner.Dispose();
            base.Dispose();
        }

        [Fact]
        public void DeliveryCompletesTheStopWithItsDamageAndQueuesItsRecord()
        {
            int id = Stop("D", 1001, false, "ORD5001", "ORD5002");
            // Runs after the stop is inserted, so FindGeoInfo(1001) has an entry to mark once the
            // stop completes.
            client.RefreshGeoInfo();
            using (frmDelivery frm = new frmDelivery())
            {
                frm.client = client;
                frm.StopId = id;
                frm.Show();
                // The first order, ORD5001, gets its damage before Complete. The row check below
                // expects that damage to be saved to the orders table.
                OrderInfo o = (OrderInfo)Ui.Field<System.Collections.ArrayList>(frm, "orders")[0];
                o.Damage = "DAMAGED";           // as frmOSD leaves it
                Sign(frm, "cboClarify", "DELIVERED");
                // null means Complete showed no message box, so the status, signer and signature
                // were accepted.
                Assert.Null(Complete(frm));
            }

            SqlStmt s = new SqlStmt();
            s.Execute("SELECT * FROM stops WHERE id = {0}", id);
            s.Read();
            Assert.True(s.fetchBool("complete"));
            Assert.Equal("DELIVERED", s.fetch("rescode"));
            Assert.Equal("MARY", s.fetch("clarify"));
            s.Execute("SELECT damage FROM orders WHERE stop_id = {0} ORDER BY ndx", id);
            s.Read();
            Assert.Equal("DAMAGED", s.fetch("damage"));
            s.Close();
            Assert.True(client.FindGeoInfo(1001).MarkedCompleted);
            // Exactly one record is queued: command S, stop type D, stop id 1001.
            Assert.Equal(new[] { "S D 1001" }, Queued());
            using (frmDelivery frm = new frmDelivery())     // the done stop shows its signature, a tap in it too
            {
                // No client is set this time, because the form only shows the stop already saved.
                frm.StopId = id;
                frm.Show();
                // Sign drew two lines, the two-point stroke and the one-point tap, and both come
                // back from the saved signature.
                Assert.Equal(2, Ui.Field<SignatureControl>(frm, "_signature").Lines.Count);
            }
        }

        [Fact]
        public void ConsolidatedDeliveryCompletesEveryStopOfTheGroup()
        {
            int a = Stop("D", 1001, false, "ORD5001");
            int b = Stop("D", 1005, false, "ORD5003");
            using (frmDelivery frm = new frmDelivery())
            {
                frm.client = client;
                // Setting consStops instead of StopId hands the form both stops at once. Its order
                // list then shows one row per order, which makes two here.
                frm.consStops = new List<ListViewItemCust> {
                    new ListViewItemCust(a, 1, "A", ViewStopType.Delivery, false, false, new[] { "ORD5001" }),
                    new ListViewItemCust(b, 5, "B", ViewStopType.Delivery, false, false, new[] { "ORD5003" }) };
                frm.Show();
                Assert.Equal(2, Ui.Field<ListView>(frm, "lstOrders").Items.Count);
                Sign(frm, "cboClarify", "DELIVERED");
                Assert.Null(Complete(frm));
            }
            // Both rows are complete, and one record is queued per stop in the order of the group.
            Assert.Equal(2, new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM stops WHERE complete = 1"));
            Assert.Equal(new[] { "S D 1001", "S D 1005" }, Queued());
        }

        [Fact]
        public void StartAndEndOfDayQueueTheirRecords()
        {
            // The S and E stops each get their own form with status index 0 picked and no
            // signature drawn. Their records are expected in loop order.
            foreach (string type in new[] { "S", "E" })
            {
                int id = Stop(type, type == "S" ? 1000 : 1006, false);
                using (frmStartEnd frm = new frmStartEnd())
                {
                    frm.client = client;
                    frm.StopId = id;
                    frm.StopType = type;
                    frm.Show();
                    Ui.Field<ComboBox>(frm, "cboStatus").SelectedIndex = 0;
                    Assert.Null(Complete(frm));
                }
            }
            Assert.Equal(new[] { "S S 1000", "S E 1006" }, Queued());
        }

        [Fact]
        public void TrailerPickQueuesZAndDropQueuesSWithTheDriversTrailers()
        {
            // Completing a p stop is expected to queue a Z record, and a d stop an S record, as
            // the assertion below shows.
            foreach (string type in new[] { "p", "d" })
            {
                int id = Stop(type, type == "p" ? 1003 : 1004, false);
                using (frmTrailer frm = new frmTrailer())
                {
                    frm.client = client;
                    frm.StopId = id;
                    frm.StopType = type;
                    frm.Show();
                    Ui.Field<ComboBox>(frm, "cboStatus").SelectedIndex = 0;
                    Assert.Null(Complete(frm));
                }
            }
            Assert.Equal(new[] { "Z p 1003", "S d 1004" }, Queued());
            SqlStmt s = new SqlStmt();
            s.Execute("SELECT * FROM stops WHERE stop_id = 1004");
            s.Read();
            Assert.Equal("TRAILER DROPPED", s.fetch("rescode"));
            Assert.Equal("TR5", s.fetch("trailer"));        // the login's trailers fill an empty drop
            Assert.Equal("TR8", s.fetch("trailer2"));
            s.Close();
        }

        [Fact]
        public void CompleteRefusesWithoutAStatusOrARequiredSignature()
        {
            // One stop does not ask for a signature and the other, 1005, does. Each is used for
            // one refusal.
            int id = Stop("D", 1001, false, "ORD5001");
            int signed = Stop("D", 1005, true, "ORD5003");
            using (frmDelivery frm = new frmDelivery())
            {
                frm.client = client;
                frm.StopId = id;
                frm.Show();
                // With no status picked, Complete stops at the status check, and its caption is
                // Select Status.
                Assert.Equal("Select Status", Complete(frm));
                Ui.Field<ComboBox>(frm, "cboStatus").SelectedIndex = 0;       // DELIVERED asks for a signature
                Ui.Field<ComboBox>(frm, "cboClarify").Text = "MARY";
                // A signer name alone is not enough: no stroke was drawn, so the signature that
                // DELIVERED demands is missing.
                Assert.Equal("Please complete", Complete(frm));
            }
            using (frmDelivery frm = new frmDelivery())
            {
                frm.client = client;
                frm.StopId = signed;
                frm.Show();
                Ui.Field<ComboBox>(frm, "cboStatus").SelectedIndex = 1;       // REFUSED does not, the stop does
                Assert.Equal("Please complete", Complete(frm));
            }
            // Neither refused attempt completed a row or queued a record.
            Assert.Equal(0, new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM stops WHERE complete = 1"));
            Assert.Empty(Queued());
        }

        [Fact]
        public void DeliveryRecordLaysOutStopOrdersStatusReturnsAndSignature()
        {
            int id = Stop("D", 1001, false, "ORD5001", "ORD5002");
            // The row is filled by SQL as a completed delivery, so the record is built from stored
            // values without going through a form.
            DbFunc.DoSQL(string.Format("UPDATE stops SET clarify = 'MARY', comment = 'AT DOCK', rescode = 'DELIVERED', complete = 1, trailer = 'TR5' WHERE id = {0}", id));
            DbFunc.DoSQL("UPDATE orders SET damage = 'DAMAGED', osdcomment = 'BOX', osdpieces = 1, skids = 2, volume = 35.5 WHERE order_num = 'ORD5001'");
            Returns returns = new Returns();
            returns.Add(new ReturnsInfo { StopId = id, ReturnType = "EMPTIES", ReturnSubType = "PALLETS", Qty = 4 });
            SignatureControl sig = new SignatureControl();
            sig.Size = new Size(224, 120);
            sig.Lines.Add(new[] { new Point(10, 10), new Point(40, 30) });
            // Route id 101 must come back as the Int32 at byte 11 of the record.
            UserAppSettings.Default.RouteId = 101;

            Global.SendDeliveryToServer(id, 'S', sig, returns);

            // Record layout as checked: byte 2 holds the command and byte 3 HHDELIVERY. Bytes 5 to
            // 8 hold the stop id 1001, 9 to 10 the handheld id and 11 to 14 the route id. Byte 15
            // holds the stop type. Text starts at byte 36, and the signature bits end the record.
            byte[] r = Ui.Records()[0];
            Assert.Equal((byte)'S', r[2]);
            Assert.Equal((byte)Commands.HHDELIVERY, r[3]);
            Assert.Equal(1001, BitConverter.ToInt32(r, 5));
            Assert.Equal(UserAppSettings.Default.HandheldName, BitConverter.ToInt16(r, 9));
            Assert.Equal(101, BitConverter.ToInt32(r, 11));
            Assert.Equal((byte)'D', r[15]);
            byte[] bits = sig.SignatureBits;
            Assert.Equal(bits, Tail(r, bits.Length));
            // Fields are tab-separated. The stop's fields come first, then each order's fields
            // ending in a backspace, then the status and the returns. ORD5001 carries DAMAGED,
            // BOX, 1 piece, 2 skids and volume 35.5, while ORD5002 shows the zero defaults.
            Assert.Equal("MARY\tAT DOCK\t0\t\tN\t0.00\tTR5\t\t2\t" +
                "ORD5001\tDAMAGED\tBOX\t1\t\t2\t\t\t\t\t35.5\t0.0\t0\t0\t0\b" +
                "ORD5002\t\t\t0\t\t0\t\t\t\t\t0.0\t0.0\t0\t0\t0\b" +
                "DELIVERED\tY\t1\t\tEMPTIES\tPALLETS\t4\t",
                Encoding.ASCII.GetString(r, 36, r.Length - 36 - bits.Length));
        }

        [Fact]
        public void SignatureCompletesTheStopItsRecordNames()
        {
            int id = Stop("D", 1001, false, "ORD5001");
            using (frmSignature frm = new frmSignature())
            {
                // stopid takes the outside stop id 1001. The check below finds the row by that id.
                frm.stopid = 1001;
                frm.stopnum = id + 1;       // the stop's sequence number, not its row id
                frm.comment = frm.damage = "";
                frm.Show();
                Ui.Field<TextBox>(frm, "txtClarify").Text = "MARY";
                Ui.Field<SignatureControl>(frm, "_signature").Lines.Add(new[] { new Point(10, 10), new Point(40, 30) });
                // Done is pressed directly, with one stroke drawn and the signer named MARY. The
                // stop must then be complete with that name saved.
                Ui.Invoke(frm, "btnDone_Click");
            }
            Assert.Equal(1, TestEnv.Stops("stop_id = 1001 AND complete = 1 AND clarify = 'MARY'"));
        }

        /// <summary>A stop of route R1 as Client saves it, with its orders; returns the row id.</summary>
        static int Stop(string type, int stopId, bool reqSignature, params string[] orders)
        {
            // One SqlHelper builds the stop insert, then is cleared and reused for each order
            // insert.
            SqlHelper sh = new SqlHelper();
            sh.Add("route_num", "R1");
            sh.Add("stop_id", stopId);
            sh.Add("stop_type", type);
            sh.Add("name", "STOP " + stopId);
            sh.Add("complete", false);
            sh.Add("reqsignature", reqSignature);
            sh.Add("geofence", "43.51,-79.88;43.51,-79.87;43.50,-79.87");
            SqlStmt s = new SqlStmt();
            s.ExecuteNonQuery(sh.BuildInsert("INSERT INTO stops"));
            // The row id is read back by stop_id, so stop ids must be unique within a test. Orders
            // link to this row id, not to the stop id.
            int id = s.ExecuteScalar("SELECT id FROM stops WHERE stop_id = {0}", stopId);
            foreach (string order in orders)
            {
                sh.Clear();
                sh.Add("stop_id", id);
                sh.Add("order_num", order);
                s.ExecuteNonQuery(sh.BuildInsert("INSERT INTO orders"));
            }
            s.Close();
            return id;
        }

        /// <summary>Picks the status by name, gives the signer MARY, one stroke and a tap.</summary>
        static void Sign(Form frm, string clarify, string status)
        {
            ComboBox cbo = Ui.Field<ComboBox>(frm, "cboStatus");
            // FindStringExact gives -1 for a name not in the list, which leaves no status
            // selected.
            cbo.SelectedIndex = cbo.FindStringExact(status);
            Ui.Field<ComboBox>(frm, clarify).Text = "MARY";
            // Two lines are added, a two-point stroke and a one-point tap. That is the count the
            // done-stop check expects.
            Ui.Field<SignatureControl>(frm, "_signature").Lines.Add(new[] { new Point(10, 10), new Point(40, 30) });
            Ui.Field<SignatureControl>(frm, "_signature").Lines.Add(new[] { new Point(60, 20) });
        }

        /// <summary>
        /// Presses Complete; returns the caption of the message box it shows (closed at once), or
        /// null when none shows.
        /// </summary>
        static string Complete(Form frm)
        {
            return Ui.Shown(() => Ui.Invoke(frm, "btnComplete_Click"));
        }

        /// <summary>Each queued record as "command stop-type stop-id".</summary>
        static string[] Queued()
        {
            // Reads byte 2 as the command, byte 15 as the stop type and the Int32 at byte 5 as the
            // stop id. For example, the delivery of stop 1001 gives "S D 1001".
            return Ui.Records().ConvertAll(r => string.Format("{0} {1} {2}", (char)r[2], (char)r[15], BitConverter.ToInt32(r, 5))).ToArray();
        }

        static byte[] Tail(byte[] b, int n)
        {
            // Copies the last n bytes. It is used to cut the signature bits off the end of a
            // record.
            byte[] t = new byte[n];
            Array.Copy(b, b.Length - n, t, 0, n);
            return t;
        }
    }
}
