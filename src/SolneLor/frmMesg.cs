/*
 * Composes new messages and shows stored ones, each kept as a tab-separated text file in a
 * messages folder under the application path. Load fills the recipient autocomplete list from the
 * toaddr table, then RefreshMesg sets up the form from FileName: null means a new message, a name
 * starting with "msg" is an incoming message, and any other name is an outgoing one. While
 * AlarmFlag is set, a timer replays a ring tone every five seconds until Silence, Close, Delete or
 * Reply stops it, or the provisioned runtime runs out. Send writes an "out" file and also queues a
 * byte record through FileUtil. When ModalLess is set, Close, Delete and Send hide the form after
 * setting DialogResult, and Close and Delete also raise Notify.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
    public class frmMesg : System.Windows.Forms.Form
    {

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// When true, Close, Delete and Send hide the form. RefreshMesg shows Reply on such a form
        /// only if a Notify handler is attached.
        /// </summary>
        public bool ModalLess = false;
        /// <summary>
        /// Read by RefreshMesg to start the tone timer and enable Silence, so set it before
        /// RefreshMesg runs.
        /// </summary>
        public bool AlarmFlag = false;
        /// <summary>
        /// Null means compose. Otherwise it is a name relative to PathName of at least 16
        /// characters: a three-letter prefix followed by a yyMMdd_HHmmss stamp.
        /// </summary>
        public string FileName = null;
        public string PathName = null;
        /// <summary>
        /// Reset to the provisioned ring tone on every refresh. An empty value skips playback but
        /// still lets the timer run.
        /// </summary>
        public string WaveFileName = string.Empty;
        private string DateFormat = "M/d/yyyy hh:mm tt";
        private System.Collections.Generic.List<string> itemList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Seconds of alarm counted so far, raised by 5 on each tick.
        /// </summary>
        private int AlarmTime = 0;
        private System.Windows.Forms.Label lblSubject;
        public System.Windows.Forms.Button btnSilence;
        private System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.TextBox txtMessage;
        public System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Timer tmrPlay;
        public System.Windows.Forms.Label lblTo;
        public System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.Label lblDate;
        public System.Windows.Forms.TextBox txtFrom;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.Button btnReply;
        public System.Windows.Forms.TextBox txtDriver;
        private System.Windows.Forms.Label lblUser;
        private AutoCompleteTextBox cboTo;
        /// <summary>
        /// True only when the first toaddr row has an empty addr. In that case cboTo_LostFocus
        /// keeps recipients that are not in the list.
        /// </summary>
        private bool allowUserEntry = false;
        public frmMesg()
        {
            this.InitializeComponent();
            // The trailing backslash lets file names be appended directly.
            PathName = FileUtil.ApplicationPath() + "\\messages\\";
        }

        /// <summary>
        /// Stops the timer for the duration of the tick and re-arms it in finally, so a playback
        /// error cannot stop the alarm while AlarmFlag is still set.
        /// </summary>
        private void tmrPlay_Tick_1(object sender, System.EventArgs e)
        {
            this.tmrPlay.Enabled = false;
            try
            {
                this.AlarmTime = this.AlarmTime + 5;
                int iMaxTime = ProvisionSettings.Default.AlarmRuntime;
                // A runtime of zero or less means no limit. For example, with AlarmRuntime 30 the
                // sixth tick reaches 30 and clears the flag, plays once more, and leaves the timer
                // off.
                if ((this.AlarmTime >= iMaxTime) && (iMaxTime > 0))
                {
                    this.AlarmFlag = false;
                }

                // Only the first tick uses the designer interval; every later tick comes after
                // 5000 ms.
                this.tmrPlay.Interval = 5000;
                try
                {
                    if (this.WaveFileName != string.Empty)
                    {
                        Global.PlaySound(this.WaveFileName, System.IntPtr.Zero, Global.SND_FILENAME | Global.SND_ASYNC);
                    }
                }
                catch
                {
                }
            }
            finally
            {
                if (this.AlarmFlag)
                {
                    this.tmrPlay.Enabled = true;
                }
            }
        }

        private void btnSilence_Click_1(object sender, System.EventArgs e)
        {
            this.tmrPlay.Enabled = false;
            this.AlarmFlag = false;
            btnSilence.Enabled = false;
        }

        /// <summary>
        /// Also runs again from Activated, so it must stay safe to repeat.
        /// </summary>
        private void frmMesg_Load(object sender, System.EventArgs e)
        {
            // A recipient set before Show, such as by Reply, is saved here and restored after the
            // list reload.
            string oldAddr = cboTo.Text;

            SqlStmt stmt = new SqlStmt();
            stmt.Execute("SELECT * FROM toaddr ORDER BY ndx");
            bool firstRec = true;
            allowUserEntry = false;
            itemList.Clear();
            while (stmt.Read())
            {
                string addr = stmt.fetch("addr");
                // Only the first row can turn on free entry. An empty addr on any later row is
                // added to the list as an empty item.
                if ((firstRec && (addr == string.Empty)))
                {
                    allowUserEntry = true;
                }
                else
                {
                    itemList.Add(addr);
                }
                firstRec = false;
            }
            stmt.Close();

            if (oldAddr != string.Empty)
                cboTo.Text = oldAddr;
            cboTo.SetItems(itemList.ToArray());

            this.RefreshMesg();
        }

        /// <summary>
        /// Returns false only when the file cannot be opened; the header fields are still set. A
        /// FileName shorter than 16 characters, or a stamp that does not parse, throws.
        /// </summary>
        public bool RefreshMesg()
        {
            bool res = true;
            // Restarting the count means the alarm runtime is measured from each refresh.
            this.AlarmTime = 0;
            this.tmrPlay.Enabled = this.AlarmFlag;
            this.btnSilence.Enabled = this.AlarmFlag;
            // The compose and outgoing branches below hide Reply again, so this value only holds
            // for incoming messages.
            this.btnReply.Visible = (!this.ModalLess || (notify != null));
            this.WaveFileName = ProvisionSettings.Default.RingTone;
            if (this.FileName == null)
            {
                //new message
                this.btnReply.Visible = false;
                // cboTo and txtFrom sit in the same spot, so only one of them is shown.
                this.cboTo.Visible = true;
                this.txtFrom.Visible = false;
                this.txtSubject.ReadOnly = false;
                this.txtMessage.ReadOnly = false;
                this.lblDate.Text = string.Empty;
                this.txtMessage.Text = string.Empty;
                this.txtDriver.Text = UserAppSettings.Default.DriverName;
                this.btnSend.Visible = true;
                this.btnDelete.Visible = false;
                this.cboTo.Focus();
            }
            else
            {
                //read a message
                this.btnSend.Visible = false;
                this.btnDelete.Visible = true;
                // The comparison ignores case, so "MSG…" also counts as incoming. Files written by
                // Send start with "out" and land in the outgoing branch.
                if (this.FileName.Substring(0, 3).ToLower() != "msg")
                {
                    //message sent from driver
                    this.btnReply.Visible = false;
                    this.Text = "Message Out";
                    this.lblTo.Text = "To";
                    this.lblTo.Visible = true;
                    this.txtFrom.Visible = true;
                }
                else
                {
                    //message from DAC
                    this.Text = "Message In";
                    this.lblUser.Text = "From";
                    this.lblTo.Visible = false;
                    this.txtFrom.Visible = false;
                }
                this.cboTo.Visible = false;
                // Characters 3 to 15 are exactly the 13-character yyMMdd_HHmmss stamp. ParseExact
                // with a null provider uses the current culture.
                string sDate = this.FileName.Substring(3, 13);
                System.DateTime iFileDate = System.DateTime.ParseExact(sDate, "yyMMdd_HHmmss", null);
                System.IO.StreamReader f1 = null;
                try
                {
                    f1 = new System.IO.StreamReader(this.PathName + this.FileName);
                }
                catch
                {
                    res = false;
                }
                if (f1 != null)
                {
                    string sData = f1.ReadToEnd();
                    f1.Close();
                    // Outgoing layout, the one Send writes: truck number, recipient, subject,
                    // message, driver. Incoming layout: from, subject, message, then an optional
                    // driver and an optional wave file name.
                    string[] arData = sData.Split('\t');
                    if (this.FileName.Substring(0, 3).ToLower() != "msg")
                    {
                        //message sent from driver
                        this.txtFrom.Text = arData[1];
                        this.txtSubject.Text = arData[2];
                        this.txtMessage.Text = arData[3];
                        if (arData.Length > 4)
                        {
                            this.txtDriver.Text = arData[4];
                        }
                        else
                        {
                            this.txtDriver.Text = this.txtFrom.Text;
                        }
                    }
                    else
                    {
                        //message from DAC
                        this.txtFrom.Text = arData[0];
                        this.txtSubject.Text = arData[1];
                        this.txtMessage.Text = arData[2];
                        if (arData.Length > 3)
                        {
                            this.txtDriver.Text = arData[3];
                        }
                        // The driver box falls back to the sender when the optional field is
                        // missing or empty.
                        if (this.txtDriver.Text.Length == 0)
                        {
                            this.txtDriver.Text = this.txtFrom.Text;
                        }

                        //Check for a wave file to replace the default wave
                        if (arData.Length > 4 && arData[4].Length > 0 && GetWaveFileName(arData[4]).Length > 0)
                        {
                            this.WaveFileName = GetWaveFileName(arData[4]);
                        }
                    }

                    // The parsed stamp has an unspecified kind, and ToLocalTime treats it as UTC,
                    // which matches the UtcNow stamp Send writes.
                    this.lblDate.Text = iFileDate.ToLocalTime().ToString(this.DateFormat);
                }
                this.txtFrom.Focus();
            }
            return res;
        }

        /// <summary>
        /// Checks \Windows\ first, then the application folder. Returns the first path that exists,
        /// or an empty string when neither does.
        /// </summary>
        public static string GetWaveFileName(string fileName)
        {
            string res = string.Empty;
            string fileNameCheck = string.Format(@"\Windows\{0}", fileName);
            if (System.IO.File.Exists(fileNameCheck))
                res = fileNameCheck;
            else
            {
                fileNameCheck = string.Format(@"{0}\{1}", FileUtil.ApplicationPath(), fileName);
                if (System.IO.File.Exists(fileNameCheck))
                    res = fileNameCheck;
            }

            return res;
        }
        private void frmMesg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.tmrPlay.Enabled = false;
        }

        private void txtFrom_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Answering No changes nothing. On Yes the file is deleted before Notify handlers run, so
        /// they see it gone.
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            if ((MessageBox.Show("Delete this message?", "Message Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
            {
                System.IO.File.Delete(this.PathName + this.FileName);
                this.DialogResult = DialogResult.Yes;
                if (notify != null)
                    notify(null, new EventArgs());
                this.tmrPlay.Enabled = false;
                if (ModalLess)
                {
                    Hide();
                }
            }
        }
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Sets the Cancel result, notifies, and hides a modeless form, then stops the tone.
            this.DialogResult = DialogResult.Cancel;
            if (notify != null)
                notify(null, new EventArgs());
            if (ModalLess)
            {
                Hide();
            }
            this.tmrPlay.Enabled = false;
            
        }

        /// <summary>
        /// Opens a modeless compose form addressed to this message's driver field, then runs this
        /// form's Close logic, which stops the tone and raises Notify.
        /// </summary>
        private void btnReply_Click(object sender, System.EventArgs e)
        {
            this.tmrPlay.Enabled = false;
            frmMesg newFrm = new frmMesg();
            newFrm.ModalLess = true;
            newFrm.FileName = null;
            // Set before Show so that frmMesg_Load on the new form keeps it as oldAddr.
            newFrm.cboTo.Text = this.txtDriver.Text;
            newFrm.txtSubject.Text = "Re: " + this.txtSubject.Text;
            // The reply form is not reused, so it closes when Send or Close hides it.
            newFrm.VisibleChanged += delegate { if (!newFrm.Visible) newFrm.Close(); };

            newFrm.Show();
            this.btnClose_Click(null, null);
        }

        private void btnSend_Click(object sender, System.EventArgs e)
        {
            // Checks run in this order: recipient, message, subject. Each failure shows a box and
            // returns before anything is written.
            if (string.IsNullOrEmpty(cboTo.Text.Trim()))
            {
                MessageBox.Show("Please enter a recipient", "Invalid Recipient");

                return;
            }
            if (txtMessage.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter a message", "Invalid Message");
                return;
            }
            if (this.txtSubject.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter a subject", "Invalid Subject");
                return;
            }

            this.tmrPlay.Enabled = false;
            System.Text.StringBuilder mesg = new System.Text.StringBuilder();
            mesg.Append(UserAppSettings.Default.TruckNumber);
            mesg.Append('\t');

            // A recipient over 128 characters is cut to 128 in both the box and the record. For
            // example, 150 characters become 128.
            if (cboTo.Text.Length > 128)
                cboTo.Text = cboTo.Text.Substring(0, 128);
            mesg.Append(cboTo.Text);
            mesg.Append('\t');

            mesg.Append(this.txtSubject.Text);
            mesg.Append('\t');
            mesg.Append(this.txtMessage.Text);
            mesg.Append('\t');
            mesg.Append(this.txtDriver.Text);
            string message = mesg.ToString();
            System.DateTime iDate = System.DateTime.UtcNow;
            // The UTC stamp plus the "out" prefix gives the same 16-character name shape that
            // RefreshMesg parses.
            string fileDate = iDate.ToString("yyMMdd_HHmmss") + ".txt";
            System.IO.Directory.CreateDirectory(this.PathName);
            System.IO.StreamWriter f1 = new System.IO.StreamWriter(this.PathName + "out" + fileDate);
            f1.Write(message);
            f1.Close();
            // Layout: bytes 0 to 2 are filled by HandHeldToBytes, bytes 3 to 8 by the date, bytes
            // 9 to 12 by the route id, and the text starts at 13. A 20-character message gives a
            // 33-byte buffer.
            byte[] buffMesg = new byte[13 + message.Length];
            NorleRio.Global.HandHeldToBytes(buffMesg, 0);
            NorleRio.FileUtil.DateTimeToBytes(buffMesg, 3, iDate);
            NorleRio.FileUtil.Int32ToBytes(buffMesg, 9, UserAppSettings.Default.RouteId);
            NorleRio.FileUtil.StringToBytes(buffMesg, 13, message.Length, message);
            NorleRio.FileUtil oFile = FileUtil.NewFileUtil();
            // The record goes to the FileUtil from NewFileUtil, which is closed before
            // MailCheckFlag is cleared.
            oFile.Add('M', 5, buffMesg);
            oFile.Close();
            Global.MailCheckFlag = false;
            this.DialogResult = DialogResult.OK;
            if (ModalLess)
            {
                Hide();
            }
        }

        private void cboTo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Shared by the recipient, subject, message and driver boxes.
            NorleRio.Global.AutoUpper(e);
        }

        /// <summary>
        /// Unless free entry is allowed, any text that is not an exact, case-sensitive match for a
        /// list item is cleared.
        /// </summary>
        private void cboTo_LostFocus(object sender, EventArgs e)
        {
            if (!allowUserEntry && !itemList.Contains(cboTo.Text))
            {
                cboTo.Text = string.Empty;
            }
        }

        /// <summary>
        /// With a Notify handler attached, every activation re-queries toaddr and runs RefreshMesg
        /// again, which re-reads the file and resets AlarmTime.
        /// </summary>
        private void frmMesg_Activated(object sender, EventArgs e)
        {
            if (notify != null)
                this.frmMesg_Load(sender, e); //redo the form
        }

        #region Events

        private EventHandler notify;
        /// <summary>
        /// Explicit accessors that are synchronized on the instance. The handlers are invoked with
        /// a null sender.
        /// </summary>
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Send and Delete share one location, and RefreshMesg shows only one of them. The subject
        /// and message boxes start read-only and are unlocked only when composing.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTo = new System.Windows.Forms.Label();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.btnSilence = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.tmrPlay = new System.Windows.Forms.Timer();
            this.lblDate = new System.Windows.Forms.Label();
            this.txtFrom = new System.Windows.Forms.TextBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.btnReply = new System.Windows.Forms.Button();
            this.txtDriver = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.cboTo = new SolneLor.AutoCompleteTextBox();
            this.SuspendLayout();
            // 
            // lblTo
            // 
            this.lblTo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTo.Location = new System.Drawing.Point(4, 28);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(52, 20);
            this.lblTo.Text = "To";
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(60, 83);
            this.txtSubject.MaxLength = 80;
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.ReadOnly = true;
            this.txtSubject.Size = new System.Drawing.Size(176, 21);
            this.txtSubject.TabIndex = 4;
            this.txtSubject.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboTo_KeyPress);
            // 
            // lblSubject
            // 
            this.lblSubject.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblSubject.Location = new System.Drawing.Point(4, 83);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(52, 20);
            this.lblSubject.Text = "Subject";
            // 
            // btnSilence
            // 
            this.btnSilence.Location = new System.Drawing.Point(2, 232);
            this.btnSilence.Name = "btnSilence";
            this.btnSilence.Size = new System.Drawing.Size(52, 20);
            this.btnSilence.TabIndex = 8;
            this.btnSilence.Text = "Silence";
            this.btnSilence.Visible = false;
            this.btnSilence.Click += new System.EventHandler(this.btnSilence_Click_1);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(176, 232);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(52, 20);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new System.Drawing.Point(0, 115);
            this.txtMessage.MaxLength = 256;
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMessage.Size = new System.Drawing.Size(240, 111);
            this.txtMessage.TabIndex = 6;
            this.txtMessage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboTo_KeyPress);
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(118, 232);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(52, 20);
            this.btnSend.TabIndex = 10;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // tmrPlay
            // 
            this.tmrPlay.Tick += new System.EventHandler(this.tmrPlay_Tick_1);
            // 
            // lblDate
            // 
            this.lblDate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDate.Location = new System.Drawing.Point(4, 0);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(212, 24);
            // 
            // txtFrom
            // 
            this.txtFrom.Location = new System.Drawing.Point(60, 28);
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.ReadOnly = true;
            this.txtFrom.Size = new System.Drawing.Size(176, 21);
            this.txtFrom.TabIndex = 1;
            this.txtFrom.Visible = false;
            this.txtFrom.TextChanged += new System.EventHandler(this.txtFrom_TextChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(118, 232);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(52, 20);
            this.btnDelete.TabIndex = 13;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Visible = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnReply
            // 
            this.btnReply.Location = new System.Drawing.Point(60, 232);
            this.btnReply.Name = "btnReply";
            this.btnReply.Size = new System.Drawing.Size(52, 20);
            this.btnReply.TabIndex = 17;
            this.btnReply.Text = "Reply";
            this.btnReply.Click += new System.EventHandler(this.btnReply_Click);
            // 
            // txtDriver
            // 
            this.txtDriver.Location = new System.Drawing.Point(60, 56);
            this.txtDriver.MaxLength = 80;
            this.txtDriver.Name = "txtDriver";
            this.txtDriver.ReadOnly = true;
            this.txtDriver.Size = new System.Drawing.Size(176, 21);
            this.txtDriver.TabIndex = 21;
            this.txtDriver.TabStop = false;
            this.txtDriver.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboTo_KeyPress);
            // 
            // lblUser
            // 
            this.lblUser.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblUser.Location = new System.Drawing.Point(4, 56);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(52, 20);
            this.lblUser.Text = "Driver";
            // 
            // cboTo
            // 
            this.cboTo.BackColor = System.Drawing.Color.Transparent;
            this.cboTo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cboTo.Location = new System.Drawing.Point(60, 27);
            this.cboTo.Name = "cboTo";
            this.cboTo.Size = new System.Drawing.Size(176, 22);
            this.cboTo.TabIndex = 2;
            this.cboTo.LostFocus += new System.EventHandler(this.cboTo_LostFocus);
            this.cboTo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboTo_KeyPress);
            // 
            // frmMesg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(257, 285);
            this.ControlBox = false;
            this.Controls.Add(this.cboTo);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.txtDriver);
            this.Controls.Add(this.btnReply);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.txtSubject);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.btnSilence);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.txtFrom);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmMesg";
            this.Text = "New Message";
            this.Load += new System.EventHandler(this.frmMesg_Load);
            this.Activated += new System.EventHandler(this.frmMesg_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMesg_Closing);
            this.ResumeLayout(false);
        }
    }
}
