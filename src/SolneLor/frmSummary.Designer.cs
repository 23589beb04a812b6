namespace SolneLor
{
    partial class frmSummary
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is released here; other disposable fields
            // are not.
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
            this.mainMenu = new global::System.Windows.Forms.MainMenu();
            this.tabControl = new global::System.Windows.Forms.TabControl();
            this.tabDetails = new global::System.Windows.Forms.TabPage();
            this.btnNext = new global::System.Windows.Forms.Button();
            this.txtSummary = new global::System.Windows.Forms.TextBox();
            this.lblHeading = new global::System.Windows.Forms.Label();
            this.tabFinal = new global::System.Windows.Forms.TabPage();
            this.btnAcceptComments = new global::System.Windows.Forms.Button();
            this.btnAccept = new global::System.Windows.Forms.Button();
            this.lblDriverComment = new global::System.Windows.Forms.Label();
            this.txtComment = new global::System.Windows.Forms.TextBox();
            this.btnClear = new global::System.Windows.Forms.Button();
            this.areaSignature = new global::System.Windows.Forms.Panel();
            this.tabControl.SuspendLayout();
            this.tabDetails.SuspendLayout();
            this.tabFinal.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabDetails);
            this.tabControl.Controls.Add(this.tabFinal);
            this.tabControl.Location = new global::System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new global::System.Drawing.Size(240, 268);
            this.tabControl.TabIndex = 3;
            // 
            // tabDetails
            // 
            this.tabDetails.Controls.Add(this.btnNext);
            this.tabDetails.Controls.Add(this.txtSummary);
            this.tabDetails.Controls.Add(this.lblHeading);
            this.tabDetails.Location = new global::System.Drawing.Point(0, 0);
            this.tabDetails.Name = "tabDetails";
            this.tabDetails.Size = new global::System.Drawing.Size(240, 245);
            this.tabDetails.Text = "Details";
            this.tabDetails.Click += new global::System.EventHandler(this.tabDetails_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new global::System.Drawing.Point(156, 220);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new global::System.Drawing.Size(72, 20);
            this.btnNext.TabIndex = 6;
            this.btnNext.Text = "Next";
            this.btnNext.Click += new global::System.EventHandler(this.btnNext_Click);
            // 
            // txtSummary
            // 
            this.txtSummary.Location = new global::System.Drawing.Point(0, 32);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.Size = new global::System.Drawing.Size(240, 169);
            this.txtSummary.TabIndex = 4;
            this.txtSummary.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.txtSummary_KeyPress);
            // 
            // lblHeading
            // 
            this.lblHeading.Font = new global::System.Drawing.Font("Tahoma", 9F, global::System.Drawing.FontStyle.Bold);
            this.lblHeading.Location = new global::System.Drawing.Point(8, 8);
            this.lblHeading.Name = "lblHeading";
            this.lblHeading.Size = new global::System.Drawing.Size(204, 20);
            this.lblHeading.Text = "Driver Summary Details";
            // 
            // tabFinal
            // 
            this.tabFinal.Controls.Add(this.btnAcceptComments);
            this.tabFinal.Controls.Add(this.btnAccept);
            this.tabFinal.Controls.Add(this.lblDriverComment);
            this.tabFinal.Controls.Add(this.txtComment);
            this.tabFinal.Controls.Add(this.btnClear);
            this.tabFinal.Controls.Add(this.areaSignature);
            this.tabFinal.Location = new global::System.Drawing.Point(0, 0);
            this.tabFinal.Name = "tabFinal";
            this.tabFinal.Size = new global::System.Drawing.Size(240, 245);
            this.tabFinal.Text = "Final";
            // 
            // btnAcceptComments
            // 
            this.btnAcceptComments.Enabled = false;
            this.btnAcceptComments.Location = new global::System.Drawing.Point(80, 220);
            this.btnAcceptComments.Name = "btnAcceptComments";
            this.btnAcceptComments.Size = new global::System.Drawing.Size(156, 20);
            this.btnAcceptComments.TabIndex = 41;
            this.btnAcceptComments.Text = "Accept with Comments";
            this.btnAcceptComments.Click += new global::System.EventHandler(this.btnAcceptComments_Click);
            // 
            // btnAccept
            // 
            this.btnAccept.Location = new global::System.Drawing.Point(4, 220);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new global::System.Drawing.Size(72, 20);
            this.btnAccept.TabIndex = 40;
            this.btnAccept.Text = "Accept";
            this.btnAccept.Click += new global::System.EventHandler(this.btnAccept_Click);
            // 
            // lblDriverComment
            // 
            this.lblDriverComment.Font = new global::System.Drawing.Font("Tahoma", 9F, global::System.Drawing.FontStyle.Bold);
            this.lblDriverComment.Location = new global::System.Drawing.Point(7, 99);
            this.lblDriverComment.Name = "lblDriverComment";
            this.lblDriverComment.Size = new global::System.Drawing.Size(124, 17);
            this.lblDriverComment.Text = "Driver Comments";
            // 
            // txtComment
            // 
            this.txtComment.Location = new global::System.Drawing.Point(4, 119);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new global::System.Drawing.Size(232, 97);
            this.txtComment.TabIndex = 37;
            this.txtComment.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.txtComment_KeyUp);
            this.txtComment.KeyPress += new global::System.Windows.Forms.KeyPressEventHandler(this.txtComment_KeyPress);
            // 
            // btnClear
            // 
            this.btnClear.Location = new global::System.Drawing.Point(191, 95);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new global::System.Drawing.Size(44, 20);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new global::System.EventHandler(this.btnClear_Click);
            // 
            // areaSignature
            // 
            this.areaSignature.BackColor = global::System.Drawing.Color.Gainsboro;
            this.areaSignature.Location = new global::System.Drawing.Point(8, 7);
            this.areaSignature.Name = "areaSignature";
            this.areaSignature.Size = new global::System.Drawing.Size(224, 75);
            this.areaSignature.Visible = false;
            // 
            // frmSummary
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new global::System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "frmSummary";
            this.Text = "Driver Summary";
            this.Load += new global::System.EventHandler(this.frmSummary_Load);
            this.tabControl.ResumeLayout(false);
            this.tabDetails.ResumeLayout(false);
            this.tabFinal.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Fields below are created and laid out in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabDetails;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.TextBox txtSummary;
        private System.Windows.Forms.Label lblHeading;
        private System.Windows.Forms.TabPage tabFinal;
        private System.Windows.Forms.Panel areaSignature;
        private System.Windows.Forms.Button btnClear;
        /// <summary>
        /// Public, unlike the other controls, so code outside the form can reach the comment box.
        /// </summary>
        public System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Label lblDriverComment;
        private System.Windows.Forms.Button btnAcceptComments;
    }
}
