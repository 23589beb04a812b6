/*
 * Walks through a list of orders one at a time, collecting cube lines and footage for each order.
 * A line is either length, width and height with a quantity, or a cube value with a quantity.
 * OrderNdx selects the current order. RefreshCube redraws the list from that order's Cubes and
 * recomputes its Volume. Next and Back store the typed footage before moving. Stepping past the
 * last order checks that each order with ReqCube set has a nonzero Volume or Footage before
 * returning OK. Stepping before the first order returns Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SolneLor
{
	/// <summary>
	/// Summary description for frmCube.
	/// </summary>
	public class frmCube : System.Windows.Forms.Form
	{
		/// <summary>
		/// Index into orders of the order on screen. Every handler reads orders[OrderNdx], so it
		/// must be a valid index whenever RefreshCube runs.
		/// </summary>
		private int OrderNdx = 0;

		/// <summary>
		/// Must hold at least one order before the form loads, because Load calls RefreshCube,
		/// which indexes into this list.
		/// </summary>
		public List<OrderInfo> orders = new List<OrderInfo>();
		private System.Windows.Forms.Label lblOrderNo;
		private System.Windows.Forms.Label lblCube;
		private System.Windows.Forms.Button btnAddCube;
		private System.Windows.Forms.ListView lstCube;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader13;
		private System.Windows.Forms.Label lblQty;
		private System.Windows.Forms.Label lblH;
		private System.Windows.Forms.Label lblW;
		private System.Windows.Forms.Label lblL;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuClear;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox txtFootage;
		private System.Windows.Forms.Label lblFootage;
		/// <summary>
		/// The caller sets this to the OrderNo of the order to show first; Load searches the list
		/// for it.
		/// </summary>
		public System.Windows.Forms.TextBox txtOrderNo;
		public System.Windows.Forms.TextBox txtCube;
		public System.Windows.Forms.TextBox txtQty;
		public System.Windows.Forms.TextBox txtHeight;
		public System.Windows.Forms.TextBox txtWidth;
		public System.Windows.Forms.TextBox txtLength;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmCube()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Rebuilds the list from the current order's Cubes, numbering each row "1:", "2:" and so
		/// on, then adds a Total row. It also stores the cube sum in Volume. Example: cubes of 2.0
		/// (qty 1) and 3.5 (qty 2) give a Total row of 3 pieces and 5.5, and Volume becomes 5.5.
		/// </summary>
		private void RefreshCube()
		{
			txtOrderNo.Text = orders[OrderNdx].OrderNo ;
			txtFootage.Text = NorleRio.Global.DoubleToString(orders[OrderNdx].Footage, "#####0.0") ;
	     
			lstCube.Items.Clear();
			int row = 1;
			// Reset here so an order with no cubes ends with Volume 0, which btnNext_Click treats
			// as missing cube.
			orders[OrderNdx].Volume = 0;
			double cubeTot = 0;
			int pcs = 0;
			foreach (CubeInfo cube in orders[OrderNdx].Cubes)
			{
				ListViewItem itm	= new ListViewItem();
				itm.Text            = row.ToString() + ":";
				itm.SubItems.Add(NorleRio.Global.DoubleToString(cube.Length, "####0.0"));
				itm.SubItems.Add(NorleRio.Global.DoubleToString(cube.Width, "####0.0"));
				itm.SubItems.Add(NorleRio.Global.DoubleToString(cube.Height, "####0.0"));
				itm.SubItems.Add(NorleRio.Global.IntToString(cube.Qty, "###0"));
				itm.SubItems.Add(NorleRio.Global.DoubleToString(cube.Cube, "####0.0"));
				lstCube.Items.Add(itm);
				cubeTot += cube.Cube;
				pcs += cube.Qty;
				row++;
			}
			if (row > 1)
			{
				ListViewItem itm	= new ListViewItem();
				itm.Text			= string.Empty;
				itm.SubItems.Add(string.Empty);
				// The word "Total" goes in sub-item 2, which menuDelete_Click checks to skip this
				// row.
				itm.SubItems.Add("Total");
				itm.SubItems.Add(string.Empty);
				itm.SubItems.Add(NorleRio.Global.IntToString(pcs,"####0"));
				itm.SubItems.Add(NorleRio.Global.DoubleToString(cubeTot,"#####0.0"));
				lstCube.Items.Add(itm);

				// After the loop, row is the cube count plus one, so row-1 is the Total row's
				// index. With 3 cubes, row is 4 and item 3 is scrolled into view.
				lstCube.EnsureVisible(row-1);
				orders[OrderNdx].Volume	= cubeTot;
			}
		}

		private void txtLength_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter moves focus from Length to Width to Height to Qty. txtHeight and txtCube share
			// this handler and fall to the Qty branch. Other keys go to the float filter.
			if (e.KeyChar == 13)
			{
				if (sender == txtLength)
				{
					txtWidth.Focus();
				}
				else if (sender == txtWidth)
				{
					txtHeight.Focus();
				}
				else
				{
					txtQty.Focus();
				}
				e.Handled = true;
			}
			else
			{
				allow_Float(sender, e);
			}
		}

		private void allow_Float(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			NorleRio.Global.FloatOnly(e);
		}

		private void allow_Number(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only numeric keyboard keypress events are allowed
			if (e.KeyChar < 48 || e.KeyChar > 57)
			{
				// Key pressed was not a valid numeric key
				// Check to see if it's the backspace key
				if ((byte)e.KeyChar != 8)
				{
					// Wasn't the backspace key
					e.Handled = true;
				}
			}
			return;
		}

		private void btnAddCube_Click(object sender, System.EventArgs e)
		{
			int qty			= NorleRio.Global.atoi(txtQty.Text);
			double length			= NorleRio.Global.atod(txtLength.Text);
			double width			= NorleRio.Global.atod(txtWidth.Text);
			double height			= NorleRio.Global.atod(txtHeight.Text);
			double cube			= NorleRio.Global.atod(txtCube.Text);
			bool isOK		= true;
			string msg		= string.Empty;
			
			// When a cube value above zero is typed, the dimensions are not checked. Quantity is
			// checked in every case.
			if (cube <= 0)
			{
				if (length <= 0)
				{
					msg					= msg + "Length is invalid\r\n";
					// Each failing check moves focus, so the last failing field ends up focused.
					txtLength.Focus();
					isOK				= false;
				}
				if (width <= 0)
				{
					msg					= msg + "Width is invalid\r\n";
					txtWidth.Focus();
					isOK				= false;
				}
				if (height <= 0)
				{
					msg					= msg + "Height is invalid\r\n";
					txtHeight.Focus();
					isOK				= false;
				}
			}
			if (qty <= 0)
			{
				msg						= msg + "Quantity is invalid\r\n";
				txtQty.Focus();
				isOK					= false;
			}

			if (isOK)
			{
				CubeInfo cubeinfo			= new CubeInfo();
				cubeinfo.Length	        = length;
				cubeinfo.Width		    = width;
				cubeinfo.Height	        = height;
				cubeinfo.Qty					= qty;
				// Example: 48 × 40 × 36 / 1728 = 40, times qty 2 gives 80. A typed cube of 10 with
				// qty 2 gives 20.
				if (cube > 0)
					cubeinfo.Cube				= cube * cubeinfo.Qty;
				else
					cubeinfo.Cube				= cubeinfo.Length * cubeinfo.Width * cubeinfo.Height / 1728 * cubeinfo.Qty;

				orders[OrderNdx].Cubes.Add(cubeinfo);
				// Footage is saved before RefreshCube, which rewrites txtFootage from the stored
				// value and would otherwise discard an edit.
				orders[OrderNdx].Footage    = NorleRio.Global.atod(txtFootage.Text);
				RefreshCube();
			
				txtLength.Text		= string.Empty;
				txtWidth.Text		= string.Empty;
				txtHeight.Text		= string.Empty;
				// Resets to the same default quantity the designer sets.
				txtQty.Text			= "1";
				txtCube.Text        = String.Empty;
				txtLength.Focus();
			}
			else
			{
				MessageBox.Show(msg,"Invalid Entry");
			}
		}

		private void txtQty_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == 13)
			{
				btnAddCube.Focus();
				e.Handled = true;
			}
			else
			{
				allow_Number(sender, e);
			}
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Stored before moving, because RefreshCube for the next order overwrites txtFootage.
			orders[OrderNdx].Footage = NorleRio.Global.atod(txtFootage.Text);

			// Next
			if (++OrderNdx >= orders.Count)
			{
				// Done so we are valid
				bool isOK = true;
				// Validation restarts at the first order. The first ReqCube order with both Volume
				// and Footage at 0 is shown with a message and stays current, so the dialog stays
				// open.
				OrderNdx = 0;
				while(OrderNdx < orders.Count)
				{
					if (orders[OrderNdx].ReqCube)
					{
						if ((orders[OrderNdx].Volume == 0) && (orders[OrderNdx].Footage == 0))
						{
							MessageBox.Show(String.Format("Cube required for order {0}", orders[OrderNdx].OrderNo), "Invalid Cube");
						    isOK = false;
							RefreshCube();
							break;
						}
					}
					OrderNdx++;
				}
				
				if (isOK)
					DialogResult = DialogResult.OK;
			}
			else
			{
				RefreshCube();
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			orders[OrderNdx].Footage = NorleRio.Global.atod(txtFootage.Text);

			// Back
			if (--OrderNdx < 0)
			{
				// Footage already stored in earlier orders stays in those OrderInfo objects.
				DialogResult = DialogResult.Cancel;			  
			}
			else
			{
				RefreshCube();
			}
		}

		private void frmCube_Load(object sender, System.EventArgs e)
		{
			// Counts up to the first order whose OrderNo matches txtOrderNo.Text.
			OrderNdx = 0;
			foreach (OrderInfo order in orders)
			{
				if (txtOrderNo.Text == order.OrderNo)
					break;
				OrderNdx++;
			}
			RefreshCube();
		}

		private void menuClear_Click(object sender, System.EventArgs e)
		{
			orders[OrderNdx].Cubes.Clear();
			RefreshCube();
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// Row indices match Cubes indices because RefreshCube adds rows in Cubes order.
			// Entries are set to null rather than removed, so later selected indices stay aligned
			// while looping; PackArray then runs on the list before the redraw.
			foreach(int ndx in lstCube.SelectedIndices)
			{
				ListViewItem itm = lstCube.Items[ndx];
				if (itm.SubItems[2].Text != "Total") 
					orders[OrderNdx].Cubes[ndx]	= null;
			}
	    
			NorleRio.Global.PackArray(orders[OrderNdx].Cubes);

			RefreshCube();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.txtOrderNo = new System.Windows.Forms.TextBox();
			this.lblOrderNo = new System.Windows.Forms.Label();
			this.lblCube = new System.Windows.Forms.Label();
			this.txtCube = new System.Windows.Forms.TextBox();
			this.btnAddCube = new System.Windows.Forms.Button();
			this.lstCube = new System.Windows.Forms.ListView();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuClear = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.txtQty = new System.Windows.Forms.TextBox();
			this.lblQty = new System.Windows.Forms.Label();
			this.lblH = new System.Windows.Forms.Label();
			this.lblW = new System.Windows.Forms.Label();
			this.lblL = new System.Windows.Forms.Label();
			this.txtHeight = new System.Windows.Forms.TextBox();
			this.txtWidth = new System.Windows.Forms.TextBox();
			this.txtLength = new System.Windows.Forms.TextBox();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.txtFootage = new System.Windows.Forms.TextBox();
			this.lblFootage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtOrderNo
			// 
			this.txtOrderNo.Location = new System.Drawing.Point(68, 3);
			this.txtOrderNo.Name = "txtOrderNo";
			this.txtOrderNo.ReadOnly = true;
			this.txtOrderNo.Size = new System.Drawing.Size(157, 21);
			this.txtOrderNo.TabIndex = 123;
			this.txtOrderNo.TabStop = false;
			// 
			// lblOrderNo
			// 
			this.lblOrderNo.Location = new System.Drawing.Point(0, 6);
			this.lblOrderNo.Name = "lblOrderNo";
			this.lblOrderNo.Size = new System.Drawing.Size(62, 22);
			this.lblOrderNo.Text = "Order#";
			// 
			// lblCube
			// 
			this.lblCube.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCube.Location = new System.Drawing.Point(156, 60);
			this.lblCube.Name = "lblCube";
			this.lblCube.Size = new System.Drawing.Size(36, 20);
			this.lblCube.Text = "Cube";
			// 
			// txtCube
			// 
			this.txtCube.Location = new System.Drawing.Point(152, 80);
			this.txtCube.MaxLength = 7;
			this.txtCube.Name = "txtCube";
			this.txtCube.Size = new System.Drawing.Size(44, 21);
			this.txtCube.TabIndex = 134;
			this.txtCube.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// btnAddCube
			// 
			this.btnAddCube.Location = new System.Drawing.Point(200, 80);
			this.btnAddCube.Name = "btnAddCube";
			this.btnAddCube.Size = new System.Drawing.Size(40, 21);
			this.btnAddCube.TabIndex = 136;
			this.btnAddCube.Text = "Add";
			this.btnAddCube.Click += new System.EventHandler(this.btnAddCube_Click);
			// 
			// lstCube
			// 
			this.lstCube.Columns.Add(this.columnHeader8);
			this.lstCube.Columns.Add(this.columnHeader9);
			this.lstCube.Columns.Add(this.columnHeader10);
			this.lstCube.Columns.Add(this.columnHeader11);
			this.lstCube.Columns.Add(this.columnHeader12);
			this.lstCube.Columns.Add(this.columnHeader13);
			this.lstCube.ContextMenu = this.contextMenu;
			this.lstCube.FullRowSelect = true;
			this.lstCube.Location = new System.Drawing.Point(0, 104);
			this.lstCube.Name = "lstCube";
			this.lstCube.Size = new System.Drawing.Size(240, 135);
			this.lstCube.TabIndex = 135;
			this.lstCube.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "";
			this.columnHeader8.Width = 17;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "  L";
			this.columnHeader9.Width = 38;
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "  W";
			this.columnHeader10.Width = 43;
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "  H";
			this.columnHeader11.Width = 43;
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = " Qty";
			this.columnHeader12.Width = 44;
			// 
			// columnHeader13
			// 
			this.columnHeader13.Text = " Cube";
			this.columnHeader13.Width = 52;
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
			// txtQty
			// 
			this.txtQty.Location = new System.Drawing.Point(120, 80);
			this.txtQty.MaxLength = 7;
			this.txtQty.Name = "txtQty";
			this.txtQty.Size = new System.Drawing.Size(32, 21);
			this.txtQty.TabIndex = 133;
			this.txtQty.Text = "1";
			this.txtQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtQty_KeyPress);
			// 
			// lblQty
			// 
			this.lblQty.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblQty.Location = new System.Drawing.Point(124, 60);
			this.lblQty.Name = "lblQty";
			this.lblQty.Size = new System.Drawing.Size(32, 20);
			this.lblQty.Text = "Qty";
			// 
			// lblH
			// 
			this.lblH.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblH.Location = new System.Drawing.Point(92, 60);
			this.lblH.Name = "lblH";
			this.lblH.Size = new System.Drawing.Size(16, 20);
			this.lblH.Text = "H";
			// 
			// lblW
			// 
			this.lblW.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblW.Location = new System.Drawing.Point(52, 60);
			this.lblW.Name = "lblW";
			this.lblW.Size = new System.Drawing.Size(18, 20);
			this.lblW.Text = "W";
			// 
			// lblL
			// 
			this.lblL.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblL.Location = new System.Drawing.Point(12, 60);
			this.lblL.Name = "lblL";
			this.lblL.Size = new System.Drawing.Size(12, 20);
			this.lblL.Text = "L";
			// 
			// txtHeight
			// 
			this.txtHeight.Location = new System.Drawing.Point(80, 80);
			this.txtHeight.MaxLength = 7;
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(40, 21);
			this.txtHeight.TabIndex = 132;
			this.txtHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// txtWidth
			// 
			this.txtWidth.Location = new System.Drawing.Point(40, 80);
			this.txtWidth.MaxLength = 7;
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(40, 21);
			this.txtWidth.TabIndex = 131;
			this.txtWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// txtLength
			// 
			this.txtLength.Location = new System.Drawing.Point(0, 80);
			this.txtLength.MaxLength = 7;
			this.txtLength.Name = "txtLength";
			this.txtLength.Size = new System.Drawing.Size(40, 21);
			this.txtLength.TabIndex = 130;
			this.txtLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// btnNext
			// 
			this.btnNext.Location = new System.Drawing.Point(156, 245);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(72, 20);
			this.btnNext.TabIndex = 143;
			this.btnNext.Text = "Next >>";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(76, 245);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(72, 20);
			this.btnBack.TabIndex = 142;
			this.btnBack.Text = "<< Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// txtFootage
			// 
			this.txtFootage.Location = new System.Drawing.Point(68, 36);
			this.txtFootage.Name = "txtFootage";
			this.txtFootage.Size = new System.Drawing.Size(78, 21);
			this.txtFootage.TabIndex = 125;
			// 
			// lblFootage
			// 
			this.lblFootage.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFootage.Location = new System.Drawing.Point(0, 37);
			this.lblFootage.Name = "lblFootage";
			this.lblFootage.Size = new System.Drawing.Size(65, 20);
			this.lblFootage.Text = "Footage";
			// 
			// frmCube
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.txtFootage);
			this.Controls.Add(this.lblFootage);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.lblCube);
			this.Controls.Add(this.txtCube);
			this.Controls.Add(this.btnAddCube);
			this.Controls.Add(this.lstCube);
			this.Controls.Add(this.txtQty);
			this.Controls.Add(this.lblQty);
			this.Controls.Add(this.lblH);
			this.Controls.Add(this.lblW);
			this.Controls.Add(this.lblL);
			this.Controls.Add(this.txtHeight);
			this.Controls.Add(this.txtWidth);
			this.Controls.Add(this.txtLength);
			this.Controls.Add(this.txtOrderNo);
			this.Controls.Add(this.lblOrderNo);
			this.Menu = this.mainMenu1;
			this.Name = "frmCube";
			this.Text = "Cube";
			this.Load += new System.EventHandler(this.frmCube_Load);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
