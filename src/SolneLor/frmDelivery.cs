/*
 * Delivery form for a stop or a consolidated group. The caller sets client, StopId or consStops,
 * and TrailerDrop before showing it. Load fills the status codes, reads the first stop's row,
 * joins every stop's notes and signature flag, and loads all orders of the group into orders.
 * frmOSD edits those OrderInfo objects while the user adds returns and signs. btnComplete_Click
 * validates and writes every stop, its returns and the order damage, sends each stop, and then
 * marks geofences and reports the last stop. stopIds, orders, complete and ReqSignature carry
 * state from Load to Complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Delivery screen for one stop (StopId) or, with StopId -1, for the consolidated stops in
	/// consStops; TrailerDrop marks a trailer drop that has orders. Orders (with damage), returns
	/// and the signature are taken on three tabs; Complete saves and sends each stop as 'S'.
	/// </summary>
	public class frmDelivery : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabOrders;
		private System.Windows.Forms.TabPage tabReturns;
		private System.Windows.Forms.TabPage tabSign;
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.TextBox txtInComment;
		private System.Windows.Forms.ListView lstOrders;
		private System.Windows.Forms.ColumnHeader colProBill;
		private System.Windows.Forms.ColumnHeader colPieces;
		private System.Windows.Forms.ColumnHeader colWeight;
		private System.Windows.Forms.ColumnHeader colOSD;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.Button btnOSD;
		private System.Windows.Forms.Button btnOrdBack;
		private System.Windows.Forms.Button btnOrdNext;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblSubType;
		private System.Windows.Forms.Label lblQty;
		private System.Windows.Forms.ComboBox cboReturnType;
		private System.Windows.Forms.ComboBox cboReturnSubType;
		private System.Windows.Forms.TextBox txtReturnQty;
		private System.Windows.Forms.Button btnAddReturn;
		private System.Windows.Forms.ListView lstReturns;
		private System.Windows.Forms.ColumnHeader colRetType;
		private System.Windows.Forms.ColumnHeader colRetSubType;
		private System.Windows.Forms.ColumnHeader colRetQty;
		private System.Windows.Forms.Button btnRetBack;
		private System.Windows.Forms.Button btnRetNext;
		private System.Windows.Forms.Panel areaSignature;
		private System.Windows.Forms.Label lblClarify;
		private System.Windows.Forms.ComboBox cboClarify;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ComboBox cboStatus;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.Button btnSignBack;
		private System.Windows.Forms.Button btnComplete;
		private MenuItem menu1;
		private SignatureControl _signature;

		/// <summary>
		/// Must be set before Complete, which calls MarkGeoCompleted on it.
		/// </summary>
		public Client client = null;
		public int StopId = -1;
		public bool TrailerDrop = false;
		/// <summary>
		/// Non-null switches to group mode and must hold at least one item, since Load reads
		/// stopIds[0].
		/// </summary>
		public List<NorleRio.ListViewItemCust> consStops = null;

		/// <summary>
		/// Local stop ids handled by this form, in order; filled by Load.
		/// </summary>
		private List<int> stopIds = new List<int>();
		/// <summary>
		/// OrderInfo objects for all stops. The indices match lstOrders rows because RefreshList
		/// adds them in the same order.
		/// </summary>
		private ArrayList orders = new ArrayList();
		private NorleRio.Returns returns = new NorleRio.Returns();
		/// <summary>
		/// Taken from the first stop's row only, yet it locks the whole group.
		/// </summary>
		private bool complete;
		/// <summary>
		/// True when any stop in the group has reqsignature set.
		/// </summary>
		private bool ReqSignature;

		public frmDelivery()
		{
			InitializeComponent();
			_signature = new NorleRio.SignatureControl();
			// Takes the position and size of the hidden placeholder panel areaSignature.
			_signature.Location = areaSignature.Location;
			_signature.Size = areaSignature.Size;
			tabSign.Controls.Add(_signature);

			// The context menu entry exists only when ShowOrderDetail is non-empty, and that text
			// becomes its caption.
			if (ProvisionSettings.Default.ShowOrderDetail != string.Empty)
			{
				menu1 = new MenuItem();
				menu1.Text = ProvisionSettings.Default.ShowOrderDetail;
				menu1.Click += new EventHandler(menuOrderDetail_Click);
				contextMenu.MenuItems.Add(menu1);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void frmDelivery_Load(object sender, EventArgs e)
		{
			// A consolidated group works as its first stop; Complete saves and sends every stop.
			stopIds.Clear();
			if (consStops != null)
			{
				foreach (ListViewItemCust c in consStops)
				{
					stopIds.Add(c.StopId);
				}
				StopId = stopIds[0];
			}
			else
			{
				stopIds.Add(StopId);
			}
			this.Text = TrailerDrop ? "Trailer Drop" : "Delivery";

			SqlStmt stmt = new SqlStmt();
			// A trailer drop takes the TD codes; a delivery the codes for its screen (D) or both (B).
			if (TrailerDrop)
			{
				stmt.Execute("SELECT * FROM rescodes WHERE screenx = 'TD' ORDER BY ndx");
			}
			else
			{
				stmt.Execute("SELECT * FROM rescodes WHERE screenx = 'D' or screenx = 'B' ORDER BY ndx");
			}
			cboStatus.Items.Clear();
			while (stmt.Read())
			{
				// Each item keeps the code's name with its complete and sigreq flags, which
				// Complete reads from the selected item.
				cboStatus.Items.Add(new ResCodes(stmt.fetch("name"), stmt.fetchBool("complete"), stmt.fetchBool("sigreq")));
			}

			stmt.Execute("SELECT * FROM stops WHERE id = {0}", StopId);
			// The result of Read is not checked, so the stop row is expected to exist.
			stmt.Read();
			complete = stmt.fetchBool("complete");
			txtAddress.Text = string.Format("{0}\r\n{1}\r\n{2}", stmt.fetch("name"), stmt.fetch("address"), stmt.fetch("city"));
			cboClarify.Text = stmt.fetch("clarify");
			Global.FillReceivers(cboClarify, stmt.fetch("receivers"));
			txtComment.Text = stmt.fetch("comment");
			string rescode = stmt.fetch("rescode");
			// Selects the saved status by name. With no match nothing is selected, and Complete
			// then insists on a choice.
			foreach (ResCodes rc in cboStatus.Items)
			{
				if (rc.Name == rescode)
				{
					cboStatus.SelectedIndex = cboStatus.Items.IndexOf(rc);
					break;
				}
			}
			_signature.Clear();
			if (complete)
			{
				// Reads up to MaxSiglen bytes of the saved signature into the buffer to redraw it.
				byte[] sig = new byte[Global.Const.MaxSiglen];
				stmt.fetchBinary("sig", sig, 0, sig.Length);
				_signature.DrawSignature(sig);
			}

			// Dispatch's notes of every stop are joined; a signature is required when any stop asks.
			List<string> ids = new List<string>();
			txtInComment.Text = string.Empty;
			ReqSignature = false;
			foreach (int id in stopIds)
			{
				stmt.Execute("SELECT inComment, reqsignature FROM stops WHERE id = {0}", id);
				stmt.Read();
				ReqSignature |= stmt.fetchBool("reqsignature");
				string inComment = stmt.fetch("inComment");
				if (inComment.Length > 0)
				{
					if (txtInComment.Text.Length > 0)
						txtInComment.Text += "\r\n";
					txtInComment.Text += inComment;
				}
				ids.Add(id.ToString());
			}

			orders.Clear();
			// Integer ids joined as, for example, "12,15" form the IN list. Ordering by stop and
			// then ndx keeps each stop's orders together.
			stmt.Execute("SELECT * FROM orders WHERE stop_id in ({0}) ORDER BY stop_id, ndx", String.Join(",", ids.ToArray()));
			while (stmt.Read())
			{
				OrderInfo o = new OrderInfo();
				o.StopId = stmt.fetchInt("stop_id");
				o.OrdNdx = stmt.fetchInt("ndx");
				o.OrderNo = stmt.fetch("order_num");
				o.Pieces = stmt.fetchInt("pieces");
				o.Weight = stmt.fetchDouble("weight");
				o.Damage = stmt.fetch("damage");
				o.OSDComment = stmt.fetch("osdcomment");
				o.OSDPieces = stmt.fetchInt("osdpieces");
				o.OSDProdCode = stmt.fetch("osdprodcode");
				orders.Add(o);
			}
			stmt.Close();
			RefreshList();

			returns.Clear();
			// Returns are loaded for the first stop only; Complete calls returns.Save for every
			// stop id.
			returns.Fill(StopId);
			returns.SetupListView(cboReturnType, cboReturnSubType);
			returns.Refresh(lstReturns);
			if (!ProvisionSettings.Default.ShowReturnsTab)
			{
				// Removing the tab shifts indices, so Next on Orders lands on Sign. NextTab moves
				// by offset and so still works.
				tabControl.TabPages.Remove(tabReturns);
			}
			btnOSD.Visible = ProvisionSettings.Default.ShowDeliveryOSD;

			// A completed stop opens read only.
			cboStatus.Enabled = !complete;
			cboClarify.Enabled = !complete;
			txtComment.Enabled = !complete;
			btnClear.Enabled = !complete;
			btnComplete.Enabled = !complete;
			btnAddReturn.Enabled = !complete;
			_signature.Enabled = !complete;

			// Popups stay off while this screen is open; Closing turns them back on.
			Global.OkToPopup = false;
			// Restores the normal cursor once loading is done.
			Cursor.Current = Cursors.Default;
		}

		private void frmDelivery_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Global.OkToPopup = true;
		}

		private void RefreshList()
		{
			lstOrders.Items.Clear();
			foreach (OrderInfo o in orders)
			{
				ListViewItem li = new ListViewItem(o.OrderNo);
				li.SubItems.Add(o.Pieces.ToString());
				// "######0.0" keeps one decimal and a leading zero: 1234.56 shows as "1234.6" and
				// 0.04 as "0.0".
				li.SubItems.Add(o.Weight.ToString("######0.0"));
				li.SubItems.Add(o.Damage);
				lstOrders.Items.Add(li);
			}
		}

		private void NextTab(int offset)
		{
			// Stays in range because the first tab's left button cancels and the last tab's right
			// button is Complete.
			tabControl.SelectedIndex += offset;
		}

		private void btnNext_Click(object sender, EventArgs e)
		{
			NextTab(1);
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			NextTab(-1);
		}

		private void btnOrdBack_Click(object sender, EventArgs e)
		{
			// Closes without saving; frmOSD edits held in orders are dropped with the form.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// With ShowDeliveryOSD the signature area of an open stop shows its OS&amp;D form when any
		/// order has damage; OSDFlag clears the signature, so it is set only when it changes.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabControl.SelectedIndex >= 0 && tabControl.TabPages[tabControl.SelectedIndex] == tabSign && ProvisionSettings.Default.ShowDeliveryOSD && !complete)
			{
				bool damageFlag = false;
				foreach (OrderInfo o in orders)
				{
					// An order counts as damaged when either Damage or OSDComment is non-empty.
					if (o.Damage.Length > 0 || o.OSDComment.Length > 0)
						damageFlag = true;
				}
				if (_signature.OSDFlag != damageFlag)
					_signature.OSDFlag = damageFlag;
			}
		}

		private void btnOSD_Click(object sender, EventArgs e)
		{
			if (lstOrders.SelectedIndices.Count > 0)
			{
				using (frmOSD f = new frmOSD())
				{
					// Passes the shared object from orders, so RefreshList below shows whatever
					// frmOSD changed on it.
					f.Order = (OrderInfo)orders[lstOrders.SelectedIndices[0]];
					f.ShowDialog();
				}
				RefreshList();
			}
			else
			{
				MessageBox.Show("Please select a PRO Bill from the list", "PRO Bill not selected");
			}
		}

		private void menuOrderDetail_Click(object sender, EventArgs e)
		{
			using (frmDetails f = new frmDetails())
			{
				// With no row selected, an empty order number is passed.
				f.OrderNum = (lstOrders.SelectedIndices.Count > 0) ? ((OrderInfo)orders[lstOrders.SelectedIndices[0]]).OrderNo : "";
				f.stopId = StopId;
				if (consStops != null)
				{
					// In group mode every stop id is passed as a string.
					f.consStopArray = stopIds.ConvertAll<string>(delegate(int id) { return id.ToString(); }).ToArray();
				}
				f.ShowDialog();
			}
		}

		private void cboReturnType_SelectedIndexChanged(object sender, EventArgs e)
		{
			returns.FillSubTypes(cboReturnType, cboReturnSubType);
		}

		private void btnAddReturn_Click(object sender, EventArgs e)
		{
			// The list is redrawn only when MyAdd reports that a return was added.
			if (returns.MyAdd(StopId, cboReturnType, cboReturnSubType, txtReturnQty))
			{
				returns.Refresh(lstReturns);
			}
		}

		private void allow_Number(object sender, KeyPressEventArgs e)
		{
			Global.NumOnly(e);
		}

		private void cboClarify_KeyPress(object sender, KeyPressEventArgs e)
		{
			Global.AutoUpper(e);
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			cboClarify.Text = string.Empty;
			_signature.Clear();
		}

		/// <summary>
		/// Checks status, signature and comment, then for each stop writes the stop, its orders'
		/// damage and its returns, and queues the 'S' record; each stop's geofence is marked done.
		/// </summary>
		private void btnComplete_Click(object sender, EventArgs e)
		{
			// A false result cancels the whole dialog rather than just returning.
			if (!Global.CheckArrived(StopId, complete))
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			// Both the index and the text are checked before the item is cast.
			if (cboStatus.SelectedIndex == -1 || cboStatus.Text == string.Empty)
			{
				MessageBox.Show("Must select a valid status code", "Select Status");
				return;
			}
			ResCodes rescode = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];
			// A name and at least one stroke are needed when the status or a stop asks for a
			// signature.
			if (rescode.SigRequired || ReqSignature)
			{
				// Lines.Count of zero means no stroke was drawn.
				if (cboClarify.Text.Length == 0 || _signature.Lines.Count == 0)
				{
					MessageBox.Show("Must provide a signature and name", "Please complete");
					return;
				}
			}
			// A true result stops completion here.
			if (Global.CheckIfCommentRequired(rescode, txtComment.Text))
			{
				return;
			}

			// Disabled to block a second tap while saving; the finally block re-enables it even if
			// a write throws.
			btnComplete.Enabled = false;
			SqlCeCommand cmd = Global.connDb.CreateCommand();
			SqlCeCommand ocmd = Global.connDb.CreateCommand();
			try
			{
				cmd.CommandText = "UPDATE stops SET complete = @complete, comp_date = @date, summary_flag = 0, clarify = @clarify, " +
					"comment = @comment, rescode = @rescode, sig = @sig WHERE id = @stop";
				// One command serves every stop, and only @stop changes between runs, so all stops
				// get the same status, date, name, comment and signature.
				cmd.Parameters.AddWithValue("@complete", rescode.Complete);
				cmd.Parameters.AddWithValue("@date", DateTime.Now);
				// Name, comment and status are cut to 35, 100 and 30 characters.
				cmd.Parameters.AddWithValue("@clarify", Global.MaxLength(cboClarify.Text, 35));
				cmd.Parameters.AddWithValue("@comment", Global.MaxLength(txtComment.Text, 100));
				cmd.Parameters.AddWithValue("@rescode", Global.MaxLength(cboStatus.Text, 30));
				cmd.Parameters.AddWithValue("@sig", _signature.SignatureBits);
				SqlCeParameter stop = cmd.Parameters.AddWithValue("@stop", StopId);
				foreach (int id in stopIds)
				{
					stop.Value = id;
					cmd.ExecuteNonQuery();
					returns.Save(id);
				}

				// Damage taken on frmOSD goes back to each order row.
				ocmd.CommandText = "UPDATE orders SET damage = @damage, osdcomment = @osdcomment, osdpieces = @osdpieces, " +
					"osdprodcode = @osdprodcode WHERE ndx = @ndx";
				// Each order row is matched by ndx alone. Parameters are rebuilt for every row.
				foreach (OrderInfo o in orders)
				{
					ocmd.Parameters.Clear();
					ocmd.Parameters.AddWithValue("@damage", o.Damage);
					ocmd.Parameters.AddWithValue("@osdcomment", o.OSDComment);
					ocmd.Parameters.AddWithValue("@osdpieces", o.OSDPieces);
					ocmd.Parameters.AddWithValue("@osdprodcode", o.OSDProdCode);
					ocmd.Parameters.AddWithValue("@ndx", o.OrdNdx);
					ocmd.ExecuteNonQuery();
				}

				SqlStmt sql = new SqlStmt();
				// Clears the en-route flag on every stop, not only these.
				sql.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0");
				sql.Close();

				foreach (int id in stopIds)
				{
					// Sent only after all database writes have succeeded.
					Global.SendDeliveryToServer(id, 'S', _signature, returns);
				}
			}
			finally
			{
				cmd.Dispose();
				ocmd.Dispose();
				btnComplete.Enabled = true;
			}

			// Reached only when the saves and sends did not throw. Geofences and the last-stop
			// check go by the server's stop number.
			int sendId = -1;
			string name = string.Empty;
			SqlStmt s = new SqlStmt();
			foreach (int id in stopIds)
			{
				s.Execute("SELECT stop_id, name FROM stops WHERE id = {0}", id);
				s.Read();
				sendId = s.fetchInt("stop_id");
				name = s.fetch("name");
				Global.log.Add("Delivery completed {0}", sendId);
				client.MarkGeoCompleted(sendId);
			}
			s.Close();
			Global._unplan.CompletedStop = sendId;
			Global._unplan.RealStopFlag = true;
			Global.CheckLastStop(sendId, name);

			// An OK result closes the modal dialog.
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the 240 by 268 layout of three tab pages and wires the handlers, including Load
		/// and Closing. areaSignature stays invisible and only marks where the constructor places
		/// the signature control.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabOrders = new System.Windows.Forms.TabPage();
			this.tabReturns = new System.Windows.Forms.TabPage();
			this.tabSign = new System.Windows.Forms.TabPage();
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.txtInComment = new System.Windows.Forms.TextBox();
			this.lstOrders = new System.Windows.Forms.ListView();
			this.colProBill = new System.Windows.Forms.ColumnHeader();
			this.colPieces = new System.Windows.Forms.ColumnHeader();
			this.colWeight = new System.Windows.Forms.ColumnHeader();
			this.colOSD = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.btnOSD = new System.Windows.Forms.Button();
			this.btnOrdBack = new System.Windows.Forms.Button();
			this.btnOrdNext = new System.Windows.Forms.Button();
			this.lblType = new System.Windows.Forms.Label();
			this.lblSubType = new System.Windows.Forms.Label();
			this.lblQty = new System.Windows.Forms.Label();
			this.cboReturnType = new System.Windows.Forms.ComboBox();
			this.cboReturnSubType = new System.Windows.Forms.ComboBox();
			this.txtReturnQty = new System.Windows.Forms.TextBox();
			this.btnAddReturn = new System.Windows.Forms.Button();
			this.lstReturns = new System.Windows.Forms.ListView();
			this.colRetType = new System.Windows.Forms.ColumnHeader();
			this.colRetSubType = new System.Windows.Forms.ColumnHeader();
			this.colRetQty = new System.Windows.Forms.ColumnHeader();
			this.btnRetBack = new System.Windows.Forms.Button();
			this.btnRetNext = new System.Windows.Forms.Button();
			this.areaSignature = new System.Windows.Forms.Panel();
			this.lblClarify = new System.Windows.Forms.Label();
			this.cboClarify = new System.Windows.Forms.ComboBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.cboStatus = new System.Windows.Forms.ComboBox();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnSignBack = new System.Windows.Forms.Button();
			this.btnComplete = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabOrders.SuspendLayout();
			this.tabReturns.SuspendLayout();
			this.tabSign.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabOrders);
			this.tabControl.Controls.Add(this.tabReturns);
			this.tabControl.Controls.Add(this.tabSign);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 268);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabOrders
			// 
			this.tabOrders.Controls.Add(this.btnOrdNext);
			this.tabOrders.Controls.Add(this.btnOrdBack);
			this.tabOrders.Controls.Add(this.btnOSD);
			this.tabOrders.Controls.Add(this.lstOrders);
			this.tabOrders.Controls.Add(this.txtInComment);
			this.tabOrders.Controls.Add(this.txtAddress);
			this.tabOrders.Location = new System.Drawing.Point(0, 0);
			this.tabOrders.Name = "tabOrders";
			this.tabOrders.Size = new System.Drawing.Size(240, 245);
			this.tabOrders.Text = "Orders";
			// 
			// txtAddress
			// 
			this.txtAddress.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.txtAddress.Location = new System.Drawing.Point(4, 2);
			this.txtAddress.Multiline = true;
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.ReadOnly = true;
			this.txtAddress.Size = new System.Drawing.Size(232, 45);
			this.txtAddress.TabIndex = 1;
			this.txtAddress.TabStop = false;
			// 
			// txtInComment
			// 
			this.txtInComment.Location = new System.Drawing.Point(4, 50);
			this.txtInComment.Multiline = true;
			this.txtInComment.Name = "txtInComment";
			this.txtInComment.ReadOnly = true;
			this.txtInComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtInComment.Size = new System.Drawing.Size(232, 36);
			this.txtInComment.TabIndex = 2;
			this.txtInComment.TabStop = false;
			// 
			// lstOrders
			// 
			this.lstOrders.Columns.Add(this.colProBill);
			this.lstOrders.Columns.Add(this.colPieces);
			this.lstOrders.Columns.Add(this.colWeight);
			this.lstOrders.Columns.Add(this.colOSD);
			this.lstOrders.ContextMenu = this.contextMenu;
			this.lstOrders.FullRowSelect = true;
			this.lstOrders.HideSelection = false;
			this.lstOrders.Location = new System.Drawing.Point(0, 90);
			this.lstOrders.MultiSelect = false;
			this.lstOrders.Name = "lstOrders";
			this.lstOrders.Size = new System.Drawing.Size(240, 126);
			this.lstOrders.TabIndex = 3;
			this.lstOrders.View = System.Windows.Forms.View.Details;
			// 
			// colProBill
			// 
			this.colProBill.Text = "PRO Bill";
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
			this.colWeight.Width = 55;
			// 
			// colOSD
			// 
			this.colOSD.Text = "OS&D";
			this.colOSD.Width = 66;
			// 
			// btnOSD
			// 
			this.btnOSD.Location = new System.Drawing.Point(8, 220);
			this.btnOSD.Name = "btnOSD";
			this.btnOSD.Size = new System.Drawing.Size(50, 20);
			this.btnOSD.TabIndex = 4;
			this.btnOSD.Text = "OS&&D";
			this.btnOSD.Click += new System.EventHandler(this.btnOSD_Click);
			// 
			// btnOrdBack
			// 
			this.btnOrdBack.Location = new System.Drawing.Point(80, 220);
			this.btnOrdBack.Name = "btnOrdBack";
			this.btnOrdBack.Size = new System.Drawing.Size(72, 20);
			this.btnOrdBack.TabIndex = 5;
			this.btnOrdBack.Text = "<< Back";
			this.btnOrdBack.Click += new System.EventHandler(this.btnOrdBack_Click);
			// 
			// btnOrdNext
			// 
			this.btnOrdNext.Location = new System.Drawing.Point(160, 220);
			this.btnOrdNext.Name = "btnOrdNext";
			this.btnOrdNext.Size = new System.Drawing.Size(72, 20);
			this.btnOrdNext.TabIndex = 6;
			this.btnOrdNext.Text = "Next >>";
			this.btnOrdNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// tabReturns
			// 
			this.tabReturns.Controls.Add(this.btnRetNext);
			this.tabReturns.Controls.Add(this.btnRetBack);
			this.tabReturns.Controls.Add(this.lstReturns);
			this.tabReturns.Controls.Add(this.btnAddReturn);
			this.tabReturns.Controls.Add(this.txtReturnQty);
			this.tabReturns.Controls.Add(this.cboReturnSubType);
			this.tabReturns.Controls.Add(this.cboReturnType);
			this.tabReturns.Controls.Add(this.lblQty);
			this.tabReturns.Controls.Add(this.lblSubType);
			this.tabReturns.Controls.Add(this.lblType);
			this.tabReturns.Location = new System.Drawing.Point(0, 0);
			this.tabReturns.Name = "tabReturns";
			this.tabReturns.Size = new System.Drawing.Size(240, 245);
			this.tabReturns.Text = "Returns";
			// 
			// lblType
			// 
			this.lblType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblType.Location = new System.Drawing.Point(4, 8);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(68, 17);
			this.lblType.Text = "Type";
			// 
			// lblSubType
			// 
			this.lblSubType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblSubType.Location = new System.Drawing.Point(4, 34);
			this.lblSubType.Name = "lblSubType";
			this.lblSubType.Size = new System.Drawing.Size(68, 17);
			this.lblSubType.Text = "Sub-Type";
			// 
			// lblQty
			// 
			this.lblQty.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblQty.Location = new System.Drawing.Point(4, 60);
			this.lblQty.Name = "lblQty";
			this.lblQty.Size = new System.Drawing.Size(68, 17);
			this.lblQty.Text = "Quantity";
			// 
			// cboReturnType
			// 
			this.cboReturnType.Location = new System.Drawing.Point(75, 6);
			this.cboReturnType.Name = "cboReturnType";
			this.cboReturnType.Size = new System.Drawing.Size(157, 22);
			this.cboReturnType.TabIndex = 10;
			this.cboReturnType.SelectedIndexChanged += new System.EventHandler(this.cboReturnType_SelectedIndexChanged);
			// 
			// cboReturnSubType
			// 
			this.cboReturnSubType.Location = new System.Drawing.Point(75, 32);
			this.cboReturnSubType.Name = "cboReturnSubType";
			this.cboReturnSubType.Size = new System.Drawing.Size(157, 22);
			this.cboReturnSubType.TabIndex = 11;
			// 
			// txtReturnQty
			// 
			this.txtReturnQty.Location = new System.Drawing.Point(75, 58);
			this.txtReturnQty.MaxLength = 7;
			this.txtReturnQty.Name = "txtReturnQty";
			this.txtReturnQty.Size = new System.Drawing.Size(40, 21);
			this.txtReturnQty.TabIndex = 12;
			this.txtReturnQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Number);
			// 
			// btnAddReturn
			// 
			this.btnAddReturn.Location = new System.Drawing.Point(121, 58);
			this.btnAddReturn.Name = "btnAddReturn";
			this.btnAddReturn.Size = new System.Drawing.Size(40, 21);
			this.btnAddReturn.TabIndex = 13;
			this.btnAddReturn.Text = "Add";
			this.btnAddReturn.Click += new System.EventHandler(this.btnAddReturn_Click);
			// 
			// lstReturns
			// 
			this.lstReturns.Columns.Add(this.colRetType);
			this.lstReturns.Columns.Add(this.colRetSubType);
			this.lstReturns.Columns.Add(this.colRetQty);
			this.lstReturns.FullRowSelect = true;
			this.lstReturns.Location = new System.Drawing.Point(0, 86);
			this.lstReturns.Name = "lstReturns";
			this.lstReturns.Size = new System.Drawing.Size(240, 130);
			this.lstReturns.TabIndex = 14;
			this.lstReturns.View = System.Windows.Forms.View.Details;
			// 
			// colRetType
			// 
			this.colRetType.Text = "Type";
			this.colRetType.Width = 90;
			// 
			// colRetSubType
			// 
			this.colRetSubType.Text = "Sub-Type";
			this.colRetSubType.Width = 90;
			// 
			// colRetQty
			// 
			this.colRetQty.Text = "Qty";
			this.colRetQty.Width = 50;
			// 
			// btnRetBack
			// 
			this.btnRetBack.Location = new System.Drawing.Point(80, 220);
			this.btnRetBack.Name = "btnRetBack";
			this.btnRetBack.Size = new System.Drawing.Size(72, 20);
			this.btnRetBack.TabIndex = 15;
			this.btnRetBack.Text = "<< Back";
			this.btnRetBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnRetNext
			// 
			this.btnRetNext.Location = new System.Drawing.Point(160, 220);
			this.btnRetNext.Name = "btnRetNext";
			this.btnRetNext.Size = new System.Drawing.Size(72, 20);
			this.btnRetNext.TabIndex = 16;
			this.btnRetNext.Text = "Next >>";
			this.btnRetNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// tabSign
			// 
			this.tabSign.Controls.Add(this.btnComplete);
			this.tabSign.Controls.Add(this.btnSignBack);
			this.tabSign.Controls.Add(this.btnClear);
			this.tabSign.Controls.Add(this.txtComment);
			this.tabSign.Controls.Add(this.lblComment);
			this.tabSign.Controls.Add(this.cboStatus);
			this.tabSign.Controls.Add(this.lblStatus);
			this.tabSign.Controls.Add(this.cboClarify);
			this.tabSign.Controls.Add(this.lblClarify);
			this.tabSign.Controls.Add(this.areaSignature);
			this.tabSign.Location = new System.Drawing.Point(0, 0);
			this.tabSign.Name = "tabSign";
			this.tabSign.Size = new System.Drawing.Size(240, 245);
			this.tabSign.Text = "Sign";
			// 
			// areaSignature
			// 
			this.areaSignature.BackColor = System.Drawing.Color.Gainsboro;
			this.areaSignature.Location = new System.Drawing.Point(8, 0);
			this.areaSignature.Name = "areaSignature";
			this.areaSignature.Size = new System.Drawing.Size(224, 120);
			this.areaSignature.Visible = false;
			// 
			// lblClarify
			// 
			this.lblClarify.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblClarify.Location = new System.Drawing.Point(4, 126);
			this.lblClarify.Name = "lblClarify";
			this.lblClarify.Size = new System.Drawing.Size(72, 17);
			this.lblClarify.Text = "Signed By";
			// 
			// cboClarify
			// 
			this.cboClarify.Location = new System.Drawing.Point(82, 123);
			this.cboClarify.Name = "cboClarify";
			this.cboClarify.Size = new System.Drawing.Size(150, 22);
			this.cboClarify.TabIndex = 20;
			this.cboClarify.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboClarify_KeyPress);
			// 
			// lblStatus
			// 
			this.lblStatus.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblStatus.Location = new System.Drawing.Point(4, 151);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(72, 17);
			this.lblStatus.Text = "Status";
			// 
			// cboStatus
			// 
			this.cboStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStatus.Location = new System.Drawing.Point(82, 148);
			this.cboStatus.Name = "cboStatus";
			this.cboStatus.Size = new System.Drawing.Size(150, 22);
			this.cboStatus.TabIndex = 21;
			// 
			// lblComment
			// 
			this.lblComment.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblComment.Location = new System.Drawing.Point(4, 176);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(72, 17);
			this.lblComment.Text = "Comment";
			// 
			// txtComment
			// 
			this.txtComment.Location = new System.Drawing.Point(82, 173);
			this.txtComment.MaxLength = 100;
			this.txtComment.Multiline = true;
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(150, 42);
			this.txtComment.TabIndex = 22;
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(8, 220);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(50, 20);
			this.btnClear.TabIndex = 23;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// btnSignBack
			// 
			this.btnSignBack.Location = new System.Drawing.Point(80, 220);
			this.btnSignBack.Name = "btnSignBack";
			this.btnSignBack.Size = new System.Drawing.Size(72, 20);
			this.btnSignBack.TabIndex = 24;
			this.btnSignBack.Text = "<< Back";
			this.btnSignBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnComplete
			// 
			this.btnComplete.Location = new System.Drawing.Point(160, 220);
			this.btnComplete.Name = "btnComplete";
			this.btnComplete.Size = new System.Drawing.Size(72, 20);
			this.btnComplete.TabIndex = 25;
			this.btnComplete.Text = "Complete";
			this.btnComplete.Click += new System.EventHandler(this.btnComplete_Click);
			// 
			// frmDelivery
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.tabControl);
			this.MinimizeBox = false;
			this.Name = "frmDelivery";
			this.Text = "Delivery";
			this.Load += new System.EventHandler(this.frmDelivery_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDelivery_Closing);
			this.tabControl.ResumeLayout(false);
			this.tabOrders.ResumeLayout(false);
			this.tabReturns.ResumeLayout(false);
			this.tabSign.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
