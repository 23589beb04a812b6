/*
 * A modal dialog whose Ok handler will not close it until the trimmed reason text is non-empty,
 * while Cancel closes it through the button's DialogResult property; the typed text stays readable
 * in txtReason afterward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Asks for the reason a driver logs off with stops still open. The caller reads txtReason
	/// after ShowDialog and cuts it to 250 characters; Cancel keeps the driver logged in.
	/// </summary>
	public class frmLogReason : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblReason;
		public System.Windows.Forms.TextBox txtReason;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public frmLogReason()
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

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// A reason is required; the form stays open until one is typed or Cancel is pressed.
			if (txtReason.Text.Trim() == string.Empty)
			{
				MessageBox.Show("Please enter a reason", "Invalid reason");
				txtReason.Focus();
				return;
			}
			// Setting DialogResult on a modal form ends ShowDialog with that value, so the form
			// closes with OK only after the check above passes.
			this.DialogResult = DialogResult.OK;
		}

		private void txtReason_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Each key press is handed to Global.AutoUpper before the box takes it.
			Global.AutoUpper(e);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblReason = new System.Windows.Forms.Label();
			this.txtReason = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblReason
			// 
			this.lblReason.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblReason.Location = new System.Drawing.Point(8, 8);
			this.lblReason.Name = "lblReason";
			this.lblReason.Size = new System.Drawing.Size(224, 36);
			this.lblReason.Text = "Stops are not complete. Reason for logging off:";
			// 
			// txtReason
			// 
			this.txtReason.AcceptsReturn = true;
			this.txtReason.Location = new System.Drawing.Point(8, 48);
			this.txtReason.MaxLength = 250;
			this.txtReason.Multiline = true;
			this.txtReason.Name = "txtReason";
			this.txtReason.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtReason.Size = new System.Drawing.Size(224, 160);
			this.txtReason.TabIndex = 1;
			this.txtReason.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtReason_KeyPress);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(124, 216);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(50, 20);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(180, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(50, 20);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// frmLogReason
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtReason);
			this.Controls.Add(this.lblReason);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmLogReason";
			this.Text = "Log Off";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
