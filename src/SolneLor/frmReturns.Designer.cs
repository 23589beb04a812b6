namespace SolneLor
{
partial class frmReturns
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
        if( disposing && (components != null) )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

	#region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.label9 = new System.Windows.Forms.Label();
        this.label8 = new System.Windows.Forms.Label();
        this.btnAddReturn = new System.Windows.Forms.Button();
        this.txtReturnQty = new System.Windows.Forms.TextBox();
        this.btnReturnsNext = new System.Windows.Forms.Button();
        this.btnReturnsBack = new System.Windows.Forms.Button();
        this.label6 = new System.Windows.Forms.Label();
        this.cboReturnSubType = new System.Windows.Forms.ComboBox();
        this.cboReturnType = new System.Windows.Forms.ComboBox();
        this.lstReturns = new System.Windows.Forms.ListView();
        this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader16 = new System.Windows.Forms.ColumnHeader();
        this.columnHeader17 = new System.Windows.Forms.ColumnHeader();
        this.contextMenu = new System.Windows.Forms.ContextMenu();
        this.menuClear = new System.Windows.Forms.MenuItem();
        this.menuDelete = new System.Windows.Forms.MenuItem();
        this.lblOrderNo = new System.Windows.Forms.Label();
        this.txtOrderNo = new System.Windows.Forms.TextBox();
        this.mainMenu1 = new System.Windows.Forms.MainMenu();
        this.SuspendLayout();
        // 
        // label9
        // 
        this.label9.Location = new System.Drawing.Point(7, 85);
        this.label9.Name = "label9";
        this.label9.Size = new System.Drawing.Size(62, 22);
        this.label9.Text = "Quantity";
        // 
        // label8
        // 
        this.label8.Location = new System.Drawing.Point(7, 58);
        this.label8.Name = "label8";
        this.label8.Size = new System.Drawing.Size(62, 22);
        this.label8.Text = "Sub-Type";
        // 
        // btnAddReturn
        // 
        this.btnAddReturn.Location = new System.Drawing.Point(121, 86);
        this.btnAddReturn.Name = "btnAddReturn";
        this.btnAddReturn.Size = new System.Drawing.Size(40, 21);
        this.btnAddReturn.TabIndex = 114;
        this.btnAddReturn.Text = "Add";
        this.btnAddReturn.Click += new System.EventHandler(this.btnAddReturn_Click);
        // 
        // txtReturnQty
        // 
        this.txtReturnQty.Location = new System.Drawing.Point(75, 86);
        this.txtReturnQty.MaxLength = 7;
        this.txtReturnQty.Name = "txtReturnQty";
        this.txtReturnQty.Size = new System.Drawing.Size(40, 21);
        this.txtReturnQty.TabIndex = 113;
        this.txtReturnQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Number);
        // 
        // btnReturnsNext
        // 
        this.btnReturnsNext.Location = new System.Drawing.Point(160, 244);
        this.btnReturnsNext.Name = "btnReturnsNext";
        this.btnReturnsNext.Size = new System.Drawing.Size(72, 20);
        this.btnReturnsNext.TabIndex = 117;
        this.btnReturnsNext.Text = "Next >>";
        this.btnReturnsNext.Click += new System.EventHandler(this.btnReturnsNext_Click);
        // 
        // btnReturnsBack
        // 
        this.btnReturnsBack.Location = new System.Drawing.Point(80, 244);
        this.btnReturnsBack.Name = "btnReturnsBack";
        this.btnReturnsBack.Size = new System.Drawing.Size(72, 20);
        this.btnReturnsBack.TabIndex = 116;
        this.btnReturnsBack.Text = "<< Back";
        this.btnReturnsBack.Click += new System.EventHandler(this.btnReturnsBack_Click);
        // 
        // label6
        // 
        this.label6.Location = new System.Drawing.Point(6, 30);
        this.label6.Name = "label6";
        this.label6.Size = new System.Drawing.Size(36, 22);
        this.label6.Text = "Type";
        // 
        // cboReturnSubType
        // 
        this.cboReturnSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
        this.cboReturnSubType.Location = new System.Drawing.Point(75, 58);
        this.cboReturnSubType.Name = "cboReturnSubType";
        this.cboReturnSubType.Size = new System.Drawing.Size(157, 22);
        this.cboReturnSubType.TabIndex = 112;
        // 
        // cboReturnType
        // 
        this.cboReturnType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
        this.cboReturnType.Location = new System.Drawing.Point(75, 30);
        this.cboReturnType.Name = "cboReturnType";
        this.cboReturnType.Size = new System.Drawing.Size(157, 22);
        this.cboReturnType.TabIndex = 111;
        this.cboReturnType.SelectedIndexChanged += new System.EventHandler(this.cboReturnType_SelectedIndexChanged);
        // 
        // lstReturns
        // 
        this.lstReturns.Columns.Add(this.columnHeader15);
        this.lstReturns.Columns.Add(this.columnHeader16);
        this.lstReturns.Columns.Add(this.columnHeader17);
        this.lstReturns.ContextMenu = this.contextMenu;
        this.lstReturns.FullRowSelect = true;
        this.lstReturns.Location = new System.Drawing.Point(0, 113);
        this.lstReturns.Name = "lstReturns";
        this.lstReturns.Size = new System.Drawing.Size(240, 120);
        this.lstReturns.TabIndex = 115;
        this.lstReturns.View = System.Windows.Forms.View.Details;
        // 
        // columnHeader15
        // 
        this.columnHeader15.Text = "Type";
        this.columnHeader15.Width = 90;
        // 
        // columnHeader16
        // 
        this.columnHeader16.Text = "SubType";
        this.columnHeader16.Width = 90;
        // 
        // columnHeader17
        // 
        this.columnHeader17.Text = "Qty";
        this.columnHeader17.Width = 40;
        // 
        // contextMenu
        // 
        this.contextMenu.MenuItems.Add(this.menuClear);
        this.contextMenu.MenuItems.Add(this.menuDelete);
        // 
        // menuClear
        // 
        this.menuClear.Text = "Clear";
        this.menuClear.Click += new System.EventHandler(this.menuClear_Click_1);
        // 
        // menuDelete
        // 
        this.menuDelete.Text = "Delete";
        this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
        // 
        // lblOrderNo
        // 
        this.lblOrderNo.Location = new System.Drawing.Point(7, 6);
        this.lblOrderNo.Name = "lblOrderNo";
        this.lblOrderNo.Size = new System.Drawing.Size(62, 22);
        this.lblOrderNo.Text = "Order#";
        // 
        // txtOrderNo
        // 
        this.txtOrderNo.Location = new System.Drawing.Point(75, 3);
        this.txtOrderNo.Name = "txtOrderNo";
        this.txtOrderNo.ReadOnly = true;
        this.txtOrderNo.Size = new System.Drawing.Size(157, 21);
        this.txtOrderNo.TabIndex = 121;
        this.txtOrderNo.TabStop = false;
        // 
        // frmReturns
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.ControlBox = false;
        this.Controls.Add(this.txtOrderNo);
        this.Controls.Add(this.lblOrderNo);
        this.Controls.Add(this.label9);
        this.Controls.Add(this.label8);
        this.Controls.Add(this.btnAddReturn);
        this.Controls.Add(this.txtReturnQty);
        this.Controls.Add(this.btnReturnsNext);
        this.Controls.Add(this.btnReturnsBack);
        this.Controls.Add(this.label6);
        this.Controls.Add(this.cboReturnSubType);
        this.Controls.Add(this.cboReturnType);
        this.Controls.Add(this.lstReturns);
        this.Menu = this.mainMenu1;
        this.Name = "frmReturns";
        this.Text = "Returns";
        this.Load += new System.EventHandler(this.frmReturns_Load);
        this.ResumeLayout(false);
    }
	#endregion

    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Button btnAddReturn;
    public System.Windows.Forms.TextBox txtReturnQty;
    private System.Windows.Forms.Button btnReturnsNext;
    private System.Windows.Forms.Button btnReturnsBack;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.ComboBox cboReturnSubType;
    private System.Windows.Forms.ComboBox cboReturnType;
    private System.Windows.Forms.ListView lstReturns;
    private System.Windows.Forms.ColumnHeader columnHeader15;
    private System.Windows.Forms.ColumnHeader columnHeader16;
    private System.Windows.Forms.ColumnHeader columnHeader17;
    private System.Windows.Forms.Label lblOrderNo;
    private System.Windows.Forms.ContextMenu contextMenu;
    private System.Windows.Forms.MenuItem menuClear;
    private System.Windows.Forms.MenuItem menuDelete;
    public System.Windows.Forms.TextBox txtOrderNo;
    private System.Windows.Forms.MainMenu mainMenu1;
}
}
