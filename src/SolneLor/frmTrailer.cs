/*
 * Completes a trailer pick or drop stop on a handheld Windows Forms screen backed by a local SQL
 * Server CE database. The caller sets StopId, StopType and client before showing it modally. On
 * load it reads the result codes for the stop type and the stop row, fills the fields, and for an
 * already completed stop draws the saved signature and locks the inputs. Complete validates the
 * inputs, updates the stops row, clears every enroute flag, reports the stop to the server and
 * then marks the geofence and unplanned-stop state before returning OK. Back returns Cancel
 * without saving.
 */
namespace SolneLor
{
    using System;
    using System.Data;
    using System.Data.SqlServerCe;
    using System.Drawing;
    using System.Windows.Forms;
    using NorleRio;

    public class frmTrailer : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblSignedBy;
        private ComboBox cboClarify;
        private Label lblTrailer;
        private TextBox txtTrailer;
        private Label label1;
        private ComboBox cboStatus;
        private TextBox txtAddress;
        private Button btnClear;
        private Panel areaSignature;
        private Button btnBack;
        private Button btnComplete;
        private ContextMenu contextMenu;
        private MenuItem menu1;
        private SignatureControl _signature;
        private TextBox txtTrailer2;
        /// <summary>
        /// Taken from the stop_id column on load, not from StopId; after completion it is the value
        /// sent for the geofence, unplanned-stop tracking and the last-stop check.
        /// </summary>
        private int SendId;
        /// <summary>
        /// Only "p" selects pick codes and wording; any other value is handled as a drop, though
        /// txtTrailer blocks typing only for exactly "d".
        /// </summary>
        public string StopType;
        /// <summary>
        /// Stays -1 unless the caller sets it, and the load query and the update both use it, so it
        /// must be set before the form is shown.
        /// </summary>
        public int StopId = -1;
        private string StopName;
        /// <summary>
        /// Must be assigned before Complete is pressed, because MarkGeoCompleted is called on it
        /// after the save.
        /// </summary>
        public Client client;

