/*
 * The caller sets StopId, CloseTag, getp, client and, for several stops at once, Consolidated and
 * consStops before ShowDialog, because Load reads them to fill the status list, the shipper fields
 * and the in-memory orders list. The Add, Edit and Delete buttons change orders only in memory.
 * Nothing reaches the database until SaveStop, which rewrites the stop row and deletes and
 * rewrites every order of that stop. Leaving from the first tab saves without completing, while
 * Complete checks the entries, saves and sends each stop, and then records the finished stop in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using NorleRio;

namespace SolneLor
{
    /// <summary>
    /// Simple pickup screen, shown instead of frmPickupAdv when ShowSimplePickup is set: the shipper,
    /// the orders (each added, edited or viewed in frmDetailsSimple), then status and signature.
    /// Completion saves the stop and sends it with 'Z' as frmPickupAdv does.
    /// </summary>
    public class frmPickupSimple : Form
    {
        /// <summary>
        /// -1 means the stop has no row yet; SaveStop replaces it with the id of the inserted row,
        /// and completing a consolidated pickup moves it through each stop in consStops.
        /// </summary>
        public int StopId = -1;
        /// <summary>
        /// Index into getp of the pickup whose details fill the shipper, or -1 for none.
        /// </summary>
        public int CloseTag = -1;
        public bool Consolidated = false;
        /// <summary>
        /// Must hold at least one stop when Consolidated is true, because Load reads element 0.
        /// </summary>
        public List<NorleRio.ListViewItemCust> consStops = null;
        public Client client = null;
        public GetPickups getp = null;
        /// <summary>
        /// Chooses the rescodes screen TP rather than P or B, the stop_type p rather than P, and
        /// the window title.
        /// </summary>
        public bool TrailerPick = false;

        private NorleRio.SignatureControl _signature;
        /// <summary>
        /// OrderInfo objects in the same order as the rows of lstOrders, because RefreshList
        /// rebuilds the rows from this list; Edit and Delete use a selected row index directly as
        /// an index here.
        /// </summary>
        private ArrayList orders = new ArrayList();
        /// <summary>
        /// The stored complete flag of the stop, read in Load. When it is true the form opens read
        /// only, and Complete passes it to Global.CheckArrived. SaveStop's parameter of the same
        /// name hides it.
        /// </summary>
        private bool complete;
        /// <summary>
        /// The stop's reqsignature flag; when it is set a signature is required whatever the status
        /// asks.
        /// </summary>
        private bool ReqSignature = false;

        private System.ComponentModel.IContainer components = null;
        private TabControl tabControl;
        private TabPage tabShipFrom;
        private TabPage tabOrders;
        private TabPage tabFinal;
        private Label lblCode;
        public TextBox txtSFAccount;
        private Label lblContact;
        public TextBox txtSFContact;
        private Label lblName;
        public TextBox txtSFName;
        private Label lblAddress;
        public TextBox txtSFAddress1;
        public TextBox txtSFAddress2;
        private Label lblCity;
        public TextBox txtSFCity;
        private Label lblProv;
        public ComboBox cboSFProv;
        public TextBox txtSFPostal;
        private Label lblPhone;
        public TextBox txtSFPhone;
        private Button btnSFBack;
        private Button btnSFNext;
        private ListView lstOrders;
        private ColumnHeader colProBill;
        private ColumnHeader colPieces;
        private ColumnHeader colWeight;
        private ColumnHeader colCity;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDelete;
        private Button btnOrdBack;
        private Button btnOrdNext;
        private Panel areaSignature;
        private Label lblClarify;
        private ComboBox cboClarify;
        private Label lblStatus;
        private ComboBox cboStatus;
        private Button btnClear;
        private Button btnFinalBack;
        private Button btnComplete;

        public frmPickupSimple()
        {
            InitializeComponent();
            // The signature control takes the bounds of the hidden areaSignature panel, which only
            // marks its place on the Final tab.
            _signature = new NorleRio.SignatureControl();
            _signature.Location = areaSignature.Location;
            _signature.Size = areaSignature.Size;
            tabFinal.Controls.Add(_signature);
            // Called last, once every control, including the signature, exists.
            FormClass.Populate(NorleRio.Global.formClass, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads the stop and its orders (with their cube, bill item, item and detail rows, since
        /// saving writes them all again) or, for a new stop, fills the shipper from the pickup at
        /// CloseTag in getp when one was chosen.
        /// </summary>
        private void frmPickupSimple_Load(object sender, System.EventArgs e)
        {
            // A consolidated pickup works as its first stop until completion, where each stop is
            // saved in turn.
            if (Consolidated)
            {
                StopId = consStops[0].StopId;
            }
            this.Text = TrailerPick ? "Trailer Pick" : "Pickup";
            NorleRio.Global.LoadCombo("province", cboSFProv);

            SqlStmt hStmt = new SqlStmt();
            if (TrailerPick)
            {
                // Trailer picks list only TP codes, and other pickups list P and B codes; both are
                // sorted by ndx.
                hStmt.Execute("SELECT * FROM rescodes WHERE screenx = 'TP' ORDER BY ndx");
            }
            else
            {
                hStmt.Execute("SELECT * FROM rescodes WHERE screenx = 'P' or screenx = 'B' ORDER BY ndx");
            }
            cboStatus.Items.Clear();
            while (hStmt.Read())
            {
                // Each ResCodes keeps the name and the complete and sigreq flags; SaveStop stores
                // Complete and btnComplete_Click checks SigRequired.
                cboStatus.Items.Add(new ResCodes(hStmt.fetch("name"), hStmt.fetchBool("complete"), hStmt.fetchBool("sigreq")));
            }

            if (StopId != -1)
            {
                hStmt.Execute("SELECT * FROM stops WHERE id = {0}", StopId);
                hStmt.Read();
                ReqSignature = hStmt.fetchBool("reqsignature");
                complete = hStmt.fetchBool("complete");
                txtSFAccount.Text = hStmt.fetch("cust_code");
                txtSFName.Text = hStmt.fetch("name");
                txtSFContact.Text = hStmt.fetch("contact");
                txtSFAddress1.Text = hStmt.fetch("address");
                txtSFAddress2.Text = hStmt.fetch("address2");
                txtSFCity.Text = hStmt.fetch("city");
                cboSFProv.Text = hStmt.fetch("prov");
                txtSFPostal.Text = hStmt.fetch("postal");
                txtSFPhone.Text = hStmt.fetch("phone");
                cboClarify.Text = hStmt.fetch("clarify");
                Global.FillReceivers(cboClarify, hStmt.fetch("receivers"));
                string s = hStmt.fetch("rescode");
                // The saved rescode is matched by name; when no code matches, SelectedIndex stays
                // -1 and Complete asks for a status.
                foreach (ResCodes c in cboStatus.Items)
                {
                    if (c.Name == s)
                    {
                        cboStatus.SelectedIndex = cboStatus.Items.IndexOf(c);
                        break;
                    }
                }
                // A completed stop shows its stored signature and opens read only.
                if (complete)
                {
                    // The buffer holds Global.Const.MaxSiglen bytes, and fetchBinary fills it from
                    // the sig column before it is drawn.
                    byte[] sigBits = new byte[Global.Const.MaxSiglen];
                    hStmt.fetchBinary("sig", sigBits, 0, sigBits.Length);
                    _signature.Clear();
                    _signature.DrawSignature(sigBits);
                }
                // Edit stays enabled on a completed stop so that its orders can still be viewed,
                // read only.
                cboStatus.Enabled = !complete;
                cboClarify.Enabled = !complete;
                btnClear.Enabled = !complete;
                btnComplete.Enabled = !complete;
                btnAdd.Enabled = !complete;
                btnDelete.Enabled = !complete;

                if (Consolidated)
                {
                    List<String> consLst = new List<string>();
                    for (int k = 0; k < consStops.Count; k++)
                    {
                        consLst.Add(consStops[k].StopId.ToString());
                    }
                    // For stops 12 and 15 the joined list is 12,15, so the orders of every
                    // consolidated stop load into one list, grouped by stop_id and then by ndx.
                    hStmt.Execute("SELECT * FROM orders WHERE stop_id in ({0}) ORDER BY stop_id, ndx", String.Join(",", consLst.ToArray()));
                }
                else
                {
                    hStmt.Execute("SELECT * FROM orders WHERE stop_id = {0} ORDER BY ndx", StopId);
                }
                // A second statement runs the child queries while hStmt is still reading the
                // orders.
                SqlStmt sqlSubStmt = new SqlStmt();
                while (hStmt.Read())
                {
                    OrderInfo o = NewOrder();
                    // The order keeps its own stop_id so that SaveStop writes it back only under
                    // that stop.
                    o.StopId = hStmt.fetchInt("stop_id");
                    o.OrdNdx = hStmt.fetchInt("ndx");
                    o.OrderNo = hStmt.fetch("order_num");
                    o.CustProBill = hStmt.fetch("custprosticky");
                    o.SizeUnit = hStmt.fetch("size_uofm");
                    o.Weight = hStmt.fetchDouble("weight");
                    o.WeightUnit = hStmt.fetch("weight_uofm");
                    o.Volume = hStmt.fetchDouble("volume");
                    o.Footage = hStmt.fetchDouble("footage");
                    o.Pieces = hStmt.fetchInt("pieces");
                    o.Skids = hStmt.fetchInt("skids");
                    o.DeclValue = hStmt.fetchDouble("decl_value");
                    o.Account = hStmt.fetch("st_code");
                    o.Name = hStmt.fetch("st_name");
                    o.Contact = hStmt.fetch("st_contact");
                    o.Address1 = hStmt.fetch("st_address1");
                    o.Address2 = hStmt.fetch("st_address2");
                    o.City = hStmt.fetch("st_city");
                    o.Prov = hStmt.fetch("st_prov");
                    o.Postal = hStmt.fetch("st_postal");
                    o.Phone = hStmt.fetch("st_phone");
                    o.CommentX = hStmt.fetch("commentx");
                    o.Commodity = hStmt.fetch("commodity");
                    o.Mode = hStmt.fetch("mode");
                    o.CommType = hStmt.fetch("commtype");
                    o.Damage = hStmt.fetch("damage");
                    o.OSDComment = hStmt.fetch("osdcomment");
                    o.OSDPieces = hStmt.fetchInt("osdpieces");
                    o.OSDProdCode = hStmt.fetch("osdprodcode");
                    o.CubeOnBill = hStmt.fetchBool("cube_on_bill");
                    // A NULL danger or pallet-sealed value loads as Invalid, meaning not answered.
                    if (!hStmt.IsDBNull("danger"))
                    {
                        o.DangerGoods = hStmt.fetchBool("danger") ? DangerType.Yes : DangerType.No;
                    }
                    if (!hStmt.IsDBNull("ispalletsealed"))
                    {
                        o.IsPalletSealed = hStmt.fetchBool("ispalletsealed") ? DangerType.Yes : DangerType.No;
                    }
                    o.ReqPalletSealed = hStmt.fetchBool("reqpalletsealed");
                    o.ReqCube = hStmt.fetchBool("reqcube");
                    o.ReqDangerous = hStmt.fetchBool("reqdangerous");
                    o.ReqReturn = hStmt.fetchBool("reqreturn");
                    o.ToBeWeighed = hStmt.fetchBool("tobeweighed");
                    o.HostId = hStmt.fetchInt("host_id");
                    orders.Add(o);
                    // Child rows are found by the order's ndx value in their order_id column.
                    sqlSubStmt.Execute("SELECT * FROM cube WHERE order_id = {0} ORDER BY ndx", o.OrdNdx);
                    while (sqlSubStmt.Read())
                    {
                        CubeInfo c = new CubeInfo();
                        c.Length = sqlSubStmt.fetchDouble("length");
                        c.Width = sqlSubStmt.fetchDouble("width");
                        c.Height = sqlSubStmt.fetchDouble("height");
                        c.Qty = sqlSubStmt.fetchInt("qty");
                        c.Cube = sqlSubStmt.fetchDouble("cube");
                        o.Cubes.Add(c);
                    }
                    sqlSubStmt.Execute("SELECT * FROM billitems WHERE order_id = {0} ORDER BY ndx", o.OrdNdx);
                    while (sqlSubStmt.Read())
                    {
                        BillInfo b = new BillInfo();
                        b.Descr = sqlSubStmt.fetch("descr");
                        o.Bills.Add(b);
                    }
                    // Items load through the order's own LoadItems with the same sub-statement,
                    // between the bill items and the details.
                    o.LoadItems(sqlSubStmt);
                    sqlSubStmt.Execute("SELECT * FROM details WHERE order_id = {0} ORDER BY ndx", o.OrdNdx);
                    while (sqlSubStmt.Read())
                    {
                        DetailInfo d = new DetailInfo();
                        d.HostId = sqlSubStmt.fetchInt("host_id");
                        d.Pallet = sqlSubStmt.fetchInt("pallet");
                        d.PalletFloor = sqlSubStmt.fetchDouble("pallet_floor");
                        d.Pieces = sqlSubStmt.fetchInt("pieces");
                        d.PieceType = sqlSubStmt.fetch("piece_type");
                        d.Weight = sqlSubStmt.fetchDouble("weight");
                        d.WeightType = sqlSubStmt.fetch("weight_type");
                        d.Temperature = sqlSubStmt.fetchDouble("temperature");
                        d.TempType = sqlSubStmt.fetch("temp_type");
                        d.Misc = sqlSubStmt.fetchDouble("misc");
                        d.MiscType = sqlSubStmt.fetch("misc_type");
                        d.Commodity = sqlSubStmt.fetch("commodity");
                        o.Details.Add(d);
                    }
                }
                sqlSubStmt.Close();
            }
            hStmt.Close();
            // A CloseTag other than -1 picks a pickup from getp and fills the shipper from it.
            if (this.CloseTag != -1)
            {
                // This runs after any stop load, so the chosen pickup's values replace shipper
                // fields read from the stop.
                GetPickups.PickupInfo pi = getp.Pickups(this.CloseTag);
                txtSFName.Text = pi.name;
                txtSFAccount.Text = pi.custNo;
                txtSFContact.Text = pi.contact;
                txtSFAddress1.Text = pi.address1;
                txtSFAddress2.Text = pi.address2;
                txtSFCity.Text = pi.city;
                txtSFPostal.Text = pi.postal;
                txtSFPhone.Text = pi.phone;
                cboSFProv.Text = pi.prov;
                Global.FillReceivers(cboClarify, pi.receivers);
            }
            RefreshList();
            // The form always opens on the Shipper tab.
            tabControl.SelectedIndex = 0;
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// An order with the lists that frmDetailsSimple and OrderInfo.Save walk through.
        /// </summary>
        private OrderInfo NewOrder()
        {
            OrderInfo o = new OrderInfo();
            // A new order takes the current StopId, which is -1 before the stop's first save;
            // SaveStop's filter accepts that value.
            o.StopId = StopId;
            o.Items = new ArrayList();
            o.Cubes = new ArrayList();
            o.Bills = new ArrayList();
            o.Details = new ArrayList();
            return o;
        }

        /// <summary>
        /// One row per order, in the order of orders; each row's Tag holds its OrderInfo, which
        /// frmDetailsSimple reads to check that a new Pro Bill is unique.
        /// </summary>
        private void RefreshList()
        {
            lstOrders.Items.Clear();
            foreach (OrderInfo o in orders)
            {
                ListViewItem li = new ListViewItem(o.OrderNo);
                li.Tag = o;
                li.SubItems.Add(o.Pieces.ToString());
                // Weight shows one decimal, so 1234.56 lists as 1234.6 and 0 as 0.0.
                li.SubItems.Add(o.Weight.ToString("#####0.0"));
                li.SubItems.Add(o.City);
                lstOrders.Items.Add(li);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            OrderInfo o = NewOrder();
            using (frmDetailsSimple f = new frmDetailsSimple())
            {
                f.order = o;
                f.lstOrders = lstOrders;
                f.newOrder = true;
                f.ReadOnly = false;
                // The new order joins orders only when the dialog returns OK; on Cancel it is
                // dropped.
                if (f.ShowDialog() == DialogResult.OK)
                {
                    orders.Add(o);
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// Opens the selected order; without the order list frmDetailsSimple keeps its Pro Bill as
        /// it is. A completed stop's orders open read only.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (lstOrders.SelectedIndices.Count > 0)
            {
                using (frmDetailsSimple f = new frmDetailsSimple())
                {
                    // The selected row's index is its index in orders, because RefreshList keeps
                    // both lists in the same order.
                    f.order = (OrderInfo)orders[lstOrders.SelectedIndices[0]];
                    f.lstOrders = null;
                    f.newOrder = false;
                    f.ReadOnly = complete;
                    f.ShowDialog();
                }
                // The list is rebuilt after every edit, whatever the dialog returned, so changed
                // numbers show.
                RefreshList();
            }
        }

        /// <summary>
        /// Deletes the selected order after confirmation, with frmPickupAdv's rules: the last order
        /// stays, and so does one the server sent (HostId).
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstOrders.SelectedIndices.Count > 0)
            {
                int ndx = lstOrders.SelectedIndices[0];
                OrderInfo o = (OrderInfo)orders[ndx];
                // The count check comes first, so even a server order that is the last one gets
                // the at least one BOL message.
                if (orders.Count <= 1)
                {
                    MessageBox.Show("Must have at least one BOL");
                    return;
                }
                if (o.HostId != 0)
                {
                    MessageBox.Show("Cannot delete this order\r\nOrder was server generated", "Delete Error");
                    return;
                }
                if (MessageBox.Show("Delete BOL " + o.OrderNo, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // Only the in-memory list changes here. The database rows are removed at the
                    // next SaveStop, which deletes all of the stop's orders and writes back those
                    // still in the list.
                    orders.RemoveAt(ndx);
                    RefreshList();
                }
            }
        }

        private void NextTab(object sender, EventArgs e)
        {
            // Next buttons exist only on the first two tabs and Back buttons only on the last two,
            // so the index stays within 0 to 2.
            tabControl.SelectedIndex++;
        }

        private void PrevTab(object sender, EventArgs e)
        {
            tabControl.SelectedIndex--;
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Window gets funny because of signature form, so disallow popup while viewing the
            // signature tab.
            NorleRio.Global.OkToPopup = (tabControl.SelectedIndex != 2);
        }

        /// <summary>
        /// Going back from the first tab leaves the form. When orders exist, their state is first
        /// saved as not complete.
        /// </summary>
        private void btnSFBack_Click(object sender, EventArgs e)
        {
            if (orders.Count > 0)
            {
                // The stop is written, but its complete flag and signature are left alone.
                SaveStop(false, true);
            }
            NorleRio.Global.OkToPopup = true;
            // Popups are allowed again before the dialog closes with Cancel, because the signature
            // tab may have turned them off.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            _signature.Clear();
        }

        private void txtSFAccount_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The shipper fields and Signed By all share this handler, which passes each key to
            // Global.AutoUpper.
            Global.AutoUpper(e);
        }

        /// <summary>
        /// Writes the stop and all its orders to the local database as frmPickupAdv.SaveStop does:
        /// a new stop is inserted and gets an id; an existing one is updated and its orders and
        /// their rows are written again from memory. Returns false, writing nothing, when
        /// Global.DeleteCheck reports the stop was deleted.
        /// </summary>
        private bool SaveStop(bool complete, bool saveAddress)
        {
            // The complete parameter hides the field of the same name; it chooses whether the
            // completion flag, completion date and signature are written.
            Cursor.Current = Cursors.WaitCursor;
            bool ret = Global.DeleteCheck(StopId);
            if (ret == true)
            {
                SqlHelper sh = new SqlHelper();
                // Completing a consolidated pickup passes false for every stop after the first, so
                // only the first stop gets the shipper fields from the screen.
                if (saveAddress)
                {
                    sh.Add("cust_code", txtSFAccount.Text);
                    sh.Add("name", txtSFName.Text);
                    sh.Add("contact", txtSFContact.Text);
                    sh.Add("address", txtSFAddress1.Text);
                    sh.Add("address2", txtSFAddress2.Text);
                    sh.Add("city", txtSFCity.Text);
                    // The province and status text go through Global.MaxLength with limits of 40
                    // and 30.
                    sh.Add("prov", NorleRio.Global.MaxLength(cboSFProv.Text, 40));
                    sh.Add("postal", txtSFPostal.Text);
                    sh.Add("phone", txtSFPhone.Text);
                }
                sh.Add("rescode", NorleRio.Global.MaxLength(cboStatus.Text, 30));
                sh.Add("accept_flag", true);
                sh.Add("stop_type", TrailerPick ? "p" : "P");
                sh.Add("summary_flag", false);
                sh.Add("route_num", NorleRio.UserAppSettings.Default.RouteNumber);
                if (StopId == -1)
                {
                    // Only a new row gets stop_id -1; the completion code reads -1 as not set and
                    // reports the row id instead.
                    sh.Add("stop_id", StopId);
                }
                sh.Add("clarify", cboClarify.Text);
                sh.Add("latitude", NorleRio.Global.LastLatitude);
                sh.Add("longitude", NorleRio.Global.LastLongitude);
                SqlCeCommand cmd = NorleRio.Global.connDb.CreateCommand();
                if (complete)
                {
                    // SelectedIndex must be at least 0 here, and btnComplete_Click checks that
                    // before saving. The stop is marked complete only when the chosen code's
                    // Complete flag is set.
                    ResCodes f = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];
                    sh.Add("complete", f.Complete);
                    sh.Add("comp_date", DateTime.Now);
                    // The sig column is bound to the @sig parameter, which carries the signature
                    // bits as binary on cmd, so it must belong to the same command that runs the
                    // insert or update.
                    sh.Add("sig", "@sig", false);
                    cmd.Parameters.Add(new SqlCeParameter("@sig", System.Data.SqlDbType.Binary));
                    cmd.Parameters["@sig"].Value = _signature.SignatureBits;
                }

                SqlStmt sqlStmt = new NorleRio.SqlStmt();
                if (StopId == -1)
                {
                    // A new stop gets the highest stop_num plus one, leaving out 9999999, and at
                    // least 100.
                    int stopNum = 100;
                    // With a maximum of 57 the new number is 100, with 250 it is 251, and with no
                    // rows the NULL result leaves it at 100.
                    sqlStmt.Execute("SELECT MAX(stop_num) AS stopnum FROM stops WHERE stop_num <> 9999999");
                    if (sqlStmt.Read() && !sqlStmt.IsDBNull("stopnum"))
                    {
                        stopNum = Math.Max(100, (int)sqlStmt.fetchInt64("stopnum") + 1);
                    }
                    sh.Add("stop_num", stopNum);
                    cmd.CommandText = sh.BuildInsert("INSERT INTO stops");
                    cmd.ExecuteNonQuery();
                    // @@IDENTITY is read right after the insert to get the new row's id, which
                    // then becomes StopId for the order writes below.
                    sqlStmt.Execute("SELECT @@IDENTITY AS stopndx");
                    sqlStmt.Read();
                    StopId = (int)sqlStmt.fetchDecimal("stopndx");
                }
                else
                {
                    cmd.CommandText = sh.BuildUpdate("UPDATE stops", "WHERE id = " + StopId.ToString());
                    cmd.ExecuteNonQuery();
                    // Child rows are deleted for each order before the orders themselves; every
                    // order is then written again from memory below.
                    sqlStmt.Execute("SELECT ndx FROM orders WHERE stop_id = {0}", StopId);
                    SqlStmt sqlSubStmt = new NorleRio.SqlStmt();
                    while (sqlStmt.Read())
                    {
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM items WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM cube WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM billitems WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                        sqlSubStmt.ExecuteNonQuery("DELETE FROM details WHERE order_id = {0}", sqlStmt.fetchInt("ndx"));
                    }
                    sqlSubStmt.Close();
                    // Only this stop's orders are removed, so in a consolidated save each pass
                    // clears its own stop.
                    sqlStmt.ExecuteNonQuery("DELETE FROM orders WHERE stop_id = {0}", StopId);
                }
                cmd.Dispose();

                // anyDanger starts false and is passed by reference through each Save call; if it
                // ends true, the stop gets any_danger = 1.
                bool anyDanger = false;
                foreach (OrderInfo o in orders)
                {
                    // Only orders for this stop, or new ones with StopId -1, are written.
                    if (o.StopId == StopId || o.StopId == -1)
                    {
                        o.Save(sqlStmt, StopId, ref anyDanger);
                    }
                }
                if (complete)
                {
                    sqlStmt.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0");
                }
                if (anyDanger)
                {
                    // any_danger is set here but not cleared by this method.
                    sqlStmt.ExecuteNonQuery("UPDATE stops SET any_danger = 1 WHERE id = {0}", StopId);
                }
                sqlStmt.Close();
            }
            else
            {
                MessageBox.Show("This stop was deleted. Check with dispatch.", "Deleted Stop",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            Cursor.Current = Cursors.Default;
            // Returns the DeleteCheck result; the callers send to the server only when it is true.
            return ret;
        }

        /// <summary>
        /// Completes the pickup: arrival, status, at least one order and, when the status or the
        /// stop asks for one, a signature and name; then each stop is saved and sent with 'Z' and
        /// the form closes with OK.
        /// </summary>
        private void btnComplete_Click(object sender, EventArgs e)
        {
            // When Global.CheckArrived returns false, the form closes with Cancel and nothing is
            // saved or sent.
            if (Global.CheckArrived(StopId, complete) == false)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                NorleRio.Global.OkToPopup = true;
                return;
            }
            if (cboStatus.SelectedIndex == -1 || cboStatus.Text == string.Empty)
            {
                MessageBox.Show("Please select a status", "Invalid Status");
                cboStatus.Focus();
                return;
            }
            if (orders.Count == 0)
            {
                MessageBox.Show("Must have at least one BOL");
                tabControl.SelectedIndex = 1;
                return;
            }
            // The status check above ensures SelectedIndex is at least 0 here.
            ResCodes c = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];
            if (c.SigRequired || ReqSignature)
            {
                // A signature counts as given when the control holds at least one line.
                if (cboClarify.Text.Length == 0 || _signature.Lines.Count == 0)
                {
                    MessageBox.Show("Must provide a signature and name", "Please complete");
                    return;
                }
            }

            // Disabled while saving so a second tap cannot save or send twice.
            btnComplete.Enabled = false;
            try
            {
                if (Consolidated)
                {
                    // Each consolidated stop is saved and sent separately; StopId ends on the
                    // last one.
                    for (int k = 0; k < consStops.Count; k++)
                    {
                        StopId = consStops[k].StopId;
                        // The signature and status go to every stop, but the shipper fields go
                        // only to the first (k == 0); a stop that SaveStop rejects is not sent.
                        if (SaveStop(true, (k == 0)) == true)
                        {
                            NorleRio.Global.SendPickupToServer(StopId, 'Z', _signature, null);
                        }
                    }
                }
                else
                {
                    if (SaveStop(true, true) == true)
                    {
                        NorleRio.Global.SendPickupToServer(StopId, 'Z', _signature, null);
                    }
                }
            }
            finally
            {
                // Stop completion is reported under stop_id when it is set, otherwise under the
                // row id.
                if (Global.DeleteCheck(StopId) == true)
                {
                    // This runs even when a save or send throws. It uses the final StopId, which
                    // after a consolidated loop is the last stop.
                    int llsId = -1;
                    SqlStmt s = new SqlStmt();
                    s.Execute("SELECT stop_id, id FROM stops WHERE id = {0}", StopId);
                    s.Read();
                    llsId = s.fetchInt("stop_id");
                    // For example, a stop inserted on the handheld keeps stop_id -1, so its row id
                    // is reported instead.
                    if (llsId == -1) llsId = s.fetchInt("id");
                    s.Close();

                    NorleRio.Global.log.Add("Pickup completed {0}", llsId);
                    // The same id goes to client.MarkGeoCompleted, Global._unplan.CompletedStop
                    // and Global.CheckLastStop along with the shipper name.
                    client.MarkGeoCompleted(llsId);
                    Global._unplan.CompletedStop = llsId;
                    Global.CheckLastStop(llsId, txtSFName.Text);
                }
                NorleRio.Global._unplan.RealStopFlag = true;
                btnComplete.Enabled = true;
                NorleRio.Global.OkToPopup = true;
                // The form closes with OK on this path even when SaveStop returned false.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Builds the tabs in the order Shipper, Shipments, Final; tabControl_SelectedIndexChanged
        /// depends on Final being index 2, and areaSignature is left hidden for the signature
        /// control to cover.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new TabControl();
            this.tabShipFrom = new TabPage();
            this.tabOrders = new TabPage();
            this.tabFinal = new TabPage();
            this.lblCode = new Label();
            this.txtSFAccount = new TextBox();
            this.lblContact = new Label();
            this.txtSFContact = new TextBox();
            this.lblName = new Label();
            this.txtSFName = new TextBox();
            this.lblAddress = new Label();
            this.txtSFAddress1 = new TextBox();
            this.txtSFAddress2 = new TextBox();
            this.lblCity = new Label();
            this.txtSFCity = new TextBox();
            this.lblProv = new Label();
            this.cboSFProv = new ComboBox();
            this.txtSFPostal = new TextBox();
            this.lblPhone = new Label();
            this.txtSFPhone = new TextBox();
            this.btnSFBack = new Button();
            this.btnSFNext = new Button();
            this.lstOrders = new ListView();
            this.colProBill = new ColumnHeader();
            this.colPieces = new ColumnHeader();
            this.colWeight = new ColumnHeader();
            this.colCity = new ColumnHeader();
            this.btnAdd = new Button();
            this.btnEdit = new Button();
            this.btnDelete = new Button();
            this.btnOrdBack = new Button();
            this.btnOrdNext = new Button();
            this.areaSignature = new Panel();
            this.lblClarify = new Label();
            this.cboClarify = new ComboBox();
            this.lblStatus = new Label();
            this.cboStatus = new ComboBox();
            this.btnClear = new Button();
            this.btnFinalBack = new Button();
            this.btnComplete = new Button();
            this.tabControl.SuspendLayout();
            this.tabShipFrom.SuspendLayout();
            this.tabOrders.SuspendLayout();
            this.tabFinal.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabShipFrom);
            this.tabControl.Controls.Add(this.tabOrders);
            this.tabControl.Controls.Add(this.tabFinal);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(240, 268);
            this.tabControl.TabIndex = 0;
            this.tabControl.TabStop = false;
            this.tabControl.SelectedIndexChanged += new EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabShipFrom
            // 
            this.tabShipFrom.Controls.Add(this.lblCode);
            this.tabShipFrom.Controls.Add(this.txtSFAccount);
            this.tabShipFrom.Controls.Add(this.lblContact);
            this.tabShipFrom.Controls.Add(this.txtSFContact);
            this.tabShipFrom.Controls.Add(this.lblName);
            this.tabShipFrom.Controls.Add(this.txtSFName);
            this.tabShipFrom.Controls.Add(this.lblAddress);
            this.tabShipFrom.Controls.Add(this.txtSFAddress1);
            this.tabShipFrom.Controls.Add(this.txtSFAddress2);
            this.tabShipFrom.Controls.Add(this.lblCity);
            this.tabShipFrom.Controls.Add(this.txtSFCity);
            this.tabShipFrom.Controls.Add(this.lblProv);
            this.tabShipFrom.Controls.Add(this.cboSFProv);
            this.tabShipFrom.Controls.Add(this.txtSFPostal);
            this.tabShipFrom.Controls.Add(this.lblPhone);
            this.tabShipFrom.Controls.Add(this.txtSFPhone);
            this.tabShipFrom.Controls.Add(this.btnSFBack);
            this.tabShipFrom.Controls.Add(this.btnSFNext);
            this.tabShipFrom.Location = new Point(0, 0);
            this.tabShipFrom.Name = "tabShipFrom";
            this.tabShipFrom.Size = new Size(240, 245);
            this.tabShipFrom.Text = "Shipper";
            // 
            // lblCode
            // 
            this.lblCode.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCode.Location = new Point(8, 4);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new Size(60, 20);
            this.lblCode.Text = "Account";
            // 
            // txtSFAccount
            // 
            this.txtSFAccount.Location = new Point(72, 4);
            this.txtSFAccount.MaxLength = 20;
            this.txtSFAccount.Name = "txtSFAccount";
            this.txtSFAccount.Size = new Size(160, 21);
            this.txtSFAccount.TabIndex = 0;
            this.txtSFAccount.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblContact
            // 
            this.lblContact.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblContact.Location = new Point(8, 28);
            this.lblContact.Name = "lblContact";
            this.lblContact.Size = new Size(60, 20);
            this.lblContact.Text = "Contact";
            // 
            // txtSFContact
            // 
            this.txtSFContact.Location = new Point(72, 28);
            this.txtSFContact.MaxLength = 40;
            this.txtSFContact.Name = "txtSFContact";
            this.txtSFContact.Size = new Size(160, 21);
            this.txtSFContact.TabIndex = 1;
            this.txtSFContact.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblName
            // 
            this.lblName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblName.Location = new Point(8, 52);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(60, 20);
            this.lblName.Text = "Name";
            // 
            // txtSFName
            // 
            this.txtSFName.Location = new Point(72, 52);
            this.txtSFName.MaxLength = 40;
            this.txtSFName.Name = "txtSFName";
            this.txtSFName.Size = new Size(160, 21);
            this.txtSFName.TabIndex = 2;
            this.txtSFName.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblAddress
            // 
            this.lblAddress.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblAddress.Location = new Point(8, 76);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new Size(60, 20);
            this.lblAddress.Text = "Address";
            // 
            // txtSFAddress1
            // 
            this.txtSFAddress1.Location = new Point(72, 76);
            this.txtSFAddress1.MaxLength = 40;
            this.txtSFAddress1.Name = "txtSFAddress1";
            this.txtSFAddress1.Size = new Size(160, 21);
            this.txtSFAddress1.TabIndex = 3;
            this.txtSFAddress1.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSFAddress2
            // 
            this.txtSFAddress2.Location = new Point(72, 100);
            this.txtSFAddress2.MaxLength = 40;
            this.txtSFAddress2.Name = "txtSFAddress2";
            this.txtSFAddress2.Size = new Size(160, 21);
            this.txtSFAddress2.TabIndex = 4;
            this.txtSFAddress2.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblCity
            // 
            this.lblCity.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblCity.Location = new Point(8, 124);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new Size(60, 20);
            this.lblCity.Text = "City";
            // 
            // txtSFCity
            // 
            this.txtSFCity.Location = new Point(72, 124);
            this.txtSFCity.MaxLength = 40;
            this.txtSFCity.Name = "txtSFCity";
            this.txtSFCity.Size = new Size(160, 21);
            this.txtSFCity.TabIndex = 5;
            this.txtSFCity.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblProv
            // 
            this.lblProv.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblProv.Location = new Point(8, 144);
            this.lblProv.Name = "lblProv";
            this.lblProv.Size = new Size(64, 32);
            this.lblProv.Text = "Prov / Postal";
            // 
            // cboSFProv
            // 
            this.cboSFProv.Location = new Point(72, 148);
            this.cboSFProv.Name = "cboSFProv";
            this.cboSFProv.Size = new Size(56, 22);
            this.cboSFProv.TabIndex = 6;
            this.cboSFProv.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // txtSFPostal
            // 
            this.txtSFPostal.Location = new Point(140, 148);
            this.txtSFPostal.MaxLength = 20;
            this.txtSFPostal.Name = "txtSFPostal";
            this.txtSFPostal.Size = new Size(92, 21);
            this.txtSFPostal.TabIndex = 7;
            this.txtSFPostal.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblPhone
            // 
            this.lblPhone.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblPhone.Location = new Point(8, 176);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new Size(60, 20);
            this.lblPhone.Text = "Phone";
            // 
            // txtSFPhone
            // 
            this.txtSFPhone.Location = new Point(72, 172);
            this.txtSFPhone.MaxLength = 24;
            this.txtSFPhone.Name = "txtSFPhone";
            this.txtSFPhone.Size = new Size(160, 21);
            this.txtSFPhone.TabIndex = 8;
            this.txtSFPhone.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // btnSFBack
            // 
            this.btnSFBack.Location = new Point(80, 220);
            this.btnSFBack.Name = "btnSFBack";
            this.btnSFBack.Size = new Size(72, 20);
            this.btnSFBack.TabIndex = 9;
            this.btnSFBack.Text = "<< Back";
            this.btnSFBack.Click += new EventHandler(this.btnSFBack_Click);
            // 
            // btnSFNext
            // 
            this.btnSFNext.Location = new Point(160, 220);
            this.btnSFNext.Name = "btnSFNext";
            this.btnSFNext.Size = new Size(72, 20);
            this.btnSFNext.TabIndex = 10;
            this.btnSFNext.Text = "Next >>";
            this.btnSFNext.Click += new EventHandler(this.NextTab);
            // 
            // tabOrders
            // 
            this.tabOrders.Controls.Add(this.lstOrders);
            this.tabOrders.Controls.Add(this.btnAdd);
            this.tabOrders.Controls.Add(this.btnEdit);
            this.tabOrders.Controls.Add(this.btnDelete);
            this.tabOrders.Controls.Add(this.btnOrdBack);
            this.tabOrders.Controls.Add(this.btnOrdNext);
            this.tabOrders.Location = new Point(0, 0);
            this.tabOrders.Name = "tabOrders";
            this.tabOrders.Size = new Size(240, 245);
            this.tabOrders.Text = "Shipments";
            // 
            // lstOrders
            // 
            this.lstOrders.Columns.Add(this.colProBill);
            this.lstOrders.Columns.Add(this.colPieces);
            this.lstOrders.Columns.Add(this.colWeight);
            this.lstOrders.Columns.Add(this.colCity);
            this.lstOrders.FullRowSelect = true;
            this.lstOrders.Location = new Point(0, 3);
            this.lstOrders.Name = "lstOrders";
            this.lstOrders.Size = new Size(240, 188);
            this.lstOrders.TabIndex = 0;
            this.lstOrders.View = View.Details;
            this.lstOrders.ItemActivate += new EventHandler(this.btnEdit_Click);
            // 
            // colProBill
            // 
            this.colProBill.Text = "Pro Bill #";
            this.colProBill.Width = 80;
            // 
            // colPieces
            // 
            this.colPieces.Text = "Pcs";
            this.colPieces.Width = 35;
            // 
            // colWeight
            // 
            this.colWeight.Text = "Weight";
            this.colWeight.Width = 50;
            // 
            // colCity
            // 
            this.colCity.Text = "Dest. City";
            this.colCity.Width = 70;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new Point(4, 196);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(72, 20);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new Point(84, 196);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(72, 20);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new Point(160, 196);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(72, 20);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // btnOrdBack
            // 
            this.btnOrdBack.Location = new Point(80, 220);
            this.btnOrdBack.Name = "btnOrdBack";
            this.btnOrdBack.Size = new Size(72, 20);
            this.btnOrdBack.TabIndex = 4;
            this.btnOrdBack.Text = "<< Back";
            this.btnOrdBack.Click += new EventHandler(this.PrevTab);
            // 
            // btnOrdNext
            // 
            this.btnOrdNext.Location = new Point(160, 220);
            this.btnOrdNext.Name = "btnOrdNext";
            this.btnOrdNext.Size = new Size(72, 20);
            this.btnOrdNext.TabIndex = 5;
            this.btnOrdNext.Text = "Next >>";
            this.btnOrdNext.Click += new EventHandler(this.NextTab);
            // 
            // tabFinal
            // 
            this.tabFinal.Controls.Add(this.areaSignature);
            this.tabFinal.Controls.Add(this.lblClarify);
            this.tabFinal.Controls.Add(this.cboClarify);
            this.tabFinal.Controls.Add(this.lblStatus);
            this.tabFinal.Controls.Add(this.cboStatus);
            this.tabFinal.Controls.Add(this.btnClear);
            this.tabFinal.Controls.Add(this.btnFinalBack);
            this.tabFinal.Controls.Add(this.btnComplete);
            this.tabFinal.Location = new Point(0, 0);
            this.tabFinal.Name = "tabFinal";
            this.tabFinal.Size = new Size(240, 245);
            this.tabFinal.Text = "Final";
            // 
            // areaSignature
            // 
            this.areaSignature.BackColor = Color.Gainsboro;
            this.areaSignature.Location = new Point(8, 0);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new Size(224, 120);
            this.areaSignature.Visible = false;
            // 
            // lblClarify
            // 
            this.lblClarify.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblClarify.Location = new Point(4, 126);
            this.lblClarify.Name = "lblClarify";
            this.lblClarify.Size = new Size(72, 17);
            this.lblClarify.Text = "Signed By";
            // 
            // cboClarify
            // 
            this.cboClarify.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboClarify.Location = new Point(82, 123);
            this.cboClarify.Name = "cboClarify";
            this.cboClarify.Size = new Size(150, 22);
            this.cboClarify.TabIndex = 0;
            this.cboClarify.KeyPress += new KeyPressEventHandler(this.txtSFAccount_KeyPress);
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.lblStatus.Location = new Point(4, 152);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(72, 17);
            this.lblStatus.Text = "Status";
            // 
            // cboStatus
            // 
            this.cboStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboStatus.Location = new Point(82, 149);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new Size(150, 22);
            this.cboStatus.TabIndex = 1;
            // 
            // btnClear
            // 
            this.btnClear.Location = new Point(8, 220);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(50, 21);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnFinalBack
            // 
            this.btnFinalBack.Location = new Point(80, 220);
            this.btnFinalBack.Name = "btnFinalBack";
            this.btnFinalBack.Size = new Size(72, 20);
            this.btnFinalBack.TabIndex = 3;
            this.btnFinalBack.Text = "<< Back";
            this.btnFinalBack.Click += new EventHandler(this.PrevTab);
            // 
            // btnComplete
            // 
            this.btnComplete.Location = new Point(160, 220);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new Size(72, 20);
            this.btnComplete.TabIndex = 4;
            this.btnComplete.Text = "Complete";
            this.btnComplete.Click += new EventHandler(this.btnComplete_Click);
            // 
            // frmPickupSimple
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.MinimizeBox = false;
            this.Name = "frmPickupSimple";
            this.Text = "Pickup";
            this.Load += new EventHandler(this.frmPickupSimple_Load);
            this.tabControl.ResumeLayout(false);
            this.tabShipFrom.ResumeLayout(false);
            this.tabOrders.ResumeLayout(false);
            this.tabFinal.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
