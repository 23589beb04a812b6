namespace SolneLor
{
    partial class frmMenu
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.Panel pnlAdHoc;
        private System.Windows.Forms.Label lblAHStatus;
        private System.Windows.Forms.Button btnAHReject;
        private System.Windows.Forms.TextBox txtAHReason;
        private System.Windows.Forms.Label lblAHReas;
        private System.Windows.Forms.Button btnAHAccept;
        private System.Windows.Forms.Label lblAHVolume;
        private System.Windows.Forms.Label lblAHPieces;
        private System.Windows.Forms.Label lblAHWeight;
        private System.Windows.Forms.Label lblAHVol;
        private System.Windows.Forms.Label lblAHPcs;
        private System.Windows.Forms.Label lblAHWgt;
        private System.Windows.Forms.Label lblAHPhone;
        private System.Windows.Forms.Label lblAHCity;
        private System.Windows.Forms.Label lblAHAddress;
        private System.Windows.Forms.Label lblAHName;
        private System.Windows.Forms.Label lblAHCustomer;
        private System.Windows.Forms.Label lblPickupRequest;
        private System.Windows.Forms.Button btnMessages;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnLogOut;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Button btnGPSSetup;
        private System.Windows.Forms.Button btnManifest;
        private System.Windows.Forms.Button btnUnplanDelay;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Button btnAbout;
        public OpenNETCF.Windows.Forms.StatusBarEx stsBar;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tmrMain = new System.Windows.Forms.Timer();
            this.pnlAdHoc = new System.Windows.Forms.Panel();
            this.lblAHStatus = new System.Windows.Forms.Label();
            this.btnAHReject = new System.Windows.Forms.Button();
            this.txtAHReason = new System.Windows.Forms.TextBox();
            this.lblAHReas = new System.Windows.Forms.Label();
            this.btnAHAccept = new System.Windows.Forms.Button();
            this.lblAHVolume = new System.Windows.Forms.Label();
            this.lblAHPieces = new System.Windows.Forms.Label();
            this.lblAHWeight = new System.Windows.Forms.Label();
            this.lblAHVol = new System.Windows.Forms.Label();
            this.lblAHPcs = new System.Windows.Forms.Label();
            this.lblAHWgt = new System.Windows.Forms.Label();
            this.lblAHPhone = new System.Windows.Forms.Label();
            this.lblAHCity = new System.Windows.Forms.Label();
            this.lblAHAddress = new System.Windows.Forms.Label();
            this.lblAHName = new System.Windows.Forms.Label();
            this.lblAHCustomer = new System.Windows.Forms.Label();
            this.lblPickupRequest = new System.Windows.Forms.Label();
            this.btnMessages = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnLogOut = new System.Windows.Forms.Button();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.btnAbout = new System.Windows.Forms.Button();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.btnUnplanDelay = new System.Windows.Forms.Button();
            this.btnGPSSetup = new System.Windows.Forms.Button();
            this.btnManifest = new System.Windows.Forms.Button();
            this.stsBar = new OpenNETCF.Windows.Forms.StatusBarEx();
            this.pnlAdHoc.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmrMain
            // 
            this.tmrMain.Interval = 1000;
            this.tmrMain.Tick += new System.EventHandler(this.mainTimer_Tick);
            // 
            // pnlAdHoc
            // 
            this.pnlAdHoc.Controls.Add(this.lblAHStatus);
            this.pnlAdHoc.Controls.Add(this.btnAHReject);
            this.pnlAdHoc.Controls.Add(this.txtAHReason);
            this.pnlAdHoc.Controls.Add(this.lblAHReas);
            this.pnlAdHoc.Controls.Add(this.btnAHAccept);
            this.pnlAdHoc.Controls.Add(this.lblAHVolume);
            this.pnlAdHoc.Controls.Add(this.lblAHPieces);
            this.pnlAdHoc.Controls.Add(this.lblAHWeight);
            this.pnlAdHoc.Controls.Add(this.lblAHVol);
            this.pnlAdHoc.Controls.Add(this.lblAHPcs);
            this.pnlAdHoc.Controls.Add(this.lblAHWgt);
            this.pnlAdHoc.Controls.Add(this.lblAHPhone);
            this.pnlAdHoc.Controls.Add(this.lblAHCity);
            this.pnlAdHoc.Controls.Add(this.lblAHAddress);
            this.pnlAdHoc.Controls.Add(this.lblAHName);
            this.pnlAdHoc.Controls.Add(this.lblAHCustomer);
            this.pnlAdHoc.Controls.Add(this.lblPickupRequest);
            this.pnlAdHoc.Location = new System.Drawing.Point(0, 0);
            this.pnlAdHoc.Name = "pnlAdHoc";
            this.pnlAdHoc.Size = new System.Drawing.Size(240, 244);
            this.pnlAdHoc.Visible = false;
            // 
            // lblAHStatus
            // 
            this.lblAHStatus.ForeColor = System.Drawing.SystemColors.Highlight;
            this.lblAHStatus.Location = new System.Drawing.Point(64, 164);
            this.lblAHStatus.Name = "lblAHStatus";
            this.lblAHStatus.Size = new System.Drawing.Size(168, 16);
            // 
            // btnAHReject
            // 
            this.btnAHReject.Location = new System.Drawing.Point(160, 220);
            this.btnAHReject.Name = "btnAHReject";
            this.btnAHReject.Size = new System.Drawing.Size(72, 20);
            this.btnAHReject.TabIndex = 26;
            this.btnAHReject.Text = "Reject";
            // 
            // txtAHReason
            // 
            this.txtAHReason.Location = new System.Drawing.Point(4, 180);
            this.txtAHReason.MaxLength = 40;
            this.txtAHReason.Multiline = true;
            this.txtAHReason.Name = "txtAHReason";
            this.txtAHReason.Size = new System.Drawing.Size(228, 36);
            this.txtAHReason.TabIndex = 25;
            // 
            // lblAHReas
            // 
            this.lblAHReas.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblAHReas.Location = new System.Drawing.Point(4, 164);
            this.lblAHReas.Name = "lblAHReas";
            this.lblAHReas.Size = new System.Drawing.Size(56, 16);
            this.lblAHReas.Text = "Reason";
            // 
            // btnAHAccept
            // 
            this.btnAHAccept.Location = new System.Drawing.Point(76, 220);
            this.btnAHAccept.Name = "btnAHAccept";
            this.btnAHAccept.Size = new System.Drawing.Size(72, 20);
            this.btnAHAccept.TabIndex = 22;
            this.btnAHAccept.Text = "Accept";
            // 
            // lblAHVolume
            // 
            this.lblAHVolume.Location = new System.Drawing.Point(72, 130);
            this.lblAHVolume.Name = "lblAHVolume";
            this.lblAHVolume.Size = new System.Drawing.Size(136, 15);
            // 
            // lblAHPieces
            // 
            this.lblAHPieces.Location = new System.Drawing.Point(72, 145);
            this.lblAHPieces.Name = "lblAHPieces";
            this.lblAHPieces.Size = new System.Drawing.Size(136, 15);
            // 
            // lblAHWeight
            // 
            this.lblAHWeight.Location = new System.Drawing.Point(72, 115);
            this.lblAHWeight.Name = "lblAHWeight";
            this.lblAHWeight.Size = new System.Drawing.Size(136, 15);
            // 
            // lblAHVol
            // 
            this.lblAHVol.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblAHVol.Location = new System.Drawing.Point(4, 130);
            this.lblAHVol.Name = "lblAHVol";
            this.lblAHVol.Size = new System.Drawing.Size(64, 15);
            this.lblAHVol.Text = "Volume";
            // 
            // lblAHPcs
            // 
            this.lblAHPcs.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblAHPcs.Location = new System.Drawing.Point(4, 145);
            this.lblAHPcs.Name = "lblAHPcs";
            this.lblAHPcs.Size = new System.Drawing.Size(64, 15);
            this.lblAHPcs.Text = "Pieces";
            // 
            // lblAHWgt
            // 
            this.lblAHWgt.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblAHWgt.Location = new System.Drawing.Point(4, 115);
            this.lblAHWgt.Name = "lblAHWgt";
            this.lblAHWgt.Size = new System.Drawing.Size(64, 15);
            this.lblAHWgt.Text = "Weight";
            // 
            // lblAHPhone
            // 
            this.lblAHPhone.Location = new System.Drawing.Point(12, 100);
            this.lblAHPhone.Name = "lblAHPhone";
            this.lblAHPhone.Size = new System.Drawing.Size(205, 13);
            this.lblAHPhone.Text = "phone";
            // 
            // lblAHCity
            // 
            this.lblAHCity.Location = new System.Drawing.Point(12, 84);
            this.lblAHCity.Name = "lblAHCity";
            this.lblAHCity.Size = new System.Drawing.Size(205, 13);
            this.lblAHCity.Text = "city";
            // 
            // lblAHAddress
            // 
            this.lblAHAddress.Location = new System.Drawing.Point(12, 68);
            this.lblAHAddress.Name = "lblAHAddress";
            this.lblAHAddress.Size = new System.Drawing.Size(205, 13);
            this.lblAHAddress.Text = "address";
            // 
            // lblAHName
            // 
            this.lblAHName.Location = new System.Drawing.Point(12, 52);
            this.lblAHName.Name = "lblAHName";
            this.lblAHName.Size = new System.Drawing.Size(205, 12);
            this.lblAHName.Text = "name";
            // 
            // lblAHCustomer
            // 
            this.lblAHCustomer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblAHCustomer.Location = new System.Drawing.Point(4, 32);
            this.lblAHCustomer.Name = "lblAHCustomer";
            this.lblAHCustomer.Size = new System.Drawing.Size(103, 17);
            this.lblAHCustomer.Text = "Customer Info";
            // 
            // lblPickupRequest
            // 
            this.lblPickupRequest.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblPickupRequest.Location = new System.Drawing.Point(8, 8);
            this.lblPickupRequest.Name = "lblPickupRequest";
            this.lblPickupRequest.Size = new System.Drawing.Size(144, 20);
            this.lblPickupRequest.Text = "Pickup Request";
            // 
            // btnMessages
            // 
            this.btnMessages.Location = new System.Drawing.Point(124, 88);
            this.btnMessages.Name = "btnMessages";
            this.btnMessages.Size = new System.Drawing.Size(88, 20);
            this.btnMessages.TabIndex = 2;
            this.btnMessages.Text = "Messages";
            this.btnMessages.Click += new System.EventHandler(this.btnMessages_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(124, 134);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(88, 20);
            this.btnSettings.TabIndex = 4;
            this.btnSettings.Text = "Settings";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnLogOut
            // 
            this.btnLogOut.Location = new System.Drawing.Point(124, 180);
            this.btnLogOut.Name = "btnLogOut";
            this.btnLogOut.Size = new System.Drawing.Size(88, 20);
            this.btnLogOut.TabIndex = 8;
            this.btnLogOut.Text = "Log Out";
            this.btnLogOut.Click += new System.EventHandler(this.btnLogOut_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnAbout);
            this.pnlMain.Controls.Add(this.pictureBox);
            this.pnlMain.Controls.Add(this.btnUnplanDelay);
            this.pnlMain.Controls.Add(this.btnGPSSetup);
            this.pnlMain.Controls.Add(this.btnManifest);
            this.pnlMain.Controls.Add(this.btnLogOut);
            this.pnlMain.Controls.Add(this.btnSettings);
            this.pnlMain.Controls.Add(this.btnMessages);
            this.pnlMain.Location = new System.Drawing.Point(0, 4);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(240, 260);
            // 
            // btnAbout
            // 
            this.btnAbout.Location = new System.Drawing.Point(66, 224);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(88, 20);
            this.btnAbout.TabIndex = 7;
            this.btnAbout.Text = "About";
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(8, 8);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(225, 36);
            // 
            // btnUnplanDelay
            // 
            this.btnUnplanDelay.Location = new System.Drawing.Point(16, 180);
            this.btnUnplanDelay.Name = "btnUnplanDelay";
            this.btnUnplanDelay.Size = new System.Drawing.Size(88, 20);
            this.btnUnplanDelay.TabIndex = 5;
            this.btnUnplanDelay.Text = "Unplanned";
            this.btnUnplanDelay.Click += new System.EventHandler(this.btnUnplanDelay_Click);
            // 
            // btnGPSSetup
            // 
            this.btnGPSSetup.Location = new System.Drawing.Point(16, 134);
            this.btnGPSSetup.Name = "btnGPSSetup";
            this.btnGPSSetup.Size = new System.Drawing.Size(88, 20);
            this.btnGPSSetup.TabIndex = 3;
            this.btnGPSSetup.Text = "GPS Setup";
            this.btnGPSSetup.Click += new System.EventHandler(this.btnGPSSetup_Click);
            // 
            // btnManifest
            // 
            this.btnManifest.Location = new System.Drawing.Point(16, 88);
            this.btnManifest.Name = "btnManifest";
            this.btnManifest.Size = new System.Drawing.Size(88, 20);
            this.btnManifest.TabIndex = 1;
            this.btnManifest.Text = "Manifest";
            this.btnManifest.Click += new System.EventHandler(this.btnManifest_Click_1);
            // 
            // stsBar
            // 
            this.stsBar.BackColor = System.Drawing.SystemColors.Control;
            this.stsBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.stsBar.Location = new System.Drawing.Point(0, 274);
            this.stsBar.Name = "stsBar";
            this.stsBar.ShowPanels = true;
            this.stsBar.Size = new System.Drawing.Size(240, 20);
            this.stsBar.TabIndex = 9;
            this.stsBar.Click += new System.EventHandler(this.stsBar_Click);
            // 
            // frmMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.stsBar);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlAdHoc);
            this.MinimizeBox = false;
            this.Name = "frmMenu";
            this.Text = "Main Menu";
            this.Deactivate += new System.EventHandler(this.frmMenu_Deactivate);
            this.Load += new System.EventHandler(this.frmMenu_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMenu_Closing);
            this.pnlAdHoc.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
