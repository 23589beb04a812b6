/*
 * Shows the shared provisioning settings in an editable form and writes them back when the user
 * confirms. On load, the device id is shown as hex and each setting is copied into its text box.
 * The ring tone row lets the user browse for a file and play it. Two numeric boxes pass every
 * keystroke to filter helpers. Ok converts the text back, assigns each setting and saves it, while
 * Cancel only closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Forms;

namespace SolneLor
{
	/// <summary>
	/// Application options form
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblOptions;
        private System.Windows.Forms.Label lblPrimary;
        private System.Windows.Forms.Label lblPPort;
        private System.Windows.Forms.TextBox txtPrimary;
        private System.Windows.Forms.TextBox txtPrimaryPort;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblRingTone;
        private System.Windows.Forms.TextBox txtRingTone;
        private System.Windows.Forms.Button btnRingTone;
        private System.Windows.Forms.Label lblGPSInterval;
        private System.Windows.Forms.TextBox txtGPSInterval;
        private Button btnPlay;
        private Label lblDecl;
        private TextBox txtDeclAmt;
        private bool cancelFlag = false;		//local control flag.  For cancel click.
        private Label lblUID;
		
        /// <summary>
        /// The container is disposed only on an explicit dispose and only when it was created,
        /// before the base form cleans up.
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
		
		#region Windows Form Designer generated code
        /// <summary>
        /// Builds and places every control and wires the Load, Closing, click and keypress
        /// handlers, so it must run before the form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblOptions = new System.Windows.Forms.Label();
            this.lblPrimary = new System.Windows.Forms.Label();
            this.lblPPort = new System.Windows.Forms.Label();
            this.txtPrimary = new System.Windows.Forms.TextBox();
            this.txtPrimaryPort = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblRingTone = new System.Windows.Forms.Label();
            this.txtRingTone = new System.Windows.Forms.TextBox();
            this.btnRingTone = new System.Windows.Forms.Button();
            this.lblGPSInterval = new System.Windows.Forms.Label();
            this.txtGPSInterval = new System.Windows.Forms.TextBox();
            this.btnPlay = new System.Windows.Forms.Button();
            this.lblDecl = new System.Windows.Forms.Label();
            this.txtDeclAmt = new System.Windows.Forms.TextBox();
            this.lblUID = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblOptions
            // 
            this.lblOptions.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblOptions.Location = new System.Drawing.Point(16, 4);
            this.lblOptions.Name = "lblOptions";
            this.lblOptions.Size = new System.Drawing.Size(114, 20);
            this.lblOptions.Text = "SolneLor";
            // 
            // lblPrimary
            // 
            this.lblPrimary.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPrimary.Location = new System.Drawing.Point(16, 24);
            this.lblPrimary.Name = "lblPrimary";
            this.lblPrimary.Size = new System.Drawing.Size(163, 20);
            this.lblPrimary.Text = "Primary Server Address";
            // 
            // lblPPort
            // 
            this.lblPPort.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPPort.Location = new System.Drawing.Point(12, 68);
            this.lblPPort.Name = "lblPPort";
            this.lblPPort.Size = new System.Drawing.Size(151, 20);
            this.lblPPort.Text = "Primary Port Number";
            // 
            // txtPrimary
            // 
            this.txtPrimary.Location = new System.Drawing.Point(16, 44);
            this.txtPrimary.Name = "txtPrimary";
            this.txtPrimary.Size = new System.Drawing.Size(209, 21);
            this.txtPrimary.TabIndex = 5;
            // 
            // txtPrimaryPort
            // 
            this.txtPrimaryPort.Location = new System.Drawing.Point(168, 68);
            this.txtPrimaryPort.Name = "txtPrimaryPort";
            this.txtPrimaryPort.Size = new System.Drawing.Size(57, 21);
            this.txtPrimaryPort.TabIndex = 6;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(92, 244);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(55, 20);
            this.btnOk.TabIndex = 32;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(164, 244);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(55, 20);
            this.btnCancel.TabIndex = 33;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblRingTone
            // 
            this.lblRingTone.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblRingTone.Location = new System.Drawing.Point(16, 92);
            this.lblRingTone.Name = "lblRingTone";
            this.lblRingTone.Size = new System.Drawing.Size(151, 20);
            this.lblRingTone.Text = "Message Ring Tone";
            // 
            // txtRingTone
            // 
            this.txtRingTone.Location = new System.Drawing.Point(16, 112);
            this.txtRingTone.MaxLength = 200;
            this.txtRingTone.Name = "txtRingTone";
            this.txtRingTone.Size = new System.Drawing.Size(148, 21);
            this.txtRingTone.TabIndex = 22;
            // 
            // btnRingTone
            // 
            this.btnRingTone.Location = new System.Drawing.Point(168, 112);
            this.btnRingTone.Name = "btnRingTone";
            this.btnRingTone.Size = new System.Drawing.Size(28, 20);
            this.btnRingTone.TabIndex = 23;
            this.btnRingTone.Text = "...";
            this.btnRingTone.Click += new System.EventHandler(this.btnRingTone_Click);
            // 
            // lblGPSInterval
            // 
            this.lblGPSInterval.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblGPSInterval.Location = new System.Drawing.Point(16, 136);
            this.lblGPSInterval.Name = "lblGPSInterval";
            this.lblGPSInterval.Size = new System.Drawing.Size(151, 20);
            this.lblGPSInterval.Text = "GPS Interval (secs)";
            // 
            // txtGPSInterval
            // 
            this.txtGPSInterval.Location = new System.Drawing.Point(16, 156);
            this.txtGPSInterval.Name = "txtGPSInterval";
            this.txtGPSInterval.Size = new System.Drawing.Size(57, 21);
            this.txtGPSInterval.TabIndex = 30;
            this.txtGPSInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtGPSInterval_KeyPress);
            // 
            // btnPlay
            // 
            this.btnPlay.Location = new System.Drawing.Point(200, 112);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(36, 20);
            this.btnPlay.TabIndex = 24;
            this.btnPlay.Text = "Play";
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // lblDecl
            // 
            this.lblDecl.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDecl.Location = new System.Drawing.Point(16, 180);
            this.lblDecl.Name = "lblDecl";
            this.lblDecl.Size = new System.Drawing.Size(200, 20);
            this.lblDecl.Text = "Declared Value Approval Limit";
            // 
            // txtDeclAmt
            // 
            this.txtDeclAmt.Location = new System.Drawing.Point(16, 200);
            this.txtDeclAmt.Name = "txtDeclAmt";
            this.txtDeclAmt.Size = new System.Drawing.Size(68, 21);
            this.txtDeclAmt.TabIndex = 31;
            this.txtDeclAmt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDeclAmt_KeyPress);
            // 
            // lblUID
            // 
            this.lblUID.Location = new System.Drawing.Point(4, 224);
            this.lblUID.Name = "lblUID";
            this.lblUID.Size = new System.Drawing.Size(232, 16);
            // 
            // frmOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblUID);
            this.Controls.Add(this.txtDeclAmt);
            this.Controls.Add(this.lblDecl);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.txtGPSInterval);
            this.Controls.Add(this.lblGPSInterval);
            this.Controls.Add(this.btnRingTone);
            this.Controls.Add(this.txtRingTone);
            this.Controls.Add(this.lblRingTone);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtPrimaryPort);
            this.Controls.Add(this.txtPrimary);
            this.Controls.Add(this.lblPPort);
            this.Controls.Add(this.lblPrimary);
            this.Controls.Add(this.lblOptions);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.Text = "Options";
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmOptions_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Method frmOptions
        /// </summary>
        /// 
        public frmOptions()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        private void frmOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

		
        private void frmOptions_Load(object sender, System.EventArgs e)
        {
            System.Text.StringBuilder	sb = new System.Text.StringBuilder();

            // lblUID shows the device id in hex, two digits a byte.
            foreach (byte b in NorleRio.DbFunc.GetDeviceID("MyAppString"))
                sb.Append(b.ToString("X2"));
            lblUID.Text = sb.ToString();
            
            // Numeric settings are turned into text here; btnOk_Click parses them back from the
            // same boxes.
            txtPrimary.Text = NorleRio.ProvisionSettings.Default.PrimaryDataServer;
            txtPrimaryPort.Text = NorleRio.ProvisionSettings.Default.PrimaryPortNumber.ToString();
            txtRingTone.Text = NorleRio.ProvisionSettings.Default.RingTone;
            txtDeclAmt.Text = NorleRio.ProvisionSettings.Default.DeclReqApproval.ToString();
            txtGPSInterval.Text = NorleRio.ProvisionSettings.Default.GPSInterval.ToString();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            cancelFlag = true;
            // Setting DialogResult closes the modal form without touching the settings object, so
            // nothing typed is kept.
            this.DialogResult = DialogResult.Cancel;

        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void btnSend_Click(object sender, EventArgs e)
        {

        }

        private void btnRingTone_Click(object sender, EventArgs e)
        {

            // The using block disposes the dialog once the choice has been read.
            using (frmFileOpen frmDialog = new frmFileOpen())
            {
                //Initialize the file open search to the directory of the
                //current sound file
                frmDialog.InitialDir = NorleRio.FileUtil.ExtractFilePath(txtRingTone.Text);
                // The text box changes only when the dialog returns OK; otherwise the previous
                // path stays.
                if (frmDialog.ShowDialog() == DialogResult.OK)
                {
                    txtRingTone.Text = frmDialog.FilePath;
                }
            }

        }


        private void btnPlay_Click(object sender, EventArgs e)
        {
            btnPlay.Enabled = false;
            // The path in the text box is passed as the sound, with the two flags combined by
            // bitwise OR.
            NorleRio.Global.PlaySound(txtRingTone.Text, IntPtr.Zero, NorleRio.Global.SND_ASYNC | NorleRio.Global.SND_FILENAME);
            btnPlay.Enabled = true;
        }

        private void txtDeclAmt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Each keystroke goes to the shared helper, which gets the event arguments.
            NorleRio.Global.FloatOnly(e);
        }

        private void txtGPSInterval_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Same keystroke handling as the declared value box, through a different helper.
            NorleRio.Global.NumOnly(e);
        }

        /// <summary>
        /// Save and return ok if successful
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Fields are written in the same order Load read them, with port and GPS interval
            // parsed by atoi and the approval limit by atod.
            NorleRio.ProvisionSettings.Default.PrimaryDataServer = txtPrimary.Text;
            NorleRio.ProvisionSettings.Default.PrimaryPortNumber = NorleRio.Global.atoi(txtPrimaryPort.Text);
            NorleRio.ProvisionSettings.Default.RingTone = txtRingTone.Text;
            NorleRio.ProvisionSettings.Default.DeclReqApproval = NorleRio.Global.atod(txtDeclAmt.Text);
            NorleRio.ProvisionSettings.Default.GPSInterval = NorleRio.Global.atoi(txtGPSInterval.Text);
            // Save runs before DialogResult is set, so if Save throws the form stays open with the
            // edits still shown.
            NorleRio.ProvisionSettings.Default.Save();
            this.DialogResult = DialogResult.OK;
        }
	}
}
