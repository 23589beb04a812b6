/*
 * Edits one OrderInfo's shipment details in a dialog. Load copies the order's fields into the
 * controls, typing and barcode scans change them, and btnDone_Click validates them and writes them
 * back before setting DialogResult.OK. The caller sets order, and optionally lstOrders, ReadOnly
 * and newOrder, before the form loads, because Load reads them. Required-field rules loaded under
 * FORM_NAME drive both CheckOnChange, which enables Done, and the last check in btnDone_Click. The
 * scanner is initialised in the constructor, started on Activated, stopped on Deactivate and shut
 * down on Closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace SolneLor
{
  public class frmDetailsSimple : System.Windows.Forms.Form
  {

		/// <summary>
		/// Key under which the required-field rules are loaded in Load and edited through
		/// frmRequired.
		/// </summary>
		private const string FORM_NAME = "PickupDetails";

    /// <summary>
    /// Order being edited; it must be set before Load runs, and the dimension boxes and
    /// btnDone_Click write into it directly.
    /// </summary>
    public OrderInfo order;
		/// <summary>
		/// Other orders, each ListViewItem.Tag holding an OrderInfo, used for the uniqueness check;
		/// when null, the Pro Bill box is disabled and the check is skipped.
		/// </summary>
		public ListView lstOrders;
		/// <summary>
		/// When true, the input panel is disabled, scans are ignored and Done closes without
		/// validating or saving.
		/// </summary>
		public bool ReadOnly;
		/// <summary>
		/// When true, the Pro Bill number follows the Cust Pro Bill number, both from scans and on
		/// leaving that box.
		/// </summary>
		public bool newOrder;
		/// <summary>
		/// Cust Pro Bill text as it was on GotFocus, compared on LostFocus to see whether the user
		/// changed it.
		/// </summary>
		private string lastCustProBill;
    /// <summary>
    /// Rules returned by RequiredField.Load; Check on this array returns the first failing field,
    /// or null when all pass.
    /// </summary>
    private RequiredField[] reqFields; 
    private NorleRio.BarCode bc = new NorleRio.BarCode();

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.ContextMenu mnuReqFields;
		private System.Windows.Forms.MenuItem mnuEditRequiredFields;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtQty;
		private System.Windows.Forms.Label lblFootage;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblCu;
		private System.Windows.Forms.ComboBox cboUnitWeight;
		private System.Windows.Forms.Label lblProBill;
		private System.Windows.Forms.TextBox txtOrderNo;
		private System.Windows.Forms.TextBox txtFootage;
		private System.Windows.Forms.TextBox txtVolume;
		private System.Windows.Forms.Label lblDG;
		private System.Windows.Forms.TextBox txtHeight;
		private System.Windows.Forms.TextBox txtWidth;
		private System.Windows.Forms.Label lblLWH;
		private System.Windows.Forms.TextBox txtLength;
		private System.Windows.Forms.CheckBox chkDangerNo;
		private System.Windows.Forms.CheckBox chkDangerYes;
		private System.Windows.Forms.Label lblDecl;
		private System.Windows.Forms.TextBox txtDeclValue;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.ComboBox cboMode;
		private System.Windows.Forms.ComboBox cboCommodity;
		private System.Windows.Forms.ComboBox cboDestCity;
		private System.Windows.Forms.TextBox txtWeight;
		private System.Windows.Forms.TextBox txtSkids;
		private System.Windows.Forms.TextBox txtPieces;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblMode;
		private System.Windows.Forms.Label lblCommodity;
		private System.Windows.Forms.Label lblDestCity;
		private System.Windows.Forms.Label lblWeight;
		private System.Windows.Forms.Label lblSkids;
		private System.Windows.Forms.Label lblPieces;
		private System.Windows.Forms.TextBox txtCustProBill;
		private System.Windows.Forms.Label lblCustProBill;
		private System.Windows.Forms.Button btnOSD;

    public frmDetailsSimple()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // Only registers the handler here; scans reach BarcodeRead once Activated calls StartRead.
      bc.InitReader(new Intermec.DataCollection.BarcodeReadEventHandler(BarcodeRead));
    }


    private void BarcodeRead(object sender, Intermec.DataCollection.BarcodeReadEventArgs bre)
    {
      if (!ReadOnly)
      {
        // A scan goes only into the focused box; scanning into Cust Pro Bill on a new order also
        // fills the Pro Bill number.
        if (txtCustProBill.Focused)
        {
          txtCustProBill.Text = bre.strDataBuffer;
          if (newOrder)
          {
            txtOrderNo.Text = bre.strDataBuffer;
          }
        }
        if (txtOrderNo.Focused && newOrder)
        {
          txtOrderNo.Text = bre.strDataBuffer;
        }
      }
    }
  
    
	  private void frmDetailsSimple_Load(object sender, System.EventArgs e)
	  {
	    // Disabling the panel disables every input inside it, while the buttons outside it stay
	    // usable.
	    pnlMain.Enabled = (ReadOnly == false);
	    
	    //Set the tag values for the labels related to the input controls.
	    txtOrderNo.Tag = lblProBill;
 			// These assignments replace the designer's string Tags with the matching label
 			// controls.
 			txtCustProBill.Tag = lblCustProBill;
 			txtPieces.Tag = lblPieces;
 		  txtSkids.Tag = lblSkids;
		  txtWeight.Tag = lblWeight;
		  cboDestCity.Tag = lblDestCity;
		  cboCommodity.Tag = lblCommodity;
		  cboMode.Tag = lblMode;
		  cboType.Tag = lblType;
		  txtDeclValue.Tag = lblDecl;
 			txtVolume.Tag = lblCu;
 			txtFootage.Tag = lblFootage;
	
	    
	    //Load the required field settings from the database
	    reqFields = RequiredField.Load(FORM_NAME, this);

	    //Assign the current values in the Order object to the associated form controls.
	    txtOrderNo.Text = order.OrderNo;
      // Without a list to check against, the order number is shown but can't be edited.
      if (lstOrders == null)
      {
        lblProBill.Enabled = false;
        txtOrderNo.Enabled = false;          
      }
      txtCustProBill.Text = order.CustProBill;
	    txtPieces.Text = NorleRio.Global.IntToString(order.Pieces, "####0");
	    txtWeight.Text = NorleRio.Global.DoubleToString(order.Weight, "#####0.0");
	    txtSkids.Text = NorleRio.Global.IntToString(order.Skids, "##0");
	    
	    NorleRio.Global.LoadCombo("destcities", cboDestCity);
      cboDestCity.Text = order.City;
	    NorleRio.Global.LoadCombo("ordercomm", cboCommodity);
      cboCommodity.Text = order.Commodity;
      NorleRio.Global.LoadCombo("ordermode", cboMode);
      cboMode.Text = order.Mode;
      NorleRio.Global.LoadCombo("ordertype", cboType);
      cboType.Text = order.CommType;
      chkDangerYes.Checked = false;
      chkDangerNo.Checked = false;
      // Any DangerType other than Yes or No leaves both boxes unchecked, so Done stays disabled
      // until the user picks one.
      if (order.DangerGoods == DangerType.Yes)
      {
        chkDangerYes.Checked = true;
      }
      else if (order.DangerGoods == DangerType.No)
      {
        chkDangerNo.Checked = true;
      }
      // Any unit other than exactly "kg", including empty, selects index 0, which btnDone_Click
      // saves back as "lb".
      if (order.WeightUnit == "kg")
      {
        cboUnitWeight.SelectedIndex = 1;
      }
      else
      {
        cboUnitWeight.SelectedIndex = 0;
      }
      txtDeclValue.Text = NorleRio.Global.DoubleToString(order.DeclValue, "######0.00");
      
      txtFootage.Text = NorleRio.Global.DoubleToString(order.Footage, "#####0.0");
      txtVolume.Text = NorleRio.Global.DoubleToString(order.Volume, "#####0.0");

	    Cursor.Current = Cursors.Default; //Restore the default cursor
	    // Starting in Cust Pro Bill makes GotFocus record lastCustProBill and makes it the scan
	    // target.
	    txtCustProBill.Focus();

	  }
 
    private void txtLength_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    { //Allow only numbers and control characters
      // Enter moves focus Length, Width, Height, then Qty; Height falls into the else branch.
      if (e.KeyChar == (char)13)
      {
        if (sender == txtLength) 
        {
          txtWidth.Focus();
        }
        else if (sender == txtWidth)
        {
          txtHeight.Focus();
        }
        else
        {
          txtQty.Focus();
        }
        e.Handled = true; //mark it handled so it won't beep.
        return;
      }
      NorleRio.Global.FloatOnly(e); 
    }
    
	/// <summary>
	/// Shared TextChanged handler for Length, Width, Height and Qty. For example, 48 × 40 × 36 with
	/// Qty 2 gives 69120 / 1728 = 40, times 2 = 80.
	/// </summary>
	private void txtLength_TextChanged(object sender, System.EventArgs e)
	{
		int iQty;
		double dLength, dWidth, dHeight;
		bool bOk;
	
		iQty = NorleRio.Global.atoi(txtQty.Text);
		
		dLength = NorleRio.Global.atod(txtLength.Text);
		dWidth = NorleRio.Global.atod(txtWidth.Text);
		dHeight = NorleRio.Global.atod(txtHeight.Text);

		bOk = true;
		// Any dimension or quantity of zero or less skips the update and leaves the previous cube
		// and Volume in place.
		if (dLength <= 0) {bOk = false;}
		if (dWidth <= 0) {bOk = false;}
		if (dHeight <= 0) {bOk = false;}
		if (iQty <= 0) {bOk = false;}
		
		if (bOk)
		{
		  CubeInfo cube;
		  cube = new CubeInfo();
		  cube.Length = dLength;
		  cube.Width = dWidth;
		  cube.Height = dHeight;
		  cube.Qty = iQty;
		  cube.Cube = cube.Length * cube.Width * cube.Height / 1728 * cube.Qty;
			
		  // Only the first entry of order.Cubes is maintained; this screen creates it or replaces
		  // it.
		  if (order.Cubes.Count == 0)
		  {
			  order.Cubes.Add(cube);
		  }
		  else
		  {
			  order.Cubes[0] = cube;
	      }
		  // Written to the order at once, so the change stays on the order even if the dialog is
		  // cancelled.
		  order.Volume = cube.Cube;

		  //Update the Volume value on the screen.
		  txtVolume.Text = NorleRio.Global.DoubleToString(order.Volume, "#####0.0");
		}
	}

	private void upper_case(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		NorleRio.Global.AutoUpper(e);
	}
	
	private void allow_Number(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		NorleRio.Global.NumOnly(e);
	}
	
	private void allow_Float(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		NorleRio.Global.FloatOnly(e);
	}

	/// <summary>
	/// Enter is swallowed on Qty, and focus doesn't move on.
	/// </summary>
	private void txtQty_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		//Allow only numbers and control characters
		if (e.KeyChar == (char)13)
		{
			e.Handled = true; //mark it handled so it won't beep.
			return;
		}
		NorleRio.Global.NumOnly(e);
	}

	/// <summary>
	/// Makes the two boxes behave as a pair: clicking either checks it and clears the other, and
	/// clicking a checked box leaves it checked.
	/// </summary>
	private void chkDangerYes_Click(object sender, System.EventArgs e)
	{
	  if (sender == chkDangerYes) 
	  {
			chkDangerYes.Checked = true;
			chkDangerNo.Checked = false;  
	  }
	  else
	  {
			chkDangerNo.Checked = true;
			chkDangerYes.Checked = false;  		  
	  }
	  // Click doesn't pass through the TextChanged wiring, so the Done state is refreshed here.
	  CheckOnChange(null, null);
	}

	private void btnDone_Click(object sender, System.EventArgs e)
	{
    if (ReadOnly)
    {
      //Jump out early, no data needs to be validated.
      DialogResult = DialogResult.OK;
      return;
    }

	  //Extract Declared Value from the control.
	  double dDeclValue, dDeclLimit;
	  // A limit of zero or less turns the declared value check off.
	  dDeclLimit = NorleRio.ProvisionSettings.Default.DeclReqApproval; // Purely for clarity
	  dDeclValue = NorleRio.Global.atod(txtDeclValue.Text);
  	
	  bool bOk;
	  bOk = true;

    //Validate the required fields:	
    if (txtOrderNo.Text.Length == 0)
    {
      // Returns before anything is written to the order.
      MessageBox.Show("Pro Bill number cannot be blank", "Invalid Order No.");
      txtOrderNo.Focus();
      bOk = false;
      return;
    }
    // Written before the later checks, so it stays on the order even when one of them fails.
    order.OrderNo = txtOrderNo.Text;

    if (lstOrders != null)
    {
      foreach (ListViewItem li in lstOrders.Items)
      {
        OrderInfo oi;
        oi = (OrderInfo) li.Tag;
        if (oi.OrderNo == order.OrderNo)
        {
          MessageBox.Show("BOL # is not unique, please re-enter", "Invalid BOL");
          // No return here, so the later checks and messages still run, but the final save is
          // skipped.
          bOk = false;
          break;
        }
      }
     }
    
    // For example, with a limit of 1000, a value of 1500 stops here, and 1000 itself passes.
    if ((dDeclValue > dDeclLimit) && (dDeclLimit > 0))
    {
      MessageBox.Show("Declared value exceeds $" + dDeclLimit.ToString("######0") + " MUST call for approval", "Declared Value Exceeds Limit");
      txtDeclValue.Focus();
      bOk = false;
      return;
    }
      // Weight, volume, unit, footage and DangerGoods are written before the required-field
      // checks, so they stay on the order even if those checks fail.
      order.Weight = NorleRio.Global.atod(txtWeight.Text);
      order.Volume = NorleRio.Global.atod(txtVolume.Text);
      if (cboUnitWeight.SelectedIndex == 0)
      {
        order.WeightUnit = "lb";
      }
      else
      {
        order.WeightUnit = "kg";
      }
      order.Footage = NorleRio.Global.atod(txtFootage.Text);
      
      if (chkDangerYes.Checked)
      {
        order.DangerGoods = DangerType.Yes;
      }
      else if (chkDangerNo.Checked)
      {
        order.DangerGoods = DangerType.No;
      }
      else
      {
        order.DangerGoods = DangerType.Invalid;
      }
      
      

      // Checked apart from the rules, because DangerGoods isn't a text control.
      if (!chkDangerNo.Checked && !chkDangerYes.Checked)
      {
        MessageBox.Show("Please select Yes or No for Dangerous Goods", "Must select Yes or No");
        bOk = false;
      }
      else
      {
        //Perform the required field checks standard to all forms
        RequiredField rf;
        // Only the first failing field is reported and focused.
        rf = RequiredField.Check(reqFields);
        if (rf != null)
        {
          MessageBox.Show("Field " + rf.DisplayName + " is mandatory", "Invalid " + rf.DisplayName);  
          rf.ThisControl.Focus();
          bOk = false;
        }
      }
      
      if (bOk)
      {
        //Truncate the destination city to fit in the Order object.
        string sDest;
        // The city is cut to 40 characters before the comparison, so a longer name matching on its
        // first 40 characters counts as unchanged.
        sDest = NorleRio.Global.MaxLength(cboDestCity.Text, 40);

        //If the destination has changed, then erase any
        //looked-up receiver information.
        if (order.City != sDest)
        {
          // A new destination clears the receiver name, address, contact and account.
          order.City = sDest;
          order.Name = string.Empty;
          order.Address1 = string.Empty;
          order.Address2 = string.Empty;
          order.Prov = string.Empty;
          order.Postal = string.Empty;
          order.Contact = string.Empty;
          order.Account = string.Empty;
        }
        
        order.CustProBill = txtCustProBill.Text;
        order.DeclValue = NorleRio.Global.atod(txtDeclValue.Text);
        order.Pieces = NorleRio.Global.atoi(txtPieces.Text);
        order.Skids = NorleRio.Global.atoi(txtSkids.Text);
        order.Weight = NorleRio.Global.atod(txtWeight.Text);
        // Commodity, type and mode are cut to 35 characters.
        order.Commodity = NorleRio.Global.MaxLength(cboCommodity.Text, 35);
        order.CommType = NorleRio.Global.MaxLength(cboType.Text, 35);
        order.Mode = NorleRio.Global.MaxLength(cboMode.Text, 35);

        //Close the Form and (being a dialog) give a result.
        DialogResult = DialogResult.OK;

      }
	}

	
	private void mnuEditRequiredFields_Click(object sender, System.EventArgs e)
	{
	    // The rule editor opens only when the Cust Pro Bill box holds a fixed text, compared
	    // case-insensitively; after OK the rules are reloaded so later checks use them.
	    if (txtCustProBill.Text.ToLower() == "admin-password-placeholder")
	    {
		    using (frmRequired frm = new frmRequired())
		    {
			    frm.FormName = FORM_NAME;
			    frm.form = this;
			    if (frm.ShowDialog() == DialogResult.OK)
			    {
				    reqFields = RequiredField.Load(FORM_NAME, this);
			    }
		    }
		  }
	}

	private void CheckOnChange(object sender, System.EventArgs e)
	{
	  // Run on every tracked TextChanged; Done is enabled only when all required fields pass and a
	  // dangerous-goods answer is chosen.
	  btnDone.Enabled = (RequiredField.Check(reqFields) == null)
	            && (chkDangerNo.Checked || chkDangerYes.Checked);
	}

	private void btnOSD_Click(object sender, System.EventArgs e)
	{
    using (frmOSD frm = new frmOSD())
    {
      // Opens the OS&D dialog on this form's order reference; its result is ignored.
      frm.Order = this.order;
      frm.ShowDialog();
    }
	}

    private void txtSkids_TextChanged(object sender, System.EventArgs e)
    {

    }

    private void frmDetailsSimple_Activated(object sender, System.EventArgs e)
    {
      // Reading starts on each activation and stops on Deactivate, so scans arrive only while this
      // form is in front.
      bc.StartRead(new Intermec.DataCollection.BarcodeReadEventHandler(BarcodeRead));
    }

    private void frmDetailsSimple_Deactivate(object sender, EventArgs e)
    {
      bc.StopRead();
    }

    private void frmDetailsSimple_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Releases the reader when the form closes, after the constructor's InitReader.
      bc.ShutDown();
    }

    private void txtCustProBill_LostFocus(object sender, EventArgs e)
    {
      // Copies only when the text changed during this visit, so an order number typed by hand
      // survives tabbing through an unchanged Cust Pro Bill.
      if (lastCustProBill != txtCustProBill.Text && newOrder)
      {
        txtOrderNo.Text = txtCustProBill.Text;
      }
    }

    private void txtCustProBill_GotFocus(object sender, EventArgs e)
    {
      lastCustProBill = txtCustProBill.Text;
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.mnuReqFields = new System.Windows.Forms.ContextMenu();
			this.mnuEditRequiredFields = new System.Windows.Forms.MenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnDone = new System.Windows.Forms.Button();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.txtQty = new System.Windows.Forms.TextBox();
			this.lblFootage = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblCu = new System.Windows.Forms.Label();
			this.cboUnitWeight = new System.Windows.Forms.ComboBox();
			this.lblProBill = new System.Windows.Forms.Label();
			this.txtOrderNo = new System.Windows.Forms.TextBox();
			this.txtFootage = new System.Windows.Forms.TextBox();
			this.txtVolume = new System.Windows.Forms.TextBox();
			this.lblDG = new System.Windows.Forms.Label();
			this.txtHeight = new System.Windows.Forms.TextBox();
			this.txtWidth = new System.Windows.Forms.TextBox();
			this.lblLWH = new System.Windows.Forms.Label();
			this.txtLength = new System.Windows.Forms.TextBox();
			this.chkDangerNo = new System.Windows.Forms.CheckBox();
			this.chkDangerYes = new System.Windows.Forms.CheckBox();
			this.lblDecl = new System.Windows.Forms.Label();
			this.txtDeclValue = new System.Windows.Forms.TextBox();
			this.cboType = new System.Windows.Forms.ComboBox();
			this.cboMode = new System.Windows.Forms.ComboBox();
			this.cboCommodity = new System.Windows.Forms.ComboBox();
			this.cboDestCity = new System.Windows.Forms.ComboBox();
			this.txtWeight = new System.Windows.Forms.TextBox();
			this.txtSkids = new System.Windows.Forms.TextBox();
			this.txtPieces = new System.Windows.Forms.TextBox();
			this.lblType = new System.Windows.Forms.Label();
			this.lblMode = new System.Windows.Forms.Label();
			this.lblCommodity = new System.Windows.Forms.Label();
			this.lblDestCity = new System.Windows.Forms.Label();
			this.lblWeight = new System.Windows.Forms.Label();
			this.lblSkids = new System.Windows.Forms.Label();
			this.lblPieces = new System.Windows.Forms.Label();
			this.txtCustProBill = new System.Windows.Forms.TextBox();
			this.lblCustProBill = new System.Windows.Forms.Label();
			this.btnOSD = new System.Windows.Forms.Button();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuReqFields
			// 
			this.mnuReqFields.MenuItems.Add(this.mnuEditRequiredFields);
			// 
			// mnuEditRequiredFields
			// 
			this.mnuEditRequiredFields.Text = "Edit Required Fields";
			this.mnuEditRequiredFields.Click += new System.EventHandler(this.mnuEditRequiredFields_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(6, 274);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 20);
			this.btnCancel.TabIndex = 103;
			this.btnCancel.Text = "Cancel";
			// 
			// btnDone
			// 
			this.btnDone.Enabled = false;
			this.btnDone.Location = new System.Drawing.Point(162, 274);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(72, 20);
			this.btnDone.TabIndex = 104;
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.Add(this.label4);
			this.pnlMain.Controls.Add(this.txtQty);
			this.pnlMain.Controls.Add(this.lblFootage);
			this.pnlMain.Controls.Add(this.label2);
			this.pnlMain.Controls.Add(this.label1);
			this.pnlMain.Controls.Add(this.lblCu);
			this.pnlMain.Controls.Add(this.cboUnitWeight);
			this.pnlMain.Controls.Add(this.lblProBill);
			this.pnlMain.Controls.Add(this.txtOrderNo);
			this.pnlMain.Controls.Add(this.txtFootage);
			this.pnlMain.Controls.Add(this.txtVolume);
			this.pnlMain.Controls.Add(this.lblDG);
			this.pnlMain.Controls.Add(this.txtHeight);
			this.pnlMain.Controls.Add(this.txtWidth);
			this.pnlMain.Controls.Add(this.lblLWH);
			this.pnlMain.Controls.Add(this.txtLength);
			this.pnlMain.Controls.Add(this.chkDangerNo);
			this.pnlMain.Controls.Add(this.chkDangerYes);
			this.pnlMain.Controls.Add(this.lblDecl);
			this.pnlMain.Controls.Add(this.txtDeclValue);
			this.pnlMain.Controls.Add(this.cboType);
			this.pnlMain.Controls.Add(this.cboMode);
			this.pnlMain.Controls.Add(this.cboCommodity);
			this.pnlMain.Controls.Add(this.cboDestCity);
			this.pnlMain.Controls.Add(this.txtWeight);
			this.pnlMain.Controls.Add(this.txtSkids);
			this.pnlMain.Controls.Add(this.txtPieces);
			this.pnlMain.Controls.Add(this.lblType);
			this.pnlMain.Controls.Add(this.lblMode);
			this.pnlMain.Controls.Add(this.lblCommodity);
			this.pnlMain.Controls.Add(this.lblDestCity);
			this.pnlMain.Controls.Add(this.lblWeight);
			this.pnlMain.Controls.Add(this.lblSkids);
			this.pnlMain.Controls.Add(this.lblPieces);
			this.pnlMain.Controls.Add(this.txtCustProBill);
			this.pnlMain.Controls.Add(this.lblCustProBill);
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(239, 272);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(101, 235);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(30, 14);
			this.label4.Text = "Qty";
			// 
			// txtQty
			// 
			this.txtQty.Location = new System.Drawing.Point(101, 249);
			this.txtQty.Name = "txtQty";
			this.txtQty.Size = new System.Drawing.Size(37, 21);
			this.txtQty.TabIndex = 68;
			this.txtQty.Text = "1";
			this.txtQty.TextChanged += new System.EventHandler(this.txtLength_TextChanged);
			this.txtQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtQty_KeyPress);
			// 
			// lblFootage
			// 
			this.lblFootage.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblFootage.Location = new System.Drawing.Point(199, 235);
			this.lblFootage.Name = "lblFootage";
			this.lblFootage.Size = new System.Drawing.Size(22, 14);
			this.lblFootage.Text = "Ft";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label2.Location = new System.Drawing.Point(74, 235);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(18, 14);
			this.label2.Text = "H";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(44, 235);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(18, 14);
			this.label1.Text = "W";
			// 
			// lblCu
			// 
			this.lblCu.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCu.Location = new System.Drawing.Point(144, 235);
			this.lblCu.Name = "lblCu";
			this.lblCu.Size = new System.Drawing.Size(22, 14);
			this.lblCu.Text = "Cu";
			// 
			// cboUnitWeight
			// 
			this.cboUnitWeight.Items.Add("lbs");
			this.cboUnitWeight.Items.Add("kgs");
			this.cboUnitWeight.Location = new System.Drawing.Point(185, 94);
			this.cboUnitWeight.Name = "cboUnitWeight";
			this.cboUnitWeight.Size = new System.Drawing.Size(52, 22);
			this.cboUnitWeight.TabIndex = 57;
			// 
			// lblProBill
			// 
			this.lblProBill.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblProBill.Location = new System.Drawing.Point(3, 7);
			this.lblProBill.Name = "lblProBill";
			this.lblProBill.Size = new System.Drawing.Size(92, 14);
			this.lblProBill.Tag = "txtOrderNo";
			this.lblProBill.Text = "Pro Bill#";
			// 
			// txtOrderNo
			// 
			this.txtOrderNo.Location = new System.Drawing.Point(98, 2);
			this.txtOrderNo.Name = "txtOrderNo";
			this.txtOrderNo.Size = new System.Drawing.Size(139, 21);
			this.txtOrderNo.TabIndex = 52;
            this.txtOrderNo.Tag = "";
            this.txtOrderNo.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtOrderNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upper_case);
			// 
			// txtFootage
			// 
			this.txtFootage.Location = new System.Drawing.Point(199, 249);
			this.txtFootage.Name = "txtFootage";
			this.txtFootage.Size = new System.Drawing.Size(38, 21);
			this.txtFootage.TabIndex = 71;
			this.txtFootage.Tag = "Footage";
			this.txtFootage.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtFootage.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Float);
			// 
			// txtVolume
			// 
			this.txtVolume.Location = new System.Drawing.Point(144, 249);
			this.txtVolume.Name = "txtVolume";
			this.txtVolume.Size = new System.Drawing.Size(49, 21);
			this.txtVolume.TabIndex = 69;
			this.txtVolume.Tag = "Volume";
			this.txtVolume.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtVolume.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Float);
			// 
			// lblDG
			// 
			this.lblDG.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDG.Location = new System.Drawing.Point(0, 219);
			this.lblDG.Name = "lblDG";
			this.lblDG.Size = new System.Drawing.Size(32, 14);
			this.lblDG.Text = "DG";
			// 
			// txtHeight
			// 
			this.txtHeight.Location = new System.Drawing.Point(65, 249);
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(31, 21);
			this.txtHeight.TabIndex = 67;
			this.txtHeight.TextChanged += new System.EventHandler(this.txtLength_TextChanged);
			this.txtHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// txtWidth
			// 
			this.txtWidth.Location = new System.Drawing.Point(34, 249);
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(31, 21);
			this.txtWidth.TabIndex = 66;
			this.txtWidth.TextChanged += new System.EventHandler(this.txtLength_TextChanged);
			this.txtWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// lblLWH
			// 
			this.lblLWH.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblLWH.Location = new System.Drawing.Point(14, 234);
			this.lblLWH.Name = "lblLWH";
			this.lblLWH.Size = new System.Drawing.Size(18, 14);
			this.lblLWH.Text = "L";
			// 
			// txtLength
			// 
			this.txtLength.Location = new System.Drawing.Point(3, 249);
			this.txtLength.Name = "txtLength";
			this.txtLength.Size = new System.Drawing.Size(31, 21);
			this.txtLength.TabIndex = 65;
			this.txtLength.TextChanged += new System.EventHandler(this.txtLength_TextChanged);
			this.txtLength.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLength_KeyPress);
			// 
			// chkDangerNo
			// 
			this.chkDangerNo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.chkDangerNo.Location = new System.Drawing.Point(74, 219);
			this.chkDangerNo.Name = "chkDangerNo";
			this.chkDangerNo.Size = new System.Drawing.Size(40, 16);
			this.chkDangerNo.TabIndex = 63;
			this.chkDangerNo.Text = "No";
			this.chkDangerNo.Click += new System.EventHandler(this.chkDangerYes_Click);
			// 
			// chkDangerYes
			// 
			this.chkDangerYes.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.chkDangerYes.Location = new System.Drawing.Point(32, 219);
			this.chkDangerYes.Name = "chkDangerYes";
			this.chkDangerYes.Size = new System.Drawing.Size(50, 16);
			this.chkDangerYes.TabIndex = 62;
			this.chkDangerYes.Text = "Yes";
			this.chkDangerYes.Click += new System.EventHandler(this.chkDangerYes_Click);
			// 
			// lblDecl
			// 
			this.lblDecl.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDecl.Location = new System.Drawing.Point(120, 219);
			this.lblDecl.Name = "lblDecl";
			this.lblDecl.Size = new System.Drawing.Size(55, 14);
			this.lblDecl.Tag = "txtDeclValue";
			this.lblDecl.Text = "Decl($)";
			// 
			// txtDeclValue
			// 
			this.txtDeclValue.Location = new System.Drawing.Point(178, 214);
			this.txtDeclValue.Name = "txtDeclValue";
			this.txtDeclValue.Size = new System.Drawing.Size(59, 21);
			this.txtDeclValue.TabIndex = 64;
			this.txtDeclValue.Tag = "Declared Value";
			this.txtDeclValue.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtDeclValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Float);
			// 
			// cboType
			// 
			this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cboType.Location = new System.Drawing.Point(98, 189);
			this.cboType.Name = "cboType";
			this.cboType.Size = new System.Drawing.Size(139, 22);
			this.cboType.TabIndex = 61;
			this.cboType.Tag = "Type";
			this.cboType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upper_case);
			this.cboType.TextChanged += new System.EventHandler(this.CheckOnChange);
			// 
			// cboMode
			// 
			this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cboMode.Location = new System.Drawing.Point(98, 165);
			this.cboMode.Name = "cboMode";
			this.cboMode.Size = new System.Drawing.Size(139, 22);
			this.cboMode.TabIndex = 60;
			this.cboMode.Tag = "Mode";
			this.cboMode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upper_case);
			this.cboMode.TextChanged += new System.EventHandler(this.CheckOnChange);
			// 
			// cboCommodity
			// 
			this.cboCommodity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cboCommodity.Location = new System.Drawing.Point(98, 141);
			this.cboCommodity.Name = "cboCommodity";
			this.cboCommodity.Size = new System.Drawing.Size(139, 22);
			this.cboCommodity.TabIndex = 59;
			this.cboCommodity.Tag = "Commodity";
			this.cboCommodity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upper_case);
			this.cboCommodity.TextChanged += new System.EventHandler(this.CheckOnChange);
			// 
			// cboDestCity
			// 
			this.cboDestCity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.cboDestCity.Location = new System.Drawing.Point(98, 117);
			this.cboDestCity.Name = "cboDestCity";
			this.cboDestCity.Size = new System.Drawing.Size(139, 22);
			this.cboDestCity.TabIndex = 58;
			this.cboDestCity.Tag = "Dest. City";
			this.cboDestCity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upper_case);
			this.cboDestCity.TextChanged += new System.EventHandler(this.CheckOnChange);
			// 
			// txtWeight
			// 
			this.txtWeight.Location = new System.Drawing.Point(98, 94);
			this.txtWeight.Name = "txtWeight";
			this.txtWeight.Size = new System.Drawing.Size(81, 21);
			this.txtWeight.TabIndex = 56;
			this.txtWeight.Tag = "Weight";
			this.txtWeight.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtWeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Float);
			// 
			// txtSkids
			// 
			this.txtSkids.Location = new System.Drawing.Point(98, 71);
			this.txtSkids.Name = "txtSkids";
			this.txtSkids.Size = new System.Drawing.Size(139, 21);
			this.txtSkids.TabIndex = 55;
            this.txtSkids.Tag = "";
            this.txtSkids.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtSkids.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Number);
			// 
			// txtPieces
			// 
			this.txtPieces.Location = new System.Drawing.Point(98, 48);
			this.txtPieces.Name = "txtPieces";
			this.txtPieces.Size = new System.Drawing.Size(139, 21);
			this.txtPieces.TabIndex = 54;
            this.txtPieces.Tag = "";
            this.txtPieces.TextChanged += new System.EventHandler(this.CheckOnChange);
			this.txtPieces.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.allow_Number);
			// 
			// lblType
			// 
			this.lblType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblType.Location = new System.Drawing.Point(3, 191);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(92, 14);
			this.lblType.Tag = "cboType";
			this.lblType.Text = "Type";
			// 
			// lblMode
			// 
			this.lblMode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblMode.Location = new System.Drawing.Point(3, 168);
			this.lblMode.Name = "lblMode";
			this.lblMode.Size = new System.Drawing.Size(92, 14);
			this.lblMode.Tag = "cboMode";
			this.lblMode.Text = "Mode";
			// 
			// lblCommodity
			// 
			this.lblCommodity.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCommodity.Location = new System.Drawing.Point(3, 145);
			this.lblCommodity.Name = "lblCommodity";
			this.lblCommodity.Size = new System.Drawing.Size(92, 14);
			this.lblCommodity.Tag = "cboCommodity";
			this.lblCommodity.Text = "Commodity";
			// 
			// lblDestCity
			// 
			this.lblDestCity.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblDestCity.Location = new System.Drawing.Point(3, 122);
			this.lblDestCity.Name = "lblDestCity";
			this.lblDestCity.Size = new System.Drawing.Size(92, 14);
			this.lblDestCity.Tag = "cboDestCity";
			this.lblDestCity.Text = "Dest. City";
			// 
			// lblWeight
			// 
			this.lblWeight.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblWeight.Location = new System.Drawing.Point(3, 99);
			this.lblWeight.Name = "lblWeight";
			this.lblWeight.Size = new System.Drawing.Size(86, 14);
			this.lblWeight.Tag = "txtWeight";
			this.lblWeight.Text = "Weight";
			// 
			// lblSkids
			// 
			this.lblSkids.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblSkids.Location = new System.Drawing.Point(3, 76);
			this.lblSkids.Name = "lblSkids";
			this.lblSkids.Size = new System.Drawing.Size(86, 14);
			this.lblSkids.Tag = "txtSkids";
			this.lblSkids.Text = "Skids";
			// 
			// lblPieces
			// 
			this.lblPieces.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblPieces.Location = new System.Drawing.Point(3, 53);
			this.lblPieces.Name = "lblPieces";
			this.lblPieces.Size = new System.Drawing.Size(86, 14);
			this.lblPieces.Tag = "txtPieces";
			this.lblPieces.Text = "Pieces";
			// 
			// txtCustProBill
			// 
			this.txtCustProBill.ContextMenu = this.mnuReqFields;
			this.txtCustProBill.Location = new System.Drawing.Point(98, 25);
			this.txtCustProBill.Name = "txtCustProBill";
			this.txtCustProBill.Size = new System.Drawing.Size(139, 21);
			this.txtCustProBill.TabIndex = 53;
            this.txtCustProBill.Tag = "";
            this.txtCustProBill.TextChanged += new System.EventHandler(this.CheckOnChange);
            this.txtCustProBill.GotFocus += new System.EventHandler(this.txtCustProBill_GotFocus);
			this.txtCustProBill.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.upper_case);
            this.txtCustProBill.LostFocus += new System.EventHandler(this.txtCustProBill_LostFocus);
			// 
			// lblCustProBill
			// 
			this.lblCustProBill.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lblCustProBill.Location = new System.Drawing.Point(3, 30);
			this.lblCustProBill.Name = "lblCustProBill";
			this.lblCustProBill.Size = new System.Drawing.Size(92, 14);
			this.lblCustProBill.Tag = "txtCustProBill";
			this.lblCustProBill.Text = "Cust Pro Bill#";
			// 
			// btnOSD
			// 
			this.btnOSD.Location = new System.Drawing.Point(84, 274);
			this.btnOSD.Name = "btnOSD";
			this.btnOSD.Size = new System.Drawing.Size(72, 20);
			this.btnOSD.TabIndex = 106;
			this.btnOSD.Text = "OS&&D";
			this.btnOSD.Click += new System.EventHandler(this.btnOSD_Click);
			// 
			// frmDetailsSimple
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;
			this.Controls.Add(this.btnOSD);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.btnCancel);
			this.Name = "frmDetailsSimple";
			this.Text = "Shipment Detail";
			this.Deactivate += new System.EventHandler(this.frmDetailsSimple_Deactivate);
			this.Load += new System.EventHandler(this.frmDetailsSimple_Load);
			this.Activated += new System.EventHandler(this.frmDetailsSimple_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDetailsSimple_Closing);
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
  }
}
