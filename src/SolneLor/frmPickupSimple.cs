using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Simple pickup screen, shown instead of frmPickupAdv when ShowSimplePickup is set; the same
	/// public fields as frmPickupAdv. Only the caller's surface is here so far.
	/// </summary>
	public class frmPickupSimple : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Button btnClose;

		public int StopId = -1;
		public int CloseTag = -1;
		public bool Consolidated = false;
		public List<NorleRio.ListViewItemCust> consStops = null;
		public Client client = null;
		public GetPickups getp = null;
		public bool TrailerPick = false;

		public frmPickupSimple()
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
			this.lblTitle = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(8, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(224, 20);
			this.lblTitle.Text = "Pickup";
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(180, 224);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(50, 20);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = "Close";
			// 
			// frmPickupSimple
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblTitle);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmPickupSimple";
			this.Text = "Pickup";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
