/*
 * Exercises the pickup screens and the pickup record through a Client built over a blank owner
 * form. Stops and orders go into the database by SQL or the Stop helper. frmPickupAdv and the
 * cube, column and search forms are shown and driven through their handlers by name. Results are
 * read back from the tables and from the queued records. Ui.Shown reports any message box a step
 * raises, so each check on a tab or at Complete is seen through its message. Queued and Tail take
 * records apart at fixed offsets: the command at 2, the stop id at 5, the stop type at 15, the
 * text from 36 and the signature bits last.
 */
using System;
using System.Collections;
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
    /// Pickups on the advanced pickup screen (J7): completion through frmPickupAdv's own Complete,
    /// the checks on its tabs and at Complete, the cube arithmetic of frmCubeAdv and the 'Z' record.
    /// </summary>
    public class PickupTests : TestBase
    {
        /// <summary>
        /// Owner of the Client; disposed after each test.
        /// </summary>
        readonly Form owner = new Form();
        readonly Client client;

        public PickupTests()
        {
            // Loads the status codes that cboStatus offers, such as PICKED UP.
            TestEnv.Shipped("rescodes");       // the status codes
            UserAppSettings.Default.RouteNumber = "R1";
            // formClass is static and shared between tests, so it is loaded only once.
            if (Global.formClass == null)
                Global.formClass = FormClass.Load();     // as FrmMain does at start
            // Handed to each pickup form as its client.
            client = new Client(null, new GetPickups(), new AdHoc(new Panel(), new TabControl()), new GPSHandler(), owner);
        }

        public override void Dispose()
        {
            owner.Dispose();
            base.Dispose();
        }

        [Fact]
        public void PickupCompletesItsOrdersWithCubeAndBillsAndQueuesZ()
        {
            // A dispatched pickup with one order.
            int id = Stop(1002, "PU6001");
            using (frmPickupAdv frm = new frmPickupAdv())
            {
                frm.client = client;
                frm.StopId = id;
                frm.Show();
                // A second order typed in lower case; it is saved in upper case, as the query on
                // PU7002 shows.
                frm.txtOrderNo.Text = "pu7002";
                Ui.Invoke(frm, "btnAdd_Click");
                // as frmCubeAdv and frmBillableItems leave them
                frm.pOrder.Cubes.Add(new CubeInfo { Length = 48, Width = 40, Height = 36, Qty = 2, Cube = 80 });
                // The volume matches the cube: 48 × 40 × 36 = 69120 in³, which is 40 ft³, and
                // times Qty 2 that is 80.
                frm.pOrder.Volume = 80;
                frm.pOrder.Bills.Add(new BillInfo { Descr = "TAILGATE" });
                Sign(frm, "PICKED UP");
                // No message box, so Complete passed all its checks.
                Assert.Null(Complete(frm));
            }

            SqlStmt s = new SqlStmt();
            s.Execute("SELECT * FROM stops WHERE id = {0}", id);
            s.Read();
            // The stop is done, with the chosen status and the signer's name.
            Assert.True(s.fetchBool("complete"));
            Assert.Equal("PICKED UP", s.fetch("rescode"));
            Assert.Equal("SAM", s.fetch("clarify"));
            s.Close();
            // The cube and bill rows belong to the added order.
            Assert.Equal(1, new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM cube, orders WHERE cube.order_id = orders.ndx AND order_num = 'PU7002' AND cube = 80"));
            Assert.Equal(1, new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM billitems, orders WHERE billitems.order_id = orders.ndx AND order_num = 'PU7002'"));
            // One Z record for the pickup stop, with both orders.
            Assert.Equal(new[] { "Z P 1002 orders 2" }, Queued());
        }

        [Fact]
        public void TabsAndCompleteStopOnWhatIsMissingAndAnOrderEnteredWithNextIsKept()
        {
            using (frmPickupAdv frm = new frmPickupAdv())
            {
                frm.client = client;
                // -1 makes a new pickup with no dispatched stop behind it.
                frm.StopId = -1;
                frm.Show();
                TabControl tabs = Ui.Field<TabControl>(frm, "tabControl");
                tabs.SelectedIndex = 1;
                // Leaving the order page with no order number is refused, and the page stays.
                Assert.Equal("Invalid Order No.", Ui.Shown(() => tabs.SelectedIndex = 2));
                Assert.Equal(1, tabs.SelectedIndex);
                frm.txtOrderNo.Text = "N100";
                tabs.SelectedIndex = 2;
                // The ship-to page is refused until a ship-to city is filled in.
                Assert.Equal("Invalid ShipTo", Ui.Shown(() => tabs.SelectedIndex = 3));
                Assert.Equal(2, tabs.SelectedIndex);
                frm.txtSTCity.Text = "MILTON";
                tabs.SelectedIndex = 3;
                // A detail with pieces but no weight.
                frm.pOrder.Details.Add(new DetailInfo { Pieces = 2 });
                Assert.Equal("Invalid Weight", Ui.Shown(() => tabs.SelectedIndex = 4));
                Assert.Equal(3, tabs.SelectedIndex);
                ((DetailInfo)frm.pOrder.Details[0]).Weight = 250;
                tabs.SelectedIndex = 4;
                // Complete checks the status first.
                Assert.Equal("Invalid Status", Complete(frm));
                ComboBox status = Ui.Field<ComboBox>(frm, "cboStatus");
                status.SelectedIndex = status.FindStringExact("PICKED UP");
                Assert.Equal("Please complete", Complete(frm));       // PICKED UP asks for a signature
                Sign(frm, "PICKED UP");
                Assert.Null(Complete(frm));
            }
            // The new stop is saved with stop_id -1.
            int id = new SqlStmt().ExecuteScalar("SELECT id FROM stops WHERE stop_id = -1");
            Assert.Equal(1, new SqlStmt().ExecuteScalar(string.Format("SELECT COUNT(*) FROM orders WHERE stop_id = {0} AND order_num = 'N100' AND st_city = 'MILTON' AND weight = 250", id)));
            // The Z record carries the local id negated: a new stop saved as row 4 goes out as -4.
            Assert.Equal(new[] { "Z P " + -id + " orders 1" }, Queued());
        }

        [Fact]
        public void DispatchedItemsAreKeptWhenThePickupIsSavedAndGoInZ()
        {
            int id = Stop(1002, "PU6001");
            // Gives every order the same dispatched item line.
            DbFunc.DoSQL("INSERT INTO items (order_id, item_type, item_code, pieces) SELECT ndx, 'SKD', 'STL-30', 3 FROM orders");
            using (frmPickupAdv frm = new frmPickupAdv())
            {
                frm.client = client;
                frm.StopId = id;
                frm.Show();
                Sign(frm, "PICKED UP");
                Assert.Null(Complete(frm));
            }
            // The item survives the save.
            Assert.Equal(1, new SqlStmt().ExecuteScalar("SELECT COUNT(*) FROM items, orders WHERE items.order_id = orders.ndx AND item_code = 'STL-30' AND items.pieces = 3"));
            // It also appears in the record's text as a tab-separated line with its type, code and
            // pieces.
            Assert.Contains("\tSKD\t\t\t0\t\tSTL-30\t3\tN\t", Encoding.ASCII.GetString(Ui.Records()[0]));
        }

        [Fact]
        public void PhotoTooLargeToSaveIsKept()
        {
            // Top quality keeps the JPEG large.
            ProvisionSettings.Default["JPEGQuality"] = "100";
            string photo = Path.Combine(Path.GetTempPath(), "IMG_large.jpg");
            // Seeded noise compresses badly and gives the same image on every run.
            Random rnd = new Random(1);
            using (Bitmap b = new Bitmap(640, 480))
            {
                for (int x = 0; x < b.Width; x++)
                    for (int y = 0; y < b.Height; y++)
                        b.SetPixel(x, y, Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256)));
                b.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            // SaveFile refuses the photo with a message box and returns false.
            Assert.Equal("Invalid Picture Size", Ui.Shown(() => Assert.False(MyImages.SaveFile(new OrderInfo(), photo, 100))));
            // The refused file is not deleted.
            Assert.True(File.Exists(photo));
            File.Delete(photo);
        }

        [Fact]
        public void NewPickupSendsItsOSDPhotoInZ()
        {
            using (frmPickupAdv frm = new frmPickupAdv())
            {
                frm.client = client;
                frm.StopId = -1;
                frm.Show();
                frm.txtOrderNo.Text = "N100";
                Ui.Invoke(frm, "btnAdd_Click");
                frm.txtOrderNo.Text = "N101";
                // Each add makes the typed order current, so pOrder below is N101.
                Ui.Invoke(frm, "btnAdd_Click");
                using (frmOSD osd = new frmOSD())
                {
                    osd.Order = frm.pOrder;
                    osd.Show();
                    // The capture raises no message box.
                    Assert.Null(Ui.Shown(() => Ui.Invoke(osd, "btnCapture_Click")));
                }
                Sign(frm, "PICKED UP");
                Assert.Null(Complete(frm));
            }
            // no bills and no photo on N100; no bills and the one photo (its bytes follow) on N101
            Assert.Matches("N100\t[^\b]*\t0\t0\b[^\b]*N101\t[^\b]*\t0\t1\b", Encoding.ASCII.GetString(Ui.Records()[0]));
        }

        [Fact]
        public void CubeLinesAddUpByTheInchOrByTheTypedCubeAndTheTotalRowStays()
        {
            OrderInfo o = new OrderInfo();
            // An empty cube list to fill.
            o.Cubes = new ArrayList();
            using (frmCubeAdv f = new frmCubeAdv())
            {
                f.pOrder = o;
                f.Show();
                KeyPressEventArgs letter = new KeyPressEventArgs('x');
                // A letter typed in the quantity box is swallowed.
                Ui.Call(f, "txtQty_KeyPress", f.txtQty, letter);
                Assert.True(letter.Handled);
                f.txtLength.Text = "48";
                f.txtWidth.Text = "40";
                f.txtHeight.Text = "36";
                f.txtQty.Text = "2";
                // By the inch: 48 × 40 × 36 = 69120 in³, divided by 1728 is 40 ft³, and times 2 is
                // 80.
                Ui.Invoke(f, "btnAddCube_Click");
                f.txtCube.Text = "10";
                f.txtQty.Text = "3";
                // By typed cube: 10 × 3 = 30, and the order's Volume becomes 80 + 30 = 110.
                Ui.Invoke(f, "btnAddCube_Click");
                Assert.Equal(80.0, ((CubeInfo)o.Cubes[0]).Cube, 3);
                Assert.Equal(30.0, ((CubeInfo)o.Cubes[1]).Cube, 3);
                Assert.Equal(110.0, o.Volume, 3);
                ListView lst = Ui.Field<ListView>(f, "lstCube");
                lst.Items[2].Selected = true;       // the Total row
                Ui.Invoke(f, "menuDelete_Click");
                // Deleting the Total row removes no line.
                Assert.Equal(2, o.Cubes.Count);
            }
        }

        [Fact]
        public void DeletingTheTotalRowOfTheCubeListKeepsTheLines()
        {
            OrderInfo o = new OrderInfo();
            o.OrderNo = "PU1";
            o.Cubes = new ArrayList { new CubeInfo { Qty = 1, Cube = 10 } };
            using (frmCube f = new frmCube())
            {
                f.orders.Add(o);
                f.txtOrderNo.Text = "PU1";
                f.Show();
                Ui.Field<ListView>(f, "lstCube").Items[1].Selected = true;     // the Total row
                Ui.Invoke(f, "menuDelete_Click");
                // The single cube line is still there.
                Assert.Single(o.Cubes);
            }
        }

        static void Mouse(object list, string what, MouseButtons button, int x, int y)
        {
            // Calls the list's protected OnMouse handler directly, with a click count of one.
            Ui.Call(list, "OnMouse" + what, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>Presses on the list's row at y, drags sideways and lets go at x.</summary>
        static void Drag(object list, int y, int x)
        {
            Mouse(list, "Down", MouseButtons.Left, 10, y);
            Mouse(list, "Move", MouseButtons.Left, 30, y);
            Mouse(list, "Up", MouseButtons.Left, x, y);
        }

        [Fact]
        public void DraggingAColumnMovesTheOnePressedEvenAfterThePointerPassedOverTheList()
        {
            // Saves a layout with A and B available and C in use; the file is removed at the end.
            ListViewColumn.Save("DragView", new[] {
                new ListViewColumn { Text = "A" }, new ListViewColumn { Text = "B", ColumnId = 1 },
                new ListViewColumn { Text = "C", ColumnId = 2, Selected = true } });
            TestEnv.AtEnd(() => File.Delete(FileUtil.ApplicationPath() + "DragView.xml"));
            using (frmColumns f = new frmColumns())
            {
                f.ListViewName = "DragView";
                f.Show();
                // Waits one second so the form shows and paints.
                TestEnv.Until(() => false, 1);     // shown and painted
                ListBoxDD available = Ui.Field<ListBoxDD>(f, "listBoxDD1"), used = Ui.Field<ListBoxDD>(f, "listBoxDD2");
                // a tap on A, the pointer passing sideways with no button held, then B dragged onto Used
                Mouse(available, "Down", MouseButtons.Left, 10, 5);
                Mouse(available, "Up", MouseButtons.Left, 10, 5);
                Mouse(available, "Move", MouseButtons.None, 30, 5);
                // B, the second row, is dragged out to x 200; the earlier tap on A must not be
                // what moves.
                Drag(available, 23, 200);
                // B joins C in Used, and A stays available.
                Assert.Equal("C B", string.Join(" ", used.Items));
                // and back: a tap on C, a pass, then B dragged out to the left onto Available
                Mouse(used, "Down", MouseButtons.Left, 10, 5);
                Mouse(used, "Up", MouseButtons.Left, 10, 5);
                Mouse(used, "Move", MouseButtons.None, 30, 5);
                // Dragging B out to x -100 returns it to Available.
                Drag(used, 23, -100);
                Assert.Equal("A B", string.Join(" ", available.Items));
            }
        }

        [Fact]
        public void MoreLeavesNoRowOfTheLastPageToChooseUntilTheNextComes()
        {
            GetPickups g = new GetPickups();
            using (frmSearchList f = new frmSearchList())
            {
                f.getp = g;
                f.client = client;
                // The search criteria: a city field tagged CICity.
                f.ctrlList.Add(new TextBox { Text = "Milton", Tag = "CICity" });
                f.Show();
                // One result row, saved before the timer runs.
                g.Save(Encoding.ASCII.GetBytes("K\tYARD01\tDesk\tNorth Yard\t10 Depot Rd\t\tMilton\tON\tL9T 1A1\t905-555-0100\t"));
                // The timer tick loads the saved page into the list.
                Ui.Invoke(f, "tmrComm_Tick");
                ListView list = Ui.Field<ListView>(f, "listView");
                Assert.True(list.Enabled);
                // More asks for the next page; the list and OK stay off until that page arrives.
                Ui.Invoke(f, "btnMore_Click");
                Assert.False(list.Enabled);
                Assert.False(Ui.Field<Button>(f, "btnOk").Enabled);
                f.Close();          // Cancel before the next page comes: no timeout box follows
                // Closing the form stops the poll timer.
                Assert.False(Ui.Field<System.Windows.Forms.Timer>(f, "tmrComm").Enabled);
            }
        }

        [Fact]
        public void PickupRecordLaysOutStopOrdersWithTheirListsReturnsAndSignature()
        {
            // Two orders; only the first gets weights, bills, cube, details and returns.
            int id = Stop(1002, "PU6001", "PU7002");
            DbFunc.DoSQL(string.Format("UPDATE stops SET cust_code = 'BOLT02', clarify = 'SAM', rescode = 'PICKED UP', complete = 1, spaceleft = '12', stop_num = 2 WHERE id = {0}", id));
            DbFunc.DoSQL("UPDATE orders SET weight = 650, volume = 80, pieces = 3, damage = 'DAMAGED', osdcomment = 'BOX', host_id = 77003 WHERE order_num = 'PU6001'");
            int ndx = new SqlStmt().ExecuteScalar("SELECT ndx FROM orders WHERE order_num = 'PU6001'");
            DbFunc.DoSQL(string.Format("INSERT INTO billitems (order_id, descr) VALUES ({0}, 'TAILGATE')", ndx));
            DbFunc.DoSQL(string.Format("INSERT INTO cube (order_id, length, width, height, qty, cube) VALUES ({0}, 48, 40, 36, 2, 80)", ndx));
            DbFunc.DoSQL(string.Format("INSERT INTO details (order_id, pallet, pieces, weight, weight_type, commodity) VALUES ({0}, 3, 3, 650, 'LB', 'STEEL')", ndx));
            Returns returns = new Returns();
            returns.Add(new ReturnsInfo { StopId = id, OrderNo = "PU6001", ReturnType = "EMPTIES", ReturnSubType = "PALLETS", Qty = 4 });
            // A signature of one stroke, whose bits end the record.
            SignatureControl sig = new SignatureControl();
            sig.Size = new Size(224, 120);
            sig.Lines.Add(new[] { new Point(10, 10), new Point(40, 30) });
            UserAppSettings.Default.RouteId = 101;

            // Builds and queues a Z pickup record.
            Global.SendPickupToServer(id, 'Z', sig, returns);

            byte[] r = Ui.Records()[0];
            Assert.Equal((byte)Commands.HHPICKUP, r[3]);
            // The route id from UserAppSettings sits at offset 11.
            Assert.Equal(101, BitConverter.ToInt32(r, 11));
            byte[] bits = sig.SignatureBits;
            // The signature bits are the record's last bytes.
            Assert.Equal(bits, Tail(r, bits.Length));
            // The text runs from offset 36 up to the signature. First come the stop fields, where
            // field 18 is the order count 2 that Queued reads. Then each order follows with its
            // bill list, a backspace, its cube list and its details. The return count and the
            // returns come last. The second order, with nothing attached, shows zero counts.
            Assert.Equal("R1\t2\tBOLT02\t\tSTOP 1002\t\t\t\t\t\t\tSAM\t\tPICKED UP\tY\t12\t\t\t2\t" +
                "PU6001\t650.0\t80.0\t0.0\t3\t\t\t\t\t\t\t\t\t\t\t\t0.00\t\tN\tN\t0\t\t\t\tN\tN\t77003\tDAMAGED\tBOX\t0\t\t" +
                "1\tTAILGATE\t0\b1\t48.0\t40.0\t36.0\t2\t1\t0\t3\t0.00\t3\t\t650.00\tLB\t0.0\t\t0.00\t\tSTEEL\t0\t" +
                "PU7002\t0.0\t0.0\t0.0\t0\t\t\t\t\t\t\t\t\t\t\t\t0.00\t\tN\tN\t0\t\t\t\tN\tN\t0\t\t\t0\t\t" +
                "0\t0\b0\t0\t0\t" +
                "1\tPU6001\tEMPTIES\tPALLETS\t4\t",
                Encoding.ASCII.GetString(r, 36, r.Length - 36 - bits.Length));
        }

        [Fact]
        public void InsertNearTheEndOfTheBufferShiftsTheTail()
        {
            string path = Path.GetTempFileName();
            using (FileUtil fu = new FileUtil(path, FileMode.Create))
            {
                // 9990 zero bytes bring the used length near the buffer's end.
                fu.Add(new byte[9990]);
                // AddDelim adds an empty field ended by a tab and returns where the field starts.
                int slot = fu.AddDelim(string.Empty);
                fu.Add("ABCDEFG");                  // 9998 of the 10000 bytes used
                // Inserting 2 bytes at the slot shifts the tab and ABCDEFG along: 9998 + 2 =
                // 10000, so the buffer is exactly full.
                fu.Insert("12", slot);
                Assert.Equal("12\tABCDEFG", Encoding.ASCII.GetString(fu.byteArray, 9990, 10));
            }
            File.Delete(path);
        }

        /// <summary>A pickup stop of route R1 as Client saves it, with its orders; returns the row id.</summary>
        static int Stop(int stopId, params string[] orders)
        {
            // Inserts the stop on route R1, not complete and needing no signature, then reads back
            // its row id.
            SqlHelper sh = new SqlHelper();
            sh.Add("route_num", "R1");
            sh.Add("stop_id", stopId);
            sh.Add("stop_type", "P");
            sh.Add("name", "STOP " + stopId);
            sh.Add("complete", false);
            sh.Add("reqsignature", false);
            SqlStmt s = new SqlStmt();
            s.ExecuteNonQuery(sh.BuildInsert("INSERT INTO stops"));
            int id = s.ExecuteScalar("SELECT id FROM stops WHERE stop_id = {0}", stopId);
            foreach (string order in orders)
            {
                // The helper is cleared and reused for each order; every order points at the
                // stop's row id.
                sh.Clear();
                sh.Add("stop_id", id);
                sh.Add("order_num", order);
                s.ExecuteNonQuery(sh.BuildInsert("INSERT INTO orders"));
            }
            s.Close();
            return id;
        }

        /// <summary>Picks the status by name, gives the signer SAM and one stroke.</summary>
        static void Sign(Form frm, string status)
        {
            ComboBox cbo = Ui.Field<ComboBox>(frm, "cboStatus");
            cbo.SelectedIndex = cbo.FindStringExact(status);
            Ui.Field<ComboBox>(frm, "cboClarify").Text = "SAM";
            // One stroke is enough for the signature to count.
            Ui.Field<SignatureControl>(frm, "_signature").Lines.Add(new[] { new Point(10, 10), new Point(40, 30) });
        }

        /// <summary>Presses Complete; returns the caption of the message box it shows (closed at once), or null.</summary>
        static string Complete(Form frm)
        {
            return Ui.Shown(() => Ui.Invoke(frm, "btnComplete_Click"));
        }

        /// <summary>Each queued record as "command stop-type stop-id orders count".</summary>
        static string[] Queued()
        {
            // Byte 2 is the command, byte 15 the stop type, the int at 5 the stop id, and field 18
            // of the text from offset 36 the order count. A dispatched pickup 1002 with two orders
            // therefore reads Z P 1002 orders 2.
            return Ui.Records().ConvertAll(r => string.Format("{0} {1} {2} orders {3}", (char)r[2], (char)r[15], BitConverter.ToInt32(r, 5),
                Encoding.ASCII.GetString(r, 36, r.Length - 36).Split('\t')[18])).ToArray();
        }

        static byte[] Tail(byte[] b, int n)
        {
            // Copies the last n bytes of b.
            byte[] t = new byte[n];
            Array.Copy(b, b.Length - n, t, 0, n);
            return t;
        }
    }
}
