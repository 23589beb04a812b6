/*
 * Collects cube entries for the order held in pOrder, lists them with a total, and writes the
 * order's weighing, bill and footage settings back to it. pOrder must be assigned before the form
 * loads, because the Load handler and every edit read from it and write into it. Add validates the
 * entry, appends a CubeInfo to pOrder.Cubes and calls RefreshCube, which rebuilds the list and
 * recomputes pOrder.Volume. The Clear and Delete menu items change the same collection and then
 * refresh. Next and Back both run SaveScreen and set DialogResult only when it passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.ComponentModel;
using NorleRio;

namespace SolneLor
{
	public class frmCubeAdv : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblCube;
		public System.Windows.Forms.TextBox txtCube;
		private System.Windows.Forms.Button btnAddCube;
		private System.Windows.Forms.ListView lstCube;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader13;
		public System.Windows.Forms.TextBox txtQty;
		private System.Windows.Forms.Label lblQty;
		private System.Windows.Forms.Label lblH;
		private System.Windows.Forms.Label lblW;
		private System.Windows.Forms.Label lblL;
		public System.Windows.Forms.TextBox txtHeight;
		public System.Windows.Forms.TextBox txtWidth;
		public System.Windows.Forms.TextBox txtLength;
		public System.Windows.Forms.TextBox txtOrderNo;
		private System.Windows.Forms.Label lblOrderNo;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Label lblToBeWeighed;
		private System.Windows.Forms.Label lblCubeOnBill;
		private System.Windows.Forms.Label lblFootage;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuClear;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.CheckBox chkToBeWeighed;
		private System.Windows.Forms.CheckBox chkCubeOnBill;
		private System.Windows.Forms.TextBox txtFootage;
		/// <summary>
		/// Order being edited; changes made on this screen are written into it directly rather than
		/// into a copy.
		/// </summary>
		public OrderInfo pOrder;


		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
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
			this.txtQty = new System.Windows.Forms.TextBox();
			this.lblQty = new System.Windows.Forms.Label();
			this.lblH = new System.Windows.Forms.Label();
			this.lblW = new System.Windows.Forms.Label();
			this.lblL = new System.Windows.Forms.Label();
			this.txtHeight = new System.Windows.Forms.TextBox();
			this.txtWidth = new System.Windows.Forms.TextBox();
			this.txtLength = new System.Windows.Forms.TextBox();
			this.txtOrderNo = new System.Windows.Forms.TextBox();
			this.lblOrderNo = new System.Windows.Forms.Label();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnBack = new System.Windows.Forms.Button();
			this.lblToBeWeighed = new System.Windows.Forms.Label();
			this.lblCubeOnBill = new System.Windows.Forms.Label();
			this.lblFootage = new System.Windows.Forms.Label();
			this.chkToBeWeighed = new System.Windows.Forms.CheckBox();
			this.chkCubeOnBill = new System.Windows.Forms.CheckBox();
			this.txtFootage = new System.Windows.Forms.TextBox();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuClear = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// lblCube
			// 
			this.lblCube.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCube.Location = new System.Drawing.Point(156, 29);
			this.lblCube.Name = "lblCube";
			this.lblCube.Size = new System.Drawing.Size(36, 20);
			this.lblCube.Text = "Cube";
			// 
			// txtCube
			// 
			this.txtCube.Location = new System.Drawing.Point(152, 49);
			this.txtCube.MaxLength = 7;
			this.txtCube.Name = "txtCube";
			this.txtCube.Size = new System.Drawing.Size(44, 21);
			this.txtCube.TabIndex = 148;
			this.txtCube.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// btnAddCube
			// 
			this.btnAddCube.Location = new System.Drawing.Point(200, 49);
			this.btnAddCube.Name = "btnAddCube";
			this.btnAddCube.Size = new System.Drawing.Size(40, 21);
			this.btnAddCube.TabIndex = 150;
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
			this.lstCube.Location = new System.Drawing.Point(0, 73);
			this.lstCube.Name = "lstCube";
			this.lstCube.Size = new System.Drawing.Size(240, 96);
			this.lstCube.TabIndex = 149;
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
			// txtQty
			// 
			this.txtQty.Location = new System.Drawing.Point(120, 49);
			this.txtQty.MaxLength = 7;
			this.txtQty.Name = "txtQty";
			this.txtQty.Size = new System.Drawing.Size(32, 21);
			this.txtQty.TabIndex = 147;
			this.txtQty.Text = "1";
			this.txtQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtQty_KeyPress);
			// 
			// lblQty
			// 
			this.lblQty.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblQty.Location = new System.Drawing.Point(124, 29);
			this.lblQty.Name = "lblQty";
			this.lblQty.Size = new System.Drawing.Size(32, 20);
			this.lblQty.Text = "Qty";
			// 
			// lblH
			// 
			this.lblH.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblH.Location = new System.Drawing.Point(92, 29);
			this.lblH.Name = "lblH";
			this.lblH.Size = new System.Drawing.Size(16, 20);
			this.lblH.Text = "H";
			// 
			// lblW
			// 
			this.lblW.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblW.Location = new System.Drawing.Point(52, 29);
			this.lblW.Name = "lblW";
			this.lblW.Size = new System.Drawing.Size(18, 20);
			this.lblW.Text = "W";
			// 
			// lblL
			// 
			this.lblL.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblL.Location = new System.Drawing.Point(12, 29);
			this.lblL.Name = "lblL";
			this.lblL.Size = new System.Drawing.Size(12, 20);
			this.lblL.Text = "L";
			// 
			// txtHeight
			// 
			this.txtHeight.Location = new System.Drawing.Point(80, 49);
			this.txtHeight.MaxLength = 7;
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(40, 21);
			this.txtHeight.TabIndex = 146;
			this.txtHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// txtWidth
			// 
			this.txtWidth.Location = new System.Drawing.Point(40, 49);
			this.txtWidth.MaxLength = 7;
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(40, 21);
			this.txtWidth.TabIndex = 145;
			this.txtWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// txtLength
			// 
			this.txtLength.Location = new System.Drawing.Point(0, 49);
			this.txtLength.MaxLength = 7;
			this.txtLength.Name = "txtLength";
			this.txtLength.Size = new System.Drawing.Size(40, 21);
			this.txtLength.TabIndex = 144;
			this.txtLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// txtOrderNo
			// 
			this.txtOrderNo.Location = new System.Drawing.Point(68, 4);
			this.txtOrderNo.Name = "txtOrderNo";
			this.txtOrderNo.ReadOnly = true;
			this.txtOrderNo.Size = new System.Drawing.Size(157, 21);
			this.txtOrderNo.TabIndex = 143;
			this.txtOrderNo.TabStop = false;
			// 
			// lblOrderNo
			// 
			this.lblOrderNo.Location = new System.Drawing.Point(0, 7);
			this.lblOrderNo.Name = "lblOrderNo";
			this.lblOrderNo.Size = new System.Drawing.Size(62, 22);
			this.lblOrderNo.Text = "Order#";
			// 
			// btnNext
			// 
			this.btnNext.Location = new System.Drawing.Point(164, 245);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(72, 20);
			this.btnNext.TabIndex = 168;
			this.btnNext.Text = "Next >>";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(84, 245);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(72, 20);
			this.btnBack.TabIndex = 167;
			this.btnBack.Text = "<< Back";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// lblToBeWeighed
			// 
			this.lblToBeWeighed.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblToBeWeighed.Location = new System.Drawing.Point(8, 172);
			this.lblToBeWeighed.Name = "lblToBeWeighed";
			this.lblToBeWeighed.Size = new System.Drawing.Size(100, 20);
			this.lblToBeWeighed.Text = "To Be Weighed";
			// 
			// lblCubeOnBill
			// 
			this.lblCubeOnBill.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCubeOnBill.Location = new System.Drawing.Point(8, 192);
			this.lblCubeOnBill.Name = "lblCubeOnBill";
			this.lblCubeOnBill.Size = new System.Drawing.Size(100, 20);
			this.lblCubeOnBill.Text = "Cube On Bill";
			// 
			// lblFootage
			// 
			this.lblFootage.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFootage.Location = new System.Drawing.Point(8, 218);
			this.lblFootage.Name = "lblFootage";
			this.lblFootage.Size = new System.Drawing.Size(100, 20);
			this.lblFootage.Text = "Footage";
			// 
			// chkToBeWeighed
			// 
			this.chkToBeWeighed.Location = new System.Drawing.Point(114, 171);
			this.chkToBeWeighed.Name = "chkToBeWeighed";
			this.chkToBeWeighed.Size = new System.Drawing.Size(42, 20);
			this.chkToBeWeighed.TabIndex = 163;
			// 
			// chkCubeOnBill
			// 
			this.chkCubeOnBill.Location = new System.Drawing.Point(114, 192);
			this.chkCubeOnBill.Name = "chkCubeOnBill";
			this.chkCubeOnBill.Size = new System.Drawing.Size(42, 20);
			this.chkCubeOnBill.TabIndex = 164;
			// 
			// txtFootage
			// 
			this.txtFootage.Location = new System.Drawing.Point(118, 217);
			this.txtFootage.Name = "txtFootage";
			this.txtFootage.Size = new System.Drawing.Size(78, 21);
			this.txtFootage.TabIndex = 165;
			this.txtFootage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Float);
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
			// frmCubeAdv
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.txtFootage);
			this.Controls.Add(this.chkCubeOnBill);
			this.Controls.Add(this.chkToBeWeighed);
			this.Controls.Add(this.lblFootage);
			this.Controls.Add(this.lblCubeOnBill);
			this.Controls.Add(this.lblToBeWeighed);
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
			this.Name = "frmCubeAdv";
			this.Text = "Cube";
			this.Load += new System.EventHandler(this.frmCubeAdv_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public frmCubeAdv()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rebuilds the list from pOrder.Cubes, numbering rows from 1, and appends a Total row only
		/// when at least one cube exists. Example: cubes of 2.5 and 1.0 give a Total row of 3.5,
		/// which is also stored in pOrder.Volume.
		/// </summary>
		private void RefreshCube()
		{
			txtOrderNo.Text = pOrder.OrderNo;
				
			lstCube.Items.Clear();
			int ln = 1;
			// Reset first so that an empty cube list leaves the order's volume at zero.
			pOrder.Volume = 0.0;
			double volume = 0.0;
			int qty = 0;
			foreach(CubeInfo cube in pOrder.Cubes)
			{
				ListViewItem item = new ListViewItem();
				item.Text = ln.ToString() + ":";
				item.SubItems.Add(Global.DoubleToString(cube.Length,"####0.0") );
				item.SubItems.Add(Global.DoubleToString(cube.Width,"####0.0") );
				item.SubItems.Add(Global.DoubleToString(cube.Height,"####0.0") );
				item.SubItems.Add(Global.IntToString(cube.Qty,"###0") );
				item.SubItems.Add(Global.DoubleToString(cube.Cube,"####0.0") );
				lstCube.Items.Add(item);

				volume += cube.Cube;
				qty += cube.Qty;
				ln++;
			}

			if(ln > 1)
			{
				ListViewItem item = new ListViewItem();
				item.Text = string.Empty;
				item.SubItems.Add(string.Empty);
				item.SubItems.Add("Total");
				item.SubItems.Add(string.Empty);
				item.SubItems.Add(Global.IntToString(qty,"####0"));
				item.SubItems.Add(Global.DoubleToString(volume,"#####0.0"));
				lstCube.Items.Add(item);
				// After the loop, ln is the cube count plus one, so ln-1 is the index of the Total
				// row, and this scrolls it into view.
				lstCube.EnsureVisible(ln-1);
				
				pOrder.Volume = volume;
			}
		}
		
		private void allow_Float(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Global.FloatOnly(e);
		}
		
		private void allow_Number(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Global.NumOnly(e);
		}

		/// <summary>
		/// Also wired to txtCube, so Enter there falls into the else branch and moves focus to
		/// txtQty as Height does. Enter is swallowed after moving focus; all other keys go through
		/// the float filter.
		/// </summary>
		private void txtLength_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 13)
			{
				if(sender == txtLength)
				{
					txtWidth.Focus();
				}
				else if(sender == txtWidth)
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
				allow_Float(sender,e);
			}
		}

		/// <summary>
		/// Enter moves to the Add button so the entry can be confirmed from the keyboard.
		/// </summary>
		private void txtQty_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 13)
			{
				btnAddCube.Focus();
				e.Handled = true;
			}
			else
			{
				allow_Number(sender,e);			
			}
		}

		private void btnAddCube_Click(object sender, System.EventArgs e)
		{
			int qty = Global.atoi(txtQty.Text);
			double length = Global.atod(txtLength.Text);
			double width = Global.atod(txtWidth.Text);
			double height = Global.atod(txtHeight.Text);
			double cube = Global.atod(txtCube.Text);

			bool bValid = true;
			string errmsg = string.Empty;

			// A directly entered cube skips the dimension checks, but quantity must always be
			// positive. Every failing field adds a line to the message, and focus ends on the last
			// one that failed.
			if(cube <= 0)
			{
				if(length <= 0 )
				{
					errmsg += "Length is invalid\r\n";
					txtLength.Focus();
					bValid = false;
				}

				if( width <= 0 )
				{
					errmsg += "Width is invalid\r\n";
					txtWidth.Focus();
					bValid = false;
				}

				if(height <= 0)
				{
					errmsg += "Height is invalid\r\n";
					txtHeight.Focus();
					bValid = false;
				}
			}

			if( qty <= 0 )
			{
				errmsg += "Quantity is invalid\r\n";
				txtQty.Focus();
				bValid = false;
			}

			if( bValid )
			{
				CubeInfo cubeinfo = new CubeInfo();
				cubeinfo.Length = length;
				cubeinfo.Width = width;
				cubeinfo.Height = height;
				cubeinfo.Qty = qty;
				if( cube > 0 )
				{
					// Example: a cube of 3.5 with qty 2 stores 7.0.
					cubeinfo.Cube = cube * cubeinfo.Qty;
				}
				else
				{
					// Example: 24 x 12 x 12 / 1728 x 2 = 4.0.
					cubeinfo.Cube = cubeinfo.Length * cubeinfo.Width * cubeinfo.Height / 1728.0 * cubeinfo.Qty;
				}
				pOrder.Cubes.Add(cubeinfo);
				RefreshCube();

				txtLength.Text = string.Empty;
				txtWidth.Text = string.Empty;
				txtHeight.Text = string.Empty;
				// Qty goes back to 1, its default from the designer.
				txtQty.Text = "1";
				txtCube.Text = string.Empty;

				txtLength.Focus();
			}
			else
			{
				MessageBox.Show(errmsg,"Invalid Entry");
			}
		}

		private void menuClear_Click(object sender, System.EventArgs e)
		{
			pOrder.Cubes.Clear();
			RefreshCube();
		}

		private void frmCubeAdv_Load(object sender, System.EventArgs e)
		{
			chkToBeWeighed.Checked = pOrder.ToBeWeighed;
			chkCubeOnBill.Checked = pOrder.CubeOnBill;
			txtFootage.Text = Global.DoubleToString(pOrder.Footage,"#####0.0");
			txtOrderNo.Text = pOrder.OrderNo;
			RefreshCube();
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// Selected row indices match positions in pOrder.Cubes because RefreshCube adds rows
			// in collection order; the Total row is recognised by its text and skipped. Entries
			// are set to null rather than removed, so later selected indices still point at the
			// right entries during the loop.
			foreach( int ln in lstCube.SelectedIndices )
			{
				ListViewItem item = lstCube.Items[ln];
				if( item.SubItems[2].Text != "Total" )
				{
					pOrder.Cubes[ln] = null;
				}
			}
			Global.PackArray(pOrder.Cubes);
			RefreshCube();
		}

		/// <summary>
		/// When the order requires cube info, validation passes if the volume is positive, Cube On
		/// Bill is checked, or footage is above zero; otherwise it always passes. The checkboxes
		/// and footage are copied to pOrder only when validation passes.
		/// </summary>
		private bool SaveScreen()
		{
			bool bValid = true;

			if( pOrder.ReqCube )
			{
				bValid = pOrder.Volume > 0.0 || chkCubeOnBill.Checked || Global.atod(txtFootage.Text) > 0.0;
			}
			if( !bValid )
			{
				MessageBox.Show("Cubing info must be provided or else select 'Cube On Bill'","Invalid Cube Info",MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			else
			{
				pOrder.ToBeWeighed = chkToBeWeighed.Checked;
				pOrder.CubeOnBill = chkCubeOnBill.Checked;
				pOrder.Footage = Global.atod(txtFootage.Text);
			}
			
			return bValid;
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			if( SaveScreen() )
			{
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Back also validates and saves, so it cannot leave the screen while required cube info is
		/// missing.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			if( SaveScreen() )
			{
				DialogResult = DialogResult.Cancel;
			}
		}
	}
}
