/*
 * Collects billable item entries for an order (or for all orders) into a list, typed into or
 * picked from the combo or read from a barcode scan. Scanned text goes into the combo and is added
 * through the same Add handler as a manual entry. The reader is started on each activation,
 * stopped on deactivation and shut down on closing. Callers read lstBillItems and chkApplyToAll
 * after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
	/// <summary>
	/// Summary description for BillableItems.
	/// </summary>
	public class frmBillableItems : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnConfirm;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ColumnHeader columnHeader15;
		private System.Windows.Forms.ComboBox cboBillItemType;
		private System.Windows.Forms.Button btnAdd;

		public System.Windows.Forms.ListView lstBillItems;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuClear;
		private System.Windows.Forms.MenuItem menuDelete;
		/// <summary>
		/// Load copies this into lblProbill, so set it before the form is shown; a null value
		/// leaves the label as "Probill # ".
		/// </summary>
		public string orderNo;
		public System.Windows.Forms.Label lblProbill;
		public System.Windows.Forms.CheckBox chkApplyToAll;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnConfirm = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblProbill = new System.Windows.Forms.Label();
			this.lstBillItems = new System.Windows.Forms.ListView();
			this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuClear = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.cboBillItemType = new System.Windows.Forms.ComboBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.chkApplyToAll = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnConfirm
			// 
			this.btnConfirm.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnConfirm.Location = new System.Drawing.Point(35, 262);
			this.btnConfirm.Name = "btnConfirm";
			this.btnConfirm.Size = new System.Drawing.Size(72, 20);
			this.btnConfirm.TabIndex = 20;
			this.btnConfirm.Text = "Confirm";
			this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(125, 262);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 25;
			this.btnCancel.Text = "Cancel";
			// 
			// lblProbill
			// 
			this.lblProbill.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.lblProbill.Location = new System.Drawing.Point(16, 12);
			this.lblProbill.Name = "lblProbill";
			this.lblProbill.Size = new System.Drawing.Size(196, 20);
			this.lblProbill.Text = "Probill # 1234";
			// 
			// lstBillItems
			// 
			this.lstBillItems.Columns.Add(this.columnHeader15);
			this.lstBillItems.ContextMenu = this.contextMenu;
			this.lstBillItems.FullRowSelect = true;
			this.lstBillItems.Location = new System.Drawing.Point(0, 100);
			this.lstBillItems.Name = "lstBillItems";
			this.lstBillItems.Size = new System.Drawing.Size(240, 156);
			this.lstBillItems.TabIndex = 17;
			this.lstBillItems.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader15
			// 
			this.columnHeader15.Text = "Billable Item";
			this.columnHeader15.Width = 215;
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.Add(this.menuClear);
			this.contextMenu.MenuItems.Add(this.menuDelete);
			// 
			// menuClear
			// 
			this.menuClear.Text = "Clear";
			this.menuClear.Click += new System.EventHandler(this.menuClear_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// cboBillItemType
			// 
			this.cboBillItemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cboBillItemType.Location = new System.Drawing.Point(3, 46);
			this.cboBillItemType.Name = "cboBillItemType";
			this.cboBillItemType.Size = new System.Drawing.Size(182, 22);
			this.cboBillItemType.TabIndex = 5;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(191, 47);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(40, 21);
			this.btnAdd.TabIndex = 10;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// chkApplyToAll
			// 
			this.chkApplyToAll.Location = new System.Drawing.Point(3, 74);
			this.chkApplyToAll.Name = "chkApplyToAll";
			this.chkApplyToAll.Size = new System.Drawing.Size(194, 20);
			this.chkApplyToAll.TabIndex = 15;
			this.chkApplyToAll.Text = "Check to apply to all orders?";
			this.chkApplyToAll.CheckStateChanged += new System.EventHandler(this.chkApplyToAll_CheckStateChanged);
			// 
			// frmBillableItems
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.chkApplyToAll);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.cboBillItemType);
			this.Controls.Add(this.lstBillItems);
			this.Controls.Add(this.lblProbill);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnConfirm);
			this.Name = "frmBillableItems";
			this.Text = "Billable Items";
			this.Deactivate += new System.EventHandler(this.frmBillableItems_Deactivate);
			this.Load += new System.EventHandler(this.frmBillableItems_Load);
			this.Activated += new System.EventHandler(this.frmBillableItems_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmBillableItems_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// One reader per form: InitReader runs in the constructor, then StartRead, StopRead and
		/// ShutDown follow the form's Activated, Deactivate and Closing events.
		/// </summary>
		private NorleRio.BarCode bc = new NorleRio.BarCode();

		public frmBillableItems()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bc.InitReader(new Intermec.DataCollection.BarcodeReadEventHandler(BarcodeRead));
		}

		private void frmBillableItems_Load(object sender, System.EventArgs e)
		{
			// accessorial list
			NorleRio.Global.LoadCombo("acclist", cboBillItemType);
			// Clears the selection so no item is preselected after the combo is filled.
			cboBillItemType.SelectedIndex = -1;
			// Called directly with nulls so the label matches the checkbox's starting state; the
			// handler uses neither argument.
			chkApplyToAll_CheckStateChanged(null, null);
		}
		private void BarcodeRead(object sender, Intermec.DataCollection.BarcodeReadEventArgs bre) 
		{
			// Scanned data is taken only while the combo is in editable DropDown style.
			if (cboBillItemType.DropDownStyle == ComboBoxStyle.DropDown) 
			{
				cboBillItemType.Text	= bre.strDataBuffer;
				// Reuses the Add logic so scanned and typed entries follow the same rules.
				btnAdd_Click(null, null);
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// Empty text is ignored. Duplicates are not checked, so the same item can appear
			// twice.
			if (cboBillItemType.Text != string.Empty)
			{
				ListViewItem itm	= new ListViewItem(NorleRio.Global.MaxLength(cboBillItemType.Text, 25));
				lstBillItems.Items.Add(itm);
				cboBillItemType.SelectedIndex = -1;
			}
		}

		private void menuClear_Click(object sender, System.EventArgs e)
		{
			lstBillItems.Items.Clear();
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// Only the first selected row is removed. Nothing happens when no row is selected.
			if (lstBillItems.SelectedIndices.Count > 0) 
			{
				lstBillItems.Items.RemoveAt(lstBillItems.SelectedIndices[0]);
			}
		}

		private void frmBillableItems_Activated(object sender, System.EventArgs e)
		{
			bc.StartRead(new Intermec.DataCollection.BarcodeReadEventHandler(BarcodeRead));
		}

		private void frmBillableItems_Deactivate(object sender, System.EventArgs e)
		{
			bc.StopRead();
		}

		private void frmBillableItems_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bc.ShutDown();
		}

		private void btnConfirm_Click(object sender, System.EventArgs e)
		{
		}

		private void chkApplyToAll_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (chkApplyToAll.Checked)
			{
				lblProbill.Text	= "Probill # ALL ORDERS";
			}
			else
			{
				lblProbill.Text	= "Probill # " + orderNo;
			}
		}

	}
}
