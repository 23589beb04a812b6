/*
 * Delivery sign-off form: the caller sets the public fields, then the form either shows a
 * completed stop read-only or collects a signature, a signed-by name and a status. Done saves the
 * result to the stops row and queues an upload packet through FileUtil. Done and Cancel both hide
 * the form instead of closing it, so the instance stays alive after either one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using NorleRio;

namespace SolneLor
{
	//=======================================================
	public class frmSignature : System.Windows.Forms.Form
	{
        private NorleRio.SignatureControl _signature;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel areaSignature;
        private System.Windows.Forms.Label lblCustomer;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblClarify;
        private System.Windows.Forms.TextBox txtClarify;
        private System.Windows.Forms.ComboBox cboStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnDone;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.MainMenu mainMenu1;
        public string clarify;
        public string CompanyName;
        public int stopnum;
        public int stopid;
        public string comment;
        public string damage;
        public bool complete;
        public byte[] sigdata;
        
        //=======================================================
		public frmSignature()
		{
			InitializeComponent();
            // The signature control is created in code and placed over the hidden areaSignature
            // panel, which only supplies its location and size.
            _signature=new NorleRio.SignatureControl();
            _signature.Location = areaSignature.Location;
            _signature.Size = areaSignature.Size;
            this.Controls.Add(_signature);
		}

        //=======================================================
        private void frmSignature_Load(object sender, EventArgs e)
        {
            _signature.SignatureUpdate += new EventHandler(SignatureUpdate);

            lblName.Text = CompanyName;
            // When complete is set before the form loads, the saved clarify text and sigdata are
            // shown and the inputs and Done are disabled. Cancel stays enabled.
            if (complete)
            {
                txtClarify.Text = clarify;
                txtClarify.Enabled = false;
                cboStatus.Enabled = false;
                btnClear.Enabled = false;
                btnDone.Enabled = false;
                _signature.Clear();
                _signature.DrawSignature(sigdata);
                _signature.Enabled = false;
                Text = "View Stop";
            }
            // This runs in both cases, so the status always starts at Delivered, the first item.
            cboStatus.SelectedIndex = 0;
        }

        //=======================================================
        private void SignatureUpdate(object sender, EventArgs args)
        {
        }

        //=======================================================
        private void btnClear_Click(object sender, EventArgs e)
        {
            this._signature.Clear();
            txtClarify.Text = "";
        }

        //=======================================================
        private void btnDone_Click(object sender, EventArgs e)
        {
            // Only Delivered (index 0) requires a signed-by name and at least one stroke; other
            // statuses save whatever was entered.
            if (cboStatus.SelectedIndex == 0)
            {
                if (txtClarify.Text.Length == 0 || _signature.Lines.Count == 0)
                {
                    MessageBox.Show("Must provide a signature and name", "Please complete");
                    txtClarify.Focus();
                    return;
                }
            }
            
            using (SqlCeCommand cmd =Global.connDb.CreateCommand())
            {
                SqlHelper sqlhelper=new SqlHelper();

                sqlhelper.Add("complete", true);
                sqlhelper.Add("clarify", txtClarify.Text);
                sqlhelper.Add("comment", comment);
                sqlhelper.Add("damage", damage);
                // The sig column gets the @sig placeholder, which is bound below to the signature
                // bytes.
                sqlhelper.Add("sig", "@sig", false);

                cmd.CommandText = sqlhelper.BuildUpdate("UPDATE stops", "WHERE stop_id = @stop");
                cmd.Parameters.Add(new SqlCeParameter("@sig", SqlDbType.Binary));
                cmd.Parameters.Add(new SqlCeParameter("@stop", SqlDbType.Int));
                cmd.Parameters["@sig"].Value = _signature.SignatureBits;
                // The row is matched on stopid, the stop the upload packet below carries.
                cmd.Parameters["@stop"].Value = stopid;
                cmd.ExecuteNonQuery();
                // The text payload is signed-by name, damage and comment, each followed by a tab;
                // for example "A", "none" and "" give "A\tnone\t\t".
                StringBuilder str1 = new StringBuilder();
                str1.Append(txtClarify.Text);
                str1.Append("\t");
                str1.Append(damage);
                str1.Append("\t");
                str1.Append(comment);
                str1.Append("\t");
                string text = str1.ToString();

                // Packet layout: byte 0 holds the block counter, 1-4 stopid, 5-6 the handheld id,
                // 7-10 latitude and 11-14 longitude, then two 6-byte time slots at 15 and 21 and
                // the text at 27. For example, a 10-character text gives a 37-byte array.
                byte[] dataarray = new byte[text.Length + 27];
                // The post-increment gives this packet the current counter and the next packet one
                // more; being a byte, the counter wraps after 255.
                dataarray[0] = Global.blkCountIP++;
                FileUtil.Int32ToBytes(dataarray, 1, stopid);
                Int16 handheldId = (Int16)UserAppSettings.Default.HandheldName;
                FileUtil.Int16ToBytes(dataarray, 5, handheldId);
                FileUtil.FloatToBytes(dataarray, 7, Global.LastLatitude);
                FileUtil.FloatToBytes(dataarray, 11, Global.LastLongitude);
                FileUtil.DateTimeToBytes(dataarray, 15, DateTime.UtcNow);
                FileUtil.DateTimeToBytes(dataarray, 21, DateTime.UtcNow);
                FileUtil.StringToBytes(dataarray, 27,                text.Length ,text);

                FileUtil fileutil = FileUtil.NewFileUtil();
                // The packet is queued under 'S' with the signature bytes attached, and the file
                // is closed before the form hides.
                fileutil.Add('S', 4, dataarray, _signature.SignatureBits);
                fileutil.Close();
            }

            Hide();
        }

        //=======================================================
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        //=======================================================
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        //=======================================================
		private void InitializeComponent()
		{
            this.areaSignature = new System.Windows.Forms.Panel();
            this.lblCustomer = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblClarify = new System.Windows.Forms.Label();
            this.txtClarify = new System.Windows.Forms.TextBox();
            this.cboStatus = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnDone = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // areaSignature
            // 
            this.areaSignature.BackColor = System.Drawing.Color.Gainsboro;
            this.areaSignature.Location = new System.Drawing.Point(8, 0);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new System.Drawing.Size(224, 120);
            this.areaSignature.Visible = false;
            // 
            // lblCustomer
            // 
            this.lblCustomer.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblCustomer.Location = new System.Drawing.Point(8, 123);
            this.lblCustomer.Name = "lblCustomer";
            this.lblCustomer.Size = new System.Drawing.Size(103, 17);
            this.lblCustomer.Text = "Customer Info";
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(17, 138);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(205, 12);
            this.lblName.Text = "name";
            // 
            // lblClarify
            // 
            this.lblClarify.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblClarify.Location = new System.Drawing.Point(8, 152);
            this.lblClarify.Name = "lblClarify";
            this.lblClarify.Size = new System.Drawing.Size(103, 17);
            this.lblClarify.Text = "Signed By";
            // 
            // txtClarify
            // 
            this.txtClarify.Location = new System.Drawing.Point(17, 170);
            this.txtClarify.MaxLength = 35;
            this.txtClarify.Name = "txtClarify";
            this.txtClarify.Size = new System.Drawing.Size(215, 21);
            this.txtClarify.TabIndex = 7;
            // 
            // cboStatus
            // 
            this.cboStatus.Items.Add("Delivered");
            this.cboStatus.Items.Add("Closed");
            this.cboStatus.Items.Add("Would not accept");
            this.cboStatus.Items.Add("Holiday");
            this.cboStatus.Location = new System.Drawing.Point(17, 212);
            this.cboStatus.Name = "cboStatus";
            this.cboStatus.Size = new System.Drawing.Size(215, 22);
            this.cboStatus.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(8, 194);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 15);
            this.label1.Text = "Status";
            // 
            // btnDone
            // 
            this.btnDone.Location = new System.Drawing.Point(188, 242);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(50, 20);
            this.btnDone.TabIndex = 11;
            this.btnDone.Text = "Done";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(123, 242);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(50, 20);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(17, 242);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(50, 20);
            this.btnClear.TabIndex = 13;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // frmSignature
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDone);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboStatus);
            this.Controls.Add(this.txtClarify);
            this.Controls.Add(this.lblClarify);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblCustomer);
            this.Controls.Add(this.areaSignature);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmSignature";
            this.Text = "Finalize Delivery";
            this.Load += new System.EventHandler(this.frmSignature_Load);
            this.ResumeLayout(false);
        }
    }
}
