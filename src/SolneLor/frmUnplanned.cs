/*
 * Records an unplanned stop for the driver. RefreshUnplanned fills the reason list from the delay
 * table and, when Cancel is enabled (a new stop), stamps the stop time. Activation then starts a
 * one-second timer that shows the elapsed time. Done validates the reason, adds the break minutes
 * or sends a notification, writes a 'U' or 'u' record through FileUtil, raises Notify and then
 * closes or hides the form. Every five seconds a second timer polls the main form's notification
 * bits and shows a Message button when a message is flagged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Runtime.CompilerServices;
using NorleRio;

namespace SolneLor
{
	/// <summary>
	/// Summary description for Unplanned.
	/// </summary>
	public class frmUnplanned : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblReasonCode;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Label lblComments;
		public System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblStopTime;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Label lblAccum;
		public System.Windows.Forms.Label lblTimeAtStop;
		public System.Windows.Forms.Label lblStopTimed;
		public System.Windows.Forms.ComboBox cboReason;
		public System.Windows.Forms.TextBox txtComments;
		public bool ModalLess;
		public DateTime stopDate;
		/// <summary>
		/// Holds UtcNow as ticks wrapped in a TimeSpan, so subtracting it from a later tick count
		/// gives the elapsed stop time.
		/// </summary>
		private TimeSpan atStop;
		private System.Windows.Forms.Timer tmrMessage;
		private System.Windows.Forms.Button btnDispMessage;
		private System.Windows.Forms.Button btnNewMessage;
		private System.Windows.Forms.MainMenu mainMenu1;

		// Custom event to notify driver has accont unplannned stop
		event EventHandler unplanned;
		/// <summary>
		/// Handlers are added and removed under a lock; Done invokes them with a null sender.
		/// </summary>
		public event EventHandler Notify 
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                unplanned += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                unplanned -= value;
            }
        }

		// Holds the total minutes at last unplanned stop (breaktime type)
		public double lastStopMinutes = 0;

		public frmUnplanned()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public FrmMain frmMain;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblReasonCode = new System.Windows.Forms.Label();
			this.cboReason = new System.Windows.Forms.ComboBox();
			this.btnDone = new System.Windows.Forms.Button();
			this.lblComments = new System.Windows.Forms.Label();
			this.txtComments = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblStopTime = new System.Windows.Forms.Label();
			this.lblStopTimed = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer();
			this.lblAccum = new System.Windows.Forms.Label();
			this.lblTimeAtStop = new System.Windows.Forms.Label();
			this.tmrMessage = new System.Windows.Forms.Timer();
			this.btnDispMessage = new System.Windows.Forms.Button();
			this.btnNewMessage = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.SuspendLayout();
			// 
			// lblReasonCode
			// 
			this.lblReasonCode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblReasonCode.Location = new System.Drawing.Point(8, 48);
			this.lblReasonCode.Name = "lblReasonCode";
			this.lblReasonCode.Size = new System.Drawing.Size(96, 20);
			this.lblReasonCode.Text = "Reason Code";
			// 
			// cboReason
			// 
			this.cboReason.Location = new System.Drawing.Point(8, 72);
			this.cboReason.Name = "cboReason";
			this.cboReason.Size = new System.Drawing.Size(224, 22);
			this.cboReason.TabIndex = 2;
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(124, 216);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(50, 20);
			this.btnDone.TabIndex = 12;
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// lblComments
			// 
			this.lblComments.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblComments.Location = new System.Drawing.Point(8, 104);
			this.lblComments.Name = "lblComments";
			this.lblComments.Size = new System.Drawing.Size(96, 20);
			this.lblComments.Text = "Comments";
			// 
			// txtComments
			// 
			this.txtComments.AcceptsReturn = true;
			this.txtComments.Location = new System.Drawing.Point(8, 128);
			this.txtComments.MaxLength = 100;
			this.txtComments.Multiline = true;
			this.txtComments.Name = "txtComments";
			this.txtComments.Size = new System.Drawing.Size(224, 82);
			this.txtComments.TabIndex = 15;
			this.txtComments.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtComments_KeyPress);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(180, 216);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(50, 20);
			this.btnCancel.TabIndex = 16;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblStopTime
			// 
			this.lblStopTime.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblStopTime.Location = new System.Drawing.Point(8, 4);
			this.lblStopTime.Name = "lblStopTime";
			this.lblStopTime.Size = new System.Drawing.Size(96, 20);
			this.lblStopTime.Text = "Stop Time";
			// 
			// lblStopTimed
			// 
			this.lblStopTimed.Location = new System.Drawing.Point(112, 4);
			this.lblStopTimed.Name = "lblStopTimed";
			this.lblStopTimed.Size = new System.Drawing.Size(100, 20);
			// 
			// timer
			// 
			this.timer.Interval = 1000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// lblAccum
			// 
			this.lblAccum.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblAccum.Location = new System.Drawing.Point(8, 24);
			this.lblAccum.Name = "lblAccum";
			this.lblAccum.Size = new System.Drawing.Size(96, 20);
			this.lblAccum.Text = "Time @ Stop";
			// 
			// lblTimeAtStop
			// 
			this.lblTimeAtStop.Location = new System.Drawing.Point(112, 24);
			this.lblTimeAtStop.Name = "lblTimeAtStop";
			this.lblTimeAtStop.Size = new System.Drawing.Size(100, 20);
			// 
			// tmrMessage
			// 
			this.tmrMessage.Interval = 5000;
			this.tmrMessage.Tick += new System.EventHandler(this.tmrMessage_Tick);
			// 
			// btnDispMessage
			// 
			this.btnDispMessage.ForeColor = System.Drawing.Color.Red;
			this.btnDispMessage.Location = new System.Drawing.Point(8, 242);
			this.btnDispMessage.Name = "btnDispMessage";
			this.btnDispMessage.Size = new System.Drawing.Size(72, 20);
			this.btnDispMessage.TabIndex = 19;
			this.btnDispMessage.Text = "Message";
			this.btnDispMessage.Visible = false;
			this.btnDispMessage.Click += new System.EventHandler(this.btnDispMessage_Click);
			// 
			// btnNewMessage
			// 
			this.btnNewMessage.Location = new System.Drawing.Point(8, 216);
			this.btnNewMessage.Name = "btnNewMessage";
			this.btnNewMessage.Size = new System.Drawing.Size(72, 20);
			this.btnNewMessage.TabIndex = 26;
			this.btnNewMessage.Text = "New Msg";
			this.btnNewMessage.Click += new System.EventHandler(this.btnNewMessage_Click);
			// 
			// frmUnplanned
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(257, 285);
			this.ControlBox = false;
			this.Controls.Add(this.btnNewMessage);
			this.Controls.Add(this.btnDispMessage);
			this.Controls.Add(this.lblTimeAtStop);
			this.Controls.Add(this.lblAccum);
			this.Controls.Add(this.lblStopTimed);
			this.Controls.Add(this.lblStopTime);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtComments);
			this.Controls.Add(this.lblComments);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.cboReason);
			this.Controls.Add(this.lblReasonCode);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "frmUnplanned";
			this.Text = "Unplanned Delay";
			this.Load += new System.EventHandler(this.frmUnplanned_Load);
			this.Activated += new System.EventHandler(this.frmUnplanned_Activated);
			this.ResumeLayout(false);			
		}

		// Handles the Click event of the btnDone control.
		private void btnDone_Click(object sender, System.EventArgs e)
		{
			// Data Validation
			if (cboReason.SelectedIndex == -1)
			{
				MessageBox.Show("Please select a reason code", "Invalid reason");
				cboReason.Focus();
				return;
			}
			ItemData obj = (ItemData)cboReason.SelectedItem;
			int min;
			// For a break reason, whole minutes are added to BreakTime. The cast truncates, so a
			// stop of 12 min 50 s adds 12.
			if (obj.BreakFlag)
			{
				if (btnCancel.Enabled)
				{
					// A new stop measures its own duration; otherwise the caller-supplied
					// lastStopMinutes is used.
					TimeSpan ts = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
					min = (int)ts.Subtract(atStop).TotalMinutes;
				}
				else
					min = (int)lastStopMinutes;
				UserAppSettings.Default.BreakTime += min;
			}
			else
			{
				// Notify driver started an unplanned delay
				if (ProvisionSettings.Default.NotiUnplanned)
				{
					// Stop start is kept in UTC and converted to local time here. The end time is
					// the local time at the moment Done is clicked.
					string memo = string.Format("Driver {0}, Unplanned stop: {1}, start {2}, end {3}", UserAppSettings.Default.DriverName, obj.Description,
						TimeZone.CurrentTimeZone.ToLocalTime(this.stopDate).ToString("HH:mm"),
						DateTime.Now.ToString("HH:mm"));
					Client.SendNotification(-1, 4, memo);
				}
			}

			FileUtil reason = FileUtil.NewFileUtil();
			if (btnCancel.Enabled)
			{
				// Byte 3 holds the combo index, which is written after HandHeldToBytes. The route
				// id is at offset 4, latitude at 8 and longitude at 12. Offsets 16 and 22 both
				// hold stopDate, and 28 holds now. The 6-byte date spacing puts the comment at 34,
				// so a 9-character comment gives a 43-byte array.
				byte [] data = new byte[34 + txtComments.Text.Length];
				Global.HandHeldToBytes(data, 0);
				data[3] = (byte)cboReason.SelectedIndex;
				FileUtil.Int32ToBytes(data, 4, UserAppSettings.Default.RouteId);
				FileUtil.FloatToBytes(data, 8, Global.LastLatitude);
				FileUtil.FloatToBytes(data, 12, Global.LastLongitude);
				FileUtil.DateTimeToBytes(data, 16, this.stopDate);
				FileUtil.DateTimeToBytes(data, 22, this.stopDate);
				FileUtil.DateTimeToBytes(data, 28, System.DateTime.UtcNow);
				FileUtil.StringToBytes(data, 34, txtComments.Text.Length, txtComments.Text);
				reason.Add('U', 4, data);
			}
			else
			{
				// A stop that is not new stores only the reason, the stop date at offset 4 and the
				// comment at offset 10.
				byte [] data = new byte[10 + txtComments.Text.Length];
				Global.HandHeldToBytes(data, 0);
				data[3] = (byte)cboReason.SelectedIndex; 
				FileUtil.DateTimeToBytes(data, 4, this.stopDate);
				FileUtil.StringToBytes(data, 10, txtComments.Text.Length, txtComments.Text);
				reason.Add('u', 4, data);
			}
			reason.Close();
			timer.Enabled = false;
			this.tmrMessage.Enabled = false;
			// Setting DialogResult closes a modal form. A modeless form is hidden below instead.
			this.DialogResult = DialogResult.OK;
			this.btnDispMessage.Visible = false;
			// Notify event
			if (unplanned != null)
				unplanned(null, new EventArgs());
			// Hide if ModalLess is true
			if (ModalLess == true)
				this.Hide();
		}

		public void RefreshUnplanned()
		{
			SqlStmt sql = new SqlStmt();
			// Rows are read in ndx order. The saved reason code is the combo position, so it
			// depends on this ordering.
			sql.Execute("SELECT * FROM delay ORDER BY ndx");
			cboReason.Items.Clear();
			while (sql.Read())
			{
				ItemData obj = new ItemData();
				obj.Description = sql.fetch("descr");
				obj.BreakFlag = sql.fetchBool("breakflag");
				cboReason.Items.Add(obj);
			}
			sql.Close();
			cboReason.SelectedIndex = -1;
			txtComments.Text = string.Empty;
			// Set current stop date if btnCancel is enabled
			if (btnCancel.Enabled)
			{
				// A stop that is not new keeps the stopDate the caller set through the public
				// field.
				atStop = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
				this.stopDate = DateTime.UtcNow;
			}
			this.btnDispMessage.Visible = false;
			// Restarts message polling, which tmrMessage_Tick stops once the button is shown.
			this.tmrMessage.Enabled = true;
		}

		// Handles the Load event of the frmUnplanned control.
		private void frmUnplanned_Load(object sender, System.EventArgs e)
		{
			this.RefreshUnplanned();
		}

		// Handles the Click event of the btnCancel control.
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			timer.Enabled = false;
			this.tmrMessage.Enabled = false;
			// Cancel writes no record and does not raise Notify.
			this.DialogResult = DialogResult.Cancel;
			// Hide if ModalLess is true
			if (ModalLess == true)
				this.Hide();
		}

		// Handles the Tick event of the timer control.
		private void timer_Tick(object sender, System.EventArgs e)
		{
			TimeSpan ts1 = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
			TimeSpan ts = ts1.Subtract(atStop);
			// Hours is only the hours component, so 1 h 5 min 7 s shows as "1:05:07".
			lblTimeAtStop.Text = ts.Hours.ToString("#0") + ":" 
				+ ts.Minutes.ToString("00") + ":"
				+ ts.Seconds.ToString("00");
		}

		// Handles the KeyPress event of the txtComments control.
		private void txtComments_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			Global.AutoUpper(e);			
		}

		// Handles the Activated event of the frmUnplanned control.
		private void frmUnplanned_Activated(object sender, System.EventArgs e)
		{
			if (this.btnCancel.Enabled)
				// New stop -- start timer
				timer.Enabled = true;
		}

		// Handles the Tick event of the tmrMessage control to check
		// if has unread messages.
		private void tmrMessage_Tick(object sender, System.EventArgs e)
		{
			// Polling stops after the button appears, so it is not shown again until the button is
			// clicked.
			if ((this.frmMain != null) && ((this.frmMain.SetNotificationBits & FrmMain.NtMesg) != 0))
				if (this.btnDispMessage.Visible == false)
				{
					btnDispMessage.Visible = true;
					this.tmrMessage.Enabled = false;
				}
		}

		// Handles the Click event of the btnDispMessage control.
		private void btnDispMessage_Click(object sender, System.EventArgs e)
		{
			Form frm = null;
			if ((this.frmMain.SetNotificationBits & FrmMain.NtMesg) != 0)
				frm = this.frmMain.frmmesg;
			if (frm != null)
			{
				// Finds the message window by its caption and brings it to the front. Nothing
				// happens if no window has that title.
				IntPtr h = DbFunc.FindWindow(null, frm.Text);
				if (h != IntPtr.Zero)
					PROCESSENTRY32.SetForegroundWindow(h);
			}		
			btnDispMessage.Visible = false;
			// Hides the button and resumes polling for further messages.
			this.tmrMessage.Enabled = true;		
		}

		// Handles the Click event of the btnNewMessage control.
		private void btnNewMessage_Click(object sender, System.EventArgs e)
		{
			// Clears the message form's fields and shows it modally; the using block disposes of
			// it after it closes.
			using (frmMesg newMsg = new frmMesg())
			{
				newMsg.txtDriver.Text = string.Empty;
				newMsg.txtFrom.Text = string.Empty;
				newMsg.txtMessage.Text = string.Empty;
				newMsg.txtSubject.Text = string.Empty;
				newMsg.FileName = null;
				newMsg.RefreshMesg();
				newMsg.ShowDialog();
			}
		}
		
	}
}
