/*
 * Fills the day list and shows one day's log file read-only, scrolled to its end. Load fills the
 * list and selects today, and each change of selection rereads the chosen file in full. A missing
 * file or logs folder shows a short message in the text box instead.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Shows the program log. Logger keeps one file per weekday in the logs folder beside the
	/// program, numbered 1 (Sunday) to 7 (Saturday); the form opens on today's file and the day
	/// list picks another one.
	/// </summary>
	public class frmViewLog : System.Windows.Forms.Form
	{
		// The name Global.log is created with.
		private const string LogName = "GPSData";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblDay;
		private System.Windows.Forms.ComboBox cboDay;
		private System.Windows.Forms.TextBox txtLog;
		private System.Windows.Forms.Button btnClose;

		public frmViewLog()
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

		private void frmViewLog_Load(object sender, System.EventArgs e)
		{
			cboDay.Items.Clear();
			// DayNames starts with Sunday, so a list index equals the DayOfWeek value and, plus
			// one, the file number: Wednesday is index 3 and file GPSData4.log.
			foreach (string day in System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames)
				cboDay.Items.Add(day);
			// Selecting today loads its file through SelectedIndexChanged.
			cboDay.SelectedIndex = (int)DateTime.Now.DayOfWeek;
		}

		private void cboDay_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With nothing selected there is no day to map to a file.
			if (cboDay.SelectedIndex == -1)
				return;
			string fileName = FileUtil.ApplicationPath() + "logs\\" + LogName + (cboDay.SelectedIndex + 1) + ".log";
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// The logger opens the file only while it writes a line, so it may be read at any
				// time; sharing keeps a concurrent write from failing.
				using (StreamReader sr = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				{
					txtLog.Text = sr.ReadToEnd();
				}
				// The newest lines are at the end.
				txtLog.SelectionStart = txtLog.Text.Length;
				txtLog.ScrollToCaret();
			}
			catch (FileNotFoundException)
			{
				txtLog.Text = "No log for " + cboDay.Text;
			}
			catch (DirectoryNotFoundException)
			{
				txtLog.Text = "No log for " + cboDay.Text;
			}
			finally
			{
				// Runs on every path, so a failed read never leaves the wait cursor showing.
				Cursor.Current = Cursors.Default;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.lblDay = new System.Windows.Forms.Label();
			this.cboDay = new System.Windows.Forms.ComboBox();
			this.txtLog = new System.Windows.Forms.TextBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDay
			// 
			this.lblDay.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDay.Location = new System.Drawing.Point(3, 6);
			this.lblDay.Name = "lblDay";
			this.lblDay.Size = new System.Drawing.Size(40, 20);
			this.lblDay.Text = "Day";
			// 
			// cboDay
			// 
			this.cboDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDay.Location = new System.Drawing.Point(48, 3);
			this.cboDay.Name = "cboDay";
			this.cboDay.Size = new System.Drawing.Size(120, 22);
			this.cboDay.TabIndex = 1;
			this.cboDay.SelectedIndexChanged += new System.EventHandler(this.cboDay_SelectedIndexChanged);
			// 
			// txtLog
			// 
			this.txtLog.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.txtLog.Location = new System.Drawing.Point(0, 30);
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtLog.Size = new System.Drawing.Size(240, 188);
			this.txtLog.TabIndex = 2;
			this.txtLog.WordWrap = false;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(180, 224);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(50, 20);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			// 
			// frmViewLog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.txtLog);
			this.Controls.Add(this.cboDay);
			this.Controls.Add(this.lblDay);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmViewLog";
			this.Text = "View Log";
			this.Load += new System.EventHandler(this.frmViewLog_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
