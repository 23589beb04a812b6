/*
 * Shows the main menu as a modal dialog and reports the driver's choice through DialogResult: OK
 * when Manifest or the status bar is tapped, Cancel after a confirmed log out. Every other button
 * opens its own modal dialog and then returns to the menu, with Settings and GPS Setup first gated
 * by the setup password. The public _frmMain field is shared state that the caller must assign
 * before GPS Setup, Unplanned or the exit routine run, since they read its GPS handler and client.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;

namespace SolneLor
{
    public partial class frmMenu : Form
    {
        public frmMenu()
        {
            InitializeComponent();

            // The panels can only be added after InitializeComponent has created stsBar; the left
            // panel is 150 wide, the right one 100, and both start with empty text.
            OpenNETCF.Windows.Forms.StatusBarPanel sbp1 = new OpenNETCF.Windows.Forms.StatusBarPanel();
            stsBar.Panels.Add(sbp1);
            sbp1.Width = 150;
            sbp1.Text = string.Empty;
            
            OpenNETCF.Windows.Forms.StatusBarPanel sbp2 = new OpenNETCF.Windows.Forms.StatusBarPanel();
            stsBar.Panels.Add(sbp2);
            sbp2.Width = 100;
            sbp2.Text = string.Empty;
        }

        private void btnLogOut_Click(object sender, EventArgs e)
        {
            // Answering Yes sets DialogResult to Cancel, which closes the modal menu; No leaves it
            // open. Yes is the default button.
            if (MessageBox.Show("Are you sure you want to log off?","Log Out",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1)==DialogResult.Yes) DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Public so the owner can set it; a null value makes GPS Setup, Unplanned and exit throw
        /// when they dereference it.
        /// </summary>
        public FrmMain _frmMain;

        private void frmMenu_Load(object sender, EventArgs e)
        {
            pictureBox.Image = NorleRio.Global.LoadImage("alderex_logo.png"); 
            Text = "Main Menu v" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void frmMenu_Closed(object sender, EventArgs e)
        {
            
        }

        
        private void mainTimer_Tick(object sender, EventArgs e)
        {
          
        }

        private void btnAHReject_Click(object sender, EventArgs e)
        {

        }

        private void btnAHAccept_Click(object sender, EventArgs e)
        {
           

           
        }

        private void btnManifest_Click_1(object sender, EventArgs e)
        {
            // Closes the menu with OK, the same result a status bar tap gives, so the caller
            // cannot tell the two apart.
            DialogResult = DialogResult.OK;
        }

        private void btnGPSSetup_Click(object sender, EventArgs e)
        {
            using (frmPass f = new frmPass())
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // The password check is case-insensitive because both sides are lowercased
                    // before comparing. It only happens after the password dialog returns OK, so
                    // cancelling skips it.
                    if (f.txtPass.Text.ToLower()==NorleRio.ProvisionSettings.Default.SetupPassword.ToLower())
                    {
                        using(frmGPSSetup f1 = new frmGPSSetup())
                        {
                            // The handler is handed to the setup form, switched to Idle and its
                            // events are routed to that form before the dialog opens, so discovery
                            // results reach it while it is shown.
                            f1.handler = _frmMain.gpsHandler;
                            f1.client = _frmMain._client;
                            _frmMain.gpsHandler.ParentForm = f1;
                            _frmMain.gpsHandler.GPSStatus = GPSHandler.StatusFlags.Idle;
                            NorleRio.Global.GPSCheck = 3;
                            _frmMain.gpsHandler.DiscoveryComplete +=new DiscoveryEventHandler(f1.handler_DiscoveryComplete);
                            _frmMain.gpsHandler.DiscoveryError +=new DiscoveryErrorHandler(f1.handler_DiscoveryError);
                            f1.ShowDialog();
                            // Afterwards the handler connects again (to the device chosen, if any) and
                            // its parent is cleared, undoing the Idle state set before the dialog opened.
                            _frmMain.gpsHandler.ParentForm = null;
                            // Removing a freshly built delegate works because C# delegates with
                            // the same target and method compare equal, so this detaches the
                            // handler added above.
                            _frmMain.gpsHandler.DiscoveryComplete -= new DiscoveryEventHandler(f1.handler_DiscoveryComplete);
                            _frmMain.gpsHandler.DiscoveryError -=new DiscoveryErrorHandler(f1.handler_DiscoveryError);
                            _frmMain.gpsHandler.GPSStatus = GPSHandler.StatusFlags.Connect;
                        }
                    }
                }
            }
           
           
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // The log off is sent first; the optional inspection and summary dialogs follow, and
            // the GPS handler is closed only after the summary, which is given that handler.
            _frmMain.SendLogOff("Manual Exit of software"); 
           
            // The post-trip inspection appears only when its setting is non-empty, and runs with
            // PreTrip false.
            if (NorleRio.ProvisionSettings.Default.PostTripInspection != string.Empty)
            {
                using (frmTripInspection f=new frmTripInspection())
                {
                    f.PreTrip = false;
                    f.ShowDialog();
                }
            }

            if (NorleRio.ProvisionSettings.Default.DriverSummary)
            {
                using (frmSummary f =new frmSummary())
                {
                    f.gpsHandler = _frmMain.gpsHandler;
                    f.ShowDialog();
                }
            }

            _frmMain.gpsHandler.Close(true);
            NorleRio.Global.log.Add("Application exit");
            Application.Exit();
        }

        private void btnUnplanDelay_Click(object sender, EventArgs e)
        {
            using (frmUnplanned f = new frmUnplanned())
            {
                f.frmMain = _frmMain;
                // Stamps the stop with the current 24-hour time, e.g. 14:05:09.
                f.lblStopTimed.Text = DateTime.Now.ToString("HH:mm:ss");
                f.ShowDialog();
                // Only an OK result raises the real-stop flag; cancelling the dialog leaves it
                // unchanged.
                if (f.DialogResult == DialogResult.OK)
                {
                    NorleRio.Global.log.Add("Driver initiated Unplan stop");
                    NorleRio.Global._unplan.RealStopFlag = true;                    
                }
            }
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            using (frmPass f = new frmPass())
            {
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // Same case-insensitive password check as GPS Setup; a wrong password silently
                    // returns to the menu.
                    if (f.txtPass.Text.ToLower() == NorleRio.ProvisionSettings.Default.SetupPassword.ToLower())
                    {
                        using (frmOptions f1 = new frmOptions())
                        {
                            f1.ShowDialog();
                        }
                    }
                }
            }
        }

        private void btnMessages_Click(object sender, EventArgs e)
        {
            using (frmMail f = new frmMail())
            {
                f.ShowDialog();
            }
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            MessageBox.Show("SolneLor - Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString()+"\nC# Delivery System", "About");
        }

        private void frmMenu_Closing(object sender, CancelEventArgs e)
        {
          
        }

        private void stsBar_Click(object sender, EventArgs e)
        {
            // A tap on the status bar closes the menu with OK, like Manifest.
            DialogResult = DialogResult.OK;
        }

        private void frmMenu_Deactivate(object sender, EventArgs e)
        {

        }
    }
}
