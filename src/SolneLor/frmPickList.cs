/*
 * Load sends one 'K' request and starts tmrComm, which polls getp every 200 ms until new data
 * arrives or the wait times out, and then lists the results. Ok, a two-click on a row, or New
 * opens the pickup screen and then closes this form with OK. The caller must set getp and client
 * before ShowDialog, because Load uses both at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Pick list: the customers nearest the handheld's last GPS fix, asked of the dispatch server
	/// with 'K' as frmSearchList asks, with the position as the search fields LA and LO. The chosen
	/// customer (or none, with New) starts a pickup on the pickup screen, its shipper filled from
	/// getp through CloseTag.
	/// </summary>
	public class frmPickList : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader colDist;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colAddress;
		private System.Windows.Forms.ColumnHeader colCity;
		private System.Windows.Forms.Label labStatus;
		private System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Timer tmrComm;

		/// <summary>
		/// This is shared with the pickup screen; the reply is seen only through its NewInfo flag,
		/// and the row Tags index into it.
		/// </summary>
		public GetPickups getp = null;
		public Client client = null;
		/// <summary>
		/// Counts the timer ticks spent waiting and is reset to 0 on each request.
		/// </summary>
		private int cntr;

		public frmPickList()
		{
			InitializeComponent();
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

		/// <summary>
		/// Sends "1\tLA&lt;lat&gt;\tLO&lt;lon&gt;" (page 1) behind the handheld header, as
		/// frmSearchList.NextSearch sends its search, and waits for the reply in tmrComm.
		/// </summary>
		private void frmPickList_Load(object sender, System.EventArgs e)
		{
			Global.GetColumnWidths(listView, "PickList");
			// Each coordinate gets six decimals, so a latitude of 45.5 is sent as LA45.500000 and
			// a longitude of -75.7 as LO-75.700000.
			string str = "1\tLA" + Global.LastLatitude.ToString("##0.000000") + "\tLO" + Global.LastLongitude.ToString("##0.000000");
			Cursor.Current = Cursors.WaitCursor;
			// Clearing getp and resetting NewInfo before sending keeps old results from being
			// taken as the reply.
			getp.Clear();
			getp.NewInfo = false;
			byte[] data = new byte[4 + str.Length];
			Global.HandHeldToBytes(data, 0);
			// Byte 3 is set after HandHeldToBytes runs, so this value stands whatever that call
			// wrote from offset 0; the search text follows at offset 4, one byte per character.
			data[3] = 1;
			FileUtil.StringToBytes(data, 4, str.Length, str);
			client.PriorityMessage('K', data);
			cntr = 0;
			tmrComm.Enabled = true;
		}

		private void RefreshList()
		{
			listView.Items.Clear();
			labStatus.Text = "";
			for (int i = 0; i < getp.Count; i++)
			{
				GetPickups.PickupInfo p = getp.Pickups(i);
				ListViewItem li = new ListViewItem(p.dist);
				// The tag is the index in getp, which ShowPickup passes on as CloseTag.
				li.Tag = i;
				li.SubItems.Add(p.name);
				li.SubItems.Add(p.address1);
				li.SubItems.Add(p.city);
				listView.Items.Add(li);
			}
		}

		private void tmrComm_Tick(object sender, System.EventArgs e)
		{
			// Until NewInfo turns true each tick is counted. The post-increment compares the old
			// count, so ticks 1 to 51 keep waiting and the 52nd tick, about 10.4 seconds at 200
			// ms, times out.
			if (getp.NewInfo)
			{
				tmrComm.Enabled = false;
				RefreshList();
				Cursor.Current = Cursors.Default;
			}
			else if (cntr++ > 50)
			{
				tmrComm.Enabled = false;
				Cursor.Current = Cursors.Default;
				// Whatever getp holds is still listed before the timeout message appears.
				RefreshList();
				MessageBox.Show("Timed out waiting for response", "Timeout Error");
			}
		}

		/// <summary>
		/// Opens the pickup screen the settings choose for a new stop; a CloseTag other than -1 is
		/// the index in getp of the customer whose details fill the shipper.
		/// </summary>
		private void ShowPickup(int closeTag)
		{
			// The timer stops so that a late tick cannot rebuild the list while the pickup screen
			// is open.
			tmrComm.Enabled = false;
			Cursor.Current = Cursors.WaitCursor;
			if (NorleRio.ProvisionSettings.Default.ShowSimplePickup)
			{
				using (frmPickupSimple frmpickup = new frmPickupSimple())
				{
					frmpickup.StopId = -1;
					frmpickup.CloseTag = closeTag;
					frmpickup.getp = getp;
					frmpickup.client = client;
					frmpickup.ShowDialog();
				}
			}
			else
			{
				using (frmPickupAdv frmpickup = new frmPickupAdv())
				{
					frmpickup.StopId = -1;
					frmpickup.CloseTag = closeTag;
					frmpickup.getp = getp;
					frmpickup.client = client;
					frmpickup.ShowDialog();
				}
			}
			// This form closes with OK whatever result the pickup screen returned.
			DialogResult = DialogResult.OK;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if (listView.SelectedIndices.Count > 0)
				ShowPickup((int)listView.Items[listView.SelectedIndices[0]].Tag);
			else
				MessageBox.Show("Please select from the list");
		}

		private void btnNew_Click(object sender, System.EventArgs e)
		{
			ShowPickup(-1);
		}

		/// <summary>
		/// Saves the column widths under the same key that Load read them from.
		/// </summary>
		private void frmPickList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			tmrComm.Enabled = false;
			Global.SetColumnWidths(listView, "PickList");
			listView.Items.Clear();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.listView = new System.Windows.Forms.ListView();
			this.colDist = new System.Windows.Forms.ColumnHeader();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colAddress = new System.Windows.Forms.ColumnHeader();
			this.colCity = new System.Windows.Forms.ColumnHeader();
			this.labStatus = new System.Windows.Forms.Label();
			this.btnNew = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tmrComm = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
			this.listView.Columns.Add(this.colDist);
			this.listView.Columns.Add(this.colName);
			this.listView.Columns.Add(this.colAddress);
			this.listView.Columns.Add(this.colCity);
			this.listView.FullRowSelect = true;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(240, 244);
			this.listView.TabIndex = 1;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemActivate += new System.EventHandler(this.btnOk_Click);
			// 
			// colDist
			// 
			this.colDist.Text = "Km";
			this.colDist.Width = 40;
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 120;
			// 
			// colAddress
			// 
			this.colAddress.Text = "Address";
			this.colAddress.Width = 110;
			// 
			// colCity
			// 
			this.colCity.Text = "City";
			this.colCity.Width = 80;
			// 
			// labStatus
			// 
			this.labStatus.ForeColor = System.Drawing.SystemColors.ActiveBorder;
			this.labStatus.Location = new System.Drawing.Point(4, 248);
			this.labStatus.Name = "labStatus";
			this.labStatus.Size = new System.Drawing.Size(224, 20);
			this.labStatus.Text = "Please wait, finding nearby customers";
			// 
			// btnNew
			// 
			this.btnNew.Location = new System.Drawing.Point(8, 268);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(52, 20);
			this.btnNew.TabIndex = 2;
			this.btnNew.Text = "New";
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(80, 268);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(72, 20);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "&Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(160, 268);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// tmrComm
			// 
			this.tmrComm.Interval = 200;
			this.tmrComm.Tick += new System.EventHandler(this.tmrComm_Tick);
			// 
			// frmPickList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.labStatus);
			this.Controls.Add(this.listView);
			this.MinimizeBox = false;
			this.Name = "frmPickList";
			this.Text = "Pick List";
			this.Load += new System.EventHandler(this.frmPickList_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmPickList_Closing);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
