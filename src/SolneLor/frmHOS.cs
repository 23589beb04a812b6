/*
 * Holds a fixed heading and a Close button and runs no code of its own. Close ends the modal form
 * through its DialogResult, which is OK, and with the control box hidden it is the only way out
 * the form offers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
	/// <summary>
	/// Hours of service screen; nothing fills it yet, it only opens and closes.
	/// </summary>
	public class frmHOS : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblHOS;
		private System.Windows.Forms.Button btnClose;

		public frmHOS()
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblHOS = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblHOS
			// 
			this.lblHOS.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblHOS.Location = new System.Drawing.Point(8, 8);
			this.lblHOS.Name = "lblHOS";
			this.lblHOS.Size = new System.Drawing.Size(224, 20);
			this.lblHOS.Text = "Hours of Service";
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(180, 224);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(50, 20);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			// 
			// frmHOS
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblHOS);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmHOS";
			this.Text = "HOS";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
