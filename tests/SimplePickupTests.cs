/*
 * Drives the simple pickup screens through their real controls and checks what they leave in the
 * database, the outbox file and the required-fields XML file. Taps are made by invoking Control's
 * protected OnClick, and a dialog that a tap opens modally is handled by arming a timer with
 * OnDialog before the tap, because the tap does not return until that dialog closes. The
 * constructor loads the status codes and screen texts that the forms read, so every test relies on
 * that shared global state. The last test feeds raw search reply bytes straight to GetPickups to
 * pin down how it reads them.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NorleRio;
using Xunit;

namespace SolneLor.Tests
{
    /// <summary>
    /// Jobs J8 (simple pickup screen, order details, required fields) and J9 (pick list of the
    /// customers near the handheld), and the rules they rest on.
    /// </summary>
    public class SimplePickupTests : TestBase
    {
        public SimplePickupTests()
        {
            TestEnv.Shipped("rescodes");       // the status codes
            // Global.formClass is shared by every test, so it is loaded only when no earlier test
            // has loaded it.
            if (Global.formClass == null)
                Global.formClass = FormClass.Load();     // the screen texts, as FrmMain loads them at start
        }

        static Control Find(Control root, string name)
        {
            // Searching all children also finds controls inside tab pages and panels. Indexing [0]
            // throws when no control has that name, so a renamed control fails the test at once.
            return root.Controls.Find(name, true)[0];
        }

        /// <summary>Clicks a form's button (or check box) as a tap does, whatever tab it is on.</summary>
        static void Click(Control root, string name)
        {
            // Reflection reaches the protected OnClick, so the click handlers run even for a
            // control on a hidden tab. Button.PerformClick does nothing for a control that cannot
            // be selected.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Find(root, name), new object[] { EventArgs.Empty });
        }

        /// <summary>Runs act on the next dialog of type T once it shows (its modal loop runs the timer).</summary>
        static void OnDialog<T>(Action<T> act) where T : Form
        {
            // This is a WinForms timer, so it ticks on the UI thread inside the dialog's own modal
            // message loop. It must be started before the tap that opens the dialog.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            // Disposing at test end stops a timer whose dialog never showed from ticking on into
            // later tests.
            TestEnv.AtEnd(t.Dispose);
            t.Interval = 100;
            t.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    // The Visible check skips a form of type T that has been created but not yet
                    // shown.
                    if (f is T && f.Visible)
                    {
                        // The timer stops before act runs, so no later tick can find the same
                        // dialog again while act is still working on it.
                        t.Stop();
                        act((T)f);
                        return;
                    }
                }
            };
            t.Start();
        }

        /// <summary>Fills frmDetailsSimple for a new order as a driver does, then taps Done.</summary>
        static void NewOrder(frmDetailsSimple d, string proBill)
        {
            Find(d, "txtCustProBill").Text = proBill;
            Find(d, "txtOrderNo").Text = proBill;
            Find(d, "txtPieces").Text = "3";
            Find(d, "txtWeight").Text = "250";
            // The required-field test also taps chkDangerNo before it looks at Done.
            Click(d, "chkDangerNo");
            Click(d, "btnDone");
        }

        [Fact]
        public void SimplePickupWithTwoOrdersIsSavedAndQueuedForDispatch()
        {
            // Deleting the file means the form starts without required-field rules saved by
            // another test.
            File.Delete(FileUtil.ApplicationPath() + "PickupDetails.xml");
            SqlHelper sh = new SqlHelper();
            sh.Add("route_num", "R1");
            sh.Add("stop_id", 424300);
            sh.Add("stop_num", 2);
            sh.Add("stop_type", "P");
            sh.Add("name", "BOLT SUPPLY");
            DbFunc.DoSQL(sh.BuildCmd("stops", true));
            SqlStmt s = new SqlStmt();
            // frmPickupSimple is keyed by the row's id, not by stop_id, so the generated id is
            // read back.
            s.Execute("SELECT id FROM stops WHERE stop_id = 424300");
            s.Read();
            int id = s.fetchInt("id");

            using (FrmMain main = Ui.NewMain())
            using (frmPickupSimple f = new frmPickupSimple())
            {
                f.StopId = id;
                f.client = main._client;
                f.Show();
                // The stop's name showing on the screen proves that the form loaded the row for
                // StopId during Show.
                Assert.Equal("BOLT SUPPLY", f.txtSFName.Text);
                // Each OnDialog is armed before its btnAdd tap. The tap opens frmDetailsSimple
                // modally and returns only after NewOrder has tapped Done.
                OnDialog<frmDetailsSimple>(d => NewOrder(d, "PB1"));
                Click(f, "btnAdd");
                OnDialog<frmDetailsSimple>(d => NewOrder(d, "PB2"));
                Click(f, "btnAdd");
                Assert.Equal(2, ((ListView)Find(f, "lstOrders")).Items.Count);
                ComboBox status = (ComboBox)Find(f, "cboStatus");
                // FindStringExact returns -1 when the text is not among the loaded status codes,
                // and that would clear the selection.
                status.SelectedIndex = status.FindStringExact("NOT READY");
                Click(f, "btnComplete");
                Assert.Equal(DialogResult.OK, f.DialogResult);
            }

            // The forms are closed by now, so the stop's rescode should hold the chosen status
            // text, and both orders should be linked by the row id.
            s.Execute("SELECT rescode FROM stops WHERE id = {0}", id);
            s.Read();
            Assert.Equal("NOT READY", s.fetch("rescode"));
            s.Execute("SELECT COUNT(*) AS n FROM orders WHERE stop_id = {0}", id);
            s.Read();
            // COUNT(*) comes back as a 64-bit value, hence fetchInt64.
            Assert.Equal(2, s.fetchInt64("n"));
            s.Close();
            FileUtil fu = FileUtil.NewFileUtil();
            byte[] b;
            int offset;
            Assert.True(fu.NextRecord(out b, out offset));
            fu.Close();
            string z = Encoding.ASCII.GetString(b);
            // As the outbox test shows, a record starts with two length bytes followed by its type
            // letter. So b[2] is the record type, and here it is 'Z'.
            Assert.Equal((byte)'Z', b[2]);
            Assert.Contains("BOLT SUPPLY", z);
            // Fields are tab-separated. The weight entered as "250" is written with one decimal
            // place, as 250.0.
            Assert.Contains("\tPB1\t250.0\t", z);
            Assert.Contains("\tPB2\t250.0\t", z);
        }

        [Fact]
        public void AFieldMarkedRequiredKeepsDoneOffWhileEmptyOrZero()
        {
            string file = FileUtil.ApplicationPath() + "PickupDetails.xml";
            File.Delete(file);
            try
            {
                using (frmDetailsSimple d = new frmDetailsSimple())
                {
                    OrderInfo o = new OrderInfo();
                    o.Cubes = new System.Collections.ArrayList();
                    d.order = o;
                    d.newOrder = true;
                    d.Show();
                    // the hidden menu opens the editor only for the keyword in the customer bill
                    Find(d, "txtCustProBill").Text = "admin-password-placeholder";
                    // The editor is armed before the menu click because the editor opens modally.
                    OnDialog<frmRequired>(r =>
                    {
                        foreach (ListViewItem li in ((ListView)Find(r, "lstFields")).Items)
                            li.Checked = li.Text == "Weight";
                        Click(r, "btnOk");
                    });
                    Ui.Field<MenuItem>(d, "mnuEditRequiredFields").PerformClick();
                    // Pressing OK in the editor saves the file straight away.
                    Assert.Contains("<Required>true</Required>", File.ReadAllText(file));

                    Find(d, "txtCustProBill").Text = "CP1";
                    Click(d, "chkDangerNo");
                    Button done = (Button)Find(d, "btnDone");
                    Assert.False(done.Enabled);
                    Find(d, "txtWeight").Text = "0.0";
                    // Zero counts as empty for the required Weight field, so Done stays off.
                    Assert.False(done.Enabled);
                    Find(d, "txtWeight").Text = "12.5";
                    Assert.True(done.Enabled);
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void AFieldTheFormGainedAfterItsFileWasWrittenIsAddedToTheFile()
        {
            string file = FileUtil.ApplicationPath() + "PickupDetails.xml";
            // The saved file lists only txtOrderNo. Showing the form merges in the fields the form
            // has and the file lacks, such as txtFootage.
            RequiredField.Save("PickupDetails", new[] { new RequiredField { ControlName = "txtOrderNo", DisplayName = "Pro Bill #" } });
            try
            {
                using (frmDetailsSimple d = new frmDetailsSimple())
                {
                    d.order = new OrderInfo();
                    d.order.Cubes = new System.Collections.ArrayList();
                    d.newOrder = true;
                    d.Show();
                }
                Assert.Contains("<ControlName>txtFootage</ControlName>", File.ReadAllText(file));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void PickListShowsTheNearestCustomersAndStartsAPickupForOne()
        {
            ProvisionSettings.Default["ShowSimplePickup"] = "true";
            using (Handheld h = new Handheld())
            {
                // The search is made from this last known position, and the nearest customer is
                // expected to be 0.4 away.
                Global.LastLatitude = 43.513f;
                Global.LastLongitude = -79.88f;
                using (frmPickList f = new frmPickList())
                using (new Ui.Answer(DialogResult.OK))     // a reply timed out: fail, not hang on its message box
                {
                    f.getp = Ui.Field<GetPickups>(h.Main, "getp");
                    f.client = h.Client;
                    f.Show();
                    ListView list = (ListView)Find(f, "listView");
                    // The test waits, up to a limit, for the search reply to fill the list, and
                    // fails instead of waiting forever.
                    Assert.True(TestEnv.Until(() => list.Items.Count > 0, 15));
                    Assert.Equal("0.4", list.Items[0].Text);
                    Assert.Equal("North Yard", list.Items[0].SubItems[1].Text);
                    // Distances must not decrease down the list.
                    for (int i = 1; i < list.Items.Count; i++)
                        Assert.True(double.Parse(list.Items[i - 1].Text) <= double.Parse(list.Items[i].Text));

                    string shipper = null, receivers = null;
                    // This is armed before btnOk because the pickup screen opens modally. Tapping
                    // Back closes it, after which the pick list closes with OK.
                    OnDialog<frmPickupSimple>(pu =>
                    {
                        shipper = pu.txtSFName.Text + "/" + pu.txtSFAccount.Text;
                        receivers = ((ComboBox)Find(pu, "cboClarify")).Items[0].ToString();
                        Click(pu, "btnSFBack");
                    });
                    // Item 1 is the second-nearest customer.
                    list.Items[1].Selected = true;
                    Click(f, "btnOk");
                    Assert.Equal("Fresh Foods Market/FRESH6", shipper);
                    Assert.Equal("ANA CRUZ", receivers);
                    Assert.Equal(DialogResult.OK, f.DialogResult);
                }
            }
        }

        [Fact]
        public void SearchRepliesAreReadUpToTheFirstShortRecordAndAddToWhatIsHeld()
        {
            GetPickups g = new GetPickups();
            // The leading 'K' is the reply type. Records end with '\r' and fields are split by
            // tabs. The "short\trecord" record has too few fields, so reading stops there and the
            // record after it is dropped, which leaves Count at 2.
            g.Save(Encoding.ASCII.GetBytes("K0.4\tYARD01\tDesk\tNorth Yard\t10 Depot Rd\t\tMilton\tON\tL9T 1A1\t905-555-0100\tYard Office\r" +
                                           "1.2\tFRESH6\tAna\tFresh Foods\t12 Market Sq\t\tMilton\tON\tL9T 2F8\t905-555-0166\tAna Cruz;Bo Li\r" +
                                           "short\trecord\r3.0\tIRON09\t\tIron\t1 Ln\t\tHamilton\tON\tL8H\t905\t"));
            Assert.Equal(2, g.Count);
            Assert.Equal("0.4", g.Pickups(0).dist);
            Assert.Equal("Ana Cruz;Bo Li", g.Pickups(1).receivers);
            Assert.True(g.NewInfo);

            // A second Save adds to what is already held instead of replacing it, so 2 + 1 = 3. A
            // last record with no closing '\r' is still read.
            g.Save(Encoding.ASCII.GetBytes("K3.0\tIRON09\t\tIron\t1 Ln\t\tHamilton\tON\tL8H\t905\t"));
            Assert.Equal(3, g.Count);
            g.Clear();
            g.NewInfo = false;
            // A reply made of just the type letter holds no records, yet it still sets NewInfo, so
            // a screen can tell that an empty answer arrived.
            g.Save(new byte[] { (byte)'K' });
            Assert.Equal(0, g.Count);
            Assert.True(g.NewInfo);
        }
    }
}
