/*
 * Shows one start or end-of-route stop from the local database and records its completion with a
 * status code, signer name and signature. The caller sets StopId, StopType and client before
 * showing it. Load fills the status list for that stop type, reads the stop row, and for an
 * already complete stop shows the stored signature read-only. Complete validates, updates the row,
 * sends it to the server and closes with OK, while Back closes with Cancel. Both set
 * Global.OkToPopup back to true after Load cleared it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Data;
using System.Xml.Serialization;
using NorleRio;

namespace SolneLor
{
    public class frmStartEnd:Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlAddress;
        private System.Windows.Forms.Button btnComplete;
        private System.Windows.Forms.Label lblRoute;
        private System.Windows.Forms.Label lblTruck;
        private System.Windows.Forms.Label lblTrailer;
        private System.Windows.Forms.Label lblCity;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ComboBox cboStatus;
        private System.Windows.Forms.Label lblSignedBy;
        private System.Windows.Forms.TextBox txtClarify;
        private System.Windows.Forms.Panel areaSignature;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnClear;

        public frmStartEnd()
        {
            InitializeComponent();

            // The signature control takes the bounds of the hidden areaSignature panel, which
            // serves only as a layout placeholder.
            _signature = new NorleRio.SignatureControl(false, false);
            _signature.Location = areaSignature.Location;
            _signature.Size = areaSignature.Size;
            Controls.Add(_signature);
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void pnlAddress_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle rc = ((Panel)sender).ClientRectangle;
            Pen p = new Pen(System.Drawing.Color.Black);
            // The client rectangle starts at 0,0, so a width of Right - 1 keeps the right and
            // bottom edges inside. For the 208 by 64 panel the border covers pixels 0 to 207
            // across and 0 to 63 down.
            g.DrawRectangle(p, new Rectangle(rc.Left, rc.Top, rc.Right - 1, rc.Bottom - 1));
            p.Dispose();
        }

        /// <summary>
        /// StopId is the stops row id used to read and update. SendId is that row's stop_id column,
        /// used for the log, geo marking and the unplanned-stop tracker.
        /// </summary>
        public int StopId = -1;
        private int SendId;
        public string StopType;
        public Client client;
        private SignatureControl _signature;
        private bool complete;

        private void frmStartEnd_Load(object sender, EventArgs e)
        {
            if (StopType == "S")
            {
                this.Text = "Start Route";
            }
            else
            {
                this.Text = "End Route";
            }

            lblRoute.Text = "ROUTE: " + UserAppSettings.Default.RouteNumber;
            lblTruck.Text = "TRUCK: " + UserAppSettings.Default.TruckNumber;
            lblTrailer.Text = "TRAILER: " + UserAppSettings.Default.TrailerNumber;

            _signature.Clear();
            txtClarify.Text = string.Empty;

            SqlStmt sql = new SqlStmt();
            // Status codes are filtered by stop type, with single quotes doubled before the value
            // goes inside the quoted SQL literal.
            sql.Execute("SELECT * FROM rescodes WHERE screenx = '{0}' ORDER BY ndx", (StopType == null) ? null : StopType.Replace("'", "''"));

            cboStatus.Items.Clear();
            while (sql.Read())
            {
                cboStatus.Items.Add(new ResCodes(
                    sql.fetch("name"),
                    sql.fetchBool("complete"),
                    sql.fetchBool("sigreq")));
            }

            sql.Execute("SELECT * FROM stops WHERE id = " + StopId.ToString());
            sql.Read();

            complete = sql.fetchBool("complete");
            SendId = sql.fetchInt("stop_id");

            lblName.Text = sql.fetch("name");
            lblAddress.Text = sql.fetch("address");
            lblCity.Text = sql.fetch("city");
            txtClarify.Text = sql.fetch("clarify");
            string rescode = sql.fetch("rescode");
            
            // With no Name equal to the stored rescode, the combo stays unselected.
            foreach (ResCodes rc in cboStatus.Items)
            {
                if (rc.Name == rescode)
                {
                    cboStatus.SelectedIndex = cboStatus.Items.IndexOf(rc);
                    break;
                }
            }

            this._signature.Clear();

            if (complete)
            {
                byte[] sig = new byte[Global.Const.MaxSiglen];

                sql.fetchBinary("sig", sig, 0, sig.Length);
                 
                _signature.DrawSignature(sig);
            }

            // A completed stop is read-only: every input and the Complete button are disabled.
            cboStatus.Enabled = (complete) ? false : true;
            txtClarify.Enabled = (complete) ? false : true;
            btnClear.Enabled = (complete) ? false : true;
            btnComplete.Enabled = (complete) ? false : true;
            _signature.Enabled = (complete) ? false : true;

            sql.Close();

            Global.OkToPopup = false;
            Cursor.Current = Cursors.Default;
        }

        private void txtClarify_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AutoUpper(e);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            txtClarify.Text = string.Empty;
            _signature.Clear();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Global.OkToPopup = true;
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnComplete_Click(object sender, EventArgs e)
        {
            // Each check stops with a message. A SigRequired status also needs a signer name and
            // at least one signature line, and an end stop with RequireCompleteForEnd set needs
            // every stop complete.
            if ((cboStatus.SelectedIndex == -1) || (cboStatus.Text == string.Empty))
            {
                MessageBox.Show("Must select a valid status code", "Select Status");
                return;
            }

            ResCodes rescode = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];

            if (rescode.SigRequired)
            {
                if ((txtClarify.Text.Length == 0) || (this._signature.Lines.Count == 0))
                {
                    MessageBox.Show("Must provide a signature and name", "Please complete");
                    return;
                }
            }

            // The && chain runs left to right, so Global.CheckStopsComplete is called for start
            // stops too whenever the setting is on.
            if ((ProvisionSettings.Default.RequireCompleteForEnd) && (!Global.CheckStopsComplete(true)) && (StopType == "E"))
            {
                MessageBox.Show("Please complete stops before proceeding", "Incomplete Stops");
                return;
            }

            // Disabled during the write, and the finally re-enables it. If the write throws, the
            // steps after the try and the dialog close are skipped.
            btnComplete.Enabled = false;

            SqlCeCommand cmd = Global.connDb.CreateCommand();
            try
            {
                SqlHelper sqlH = new SqlHelper();

                sqlH.Add("complete", rescode.Complete);
                sqlH.Add("comp_date", DateTime.Now);
                sqlH.Add("summary_flag", false);
                sqlH.Add("stop_type", StopType);
                sqlH.Add("clarify", Global.MaxLength(txtClarify.Text, 35));
                sqlH.Add("rescode", Global.MaxLength(cboStatus.Text, 30));
                sqlH.Add("sig", "@sig", false);

                cmd.CommandText = sqlH.BuildUpdate("UPDATE stops", "WHERE id = @stop");
                cmd.Parameters.Add(new SqlCeParameter("@sig", SqlDbType.Binary));
                cmd.Parameters.Add(new SqlCeParameter("@stop", SqlDbType.Int));
                cmd.Parameters["@sig"].Value = _signature.SignatureBits;
                cmd.Parameters["@stop"].Value = StopId;

                cmd.ExecuteNonQuery();

                SqlStmt sql = new SqlStmt();
                // No WHERE clause: this clears enroute_flag on every stop row.
                sql.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0");
                sql.Close();

                Global.SendDeliveryToServer(StopId, 'S', _signature, null);

            }
            finally
            {
                cmd.Dispose();
                btnComplete.Enabled = true;
            }

            Global.log.Add("Start/End completed {0}", SendId);

            client.MarkGeoCompleted(SendId);
            Global._unplan.CompletedStop = SendId;
            Global._unplan.RealStopFlag = true;
            
            // Global.CheckLastStop runs only when the stop name lacks the site search string,
            // compared ignoring case.
            if (lblName.Text.IndexOf(ProvisionSettings.Default.SiteSearchString, StringComparison.CurrentCultureIgnoreCase) == -1)
            {
                Global.CheckLastStop(SendId, lblName.Text);
            }

            Global.OkToPopup = true;
            // For a modally shown form, setting DialogResult closes it and returns OK to the
            // caller.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The address panel holds the name, address and city labels, and areaSignature is created
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlAddress = new System.Windows.Forms.Panel();
            this.lblCity = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.btnComplete = new System.Windows.Forms.Button();
            this.lblRoute = new System.Windows.Forms.Label();
            this.lblTruck = new System.Windows.Forms.Label();
            this.lblTrailer = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.cboStatus = new System.Windows.Forms.ComboBox();
            this.lblSignedBy = new System.Windows.Forms.Label();
            this.txtClarify = new System.Windows.Forms.TextBox();
            this.areaSignature = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.pnlAddress.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAddress
            // 
            this.pnlAddress.Controls.Add(this.lblCity);
            this.pnlAddress.Controls.Add(this.lblAddress);
            this.pnlAddress.Controls.Add(this.lblName);
            this.pnlAddress.Location = new System.Drawing.Point(17, 62);
            this.pnlAddress.Name = "pnlAddress";
            this.pnlAddress.Size = new System.Drawing.Size(208, 64);
            this.pnlAddress.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlAddress_Paint);
            // 
            // lblCity
            // 
            this.lblCity.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblCity.Location = new System.Drawing.Point(13, 41);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new System.Drawing.Size(180, 15);
            // 
            // lblAddress
            // 
            this.lblAddress.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblAddress.Location = new System.Drawing.Point(13, 24);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(180, 15);
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(13, 9);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(180, 15);
            // 
            // btnComplete
            // 
            this.btnComplete.Location = new System.Drawing.Point(165, 271);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new System.Drawing.Size(72, 20);
            this.btnComplete.TabIndex = 1;
            this.btnComplete.Text = "Complete";
            this.btnComplete.Click += new System.EventHandler(this.btnComplete_Click);
            // 
            // lblRoute
            // 
            this.lblRoute.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblRoute.Location = new System.Drawing.Point(17, 0);
            this.lblRoute.Name = "lblRoute";
            this.lblRoute.Size = new System.Drawing.Size(208, 17);
            this.lblRoute.Text = "Route:";
            // 
            // lblTruck
            // 
            this.lblTruck.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblTruck.Location = new System.Drawing.Point(17, 17);
            this.lblTruck.Name = "lblTruck";
            this.lblTruck.Size = new System.Drawing.Size(208, 17);
            this.lblTruck.Text = "Truck:";
            // 
            // lblTrailer
            // 
            this.lblTrailer.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblTrailer.Location = new System.Drawing.Point(17, 34);
            this.lblTrailer.Name = "lblTrailer";
            this.lblTrailer.Size = new System.Drawing.Size(208, 17);
            this.lblTrailer.Text = "Trailer:";
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblStatus.Location = new System.Drawing.Point(17, 137);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(42, 17);
            this.lblStatus.Text = "Status";
            // 
            // cboStatus
            // 
            this.cboStatus.Location = new System.Drawing.Point(67, 132);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new System.Drawing.Size(160, 22);
            this.cboStatus.TabIndex = 10;
            // 
            // lblSignedBy
            // 
            this.lblSignedBy.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblSignedBy.Location = new System.Drawing.Point(11, 251);
            this.lblSignedBy.Name = "lblSignedBy";
            this.lblSignedBy.Size = new System.Drawing.Size(64, 15);
            this.lblSignedBy.Text = "Signed By";
            // 
            // txtClarify
            // 
            this.txtClarify.Location = new System.Drawing.Point(76, 248);
            this.txtClarify.Name = "txtClarify";
            this.txtClarify.Size = new System.Drawing.Size(151, 21);
            this.txtClarify.TabIndex = 13;
            this.txtClarify.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtClarify_KeyPress);
            // 
            // areaSignature
            // 
            this.areaSignature.BackColor = System.Drawing.Color.Gainsboro;
            this.areaSignature.Location = new System.Drawing.Point(3, 167);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new System.Drawing.Size(224, 75);
            this.areaSignature.Visible = false;
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(84, 271);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(72, 20);
            this.btnBack.TabIndex = 16;
            this.btnBack.Text = "<< Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(3, 271);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(72, 20);
            this.btnClear.TabIndex = 17;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // frmStartEnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.areaSignature);
            this.Controls.Add(this.txtClarify);
            this.Controls.Add(this.lblSignedBy);
            this.Controls.Add(this.cboStatus);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblTrailer);
            this.Controls.Add(this.lblTruck);
            this.Controls.Add(this.lblRoute);
            this.Controls.Add(this.btnComplete);
            this.Controls.Add(this.pnlAddress);
            this.Name = "frmStartEnd";
            this.Text = "Start Route";
            this.Load += new System.EventHandler(this.frmStartEnd_Load);
            this.pnlAddress.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
