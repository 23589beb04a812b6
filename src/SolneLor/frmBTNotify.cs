using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Modeless truck-change prompt. The main form fills lstTrucks with the trucks the dispatch
	/// server found and shows this form; the driver picks one (SelectedTruck) or keeps the current
	/// truck (SelectedTruck null). Either way the form hides and raises Notify, and the main form
	/// applies SelectedTruck. AutoChange is set by the main form when it changes trucks without
	/// asking; a choice made here clears it.
	/// </summary>
	public class frmBTNotify : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblSelect;
		public System.Windows.Forms.ListBox lstTrucks;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnKeep;

		public GPSHandler gpsHandler;
		public TruckInfo SelectedTruck;
		public bool AutoChange;

		public frmBTNotify()
		{
			InitializeComponent();
		}

		private void frmBTNotify_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible)
				lblCurrent.Text = "Current truck: " + UserAppSettings.Default.TruckNumber;
		}

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			if (lstTrucks.SelectedIndex == -1)
			{
				MessageBox.Show("Please select a truck", "Invalid truck");
				lstTrucks.Focus();
				return;
			}
			SelectedTruck = (TruckInfo)lstTrucks.SelectedItem;
			Done();
		}

		private void btnKeep_Click(object sender, System.EventArgs e)
		{
			SelectedTruck = null;
			// The handler waits for the driver until told otherwise; with no new truck it goes back
			// to the current one, as when the server finds no matching truck.
			gpsHandler.GPSStatus = GPSHandler.StatusFlags.Service;
			Done();
		}

		private void Done()
		{
			AutoChange = false;
			if (notify != null)
				notify(null, new EventArgs());
			// Hidden, not closed, so the same instance can be shown again.
			Hide();
		}

		#region Events

		private EventHandler notify;
		public event EventHandler Notify
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				notify = (EventHandler)System.Delegate.Combine(notify, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				notify = (EventHandler)System.Delegate.Remove(notify, value);
			}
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

		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblSelect = new System.Windows.Forms.Label();
			this.lstTrucks = new System.Windows.Forms.ListBox();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnKeep = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblSelect
			// 
			this.lblSelect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblSelect.Location = new System.Drawing.Point(3, 4);
			this.lblSelect.Name = "lblSelect";
			this.lblSelect.Size = new System.Drawing.Size(234, 20);
			this.lblSelect.Text = "Select the truck you are in";
			// 
			// lstTrucks
			// 
			this.lstTrucks.Location = new System.Drawing.Point(3, 28);
			this.lstTrucks.Name = "lstTrucks";
			this.lstTrucks.Size = new System.Drawing.Size(234, 164);
			this.lstTrucks.TabIndex = 1;
			// 
			// lblCurrent
			// 
			this.lblCurrent.Location = new System.Drawing.Point(3, 198);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(234, 20);
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(85, 224);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(72, 20);
			this.btnSelect.TabIndex = 2;
			this.btnSelect.Text = "Select";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnKeep
			// 
			this.btnKeep.Location = new System.Drawing.Point(165, 224);
			this.btnKeep.Name = "btnKeep";
			this.btnKeep.Size = new System.Drawing.Size(72, 20);
			this.btnKeep.TabIndex = 3;
			this.btnKeep.Text = "Keep";
			this.btnKeep.Click += new System.EventHandler(this.btnKeep_Click);
			// 
			// frmBTNotify
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnKeep);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.lblCurrent);
			this.Controls.Add(this.lstTrucks);
			this.Controls.Add(this.lblSelect);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmBTNotify";
			this.Text = "Truck Change";
			this.VisibleChanged += new System.EventHandler(this.frmBTNotify_VisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
