/*
 * Runs a dialog that finds nearby Bluetooth devices, lets the user pick one, and sends that
 * device's address with the truck number to the server. The Discover button only sets the status
 * flag on the shared GPSHandler. The device list is filled later by handler_DiscoveryComplete, and
 * handler_DiscoveryError reports a failure instead; both put the status back to Idle and re-enable
 * Discover. Picking a list entry enables Send, and Send clears that state again once the message
 * is queued. The public handler and client fields must be assigned before Discover or Send is
 * clicked, because both are used without a null check.
 */
namespace SolneLor
{
    using Franson.BlueTools;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using NorleRio;

    public class frmGPSSetup : Form
    {
        /// <summary>
        /// Set by the code that opens the form; discovery, the completion callbacks and Send all
        /// read or change its status and address.
        /// </summary>
        public GPSHandler handler;
        public Client client;
        private IContainer components = null;
        private System.Windows.Forms.Button btnDiscover;
        private System.Windows.Forms.Label lblSelected;
        private System.Windows.Forms.TextBox txtSelected;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ListBox deviceList;
        private System.Windows.Forms.Label lStatus;

        public frmGPSSetup()
        {
            this.InitializeComponent();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Send stays enabled only while a picked device has not been sent, so it also serves
            // as the "unsent selection" flag checked here.
            if (this.btnSend.Enabled)
            {
                if (MessageBox.Show("You have not sent the selected device to the server. Exit anyways?", "Error!", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    this.deviceList.Items.Clear();
                    // Setting DialogResult on a modally shown form closes it, so the form stays
                    // open only when the user answers No.
                    base.DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                this.deviceList.Items.Clear();
                base.DialogResult = DialogResult.Cancel;
            }
        }

        private void btnDiscover_Click(object sender, EventArgs e)
        {
            this.btnDiscover.Enabled = false;
            this.lStatus.Text = "Discovering devices...";
            // The list is not filled here; results arrive through handler_DiscoveryComplete or
            // handler_DiscoveryError, which re-enable the Discover button disabled above.
            Global.GPSCheck = 2;
            this.handler.GPSStatus = GPSHandler.StatusFlags.Discovery;
        }

        public void handler_DiscoveryComplete(object sender, Device[] devices)
        {
            this.handler.GPSStatus = GPSHandler.StatusFlags.Idle;
            this.deviceList.Items.Clear();
            // The device chosen before is gone with the list, so there is nothing to send.
            this.btnSend.Enabled = false;
            foreach (Device device in devices)
            {
                // Each Bluetooth device is wrapped so the list shows its Name (through ToString),
                // while its converted address stays with the entry for Send.
                this.deviceList.Items.Add(new TrackerDevice(device));
            }
            this.lStatus.Text = "Click on a Device!";
            this.btnDiscover.Enabled = true;
        }

        public void handler_DiscoveryError(object sender, string message)
        {
            this.handler.GPSStatus = GPSHandler.StatusFlags.Idle;
            this.lStatus.Text = "Error:" + message;
            this.btnDiscover.Enabled = true;
        }
        private void deviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the selection is cleared, for example by Items.Clear, and
            // then Send must stay as it is.
            if (this.deviceList.SelectedItem != null)
            {
                this.txtSelected.Text = ((TrackerDevice)this.deviceList.SelectedItem).Name;
                this.btnSend.Enabled = true;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Send is enabled only after an entry is picked, so SelectedItem is expected to be set
            // here.
            TrackerDevice device = (TrackerDevice)this.deviceList.SelectedItem;
            this.handler.SetAddress(device.Address);
            string str = device.Address + UserAppSettings.Default.TruckNumber;
            // The first three bytes are filled by HandHeldToBytes at offset 0, and the address
            // plus truck number follow from offset 3; a 15-character string gives an 18-byte
            // buffer.
            byte[] data = new byte[3 + str.Length];
            Global.HandHeldToBytes(data, 0);
            FileUtil.StringToBytes(data, 3, str.Length, str);
            client.PriorityMessage('X', data);
            MessageBox.Show("GPS Device " + this.txtSelected.Text + " has been set for vehicle " + UserAppSettings.Default.TruckNumber);
            // Disabling Send marks the selection as sent, so Exit closes without asking.
            this.btnSend.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnDiscover = new System.Windows.Forms.Button();
            this.lblSelected = new System.Windows.Forms.Label();
            this.txtSelected = new System.Windows.Forms.TextBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.deviceList = new System.Windows.Forms.ListBox();
            this.lStatus = new System.Windows.Forms.Label();
            base.SuspendLayout();
            this.btnDiscover.Location = new System.Drawing.Point(8, 8);
            this.btnDiscover.Name = "btnDiscover";
            this.btnDiscover.Size = new System.Drawing.Size(140, 20);
            this.btnDiscover.TabIndex = 0;
            this.btnDiscover.Text = "Discover Devices";
            this.btnDiscover.Click += new System.EventHandler(this.btnDiscover_Click);
            this.lblSelected.Location = new System.Drawing.Point(12, 184);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(100, 20);
            this.lblSelected.Text = "Selected Device";
            this.txtSelected.Font = new System.Drawing.Font("Tahoma", 8f, FontStyle.Regular);
            this.txtSelected.Location = new System.Drawing.Point(12, 204);
            this.txtSelected.Name = "txtSelected";
            this.txtSelected.ReadOnly = true;
            this.txtSelected.Size = new System.Drawing.Size(160, 19);
            this.txtSelected.TabIndex = 3;
            this.btnSend.Enabled = false;
            this.btnSend.Location = new System.Drawing.Point(176, 204);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(52, 24);
            this.btnSend.TabIndex = 4;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            this.btnExit.Location = new System.Drawing.Point(176, 240);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(52, 20);
            this.btnExit.TabIndex = 5;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.deviceList.Location = new System.Drawing.Point(8, 32);
            this.deviceList.Name = "deviceList";
            this.deviceList.Size = new System.Drawing.Size(212, 128);
            this.deviceList.TabIndex = 7;
            this.deviceList.SelectedIndexChanged += new System.EventHandler(this.deviceList_SelectedIndexChanged);
            this.lStatus.Location = new System.Drawing.Point(8, 164);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(224, 20);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.lStatus);
            this.Controls.Add(this.deviceList);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.txtSelected);
            this.Controls.Add(this.lblSelected);
            this.Controls.Add(this.btnDiscover);
            this.MinimizeBox = false;
            this.Name = "frmGPSSetup";
            this.Text = "Bluetooth Setup";
            base.ResumeLayout(false);
        }
    }
    /// <summary>
    /// Copies a device's name and its ASCII address once, when the object is created, so later list
    /// use does not touch the Bluetooth object.
    /// </summary>
    public class TrackerDevice
    {
        public string Name;
        public string Address;

        public TrackerDevice(Device device)
        {
            this.Name = device.Name;
            this.Address = Global.GetAsciiBTAddress(device);
        }

        /// <summary>
        /// The ListBox shows items through ToString, so this decides the text of each entry.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
