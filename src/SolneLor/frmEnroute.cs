/*
 * Reads one row of the local stops table for RecordId when the form loads and fills the labels
 * with the stop's name, joined address lines and scheduled arrival. No handler sits behind Ok or
 * Cancel: their DialogResult settings close the modal form and hand the choice back to the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Shows the stop the driver is about to head for (RecordId is the local stops.id) and asks
	/// for confirmation. OK means enroute; the caller then queues the enroute records.
	/// </summary>
	public class frmEnroute : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblEnroute;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.Label lblCity;
		private System.Windows.Forms.Label lblSched;
		private System.Windows.Forms.Label lblSchedArr;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// This is read only once, in the Load handler, so it must be set before the form is shown.
		/// </summary>
		public int RecordId = -1;

		public frmEnroute()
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

		private void frmEnroute_Load(object sender, System.EventArgs e)
		{
			// Global.connDb is used on the next line, so this call has to come first.
			DbFunc.CreateConnection();
			using (SqlCeCommand cmd = Global.connDb.CreateCommand())
			{
				cmd.CommandText = "SELECT name, address, address2, city, prov, postal, sched_arr FROM stops WHERE id = @id";
				cmd.Parameters.AddWithValue("@id", RecordId);
				SqlCeDataReader rdr = cmd.ExecuteReader();
				// When no row matches, every label except the headings stays blank, and the form
				// still offers Ok.
				if (rdr.Read())
				{
					lblName.Text = Fetch(rdr, "name");
					// Trim drops the joining space when a part is empty: "12 Main" and "" give "12
					// Main".
					lblAddress.Text = (Fetch(rdr, "address") + " " + Fetch(rdr, "address2")).Trim();
					lblCity.Text = (Fetch(rdr, "city") + " " + Fetch(rdr, "prov") + " " + Fetch(rdr, "postal")).Trim();
					int ndx = rdr.GetOrdinal("sched_arr");
					// As in the stop list, a time of 00:00 means none was given.
					if (!rdr.IsDBNull(ndx) && rdr.GetDateTime(ndx).ToString("HH:mm") != "00:00")
						lblSchedArr.Text = rdr.GetDateTime(ndx).ToLocalTime().ToString("HH:mm");
				}
				rdr.Close();
			}
		}

		/// <summary>
		/// The columns are fixed-width nchar, so the padding is trimmed as SqlStmt.fetch does.
		/// </summary>
		private static string Fetch(SqlCeDataReader rdr, string colName)
		{
			int ndx = rdr.GetOrdinal(colName);
			// A NULL column yields an empty string, so the joins in the Load handler never meet
			// null.
			return rdr.IsDBNull(ndx) ? string.Empty : rdr.GetString(ndx).TrimEnd();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblEnroute = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblAddress = new System.Windows.Forms.Label();
			this.lblCity = new System.Windows.Forms.Label();
			this.lblSched = new System.Windows.Forms.Label();
			this.lblSchedArr = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblEnroute
			// 
			this.lblEnroute.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblEnroute.Location = new System.Drawing.Point(8, 8);
			this.lblEnroute.Name = "lblEnroute";
			this.lblEnroute.Size = new System.Drawing.Size(224, 20);
			this.lblEnroute.Text = "Set enroute to this stop?";
			// 
			// lblName
			// 
			this.lblName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblName.Location = new System.Drawing.Point(8, 40);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(224, 20);
			// 
			// lblAddress
			// 
			this.lblAddress.Location = new System.Drawing.Point(8, 60);
			this.lblAddress.Name = "lblAddress";
			this.lblAddress.Size = new System.Drawing.Size(224, 32);
			// 
			// lblCity
			// 
			this.lblCity.Location = new System.Drawing.Point(8, 92);
			this.lblCity.Name = "lblCity";
			this.lblCity.Size = new System.Drawing.Size(224, 20);
			// 
			// lblSched
			// 
			this.lblSched.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblSched.Location = new System.Drawing.Point(8, 124);
			this.lblSched.Name = "lblSched";
			this.lblSched.Size = new System.Drawing.Size(100, 20);
			this.lblSched.Text = "Sched. Arrival";
			// 
			// lblSchedArr
			// 
			this.lblSchedArr.Location = new System.Drawing.Point(112, 124);
			this.lblSchedArr.Name = "lblSchedArr";
			this.lblSchedArr.Size = new System.Drawing.Size(100, 20);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(124, 216);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(50, 20);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "Ok";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(180, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(50, 20);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// frmEnroute
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblSchedArr);
			this.Controls.Add(this.lblSched);
			this.Controls.Add(this.lblCity);
			this.Controls.Add(this.lblAddress);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblEnroute);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmEnroute";
			this.Text = "Enroute";
			this.Load += new System.EventHandler(this.frmEnroute_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
