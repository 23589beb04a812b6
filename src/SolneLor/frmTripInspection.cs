using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Resources;
using NorleRio;

namespace SolneLor
{
    public partial class frmTripInspection : Form
    {
        // this is set to true if we are doing a pre-trip inpection
        public bool PreTrip;
        int checkBoxCount;
        SignatureControl _signature;

        public frmTripInspection()
        {
            InitializeComponent();

            // The signature control takes the position and size of the hidden placeholder panel,
            // so moving that panel in the designer moves the signature area.
            _signature = new NorleRio.SignatureControl(false, false);
            _signature.Location = areaSignature.Location;
            _signature.Size = areaSignature.Size;
            this.Controls.Add(_signature);
        }   // frmTripInspection

        private void pnlBorder_Paint(object sender, PaintEventArgs e)
        {
            // Draw the border around the group of check boxes
            Graphics g = e.Graphics;
            Rectangle r = ((Panel)sender).ClientRectangle;
            Pen p = new Pen(Color.Black);
            // One pixel is taken off the width and height so the right and bottom edges fall
            // inside the client area.
            g.DrawRectangle(p, new Rectangle(r.Left, r.Top, r.Right - 1, r.Bottom - 1));
            p.Dispose();
        }

        private void frmTripInspection_Load(object sender, EventArgs e)
        {
            Text = PreTrip ? "SolneLor Pre-Trip" : "SolneLor Post-Trip";

            // Initialize the form's fields
            lblDriver.Text = "DRIVER: " + UserAppSettings.Default.DriverName;
            lblTruck.Text = "TRUCK: " + UserAppSettings.Default.TruckNumber;
            lblTrailer.Text = "TRAILER: " + UserAppSettings.Default.TrailerNumber;
            _signature.Clear();
            txtRemarks.Text = String.Empty;

            // Build the questions
            SqlStmt q = new SqlStmt();
            string table = PreTrip ? "pretrip" : "posttrip";
            // Questions are laid out in ndx order, and the report sends them in that same order.
            q.Execute("SELECT * FROM {0} ORDER BY ndx", table);

            int top = 5;
            checkBoxCount = 0;
            pnlMain.Controls.Clear();
            while (q.Read())
            {
                // Skip over disabled questions
                int status = q.fetchInt("status");
                // Status 1 rows are skipped with no control and no space; status 2 rows show a
                // disabled box.
                if (status == 1)
                    continue;

                byte severity = (byte)q.fetchInt("severity");
                // Severity 0 rows are shown only as labels. They are not counted and not sent in
                // the report.
                if (severity == 0)
                {
                    // Add a label for a none question
                    Label l = new Label();
                    l.Size = new Size(200, 20);
                    l.Location = new Point(5, top);
                    l.Text = q.fetch("name");
                    pnlMain.Controls.Add(l);
                }
                else
                {
                    // Add a check box for these people
                    CheckButton cb = new CheckButton();
                    cb.Image = Global.LoadImage("CheckMarkRed.png");
                    cb.DisabledImage = Global.LoadImage("GreyCheckMarkRed.png");
                    cb.Size = new Size(200, 20);
                    cb.Location = new Point(5, top);
                    cb.Text = q.fetch("name");
                    cb.Enabled = (status == 2) ? false : true;  // 2 is alert only
                    pnlMain.Controls.Add(cb);

                    // Copy the severity to the tag of the checkbox
                    cb.Tag = severity;
                    ++checkBoxCount;
                }

                // Each row takes 25 pixels, so the fifth row starts at 5 + 4 * 25 = 105.
                top += 25;
            }   // while (q.Read())

            q.Close();
        }   // frmTripInspection_Load

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // This is named a trip inspection, but signature applies to the report
            // only
            if (_signature.Lines.Count == 0)
            {
                MessageBox.Show("Please sign the trip inspection report",
                    "Signature Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return;
            }   // if

            // Save it to the Report file for sending to the driver's supervisor
            FileUtil f = FileUtil.NewFileUtil();

            // Report format is: 
            // 74:f(count):f(counter):i(terminal-id):f(route-id):dt(timestamp):b(pre-trip):b(driver):b(truck):b(trailer):b(remarks):i(number of questions):{
            // (0 or more entries of):b(question):b(severity):b(answered):b(defect):
            // }f(length of sig):f(sig)

            const byte reportId = 74;
            const byte reportVersion = 8;
            f.Add(reportId);
            f.Add(reportVersion);
            // The block counter goes up on every report, even when later steps fail.
            f.Add(Global.blkCountIP++);
            // HandheldName is cast to short, so values above 32767 wrap around.
            short terminalId = (short)UserAppSettings.Default.HandheldName;
            f.Add(terminalId);
            f.Add(UserAppSettings.Default.RouteId);
            f.Add(DateTime.UtcNow);
            f.AddDelim(PreTrip ? "Y" : "N");
            f.AddDelim(UserAppSettings.Default.DriverName);
            f.AddDelim(UserAppSettings.Default.TruckNumber);
            f.AddDelim(UserAppSettings.Default.TrailerNumber);
            // Remarks are cut to 128 characters and question text to 35 before they are written.
            f.AddDelim(Global.MaxLength(txtRemarks.Text, 128));
            // This count must equal the number of check boxes written below. It is only reset when
            // the form loads, so the form must load before confirm.
            f.AddDelim(checkBoxCount.ToString());   // in faults pairs

            // Check each check box
            StringBuilder major = new StringBuilder();
            byte severity;
            foreach (Control c in pnlMain.Controls)
            {
                // Controls are read in the order they were added, which keeps the report in ndx
                // order.
                if (c is CheckButton)
                {
                    // There may be other controls on this line, e.g. labels, but we only care
                    // about the questions
                    f.AddDelim(Global.MaxLength(c.Text, 35));
                    severity = (byte)c.Tag;

                    // Send the severity of the check box
                    f.AddDelim(severity.ToString());

                    // Send the check boxes enabled state
                    if (c.Enabled)
                        f.AddDelim("Y");
                    else
                        f.AddDelim("N");

                    // Send the answer
                    if (((CheckButton)c).Checked)
                    {
                        // A checked response means defect for MAJOR or above
                        if (severity >= 4)
                        {
                            major.Append(string.Format("The selected defect \"{0}\" is categorized as a MAJOR DEFECT.\r\n", c.Text));
                        }   // if
                        f.AddDelim("Y");
                    }
                    else
                        f.AddDelim("N");
                }   // if (c is CheckButton)
            }   // foreach (Control c in pnlMain.Controls)

            // Report format is: 
            // 74:f(count):f(counter):i(terminal-id):f(route-id):dt(timestamp):b(pre-trip):b(driver):b(truck):b(trailer):b(remarks):i(number of questions):{
            // (0 or more entries of):b(question):b(severity):b(answered):b(defect):
            // }f(length of sig):f(sig)

            f.Add(_signature.SignatureBits);

            // The assembled buffer is written out before the alert, so the report is saved even if
            // the driver never dismisses the message.
            f.Append(f.byteArray);
            f.Close();

            // Check for alert for major defects
            if (major.Length > 0)
            {
                major.Append("Please contact dispatch.");
                MessageBox.Show(major.ToString(), "MAJOR DEFECT(s)!",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1);
            }   // if

            // Close and return OK
            DialogResult = DialogResult.OK;
        }   // btnConfirm_Click

        private void txtRemarks_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AutoUpper(e);
        }   // txtRemarks_KeyPress
    }
}
