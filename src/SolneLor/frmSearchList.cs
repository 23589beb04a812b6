/*
 * Shows paged customer search results. On load it builds a tab-separated query from the filled-in
 * controls in ctrlList and sends it through client as a 'K' priority message. A 200 ms timer then
 * polls getp until NewInfo is set or about ten seconds pass. Each reply replaces the list, and
 * More asks for the next page. Ok stores the chosen row's index into getp in Ndx and closes with
 * OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Summary description for frmSearchList.
	/// </summary>
	public class frmSearchList : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ListBox lstSearch;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Timer tmrComm;
		private System.Windows.Forms.Label labStatus;
		private System.Windows.Forms.Button btnMore;
		private System.Windows.Forms.ColumnHeader columnHeader4;
        /// <summary>
        /// Index into getp's pickups of the chosen row; it is set only when the form closes with
        /// OK.
        /// </summary>
        public int Ndx;
        public GetPickups getp;
		public Client client;
        /// <summary>
        /// Timer ticks counted since the last request was sent.
        /// </summary>
        private int cntr;
        /// <summary>
        /// Filled by the caller and cleared on closing; each control's Tag starts with a
        /// two-character field code followed by a display label.
        /// </summary>
        public ArrayList ctrlList = new ArrayList();
        /// <summary>
        /// Page number sent as the first field of every request; it starts at 1 on load and More
        /// increments it.
        /// </summary>
        private int page;
        private string searchStr;
        private System.Windows.Forms.ColumnHeader columnHeader5;

        public frmSearchList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        private void bnNext_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the rows from getp and re-enables the list and buttons; each item's Tag holds
        /// its index in getp, so a selection maps back to the pickup.
        /// </summary>
        private void RefreshList()
        {
            listView.Items.Clear();
            labStatus.Text = "";
            listView.Enabled = true;
            btnOk.Enabled = true;
            btnCancel.Enabled = true;
            for (int i = 0; i < getp.Count; i++)
            {
                GetPickups.PickupInfo p = getp.Pickups(i);
                ListViewItem li = new ListViewItem();
                li.Tag = i;
                li.Text = p.custNo;
                li.SubItems.Add(p.name);
                li.SubItems.Add(p.address1);
                li.SubItems.Add(p.city);
                li.SubItems.Add(p.prov);
                listView.Items.Add(li);
            }
        }

        private void NextSearch()
        {
            // For example, page 2 with a single CI criterion "Ottawa" gives "2\tCIOttawa".
            string str = page.ToString() + "\t" + searchStr;
            Cursor.Current = Cursors.WaitCursor;
            tmrComm.Enabled = false;
            // Clearing getp and its NewInfo flag before sending means the timer can only react to
            // the reply to this request.
            getp.Clear();
            getp.NewInfo = false;
            // The rows shown are of the results just cleared, so none can be chosen until
            // RefreshList shows the reply.
            listView.Enabled = false;
            btnOk.Enabled = false;
            // Four header bytes come first: Global.HandHeldToBytes fills them from offset 0, and
            // byte 3 is then set to 1. The query text follows from offset 4.
            byte[] data = new byte[4 + str.Length];
            Global.HandHeldToBytes(data, 0);
            data[3] = 1;
            FileUtil.StringToBytes(data, 4, str.Length, str);
            client.PriorityMessage('K', data);
            // Restarts the timeout count for this request.
            cntr = 0;
            tmrComm.Enabled = true;
        }

        private void frmSearchList_Load(object sender, System.EventArgs e)
        {
            Global.GetColumnWidths(listView, "SearchList");
            page = 1;
            searchStr = "";
            int cnt = 0;
            lstSearch.Items.Clear();
            lstSearch.Items.Add("Searching For:");
            int ftyp = 0;
            foreach (Control c in ctrlList)
            {
                if (c.Text.Length > 0)
                {
                    // Criteria are tab-separated, and each is sent as its field code followed by
                    // the typed text.
                    if (searchStr.Length > 0)
                        searchStr += "\t";
                    // The first two characters of the Tag go to the server; the rest labels the
                    // criterion in lstSearch.
                    string f = ((string)c.Tag).Substring(0, 2);
                    switch (f)
                    {
                        // ftyp gets bit 1 for CI or PR criteria and bit 2 for any other.
                        case "CI":
                        case "PR":
                            ftyp |= 1;
                            break;
                        default:
                            ftyp |= 2;
                            break;
                    }
                    searchStr += f + c.Text;
                    lstSearch.Items.Add(((string)c.Tag).Substring(2) + "  " + c.Text);
                    cnt++;
                }
            }
            // When only CI or PR criteria were given, the Account, Name and Address columns are
            // hidden.
            if (ftyp == 1)
            {
                listView.Columns[0].Width = 0;
                listView.Columns[1].Width = 0;
                listView.Columns[2].Width = 0;
            }
            // With no criteria entered, the form cancels without sending anything.
            if (searchStr.Length == 0)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Enter at least one search criteria", "Invalid Search");
                DialogResult = DialogResult.Cancel;
                return;
            }
            NextSearch();
        }

        private void tmrComm_Tick(object sender, System.EventArgs e)
        {
            if (getp.NewInfo)
            {
                tmrComm.Enabled = false;
                RefreshList();
                Cursor.Current = Cursors.Default;
                // A further page is offered only when this one came back with exactly 15 rows.
                btnMore.Enabled = getp.Count == 15;
            }
            else if (cntr++ > 50)
            {
                tmrComm.Enabled = false;
                Cursor.Current = Cursors.Default;
                // The list is still refreshed so the controls come back, showing whatever getp
                // holds.
                RefreshList();
                MessageBox.Show("Timed out waiting for response", "Timeout Error");
            }
        }

        /// <summary>
        /// Also runs when a row is activated with two clicks.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            if (listView.SelectedIndices.Count > 0)
            {
                Ndx = (int)listView.Items[listView.SelectedIndices[0]].Tag;
                DialogResult = DialogResult.OK;
            }
            else
                MessageBox.Show("Please select from the list");
        }

        private void btnMore_Click(object sender, System.EventArgs e)
        {
            // More stays off until the next reply decides again whether there is a further page.
            btnMore.Enabled = false;
            page++;
            NextSearch();
        }

        private void frmSearchList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the column widths under the same key that Load restores them from.
            Global.SetColumnWidths(listView, "SearchList");
            tmrComm.Enabled = false;        // no reply is awaited once the list is closed
            listView.Items.Clear();
            ctrlList.Clear();
        }
        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.lstSearch = new System.Windows.Forms.ListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tmrComm = new System.Windows.Forms.Timer();
            this.labStatus = new System.Windows.Forms.Label();
            this.btnMore = new System.Windows.Forms.Button();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.listView.Columns.Add(this.columnHeader3);
            this.listView.Columns.Add(this.columnHeader1);
            this.listView.Columns.Add(this.columnHeader2);
            this.listView.Columns.Add(this.columnHeader4);
            this.listView.Columns.Add(this.columnHeader5);
            this.listView.Enabled = false;
            this.listView.FullRowSelect = true;
            this.listView.Location = new System.Drawing.Point(0, 76);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(240, 168);
            this.listView.TabIndex = 2;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemActivate += new System.EventHandler(this.btnOk_Click);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Account";
            this.columnHeader3.Width = 60;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 140;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Address";
            this.columnHeader2.Width = 130;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "City";
            this.columnHeader4.Width = 80;
            // 
            // lstSearch
            // 
            this.lstSearch.Location = new System.Drawing.Point(0, 4);
            this.lstSearch.Name = "lstSearch";
            this.lstSearch.Size = new System.Drawing.Size(240, 72);
            this.lstSearch.TabIndex = 3;
            // 
            // btnOk
            // 
            this.btnOk.Enabled = false;
            this.btnOk.Location = new System.Drawing.Point(80, 268);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 20);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(160, 268);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 20);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            // 
            // tmrComm
            // 
            this.tmrComm.Interval = 200;
            this.tmrComm.Tick += new System.EventHandler(this.tmrComm_Tick);
            // 
            // labStatus
            // 
            this.labStatus.ForeColor = System.Drawing.SystemColors.ActiveBorder;
            this.labStatus.Location = new System.Drawing.Point(4, 248);
            this.labStatus.Name = "labStatus";
            this.labStatus.Size = new System.Drawing.Size(224, 20);
            this.labStatus.Text = "Please wait, searching customers";
            // 
            // btnMore
            // 
            this.btnMore.Enabled = false;
            this.btnMore.Location = new System.Drawing.Point(8, 268);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new System.Drawing.Size(52, 20);
            this.btnMore.TabIndex = 6;
            this.btnMore.Text = "More";
            this.btnMore.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Prov";
            this.columnHeader5.Width = 40;
            // 
            // frmSearchList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.labStatus);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstSearch);
            this.Controls.Add(this.listView);
            this.MinimizeBox = false;
            this.Name = "frmSearchList";
            this.Text = "Search Result";
            this.Load += new System.EventHandler(this.frmSearchList_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSearchList_Closing);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