        public frmTrailer()
        {
            this.InitializeComponent();
            // The designer panel stays hidden and only marks the spot; the signature control is
            // added in its place with the same location and size.
            this._signature = new SignatureControl(true, false);
            this._signature.Location = this.areaSignature.Location;
            this._signature.Size = this.areaSignature.Size;
            Controls.Add(this._signature);

            // The order detail item is added only when the setting text is non-empty, and that
            // text becomes its caption on the address box's context menu.
            if (ProvisionSettings.Default.ShowOrderDetail != string.Empty)
            {
                menu1 = new MenuItem();
                menu1.Text = ProvisionSettings.Default.ShowOrderDetail;
                menu1.Click += new EventHandler(menuOrderDetail_Click);
                contextMenu.MenuItems.Add(menu1);
            }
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
            this.lblSignedBy = new System.Windows.Forms.Label();
            this.cboClarify = new System.Windows.Forms.ComboBox();
            this.lblTrailer = new System.Windows.Forms.Label();
            this.txtTrailer = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboStatus = new System.Windows.Forms.ComboBox();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.btnClear = new System.Windows.Forms.Button();
            this.areaSignature = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnComplete = new System.Windows.Forms.Button();
            this.txtTrailer2 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblSignedBy
            // 
            this.lblSignedBy.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblSignedBy.Location = new System.Drawing.Point(3, 123);
            this.lblSignedBy.Name = "lblSignedBy";
            this.lblSignedBy.Size = new System.Drawing.Size(70, 20);
            this.lblSignedBy.Text = "Signed By";
            // 
            // cboClarify
            // 
            this.cboClarify.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboClarify.Location = new System.Drawing.Point(79, 122);
            this.cboClarify.Name = "cboClarify";
            this.cboClarify.Size = new System.Drawing.Size(155, 22);
            this.cboClarify.TabIndex = 16;
            this.cboClarify.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboClarify_KeyPress);
            // 
            // lblTrailer
            // 
            this.lblTrailer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTrailer.Location = new System.Drawing.Point(3, 146);
            this.lblTrailer.Name = "lblTrailer";
            this.lblTrailer.Size = new System.Drawing.Size(84, 20);
            this.lblTrailer.Text = "Drop Trailer";
            // 
            // txtTrailer
            // 
            this.txtTrailer.Location = new System.Drawing.Point(95, 145);
            this.txtTrailer.Name = "txtTrailer";
            this.txtTrailer.Size = new System.Drawing.Size(139, 21);
            this.txtTrailer.TabIndex = 19;
            this.txtTrailer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTrailer_KeyPress);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(2, 251);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 15);
            this.label1.Text = "Status";
            // 
            // cboStatus
            // 
            this.cboStatus.Items.Add("Delivered");
            this.cboStatus.Items.Add("Closed");
            this.cboStatus.Items.Add("Would not accept");
            this.cboStatus.Items.Add("Holiday");
            this.cboStatus.Location = new System.Drawing.Point(56, 246);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new System.Drawing.Size(176, 22);
            this.cboStatus.TabIndex = 37;
            // 
            // txtAddress
            // 
            this.txtAddress.ContextMenu = this.contextMenu;
            this.txtAddress.Location = new System.Drawing.Point(6, 192);
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(228, 51);
            this.txtAddress.TabIndex = 38;
            this.txtAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAddress_KeyPress);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(16, 271);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(68, 20);
            this.btnClear.TabIndex = 39;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // areaSignature
            // 
            this.areaSignature.BackColor = System.Drawing.Color.Gainsboro;
            this.areaSignature.Location = new System.Drawing.Point(8, 0);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new System.Drawing.Size(224, 120);
            this.areaSignature.Visible = false;
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(90, 271);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(68, 20);
            this.btnBack.TabIndex = 42;
            this.btnBack.Text = "<< Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnComplete
            // 
            this.btnComplete.Location = new System.Drawing.Point(164, 271);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new System.Drawing.Size(68, 20);
            this.btnComplete.TabIndex = 43;
            this.btnComplete.Text = "Complete";
            this.btnComplete.Click += new System.EventHandler(this.btnComplete_Click);
            // 
            // txtTrailer2
            // 
            this.txtTrailer2.Location = new System.Drawing.Point(95, 168);
            this.txtTrailer2.Name = "txtTrailer2";
            this.txtTrailer2.Size = new System.Drawing.Size(139, 21);
            this.txtTrailer2.TabIndex = 20;
            // 
            // frmTrailer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.txtTrailer2);
            this.Controls.Add(this.btnComplete);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.areaSignature);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboStatus);
            this.Controls.Add(this.txtTrailer);
            this.Controls.Add(this.lblTrailer);
            this.Controls.Add(this.cboClarify);
            this.Controls.Add(this.lblSignedBy);
            this.Name = "frmTrailer";
            this.Text = "Trailer";
            this.Load += new System.EventHandler(this.frmTrailer_Load);
            this.ResumeLayout(false);
        }

        private void txtCheckNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Global.OkToPopup = true;
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Swallowing every key keeps the address box from being typed into, while its context menu
        /// still works.
        /// </summary>
        private void txtAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void frmTrailer_Load(object sender, EventArgs e)
        {
            this._signature.Clear();
            SqlStmt stmt = new SqlStmt();
            // "p" gives screenx "TP"; every other stop type gives "TD".
            string screenx = StopType == "p" ? "TP" : "TD";
            stmt.Execute("SELECT * FROM rescodes WHERE screenx = '{0}' ORDER BY ndx", screenx);
            // The four designer items are plain strings; they are replaced with ResCodes objects,
            // which btnComplete_Click casts back from Items.
            cboStatus.Items.Clear();
            while (stmt.Read())
            {
                cboStatus.Items.Add(new ResCodes(stmt.fetch("name"), stmt.fetchBool("complete"), stmt.fetchBool("sigreq")));
            }
            // The single stop row read here supplies every field read below until stmt is closed.
            stmt.Execute("SELECT * FROM stops WHERE id = " + this.StopId.ToString());
            stmt.Read();
            StopName = stmt.fetch("name");
            cboClarify.Text = stmt.fetch("clarify");
            // To show receiver list in dropdown
            Global.FillReceivers(cboClarify, stmt.fetch("receivers"));

            bool complete = stmt.fetchBool("complete");
            this.SendId = stmt.fetchInt("stop_id");
            if (this.StopType == "p")
            {
                txtTrailer.Text = stmt.fetch("trailer");
                txtTrailer2.Text = stmt.fetch("trailer2");
                this.Text = "Trailer Pick";
                lblTrailer.Text = "Pick Trailer";
            }
            else
            {
                string trailer;
                trailer = stmt.fetch("trailer");
                // Only on drops an empty stored trailer falls back to the settings value, for
                // example stored "" and setting "T100" shows "T100", while a stored "T5" is kept.
                if (UserAppSettings.Default.TrailerNumber != string.Empty && trailer == string.Empty)
                {
                    // - Populate the "Trailer" TextBox with Setting from Settings Screen                                
                    trailer = UserAppSettings.Default.TrailerNumber;
                }
                txtTrailer.Text = trailer;
                var Trailer2 = stmt.fetch("trailer2");
                if (UserAppSettings.Default.TrailerNumber2 != string.Empty && Trailer2 == string.Empty)
                {
                    // - Populate the "Trailer 2" TextBox with Setting from Settings Screen                                
                    Trailer2 = UserAppSettings.Default.TrailerNumber2;
                }                
                txtTrailer2.Text = Trailer2;

                this.Text = "Trailer Drop";
                lblTrailer.Text = "Drop Trailer";
            }
            txtAddress.Text = string.Format("{0}\r\n{1}\r\n{2}", stmt.fetch("name"), stmt.fetch("address"), stmt.fetch("city"));
            string sResCode = stmt.fetch("rescode");
            // The saved code is matched by name; with no match SelectedIndex stays -1 and Complete
            // refuses until a status is picked.
            foreach (ResCodes code in cboStatus.Items)
            {
                if (code.Name == sResCode)
                {
                    cboStatus.SelectedIndex = cboStatus.Items.IndexOf(code);
                    break;
                }
            }
            this._signature.Clear();
            // A completed stop is read-only: its signature bytes are read into a buffer of
            // MaxSiglen bytes and drawn, and status, name, Clear, Complete and the signature pad
            // are disabled.
            if (complete)
            {
                byte[] buff = new byte[Global.Const.MaxSiglen];
                stmt.fetchBinary("sig", buff, 0, buff.Length);
                this._signature.DrawSignature(buff);
            }
            cboStatus.Enabled = !complete;
            cboClarify.Enabled = !complete;
            btnClear.Enabled = !complete;
            btnComplete.Enabled = !complete;
            this._signature.Enabled = !complete;
            stmt.Close();
            // Popups stay blocked while this form is open; Back and Complete set the flag true
            // again.
            Global.OkToPopup = false;
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        private void cboClarify_KeyPress(object sender, KeyPressEventArgs e)
        {
            Global.AutoUpper(e);
        }

        private void txtTrailer_KeyPress(object sender, KeyPressEventArgs e)
        {
            // On drops typed keys are discarded, so the first trailer box only shows the stored or
            // default value; on picks keys pass through AutoUpper.
            if (this.StopType == "d")
            {
                e.Handled = true;
            }
            else
            {
                Global.AutoUpper(e);
            }
        }
        
        // menu for Order Details / Stop Details depending on Provision Setting
        private void menuOrderDetail_Click(object sender, EventArgs e)
        {
            // The details form gets an empty order number and this stop's id.
            using (frmDetails form = new frmDetails())
            {
                form.OrderNum = "";
                form.stopId = this.StopId;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Only the receiver name and the signature are reset; status and trailer numbers keep
        /// their values.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            cboClarify.Text = string.Empty;
            this._signature.Clear();
        }

        private void btnComplete_Click(object sender, EventArgs e)
        {
            if (cboStatus.SelectedIndex == -1 || cboStatus.Text == string.Empty)
            {
                MessageBox.Show("Must select a valid status code", "Select Status");
                return;
            }
            ResCodes rescode = (ResCodes)cboStatus.Items[cboStatus.SelectedIndex];
            // A name and at least one signature line are required only when the chosen result code
            // has its signature flag set.
            if (rescode.SigRequired)
            {
                if (cboClarify.Text.Length == 0 || this._signature.Lines.Count == 0)
                {
                    MessageBox.Show("Must provide a signature and name", "Please complete");
                    return;
                }
            }
            // Disabled for the save so a second tap cannot send a duplicate update; finally
            // re-enables it even when the save throws.
            btnComplete.Enabled = false;
            System.Data.SqlServerCe.SqlCeCommand cmd = Global.connDb.CreateCommand();
            try
            {
                SqlHelper helper = new SqlHelper();
                helper.Add("complete", rescode.Complete);
                helper.Add("comp_date", DateTime.Now);
                helper.Add("summary_flag", false);
                // Values are cut to 35, 30 and 20 characters before they are written.
                helper.Add("clarify", Global.MaxLength(cboClarify.Text, 35));
                helper.Add("rescode", Global.MaxLength(cboStatus.Text, 30));
                helper.Add("trailer", Global.MaxLength(txtTrailer.Text, 20));
                helper.Add("trailer2", Global.MaxLength(txtTrailer2.Text, 20));
                // The signature bytes go through the @sig parameter, so both @sig and @stop must
                // be added to cmd after the command text is built.
                helper.Add("sig", "@sig", false);
                cmd.CommandText = helper.BuildUpdate("UPDATE stops", "WHERE id = @stop");
                cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@sig", SqlDbType.Binary));
                cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@stop", SqlDbType.Int));
                cmd.Parameters["@sig"].Value = this._signature.SignatureBits;
                cmd.Parameters["@stop"].Value = this.StopId;
                cmd.ExecuteNonQuery();
                // Clear enroute flags after completing any stop
                SqlStmt stmt = new SqlStmt();
                // This clears the enroute flag on every stop row, not only the completed one.
                stmt.ExecuteNonQuery("UPDATE stops SET enroute_flag = 0");
                stmt.Close();
                // Picks are sent with 'Z' and drops with 'S', each with the signature control.
                if (StopType == "p")
                {
                    Global.SendPickupToServer(this.StopId, 'Z', this._signature, null);
                }
                else
                {
                    Global.SendDeliveryToServer(this.StopId, 'S', this._signature, null);
                }
            }
            finally
            {
                cmd.Dispose();
                btnComplete.Enabled = true;
            }
            // stop completed - tell the server to remove the geofence
            Global.log.Add("Trailer stop completed {0}", this.SendId);
            // These steps run only when the save and send succeed; an exception in the try block
            // leaves the finally block to run and skips them.
            client.MarkGeoCompleted(this.SendId);
            // tell the server that we just completed this stop
            Global._unplan.CompletedStop = this.SendId;
            Global._unplan.RealStopFlag = true;    
        
            // check to see if we have any more stops
            // if not - move to the menu screen
            Global.CheckLastStop(this.SendId, StopName);
            
            Global.OkToPopup = true;
            // Setting DialogResult closes the modal form and reports OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
