/*
 * A modal password dialog that Ok, Cancel and the Enter key each close by setting DialogResult;
 * txtPass masks input with '*' and accepts at most 30 characters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
	/// <summary>
	/// Password prompt for the protected menu screens. It only collects the text; the caller
	/// compares txtPass after an OK result.
	/// </summary>
	public class frmPass : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblPass;
		public System.Windows.Forms.TextBox txtPass;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public frmPass()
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

		private void txtPass_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter works like Ok and is swallowed so it does not reach the text box.
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				// This gives the same OK result as the Ok button, whose DialogResult property is
				// set to OK in InitializeComponent.
				this.DialogResult = DialogResult.OK;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblPass = new System.Windows.Forms.Label();
			this.txtPass = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPass
			// 
			this.lblPass.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblPass.Location = new System.Drawing.Point(8, 40);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(96, 20);
			this.lblPass.Text = "Password";
			// 
			// txtPass
			// 
			this.txtPass.Location = new System.Drawing.Point(8, 64);
			this.txtPass.MaxLength = 30;
			this.txtPass.Name = "txtPass";
			this.txtPass.PasswordChar = '*';
			this.txtPass.Size = new System.Drawing.Size(224, 21);
			this.txtPass.TabIndex = 1;
			this.txtPass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPass_KeyPress);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(124, 96);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(50, 20);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "Ok";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(180, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(50, 20);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// frmPass
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtPass);
			this.Controls.Add(this.lblPass);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmPass";
			this.Text = "Password";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
