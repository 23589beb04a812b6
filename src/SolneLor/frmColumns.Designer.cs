namespace SolneLor
{
    partial class frmColumns
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnSave;
        private ListBoxDD listBoxDD1;
        private ListBoxDD listBoxDD2;
        private System.Windows.Forms.Button btnTo;
        private System.Windows.Forms.Button btnFrom;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblAvailable;
        private System.Windows.Forms.Label lblUsed;
        private System.Windows.Forms.Label lblViewName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnSave = new System.Windows.Forms.Button();
            this.listBoxDD2 = new ListBoxDD();
            this.listBoxDD1 = new ListBoxDD();
            this.btnTo = new System.Windows.Forms.Button();
            this.btnFrom = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblAvailable = new System.Windows.Forms.Label();
            this.lblUsed = new System.Windows.Forms.Label();
            this.lblViewName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Location = new System.Drawing.Point(138, 270);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(72, 20);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // listBoxDD2
            // 
            this.listBoxDD2.Location = new System.Drawing.Point(154, 53);
            this.listBoxDD2.Name = "listBoxDD2";
            this.listBoxDD2.Size = new System.Drawing.Size(86, 202);
            this.listBoxDD2.TabIndex = 4;
            this.listBoxDD2.Text = "listBoxDD2";
            this.listBoxDD2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxDD2_MouseMove);
            this.listBoxDD2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxDD2_MouseDown);
            this.listBoxDD2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBoxDD2_MouseUp);
            // 
            // listBoxDD1
            // 
            this.listBoxDD1.Location = new System.Drawing.Point(1, 53);
            this.listBoxDD1.Name = "listBoxDD1";
            this.listBoxDD1.Size = new System.Drawing.Size(89, 202);
            this.listBoxDD1.TabIndex = 3;
            this.listBoxDD1.Text = "listBoxDD1";
            this.listBoxDD1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxDD1_MouseMove);
            this.listBoxDD1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxDD1_MouseDown);
            this.listBoxDD1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBoxDD1_MouseUp);
            // 
            // btnTo
            // 
            this.btnTo.Location = new System.Drawing.Point(97, 53);
            this.btnTo.Name = "btnTo";
            this.btnTo.Size = new System.Drawing.Size(51, 20);
            this.btnTo.TabIndex = 5;
            this.btnTo.Text = "-->";
            this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
            // 
            // btnFrom
            // 
            this.btnFrom.Location = new System.Drawing.Point(97, 79);
            this.btnFrom.Name = "btnFrom";
            this.btnFrom.Size = new System.Drawing.Size(51, 20);
            this.btnFrom.TabIndex = 6;
            this.btnFrom.Text = "<--";
            this.btnFrom.Click += new System.EventHandler(this.btnFrom_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(97, 105);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(51, 20);
            this.btnUp.TabIndex = 7;
            this.btnUp.Text = "Up";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(97, 131);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(51, 20);
            this.btnDown.TabIndex = 8;
            this.btnDown.Text = "Down";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(40, 271);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 20);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            // 
            // lblAvailable
            // 
            this.lblAvailable.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblAvailable.Location = new System.Drawing.Point(1, 30);
            this.lblAvailable.Name = "lblAvailable";
            this.lblAvailable.Size = new System.Drawing.Size(71, 20);
            this.lblAvailable.Text = "Available";
            // 
            // lblUsed
            // 
            this.lblUsed.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblUsed.Location = new System.Drawing.Point(154, 30);
            this.lblUsed.Name = "lblUsed";
            this.lblUsed.Size = new System.Drawing.Size(71, 20);
            this.lblUsed.Text = "Used";
            // 
            // lblViewName
            // 
            this.lblViewName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblViewName.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.lblViewName.Location = new System.Drawing.Point(3, 4);
            this.lblViewName.Name = "lblViewName";
            this.lblViewName.Size = new System.Drawing.Size(234, 20);
            this.lblViewName.Text = "label1";
            this.lblViewName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmColumns
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.lblViewName);
            this.Controls.Add(this.lblUsed);
            this.Controls.Add(this.lblAvailable);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnFrom);
            this.Controls.Add(this.btnTo);
            this.Controls.Add(this.listBoxDD2);
            this.Controls.Add(this.listBoxDD1);
            this.Controls.Add(this.btnSave);
            this.Name = "frmColumns";
            this.Text = "Edit Columns";
            this.Load += new System.EventHandler(this.frmColumns_Load);
            this.ResumeLayout(false);
        }
    }
}
