/*
 * Runs a two-step handheld login screen. An optional first panel takes the driver and password,
 * and a second panel takes truck, route and trailers. Either panel sends a tab-separated login
 * message through client.PriorityMessage, or commissions the device first when the commissioned
 * flag is false. Button handlers send the request, disable the fields through EnableText and start
 * tmrMain. Its one-second ticks poll UserAppSettings for LoggedIn, DriverLoggedIn, Commissioned or
 * a non-zero LastError, or give up after 26 ticks. Scanned barcodes fill whichever combo box has
 * focus, and tmrCleanup can purge old stops from the SQL Server Compact database behind a cleanup
 * panel.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using Microsoft.Win32;
using NorleRio;
using TAPI;
using OpenNETCF.Windows.Forms;
using System.Data.SqlServerCe;

using System.Drawing.Imaging;
using System.Reflection;

using System.IO;
using System.Xml.XPath;

using Intermec.DataCollection;


namespace SolneLor
{
    public class frmLogin : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer container for the form's components; Dispose releases it when the form is
        /// disposed explicitly.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDriver;
        /// <summary>
        /// Polls every 1000 ms for the server's reply; EnableText starts it when it disables the
        /// fields and stops it when it enables them.
        /// </summary>
        private System.Windows.Forms.Timer tmrMain;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuOptions;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.ComboBox cboDriver;
        private System.Windows.Forms.ComboBox cboTrailer;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.ComboBox cboRoute;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Label lblRoute;
        private System.Windows.Forms.Label lblTrailer;
        private System.Windows.Forms.Label lblTruck;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.MenuItem menuReCommission;
        /// <summary>
        /// pnlSecond and pnlFirst overlap on the form; frmLogin_Load shows one of them,
        /// tmrMain_Tick switches from first to second after a driver login, and btnBack_Click
        /// switches back.
        /// </summary>
        private System.Windows.Forms.Panel pnlSecond;
        private System.Windows.Forms.Panel pnlFirst;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.ComboBox cboDriver1;
        private System.Windows.Forms.Label lblDriver1;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.ComboBox cboTruck;
        private System.Windows.Forms.Label lblPassword1;
        private System.Windows.Forms.TextBox txtPassword1;

        private System.Windows.Forms.PictureBox pictureBox;
        /// <summary>
        /// Hidden normally; tmrCleanup_Tick shows it and hides both login panels while stops are
        /// being deleted.
        /// </summary>
        private System.Windows.Forms.Panel pnlCleanup;
        private System.Windows.Forms.Label lblCleanup;
        private System.Windows.Forms.Label lblWait;
        /// <summary>
        /// Public and not enabled anywhere in this form; when enabled, its 300 ms tick runs the
        /// stop cleanup once because the handler turns the timer off first.
        /// </summary>
        public System.Windows.Forms.Timer tmrCleanup;
        /// <summary>
        /// Panel 0 shows status text from EnableText and Login; panel 1 is created in the
        /// constructor and only set to empty here.
        /// </summary>
        public StatusBarEx statusBar;
        private System.Windows.Forms.Label lblTrailer2;
        private System.Windows.Forms.ComboBox cboTrailer2;
        /// <summary>
        /// Sends the 'P' commission, 'L' login and 'g' route requests and drops the connection
        /// manager on timeout or queued data; it is public and not assigned in this form, so it has
        /// to be set before those paths run.
        /// </summary>
        public Client client;
        /// <summary>
        /// Counts tmrMain ticks since the last EnableText call; a value over 25, the 26th tick or
        /// about 26 seconds at 1000 ms, counts as a server timeout.
        /// </summary>
        private int tick;

        #region Windows Form Designer generated code

        /// <summary>
        /// Dispose of the main form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit dispose, not on the finalizer
            // path.
            if ( disposing && components != null )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor..
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDriver = new System.Windows.Forms.Label();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuOptions = new System.Windows.Forms.MenuItem();
            this.menuReCommission = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.tmrMain = new System.Windows.Forms.Timer();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.cboDriver = new System.Windows.Forms.ComboBox();
            this.cboTrailer = new System.Windows.Forms.ComboBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.cboRoute = new System.Windows.Forms.ComboBox();
            this.btnLogin = new System.Windows.Forms.Button();
            this.lblRoute = new System.Windows.Forms.Label();
            this.lblTrailer = new System.Windows.Forms.Label();
            this.lblTruck = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.pnlSecond = new System.Windows.Forms.Panel();
            this.lblTrailer2 = new System.Windows.Forms.Label();
            this.cboTrailer2 = new System.Windows.Forms.ComboBox();
            this.cboTruck = new System.Windows.Forms.ComboBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.pnlFirst = new System.Windows.Forms.Panel();
            this.lblPassword1 = new System.Windows.Forms.Label();
            this.txtPassword1 = new System.Windows.Forms.TextBox();
            this.btnNext = new System.Windows.Forms.Button();
            this.cboDriver1 = new System.Windows.Forms.ComboBox();
            this.lblDriver1 = new System.Windows.Forms.Label();
            this.pnlCleanup = new System.Windows.Forms.Panel();
            this.lblWait = new System.Windows.Forms.Label();
            this.lblCleanup = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.tmrCleanup = new System.Windows.Forms.Timer();
            this.statusBar = new OpenNETCF.Windows.Forms.StatusBarEx();
            this.pnlSecond.SuspendLayout();
            this.pnlFirst.SuspendLayout();
            this.pnlCleanup.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDriver
            // 
            this.lblDriver.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDriver.Location = new System.Drawing.Point(17, 10);
            this.lblDriver.Name = "lblDriver";
            this.lblDriver.Size = new System.Drawing.Size(48, 16);
            this.lblDriver.Text = "Driver";
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.Add(this.menuOptions);
            this.contextMenu.MenuItems.Add(this.menuReCommission);
            this.contextMenu.MenuItems.Add(this.menuExit);
            // 
            // menuOptions
            // 
            this.menuOptions.Text = "Options";
            this.menuOptions.Click += new System.EventHandler(this.menuOptions_Click);
            // 
            // menuReCommission
            // 
            this.menuReCommission.Text = "ReCommission";
            this.menuReCommission.Click += new System.EventHandler(this.menuReCommission_Click_1);
            // 
            // menuExit
            // 
            this.menuExit.Text = "Exit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // tmrMain
            // 
            this.tmrMain.Interval = 1000;
            this.tmrMain.Tick += new System.EventHandler(this.tmrMain_Tick);
            // 
            // cboDriver
            // 
            this.cboDriver.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboDriver.Location = new System.Drawing.Point(105, 6);
            this.cboDriver.Name = "cboDriver";
            this.cboDriver.Size = new System.Drawing.Size(128, 22);
            this.cboDriver.TabIndex = 1;
            this.cboDriver.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDriver_KeyPress);
            // 
            // cboTrailer
            // 
            this.cboTrailer.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboTrailer.Location = new System.Drawing.Point(105, 121);
            this.cboTrailer.Name = "cboTrailer";
            this.cboTrailer.Size = new System.Drawing.Size(108, 22);
            this.cboTrailer.TabIndex = 8;
            this.cboTrailer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDriver_KeyPress);
            // 
            // txtPassword
            // 
            this.txtPassword.ContextMenu = this.contextMenu;
            this.txtPassword.Location = new System.Drawing.Point(105, 35);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(108, 21);
            this.txtPassword.TabIndex = 2;
            // 
            // cboRoute
            // 
            this.cboRoute.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboRoute.Location = new System.Drawing.Point(105, 92);
            this.cboRoute.Name = "cboRoute";
            this.cboRoute.Size = new System.Drawing.Size(108, 22);
            this.cboRoute.TabIndex = 6;
            this.cboRoute.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDriver_KeyPress);
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(140, 181);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(80, 20);
            this.btnLogin.TabIndex = 10;
            this.btnLogin.Text = "Login";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // lblRoute
            // 
            this.lblRoute.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblRoute.Location = new System.Drawing.Point(16, 94);
            this.lblRoute.Name = "lblRoute";
            this.lblRoute.Size = new System.Drawing.Size(64, 16);
            this.lblRoute.Text = "Route";
            // 
            // lblTrailer
            // 
            this.lblTrailer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTrailer.Location = new System.Drawing.Point(17, 122);
            this.lblTrailer.Name = "lblTrailer";
            this.lblTrailer.Size = new System.Drawing.Size(64, 16);
            this.lblTrailer.Text = "Trailer";
            // 
            // lblTruck
            // 
            this.lblTruck.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTruck.Location = new System.Drawing.Point(17, 66);
            this.lblTruck.Name = "lblTruck";
            this.lblTruck.Size = new System.Drawing.Size(64, 16);
            this.lblTruck.Text = "Truck";
            // 
            // lblPassword
            // 
            this.lblPassword.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPassword.Location = new System.Drawing.Point(17, 38);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(72, 16);
            this.lblPassword.Text = "Password";
            // 
            // pnlSecond
            // 
            this.pnlSecond.Controls.Add(this.lblTrailer2);
            this.pnlSecond.Controls.Add(this.cboTrailer2);
            this.pnlSecond.Controls.Add(this.cboTruck);
            this.pnlSecond.Controls.Add(this.btnBack);
            this.pnlSecond.Controls.Add(this.cboTrailer);
            this.pnlSecond.Controls.Add(this.txtPassword);
            this.pnlSecond.Controls.Add(this.cboRoute);
            this.pnlSecond.Controls.Add(this.btnLogin);
            this.pnlSecond.Controls.Add(this.lblRoute);
            this.pnlSecond.Controls.Add(this.lblTrailer);
            this.pnlSecond.Controls.Add(this.lblTruck);
            this.pnlSecond.Controls.Add(this.lblPassword);
            this.pnlSecond.Controls.Add(this.cboDriver);
            this.pnlSecond.Controls.Add(this.lblDriver);
            this.pnlSecond.Location = new System.Drawing.Point(0, 40);
            this.pnlSecond.Name = "pnlSecond";
            this.pnlSecond.Size = new System.Drawing.Size(236, 204);
            // 
            // lblTrailer2
            // 
            this.lblTrailer2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTrailer2.Location = new System.Drawing.Point(19, 150);
            this.lblTrailer2.Name = "lblTrailer2";
            this.lblTrailer2.Size = new System.Drawing.Size(64, 16);
            this.lblTrailer2.Text = "Trailer2";
            // 
            // cboTrailer2
            // 
            this.cboTrailer2.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboTrailer2.Location = new System.Drawing.Point(105, 150);
            this.cboTrailer2.Name = "cboTrailer2";
            this.cboTrailer2.Size = new System.Drawing.Size(108, 22);
            this.cboTrailer2.TabIndex = 9;
            this.cboTrailer2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDriver_KeyPress);
            // 
            // cboTruck
            // 
            this.cboTruck.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboTruck.Location = new System.Drawing.Point(105, 63);
            this.cboTruck.Name = "cboTruck";
            this.cboTruck.Size = new System.Drawing.Size(108, 22);
            this.cboTruck.TabIndex = 4;
            this.cboTruck.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDriver_KeyPress);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(54, 181);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(80, 20);
            this.btnBack.TabIndex = 12;
            this.btnBack.Text = "Logout";
            this.btnBack.Visible = false;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // pnlFirst
            // 
            this.pnlFirst.Controls.Add(this.lblPassword1);
            this.pnlFirst.Controls.Add(this.txtPassword1);
            this.pnlFirst.Controls.Add(this.btnNext);
            this.pnlFirst.Controls.Add(this.cboDriver1);
            this.pnlFirst.Controls.Add(this.lblDriver1);
            this.pnlFirst.Location = new System.Drawing.Point(0, 48);
            this.pnlFirst.Name = "pnlFirst";
            this.pnlFirst.Size = new System.Drawing.Size(232, 196);
            // 
            // lblPassword1
            // 
            this.lblPassword1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblPassword1.Location = new System.Drawing.Point(24, 92);
            this.lblPassword1.Name = "lblPassword1";
            this.lblPassword1.Size = new System.Drawing.Size(72, 16);
            this.lblPassword1.Text = "Password";
            // 
            // txtPassword1
            // 
            this.txtPassword1.ContextMenu = this.contextMenu;
            this.txtPassword1.Location = new System.Drawing.Point(104, 88);
            this.txtPassword1.Name = "txtPassword1";
            this.txtPassword1.PasswordChar = '*';
            this.txtPassword1.Size = new System.Drawing.Size(108, 21);
            this.txtPassword1.TabIndex = 5;
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(140, 160);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(80, 20);
            this.btnNext.TabIndex = 38;
            this.btnNext.Text = "Next";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // cboDriver1
            // 
            this.cboDriver1.DropDownStyle = ComboBoxStyle.DropDown;
            this.cboDriver1.Location = new System.Drawing.Point(104, 52);
            this.cboDriver1.Name = "cboDriver1";
            this.cboDriver1.Size = new System.Drawing.Size(108, 22);
            this.cboDriver1.TabIndex = 3;
            this.cboDriver1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboDriver_KeyPress);
            // 
            // lblDriver1
            // 
            this.lblDriver1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDriver1.Location = new System.Drawing.Point(24, 56);
            this.lblDriver1.Name = "lblDriver1";
            this.lblDriver1.Size = new System.Drawing.Size(48, 16);
            this.lblDriver1.Text = "Driver";
            // 
            // pnlCleanup
            // 
            this.pnlCleanup.Controls.Add(this.lblWait);
            this.pnlCleanup.Controls.Add(this.lblCleanup);
            this.pnlCleanup.Location = new System.Drawing.Point(4, 5);
            this.pnlCleanup.Name = "pnlCleanup";
            this.pnlCleanup.Size = new System.Drawing.Size(228, 199);
            this.pnlCleanup.Visible = false;
            // 
            // lblWait
            // 
            this.lblWait.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblWait.Location = new System.Drawing.Point(15, 97);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new System.Drawing.Size(194, 20);
            this.lblWait.Text = "Please Wait...";
            // 
            // lblCleanup
            // 
            this.lblCleanup.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblCleanup.Location = new System.Drawing.Point(15, 51);
            this.lblCleanup.Name = "lblCleanup";
            this.lblCleanup.Size = new System.Drawing.Size(194, 20);
            this.lblCleanup.Text = "Clean up Running";
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(4, 8);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(225, 36);
            // 
            // tmrCleanup
            // 
            this.tmrCleanup.Interval = 300;
            this.tmrCleanup.Tick += new System.EventHandler(this.tmrCleanup_Tick);
            // 
            // statusBar
            // 
            this.statusBar.BackColor = System.Drawing.SystemColors.Control;
            this.statusBar.Dock = DockStyle.Bottom;
            this.statusBar.Location = new System.Drawing.Point(0, 248);
            this.statusBar.Name = "statusBar";
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(240, 20);
            this.statusBar.TabIndex = 5;
            // 
            // frmLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.pnlSecond);
            this.Controls.Add(this.pnlCleanup);
            this.Controls.Add(this.pnlFirst);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmLogin";
            this.Text = "Login";
            this.Deactivate += new System.EventHandler(this.frmLogin_Deactivate);
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.Activated += new System.EventHandler(this.frmLogin_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmLogin_Closing);
            this.pnlSecond.ResumeLayout(false);
            this.pnlFirst.ResumeLayout(false);
            this.pnlCleanup.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        NorleRio.BarCode bc = new NorleRio.BarCode();
        /// <summary>
        /// Created once with this form and shown modally each time the Options password matches.
        /// </summary>
        frmOptions frmoptions = new frmOptions(); // Default form
        /// <summary>
        /// In-memory copy of UserAppSettings.Default.Commissioned, synced in frmLogin_Load;
        /// tmrMain_Tick uses it to decide whether it waits for a login or a commission reply, and
        /// recommission, a time zone change or error 1 set it false.
        /// </summary>
        bool Commissioned = true;

        /// <summary>
        /// Adds two status panels after the designer controls exist; panel 0 carries the status
        /// messages used throughout the form.
        /// </summary>
        public frmLogin()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //
            // Add StatusBarPanel
            //
            OpenNETCF.Windows.Forms.StatusBarPanel sbp = new OpenNETCF.Windows.Forms.StatusBarPanel();
            this.statusBar.Panels.Add(sbp);
            // Widths double on a 640-pixel-high screen: 500 and 200 instead of 250 and 100.
            if (Screen.PrimaryScreen.Bounds.Height == 640)
            {
                sbp.Width = 500;
            }
            else
            {
                sbp.Width = 250;
            }
            sbp.Text = String.Empty;
            //
            // Add second StatusBarPanel
            //
            OpenNETCF.Windows.Forms.StatusBarPanel sbp1 = new OpenNETCF.Windows.Forms.StatusBarPanel();
            this.statusBar.Panels.Add(sbp1);
            if (Screen.PrimaryScreen.Bounds.Height == 640)
            {
                sbp1.Width = 200;
            }
            else
            {
                sbp1.Width = 100;
            }
            sbp1.Text = String.Empty;
        }
        ///////////////////////////////////////////////////////////////////
        // Barcode read callback function
        ///////////////////////////////////////////////////////////////////
        private void BarcodeRead(object sender, BarcodeReadEventArgs bre)
        {
            // Each check is independent, but only one control holds focus, so a scan lands in one
            // box; with DriverSameAsRoute a scan into a driver box or the route box is copied to
            // its partner so both stay equal.
            if (cboDriver.Focused)
            {
                cboDriver.Text = bre.strDataBuffer;
                if (ProvisionSettings.Default.DriverSameAsRoute)
                {
                    cboRoute.Text = cboDriver.Text;
                }
            }
            if (cboTruck.Focused)
            {
                cboTruck.Text = bre.strDataBuffer;
            }
            if (cboTrailer.Focused)
            {
                cboTrailer.Text = bre.strDataBuffer;
            }
            if (cboTrailer2.Focused)
            {
                cboTrailer2.Text = bre.strDataBuffer;
            }
            if (cboRoute.Focused)
            {
                cboRoute.Text = bre.strDataBuffer;
                if (ProvisionSettings.Default.DriverSameAsRoute)
                {
                    cboDriver.Text = cboRoute.Text;
                }
            }
            if (cboDriver1.Focused)
            {
                cboDriver1.Text = bre.strDataBuffer;
                if (ProvisionSettings.Default.DriverSameAsRoute)
                {
                    cboRoute.Text = cboDriver1.Text;
                }
            }
        }
        ///////////////////////////////////////////////////////////////////
        // Routine to enable/disable text boxes on form
        ///////////////////////////////////////////////////////////////////
        private void EnableText(String mess, bool en, bool logIt)
        {
            // Resetting tick restarts the tmrMain timeout each time the fields change state.
            tick = 0;
            // Only the visible panel's controls are toggled; on the second panel with
            // AutoRouteLogin only the Login button changes, so the route fields keep the state
            // EnableAutoLogin left them in.
            if (pnlFirst.Visible)
            {
                cboDriver1.Enabled = en;
                txtPassword1.Enabled = en;
                btnNext.Enabled = en;
            }
            else
            {
                if (!ProvisionSettings.Default.AutoRouteLogin)
                {
                    // Under DriverLogin cboDriver stays disabled as frmLogin_Load set it, and the
                    // Logout button is toggled in its place.
                    if (!ProvisionSettings.Default.DriverLogin)
                    {
                        cboDriver.Enabled = en;
                    }
                    else
                    {
                        btnBack.Enabled = en;
                    }
                    txtPassword.Enabled = en;
                    cboTruck.Enabled = en;
                    cboTrailer.Enabled = en;
                    cboTrailer2.Enabled = en;
                    // With DriverSameAsRoute the route box stays disabled because it mirrors the
                    // driver.
                    if (!ProvisionSettings.Default.DriverSameAsRoute)
                    {
                        cboRoute.Enabled = en;
                    }
                }
                btnLogin.Enabled = en;
            }

            statusBar.Panels[0].Text = mess;
            if (logIt)
            {
                Global.log.Add(mess);
            }
            //
            // Start timer looking for return message
            //
            tmrMain.Enabled = !en;
        }
        /// <summary>
        /// Shorthand that updates the status without writing to the log.
        /// </summary>
        private void EnableText(String mess, bool en)
        {
            EnableText(mess, en, false);
        }
        ///////////////////////////////////////////////////////////////////
        // Check if Time Zone has changed
        ///////////////////////////////////////////////////////////////////
        private bool TimeZoneChanged()
        {
            // Compares the current zone with the three values Commission saved; for example saved
            // DaylightMinutes 60 against a current delta of 0 returns true, and btnNext_Click then
            // drops the commissioned state.
            TimeZone tz1 = System.TimeZone.CurrentTimeZone;
            System.Globalization.DaylightTime dt1 = tz1.GetDaylightChanges(DateTime.Today.Year);
            if (UserAppSettings.Default.StandardName != tz1.StandardName ||
               UserAppSettings.Default.DaylightName != tz1.DaylightName ||
               UserAppSettings.Default.DaylightMinutes != dt1.Delta.TotalMinutes)
            {
                return true;
            }
            return false;
        }
        ///////////////////////////////////////////////////////////////////
        // Routine to commission the handheld
        ///////////////////////////////////////////////////////////////////
        private void Commission()
        {
            // Builds the commissioning payload, stores the zone values that TimeZoneChanged later
            // checks, and sends the payload as a 'P' priority message.
            StringBuilder msg = new StringBuilder();
            string manufacturer;
            string model;
            string revision;
            string serialNumber;
            string subscriberId;
            // Of the values PhoneInfo.Get returns, only the serial number goes into the message.
            PhoneInfo.Get(out manufacturer, out model, out revision, out serialNumber, out subscriberId);
            // Fields are tab-separated in a fixed order: UTC time as yyyyMMddHHmmss, standard zone
            // name, daylight zone name, daylight offset in minutes, then the serial number. For
            // example: 20240105143000, zone name, daylight name, 60, serial number.
            msg.Append(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            msg.Append("\t");
            TimeZone tzi = System.TimeZone.CurrentTimeZone;
            msg.Append(tzi.StandardName);
            msg.Append("\t");
            System.Globalization.DaylightTime dt = tzi.GetDaylightChanges(DateTime.Today.Year);
            msg.Append(tzi.DaylightName);
            msg.Append("\t");
            msg.Append(dt.Delta.TotalMinutes);
            // Saving the zone here is what keeps TimeZoneChanged returning false until the zone
            // changes again.
            UserAppSettings.Default.StandardName = tzi.StandardName;
            UserAppSettings.Default.DaylightName = tzi.DaylightName;
            UserAppSettings.Default.DaylightMinutes = dt.Delta.TotalMinutes;
            UserAppSettings.Default.Save();
            msg.Append("\t");
            msg.Append(serialNumber);
            string ss = msg.ToString();
            // Byte 0 holds the block counter and the text follows from offset 1, so the array is
            // one byte longer than the string; a 60-character message gives 61 bytes.
            byte[] data = new byte[ss.Length + 1];
            FileUtil.StringToBytes(data, 1, ss.Length, ss);
            // The counter's current value goes into byte 0 and the counter then advances for the
            // next message.
            data[0] = Global.blkCountIP++;
            //
            // Send message
            //
            client.PriorityMessage('P', data);
            // Disabling the fields starts tmrMain; with Commissioned false, its ticks wait for
            // UserAppSettings.Default.Commissioned to become true.
            EnableText("Commissioning, please wait...", false);
        }
        ///////////////////////////////////////////////////////////////////
        // Routine to login
        ///////////////////////////////////////////////////////////////////
        private bool Login(string driver, string password, string truck, string route, string trailer, string trailer2)
        {
            // Lets pending UI events run before the command file and network work start.
            Application.DoEvents();
            //
            // Execute PreLogin settings from first screen
            //
            if (truck == "login")
            {
                // btnNext_Click passes the literal truck "login" for the first panel, so it runs
                // PreLogin.cmd; a login from the second panel runs PreLogin2.cmd.
                MyProcess.ExecuteCmdFile("PreLogin.cmd");
            }
            else
            {
                MyProcess.ExecuteCmdFile("PreLogin2.cmd");
            }
            // True means the login message went out and the caller keeps its button disabled while
            // tmrMain waits; false lets the caller re-enable it.
            bool rc = true;
            StringBuilder msg = new StringBuilder();
            // Seven tab-separated fields: driver, password, truck, route, assembly version,
            // trailer and trailer2; from the first panel route and trailers are empty strings.
            msg.Append(driver);
            msg.Append("\t");
            msg.Append(password);
            msg.Append("\t");
            msg.Append(truck);
            msg.Append("\t");
            msg.Append(route);
            msg.Append("\t");
            msg.Append(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            msg.Append("\t");
            msg.Append(trailer);
            msg.Append("\t");
            msg.Append(trailer2);
            string m = msg.ToString();
            // The text starts at offset 3, after the handheld bytes Global.HandHeldToBytes writes
            // from offset 0, so the array is three bytes longer than the text.
            byte[] data = new byte[3 + m.Length];
            Global.HandHeldToBytes(data, 0);
            FileUtil.StringToBytes(data, 3, m.Length, m);
            //
            // Try sending login message
            //
            FileUtil f = FileUtil.NewFileUtil(true);
            byte[] msg1;
            int rtype;
            // Only whether FileUtil yields a next record matters here; the record itself is
            // discarded and the file is closed.
            bool ret = f.NextRecord(out msg1, out rtype);
            f.Close();
            // While a record is still queued the login is held back: the connection manager is
            // dropped, the status says data is being sent, and the caller's button comes back for
            // a retry.
            if (ret)
            {
                client.DisconnectConnMgr();
                statusBar.Panels[0].Text = "Please wait. Sending data...";
                rc = false;
            }
            else if (client.PriorityMessage('L', data))
            {
                EnableText("Logging in, please wait...", false);
            }
            else
            {
                // A false return from PriorityMessage leaves the fields enabled and reports that
                // the last command is still being processed.
                statusBar.Panels[0].Text = "Processing last command...";
                rc = false;
            }
            return rc;
        }
        ///////////////////////////////////////////////////////////////////
        // Routine to delete outgoing messages
        ///////////////////////////////////////////////////////////////////
        private void MailCleanup(string driver)
        {
            // Called before DriverName is updated, so it compares against the previously stored
            // driver: a different driver removes every .txt file in the messages folder, and the
            // same driver removes only the old ones.
            string path = FileUtil.ApplicationPath() + "\\messages\\";
            if (driver != UserAppSettings.Default.DriverName)
            {
                // Driver did not login
                try
                {
                    // Errors while listing or deleting are swallowed, so a missing folder simply
                    // deletes nothing.
                    DirectoryInfo di = new DirectoryInfo(path);
                    FileInfo[] files = di.GetFiles("*.txt");
                    foreach (FileInfo file in files)
                    {
                        file.Delete();
                    }
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    TimeSpan sdiff;
                    DirectoryInfo di = new DirectoryInfo(path);
                    FileInfo[] files = di.GetFiles("*.txt");
                    foreach (FileInfo file in files)
                    {
                        try
                        {
                            // The 13 characters from index 3 must read yyMMdd_HHmmss; a shorter
                            // name or one that does not parse throws, and the inner catch skips
                            // that file.
                            string ds = file.Name.Substring(3, 13);
                            DateTime dt = DateTime.ParseExact(ds, "yyMMdd_HHmmss", null);
                            // ParseExact yields an unspecified kind, which ToLocalTime treats as
                            // UTC, so the name's stamp is read as UTC.
                            DateTime dt1 = dt.ToLocalTime();
                            sdiff = new TimeSpan(DateTime.Now.Ticks);
                            // Deletion needs strictly more than MessageDays: with MessageDays 7, a
                            // file 7.5 days old goes and one exactly 7 days old stays.
                            if (sdiff.Subtract(new TimeSpan(dt1.Ticks)).TotalDays > ProvisionSettings.Default.MessageDays)
                            {
                                file.Delete();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
        }
        ///////////////////////////////////////////////////////////////////
        // Button to refresh ot login route info
        ///////////////////////////////////////////////////////////////////
        private void RefreshRoute()
        {
            // Does nothing without AutoRouteLogin; clearing AutoRoute first lets RefreshRouteInfo
            // tell a fresh reply from the old value.
            if (ProvisionSettings.Default.AutoRouteLogin)
            {
                UserAppSettings.Default.AutoRoute = String.Empty;
                UserAppSettings.Default.Save();
                // Four bytes: handheld bytes from offset 0, then byte 3 set to 'Y' or 'N' from
                // RouteLoggedIn.
                byte[] data = new byte[4];
                Global.HandHeldToBytes(data, 0);
                if (UserAppSettings.Default.RouteLoggedIn)
                {
                    data[3] = (byte)'Y';
                }
                else
                {
                    data[3] = (byte)'N';
                }
                client.PriorityMessage('g', data);
                // The timer is started here without resetting tick, and RefreshRouteInfo stops it
                // again.
                tmrMain.Enabled = true;
            }
        }
        ///////////////////////////////////////////////////////////////////
        // Button to commission or login to the server
        ///////////////////////////////////////////////////////////////////
        private void btnLogin_Click(object sender, System.EventArgs e)
        {
            // Disabled at once so a second tap cannot send another request; the Refresh path
            // leaves it for RefreshRouteInfo to re-enable.
            btnLogin.Enabled = false;
            //
            // If it is commissioned, try to login else
            // commission the handheld
            //
            if (UserAppSettings.Default.Commissioned)
            {
                //
                // Check to see if it is a Refresh button
                //
                if (btnLogin.Text == "Refresh")
                {
                    // With AutoRouteLogin, EnableAutoLogin(false) relabels this button Refresh, so
                    // a tap then requests route data instead of logging in.
                    RefreshRoute();
                    return;
                }
                // With DriverLogin the driver was already sent from the first panel, so this fixed
                // text goes in its place.
                string driver = "sent";
                //
                // Check if first entry user is a manager
                //
                if (!ProvisionSettings.Default.DriverLogin)
                {
                    // Driver names are upper-cased and cut to 10 characters, so "abcdefghijkl"
                    // becomes "ABCDEFGHIJ".
                    driver = cboDriver.Text.ToUpper();
                    if (driver.Length > 10)
                    {
                        driver = driver.Substring(0, 10);
                    }
                    cboDriver.Text = driver;
                    // MailCleanup runs before DriverName is overwritten so it can still see
                    // whether the driver changed.
                    MailCleanup(cboDriver.Text);
                    if (UserAppSettings.Default.DriverName != cboDriver.Text)
                    {
                        UserAppSettings.Default.LoggedOut = true;
                    }
                    UserAppSettings.Default.DriverName = cboDriver.Text;
                    UserAppSettings.Default.Save();
                    if (ProvisionSettings.Default.DriverSameAsRoute)
                    {
                        cboRoute.Text = driver;
                    }
                }
                // After upper-casing, Global.MaxLength is applied with limit 25 for the route and
                // 10 for truck and trailers, and the route is stored trimmed.
                cboRoute.Text = Global.MaxLength(cboRoute.Text.ToUpper(), 25);
                cboTruck.Text = Global.MaxLength(cboTruck.Text.ToUpper(), 10);
                cboTrailer.Text = Global.MaxLength(cboTrailer.Text.ToUpper(), 10);
                cboTrailer2.Text = Global.MaxLength(cboTrailer2.Text.ToUpper(), 10);
                UserAppSettings.Default.RouteNumber = cboRoute.Text.Trim();
                // A truck change resets Global.LastOdometer and marks the previous session logged
                // out.
                if (cboTruck.Text != UserAppSettings.Default.TruckNumber)
                {
                    Global.LastOdometer = 0;
                    UserAppSettings.Default.LoggedOut = true;
                }
                UserAppSettings.Default.TruckNumber = cboTruck.Text;
                UserAppSettings.Default.TrailerNumber = cboTrailer.Text;
                UserAppSettings.Default.TrailerNumber2 = cboTrailer2.Text;
                // LastError is cleared before sending so tmrMain reacts only to the server's
                // answer to this request.
                UserAppSettings.Default.LastError = 0;
                UserAppSettings.Default.Save();
                // Login returns true when the message was queued, so the button stays disabled
                // while tmrMain waits.
                btnLogin.Enabled = !Login(driver, txtPassword.Text,
                                         cboTruck.Text, cboRoute.Text, cboTrailer.Text, cboTrailer2.Text);
                return;
            }
            // When not commissioned, commissioning needs a primary port above zero; otherwise the
            // user is asked to configure it and the button comes back.
            if (ProvisionSettings.Default.PrimaryPortNumber > 0)
            {
                Commission();
                return;
            }
            MessageBox.Show("Please configure data port", "Data Port Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1);
            btnLogin.Enabled = true;
        }
        ///////////////////////////////////////////////////////////////////
        // Callback method to refresh route info from server
        ///////////////////////////////////////////////////////////////////
        public void RefreshRouteInfo(Object sender, EventArgs args)
        {
            //
            // Stop timer
            //
            tmrMain.Enabled = false;
            // An empty AutoRoute means no new route arrived since RefreshRoute cleared it, and
            // then only the button is re-enabled.
            if (UserAppSettings.Default.AutoRoute != String.Empty)
            {
                if (ProvisionSettings.Default.AutoRouteLogin)
                {
                    cboRoute.Text = UserAppSettings.Default.AutoRoute;
                    cboTruck.Text = UserAppSettings.Default.AutoTruck;
                    cboTrailer.Text = UserAppSettings.Default.AutoTrailer;
                    cboTrailer2.Text = UserAppSettings.Default.AutoTrailer2;
                    // Clearing AutoRoute again makes the next refresh wait for a new value.
                    UserAppSettings.Default.AutoRoute = String.Empty;
                    UserAppSettings.Default.Save();
                    // Auto login is switched back on only when truck and trailer both came back
                    // non-empty, which relabels the button Login.
                    if (UserAppSettings.Default.AutoTruck != String.Empty &&
                       UserAppSettings.Default.AutoTrailer != String.Empty)
                    {
                        EnableAutoLogin(true);
                    }
                }
            }
            btnLogin.Enabled = true;
        }
        ///////////////////////////////////////////////////////////////////
        // Routine to timout logon attempt
        ///////////////////////////////////////////////////////////////////

        private void tmrMain_Tick(object sender, System.EventArgs e)
        {
            // The in-memory Commissioned flag picks what this tick waits for: a login result, or
            // the persisted Commissioned flag after Commission().
            if (Commissioned)
            {
                //
                // Wait until the driver is actually logged on, but check
                // for a timeout
                //
                if (UserAppSettings.Default.LoggedIn || 
                    UserAppSettings.Default.DriverLoggedIn)
                {
                    // With SaveLoginResources, values that logged in successfully are added to the
                    // stored pick lists if not already present, and frmLogin_Load reads them back
                    // into the combo boxes.
                    if (ProvisionSettings.Default.SaveLoginResources)
                    {
                        //
                        // Save driver and routes
                        //
                        if (pnlFirst.Visible)
                        {
                            if (!UserAppSettings.Default.Drivers.ValueExists(cboDriver1.Text))
                            {
                                UserAppSettings.Default.Drivers.SetListValue(cboDriver1.Text);
                            }
                        }
                        else
                        {
                            if (!ProvisionSettings.Default.DriverLogin)
                            {
                                if (!UserAppSettings.Default.Drivers.ValueExists(cboDriver.Text))
                                {
                                    UserAppSettings.Default.Drivers.SetListValue(cboDriver.Text);
                                }
                            }
                            if (!UserAppSettings.Default.Trucks.ValueExists(cboTruck.Text))
                            {
                                UserAppSettings.Default.Trucks.SetListValue(cboTruck.Text);
                            }
                            if (!UserAppSettings.Default.Trailers.ValueExists(cboTrailer.Text))
                            {
                                UserAppSettings.Default.Trailers.SetListValue(cboTrailer.Text);
                            }
                            if (!UserAppSettings.Default.Trailers.ValueExists(cboTrailer2.Text))
                            {
                                UserAppSettings.Default.Trailers.SetListValue(cboTrailer2.Text);
                            }
                            if (!UserAppSettings.Default.Routes.ValueExists(cboRoute.Text))
                            {
                                UserAppSettings.Default.Routes.SetListValue(cboRoute.Text);
                            }
                        }
                    }
                    //
                    // Stop the timer and login
                    //
                    tmrMain.Enabled = false;
                    // A first-panel success only logs the driver in: the form moves to the second
                    // panel, clears DriverLoggedIn so a later tick does not take it as success
                    // again, and asks for route data.
                    if (pnlFirst.Visible)
                    {
                        pnlFirst.Visible = false;
                        pnlSecond.Visible = true;
                        UserAppSettings.Default.DriverLoggedIn = false;
                        UserAppSettings.Default.Save();
                        RefreshRoute();
                        Global.log.Add("Driver Log In");
                        return;
                    }

                    DateTime lastlogin = UserAppSettings.Default.LoginDate;
                    string lastrt = UserAppSettings.Default.LastRoute;
                    // A first login of the day or a route different from the last one sets
                    // RealStopFlag; the same route logged in yesterday still sets it.
                    if (lastlogin < DateTime.Today || lastrt != cboRoute.Text)
                    {
                        Global.log.Add("Login real stop flag set");
                        Global._unplan.RealStopFlag = true;  // re-estimate the miles and time at the real stops
                    }
                    UserAppSettings.Default.LastRoute = cboRoute.Text;
                    UserAppSettings.Default.Save();

                    Global.log.Add("Main Log In");
                    MyProcess.ExecuteCmdFile("PostLogin.cmd");
                    // Setting DialogResult to OK closes this modal form and returns OK to its
                    // caller.
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                int rtn;
                // A non-zero LastError is the server's rejection code; codes 1 to 5 re-enable the
                // fields with a logged message, and any other code shows Unknown error without
                // logging.
                if ((rtn = UserAppSettings.Default.LastError) != 0)
                {
                    switch (rtn)
                    {
                        case 1:
                            EnableText("Handheld ID error, cannot login", true, true);
                            //
                            // Clear commission flag, show commissioning dialog
                            //
                            UserAppSettings.Default.Commissioned = false;
                            UserAppSettings.Default.Save();
                            Commissioned = false;
                            Commission();
                            return;
                        case 2:
                            EnableText("Invalid truck, please re-enter", true, true);
                            cboTruck.Focus();
                            break;
                        case 3:
                            EnableText("Invalid password, please re-enter", true, true);
                            Global.log.Add("Invalid Password on Login");
                            if (pnlFirst.Visible)
                            {
                                txtPassword1.Text = String.Empty;
                                txtPassword1.Focus();
                            }
                            else
                            {
                                txtPassword.Text = String.Empty;
                                txtPassword.Focus();
                            }
                            break;
                        case 4:
                            EnableText("Invalid driver, please re-enter", true, true);
                            Global.log.Add("Invalid Driver on Login");
                            if (pnlFirst.Visible)
                            {
                                cboDriver1.Focus();
                            }
                            else
                            {
                                cboDriver.Focus();
                            }
                            break;
                        case 5:
                            EnableText("No route data, please re-enter", true, true);
                            cboRoute.Focus();
                            break;
                        default:
                            EnableText("Unknown error", true);
                            break;
                    }
                    return;
                }
                //
                // Timeout if message did not come back
                //
                if (++tick > 25)
                {
                    // After 26 ticks with no reply, about 26 seconds, the fields come back and the
                    // connection manager is dropped.
                    EnableText("Failed communicating to server", true, true);
                    client.DisconnectConnMgr();
                    return;
                }
            }
            else
            {
                // Commissioning finished: EnableText re-enables the fields and stops the timer,
                // and the flag flip makes the next attempt send a login.
                if (UserAppSettings.Default.Commissioned)
                {
                    EnableText("Commissioning completed...", true);
                    Commissioned = true;
                    return;
                }
                //
                // Timeout if message did not come back
                //
                if (++tick > 25)
                {
                    EnableText("Failed communicating to server", true, true);
                    client.DisconnectConnMgr();
                }
            }
        }

        ///////////////////////////////////////////////////////////////////
        // Startup routine
        ///////////////////////////////////////////////////////////////////
        private void frmLogin_Load(object sender, System.EventArgs e)
        {
            pictureBox.Image = Global.LoadImage("alderex_logo.png");
            //
            // Set window heading to version number
            //
            this.Text = "Login v" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The route box is locked when it mirrors the driver.
            if (ProvisionSettings.Default.DriverSameAsRoute)
            {
                cboRoute.Enabled = false;
            }
            //
            // Display either the first driver entry or second depending on the settings
            //
            if (ProvisionSettings.Default.DriverLogin)
            {
                // DriverLogin starts on the first panel and shows Logout; cboDriver stays disabled
                // because the driver comes from cboDriver1.
                pnlFirst.Visible = true;
                pnlSecond.Visible = false;
                btnBack.Visible = true;
                cboDriver.Enabled = false;
                if (ProvisionSettings.Default.SaveLoginResources)
                {
                    UserAppSettings.Default.Drivers.GetList(cboDriver1.Items);
                    cboDriver1.Text = UserAppSettings.Default.DriverName;
                }
            }
            else
            {
                pnlFirst.Visible = false;
                pnlSecond.Visible = true;
                btnBack.Visible = false;
                if (ProvisionSettings.Default.SaveLoginResources)
                {
                    UserAppSettings.Default.Drivers.GetList(cboDriver.Items);
                    cboDriver.Text = UserAppSettings.Default.DriverName;
                }
                cboDriver.Enabled = true;
            }
            // Both panels' inputs are enabled here except cboDriver and cboRoute, whose state
            // depends on the settings above.
            cboDriver1.Enabled = true;
            txtPassword1.Enabled = true;
            btnNext.Enabled = true;
            txtPassword.Enabled = true;
            cboTruck.Enabled = true;
            cboTrailer.Enabled = true;
            cboTrailer2.Enabled = true;
            btnLogin.Enabled = true;
            btnBack.Enabled = true;
            if (!ProvisionSettings.Default.DriverSameAsRoute)
            {
                cboRoute.Enabled = true;
            }
            statusBar.Panels[0].Text = string.Empty;
            // Loads the stored pick lists and last used values; both trailer boxes share the
            // Trailers list.
            if (ProvisionSettings.Default.SaveLoginResources)
            {
                UserAppSettings.Default.Routes.GetList(cboRoute.Items);
                cboRoute.Text = UserAppSettings.Default.RouteNumber;
                UserAppSettings.Default.Trucks.GetList(cboTruck.Items);
                cboTruck.Text = UserAppSettings.Default.TruckNumber;
                UserAppSettings.Default.Trailers.GetList(cboTrailer.Items);
                cboTrailer.Text = UserAppSettings.Default.TrailerNumber;
                UserAppSettings.Default.Trailers.GetList(cboTrailer2.Items);
                cboTrailer2.Text = UserAppSettings.Default.TrailerNumber2;
            }

            bc.InitReader(new BarcodeReadEventHandler(this.BarcodeRead));
            // The in-memory flag is synced here, replacing the field's initial true.
            Commissioned = UserAppSettings.Default.Commissioned;
        }
        ///////////////////////////////////////////////////////////////////
        // Catch options and recommission selections from pop-up
        ///////////////////////////////////////////////////////////////////
        private void menuReCommission_Click(object sender, System.EventArgs e)
        {
            Commissioned = false;
        }

        private void menuOptions_Click(object sender, System.EventArgs e)
        {
            string pass;
            // The password is read from whichever panel is visible, and that box is cleared
            // whether or not it matches.
            if (pnlFirst.Visible)
            {
                //
                // Use password on first screen
                //
                pass = txtPassword1.Text;
                txtPassword1.Text = String.Empty;
            }
            else
            {
                //
                // Use password on next screen
                //
                pass = txtPassword.Text;
                txtPassword.Text = String.Empty;
            }
            // The comparison is case-insensitive because both sides are lower-cased.
            if (pass.ToLower() == ProvisionSettings.Default.OptionsPassword.ToLower())
            {
                // The same frmoptions instance is shown modally on every match.
                frmoptions.ShowDialog();
            }
            else
            {
                MessageBox.Show("Invalid password.  Please re-enter.", "Password Error");
            }
        }

        private void menuExit_Click(object sender, System.EventArgs e)
        {
            // Cancel closes the modal form and returns Cancel to its caller.
            this.DialogResult = DialogResult.Cancel;
        }
        ///////////////////////////////////////////////////////////////////
        // Startup barcode reader
        ///////////////////////////////////////////////////////////////////
        private void frmLogin_Activated(object sender, System.EventArgs e)
        {
            bc.StartRead(new BarcodeReadEventHandler(this.BarcodeRead));
        }
        ///////////////////////////////////////////////////////////////////
        // Turn off barcode reader when form is closed
        ///////////////////////////////////////////////////////////////////
        private void frmLogin_Deactivate(object sender, System.EventArgs e)
        {
            bc.StopRead();
        }

        private void frmLogin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bc.ShutDown();
        }

        private void menuReCommission_Click_1(object sender, System.EventArgs e)
        {
            // Wired to the ReCommission menu item; clearing both the persisted and in-memory flags
            // makes the next Next or Login tap commission, given a configured port.
            UserAppSettings.Default.Commissioned = false;
            UserAppSettings.Default.Save();
            Commissioned = false;
        }

        private void EnableAutoLogin(bool en)
        {
            // False clears and disables route, truck and trailers and, under AutoRouteLogin,
            // relabels the buttons Refresh and Logout; true only restores the Login label under
            // AutoRouteLogin and leaves the fields as they are.
            if (!en)
            {
                cboRoute.Text = String.Empty;
                cboTrailer.Text = String.Empty;
                cboTrailer2.Text = String.Empty;
                cboTruck.Text = String.Empty;
                if (ProvisionSettings.Default.AutoRouteLogin)
                {
                    btnLogin.Text = "Refresh";
                    btnBack.Text = "Logout";
                }
                cboRoute.Enabled = en;
                cboTrailer.Enabled = en;
                cboTrailer2.Enabled = en;
                cboTruck.Enabled = en;
                return;
            }
            if (ProvisionSettings.Default.AutoRouteLogin)
            {
                btnLogin.Text = "Login";
            }
        }

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            btnNext.Enabled = false;
            // A time zone change since commissioning clears both flags here, so the Commissioned
            // check below falls through to the commission path.
            if (TimeZoneChanged())
            {
                Commissioned = false;
                UserAppSettings.Default.Commissioned = false;
                UserAppSettings.Default.Save();
                Global.log.Add("Time zone change has been detected");
            }
            if (Commissioned)
            {
                // Same 10-character upper-case rule as btnLogin_Click; the value is copied to
                // cboDriver so the second panel shows the same driver.
                string driver = cboDriver1.Text.ToUpper();
                if (driver.Length > 10)
                {
                    driver = driver.Substring(0, 10);
                }
                cboDriver.Text = driver;
                cboDriver1.Text = driver;
                MailCleanup(cboDriver1.Text);
                if (UserAppSettings.Default.DriverName != cboDriver1.Text)
                {
                    UserAppSettings.Default.LoggedOut = true;
                }
                UserAppSettings.Default.DriverName = cboDriver1.Text;
                if (ProvisionSettings.Default.DriverSameAsRoute)
                {
                    cboRoute.Text = driver;
                }
                UserAppSettings.Default.LastError = 0;
                UserAppSettings.Default.Save();
                // With AutoRouteLogin the second panel's fields are cleared and locked, and its
                // Login button becomes Refresh, before the driver login is sent.
                if (ProvisionSettings.Default.AutoRouteLogin)
                {
                    EnableAutoLogin(false);
                }
                // The literal truck "login" makes Login run PreLogin.cmd; route and trailers are
                // sent empty.
                btnNext.Enabled = !Login(driver, txtPassword1.Text, "login", String.Empty, String.Empty, String.Empty);
                return;
            }
            if (ProvisionSettings.Default.PrimaryPortNumber > 0)
            {
                Commission();
                return;
            }
            MessageBox.Show("Please configure data port", "Data Port Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1);
            btnNext.Enabled = true;
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            // Writes a logoff record through FileUtil instead of a priority message: handheld
            // bytes from offset 0, 'Y' at byte 3 and the text from byte 4, which makes 18 bytes
            // for this 14-character message.
            string mess = "Manual Log off";
            byte[] data = new byte[4 + mess.Length];
            Global.HandHeldToBytes(data, 0);
            FileUtil fu = FileUtil.NewFileUtil(true);
            data[3] = (byte)'Y';
            FileUtil.StringToBytes(data, 4, mess.Length, mess);
            fu.Add('l', 11, data);
            fu.Close();
            // With RouteLoggedIn false, the next RefreshRoute sends 'N' in byte 3.
            UserAppSettings.Default.RouteLoggedIn = false;
            UserAppSettings.Default.LoggedOut = true;
            UserAppSettings.Default.Save();
            Global.log.Add("Manual Log off");
            // Returns to the first panel; EnableText enables its fields, clears the status and
            // stops tmrMain.
            pnlFirst.Visible = true;
            pnlSecond.Visible = false;
            EnableText(String.Empty, true);
        }
        ///////////////////////////////////////////////////////////////////
        // Cleanup timer when the form comes up, speeds up loading of the
        // login form.
        ///////////////////////////////////////////////////////////////////
        private void tmrCleanup_Tick(object sender, System.EventArgs e)
        {
            // Turning the timer off first makes this a single run per enable.
            tmrCleanup.Enabled = false;
            if (ProvisionSettings.Default.DeleteOnLogin)
            {
                // Both login panels are hidden behind the cleanup panel while it runs, and their
                // earlier visibility is restored afterwards.
                pnlCleanup.Visible = true;
                bool fs = pnlFirst.Visible;
                bool ss = pnlSecond.Visible;
                pnlFirst.Visible = false;
                pnlSecond.Visible = false;
                bool deleted = false;
                string sql = "SELECT id, complete, summary_flag, comp_date, sched_arr, stop_type FROM stops";
                SqlStmt sel = new SqlStmt();
                sel.Execute(sql);
                while (sel.Read())
                {
                    int id = sel.fetchInt("id");
                    bool complete = sel.fetchBool("complete");
                    // With DriverSummary a stop also needs summary_flag set to count as complete.
                    if (ProvisionSettings.Default.DriverSummary)
                    {
                        if (!sel.fetchBool("summary_flag"))
                        {
                            complete = false;
                        }
                    }
                    //
                    // Check deletion criteria
                    //
                    if (!complete)
                    {
                        // An incomplete stop is aged by comp_date when present, else sched_arr, by
                        // date only; with DeleteDays 3, a date three days before today gives days
                        // 3 and the stop is deleted, while two days keeps it.
                        DateTime d1 = sel.fetchDateTime("sched_arr");
                        if (!sel.IsDBNull("comp_date"))
                        {
                            d1 = sel.fetchDateTime("comp_date");
                        }
                        d1 = d1.Date;
                        TimeSpan ts = new TimeSpan(d1.Ticks);
                        double days = (new TimeSpan(DateTime.Today.Ticks)).Subtract(ts).TotalDays;
                        complete = (int)days >= ProvisionSettings.Default.DeleteDays;
                    }
                    if (complete)
                    {
                        Global.DeleteStopUsingId(id);
                        deleted = true;
                    }
                }
                sel.Close();
                //
                // Compress if records where deleted
                //
                if (deleted)
                {
                    // Shrink runs only after a deletion; the engine is disposed in finally, and
                    // any failure, including creating the engine, is logged instead of thrown.
                    try
                    {
                        SqlCeEngine en = new SqlCeEngine(DbFunc.ConnectString);
                        try
                        {
                            en.Shrink();
                        }
                        finally
                        {
                            en.Dispose();
                        }
                    }
                    catch (Exception exc)
                    {
                        Global.log.Add("Database compression error. Unable to load SQL Engine: {0}", exc.Message);
                    }
                }
                pnlFirst.Visible = fs;
                pnlSecond.Visible = ss;
                pnlCleanup.Visible = false;
            }
        }

        private void cboDriver_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // Shared by every combo box on both panels; each key press is passed to
            // Global.AutoUpper.
            Global.AutoUpper(e);
        }
    }
}
