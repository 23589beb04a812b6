/*
 * Edits a comma-separated list of pro numbers kept in Stickys. The caller must set it, even if
 * empty, before the form loads, and can read it back afterwards. Entries come from typing, either
 * with Enter or the Add button, or from barcode scans; all of them take the same add path, which
 * ignores blanks and refuses duplicates. The scanner is held only while the form is active:
 * Activated starts it, and Deactivate and Closing release it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Summary description for frmStickyPro.
	/// </summary>
	public class frmStickyPro : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Label lblPro;
		private System.Windows.Forms.ListBox lstPros;
		private System.Windows.Forms.TextBox txtPro;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuDelete;

        /// <summary>
        /// Kept in step with lstPros by every add and delete.
        /// </summary>
        public string Stickys;

        private BarCode bc = new BarCode();

        public frmStickyPro()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Because the reader already exists here, the first Activated call to StartRead does
            // nothing.
            bc.InitReader(new Intermec.DataCollection.BarcodeReadEventHandler(BarcodeRead));
        }

        private void BarcodeRead(object sender, Intermec.DataCollection.BarcodeReadEventArgs bre)
        {
            // Scans are upper-cased to match typed input, then added as if Add were pressed.
            txtPro.Text = bre.strDataBuffer.ToUpper();
            btnAdd_Click(null,null);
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

        private void frmStickyPro_Load(object sender, System.EventArgs e)
        {
           lstPros.Items.Clear();
           // Empty pieces, such as those from an empty string or doubled commas, are skipped.
           foreach (string s in Stickys.Split(new char[] { ',' }))
           {
               if (s.Length > 0)
               {
                   lstPros.Items.Add(s);
               }
           }
        }

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            string p = txtPro.Text.Trim();
            if (p.Length > 0)
            {
                // The duplicate check is an exact match against the listed items.
                if (lstPros.Items.IndexOf(p) >= 0)
                {
                    MessageBox.Show("This Pro Number is already in the list");
                }
                else
                {
                    if (Stickys.Length > 0)
                    {
                        Stickys += ",";
                    }
                    Stickys += p;
                    lstPros.Items.Add(p);
                }
                // The box is cleared whether the entry was added or refused.
                txtPro.Text = String.Empty;
            }
        }

        private void menuDelete_Click(object sender, System.EventArgs e)
        {
            if (lstPros.SelectedIndex != -1)
            {
                lstPros.Items.RemoveAt(lstPros.SelectedIndex);
                // Stickys is rebuilt from the remaining items, so it keeps the list's order and
                // never holds stray commas.
                Stickys = String.Empty;
                foreach (string p in lstPros.Items)
                {
                    if (Stickys.Length > 0)
                    {
                        Stickys += ",";
                    }
                    Stickys += p;
                }
            }
        }

        private void frmStickyPro_Activated(object sender, System.EventArgs e)
        {
            bc.StartRead(new Intermec.DataCollection.BarcodeReadEventHandler(BarcodeRead));
        }

        private void frmStickyPro_Deactivate(object sender, System.EventArgs e)
        {
            bc.StopRead();
        }

        private void frmStickyPro_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bc.ShutDown();
        }


        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.lblPro = new System.Windows.Forms.Label();
            this.lstPros = new System.Windows.Forms.ListBox();
            this.txtPro = new System.Windows.Forms.TextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuDelete = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // btnNext
            // 
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnNext.Location = new System.Drawing.Point(165, 245);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(72, 20);
            this.btnNext.TabIndex = 5;
            this.btnNext.Text = "Next >>";
            // 
            // btnBack
            // 
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnBack.Location = new System.Drawing.Point(85, 245);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(72, 20);
            this.btnBack.TabIndex = 4;
            this.btnBack.Text = "<< Back";
            // 
            // lblPro
            // 
            this.lblPro.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPro.Location = new System.Drawing.Point(3, 11);
            this.lblPro.Name = "lblPro";
            this.lblPro.Size = new System.Drawing.Size(62, 20);
            this.lblPro.Text = "New Pro";
            // 
            // lstPros
            // 
            this.lstPros.ContextMenu = this.contextMenu;
            this.lstPros.Location = new System.Drawing.Point(3, 43);
            this.lstPros.Name = "lstPros";
            this.lstPros.Size = new System.Drawing.Size(234, 184);
            this.lstPros.TabIndex = 8;
            // 
            // txtPro
            // 
            this.txtPro.Location = new System.Drawing.Point(71, 10);
            this.txtPro.Name = "txtPro";
            this.txtPro.Size = new System.Drawing.Size(111, 21);
            this.txtPro.TabIndex = 9;
            this.txtPro.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPro_KeyPress);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(188, 10);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(46, 20);
            this.btnAdd.TabIndex = 10;
            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.Add(this.menuDelete);
            // 
            // menuDelete
            // 
            this.menuDelete.Text = "Delete";
            this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
            // 
            // frmStickyPro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtPro);
            this.Controls.Add(this.lstPros);
            this.Controls.Add(this.lblPro);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Menu = this.mainMenu1;
            this.Name = "frmStickyPro";
            this.Text = "Sticky Pro";
            this.Deactivate += new System.EventHandler(this.frmStickyPro_Deactivate);
            this.Load += new System.EventHandler(this.frmStickyPro_Load);
            this.Activated += new System.EventHandler(this.frmStickyPro_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmStickyPro_Closing);
            this.ResumeLayout(false);

        }
        #endregion

        private void txtPro_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter adds the entry, and marking it handled keeps the key from reaching the text
            // box. Other keys go through Global.AutoUpper.
            if (e.KeyChar == '\r')
            {
                btnAdd_Click(null, null);
                e.Handled = true;
            }
            else
            Global.AutoUpper(e);
        }
    }
}
