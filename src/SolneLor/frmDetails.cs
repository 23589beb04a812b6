/*
 * Shows the orders for one delivery stop, or for several consolidated stops, one order at a time.
 * On load the form reads the stop name, counts the matching orders and sizes three parallel arrays
 * to that count. It then fills those arrays with each order's address block, order number and
 * detail text, and starts on the order whose number equals OrderNum. RefreshDetails draws the
 * current entry either as a multi-column list or as plain text, depending on a provisioning
 * setting. The navigation buttons move CurrId within 0..Count-1 and redraw.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace SolneLor
{
  public class frmDetails : Form
  {
    private System.ComponentModel.IContainer components;

    private Label lblCustomer;
    private TextBox lblCustName;
    private ListView lstDetails;
    private Button btnFirst;
    private Button btnLeft;
    private Button btnRight;
    private Button btnLast;
    private Button btnClose;
    private TextBox txtDetails;
    private Label lblOrder;
    private TextBox lblStAddress;

    /// <summary>
    /// These public fields are read in frmDetails_Load, so the caller must set them before the form
    /// is shown; a non-null consStopArray replaces stopId in the order queries.
    /// </summary>
    public int stopId;
    public string[] consStopArray;
    public string OrderNum;

    /// <summary>
    /// Parallel arrays, all indexed by CurrId; Count is the number of rows actually read into them.
    /// </summary>
    string[] Details;
    string[] OrderNums;
    string[] StAddress;
    int CurrId;
    int Count;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// txtDetails and lstDetails share the same bounds, and Load makes exactly one of them visible.
    /// </summary>
    private void InitializeComponent()
    {
      lblCustomer = new System.Windows.Forms.Label();
      this.lblCustName = new System.Windows.Forms.TextBox();
      this.lstDetails = new System.Windows.Forms.ListView();
      this.btnFirst = new System.Windows.Forms.Button();
      this.btnLeft = new System.Windows.Forms.Button();
      this.btnRight = new System.Windows.Forms.Button();
      this.btnLast = new System.Windows.Forms.Button();
      this.btnClose = new System.Windows.Forms.Button();
      this.txtDetails = new System.Windows.Forms.TextBox();
      this.lblOrder = new System.Windows.Forms.Label();
      this.lblStAddress = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // lblCustomer
      // 
      this.lblCustomer.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
      this.lblCustomer.Location = new System.Drawing.Point(3, 5);
      this.lblCustomer.Name = "lblCustomer";
      this.lblCustomer.Size = new System.Drawing.Size(93, 18);
      this.lblCustomer.Text = "Customer";
      // 
      // lblCustName
      // 
      this.lblCustName.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.lblCustName.Location = new System.Drawing.Point(12, 22);
      this.lblCustName.Multiline = true;
      this.lblCustName.Name = "lblCustName";
      this.lblCustName.Size = new System.Drawing.Size(211, 38);
      this.lblCustName.TabIndex = 11;
      this.lblCustName.TabStop = false;
      this.lblCustName.Text = "1";
      this.lblCustName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lblCustName_KeyPress);
      // 
      // lstDetails
      // 
      this.lstDetails.FullRowSelect = true;
      this.lstDetails.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.lstDetails.Location = new System.Drawing.Point(0, 143);
      this.lstDetails.Name = "lstDetails";
      this.lstDetails.Size = new System.Drawing.Size(240, 109);
      this.lstDetails.TabIndex = 12;
      this.lstDetails.View = System.Windows.Forms.View.Details;
      // 
      // btnFirst
      // 
      this.btnFirst.Location = new System.Drawing.Point(3, 258);
      this.btnFirst.Name = "btnFirst";
      this.btnFirst.Size = new System.Drawing.Size(40, 20);
      this.btnFirst.TabIndex = 13;
      this.btnFirst.Text = "|<<";
      this.btnFirst.Click += new System.EventHandler(this.btnFirst_Click);
      // 
      // btnLeft
      // 
      this.btnLeft.Location = new System.Drawing.Point(49, 258);
      this.btnLeft.Name = "btnLeft";
      this.btnLeft.Size = new System.Drawing.Size(40, 20);
      this.btnLeft.TabIndex = 14;
      this.btnLeft.Text = "<<";
      this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
      // 
      // btnRight
      // 
      this.btnRight.Location = new System.Drawing.Point(95, 258);
      this.btnRight.Name = "btnRight";
      this.btnRight.Size = new System.Drawing.Size(40, 20);
      this.btnRight.TabIndex = 15;
      this.btnRight.Text = ">>";
      this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
      // 
      // btnLast
      // 
      this.btnLast.Location = new System.Drawing.Point(141, 258);
      this.btnLast.Name = "btnLast";
      this.btnLast.Size = new System.Drawing.Size(40, 20);
      this.btnLast.TabIndex = 16;
      this.btnLast.Text = ">>|";
      this.btnLast.Click += new System.EventHandler(this.btnLast_Click);
      // 
      // btnClose
      // 
      this.btnClose.Location = new System.Drawing.Point(193, 258);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(44, 20);
      this.btnClose.TabIndex = 17;
      this.btnClose.Text = "Close";
      this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
      // 
      // txtDetails
      // 
      this.txtDetails.Location = new System.Drawing.Point(0, 143);
      this.txtDetails.Multiline = true;
      this.txtDetails.Name = "txtDetails";
      this.txtDetails.Size = new System.Drawing.Size(240, 109);
      this.txtDetails.TabIndex = 18;
      this.txtDetails.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDetails_KeyPress);
      // 
      // lblOrder
      // 
      this.lblOrder.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
      this.lblOrder.Location = new System.Drawing.Point(3, 122);
      this.lblOrder.Name = "lblOrder";
      this.lblOrder.Size = new System.Drawing.Size(234, 18);
      this.lblOrder.Text = "Order #:";
      // 
      // lblStAddress
      // 
      this.lblStAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.lblStAddress.Location = new System.Drawing.Point(12, 66);
      this.lblStAddress.Multiline = true;
      this.lblStAddress.Name = "lblStAddress";
      this.lblStAddress.Size = new System.Drawing.Size(211, 53);
      this.lblStAddress.TabIndex = 20;
      this.lblStAddress.TabStop = false;
      this.lblStAddress.Text = "2";
      // 
      // frmDetails
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(240, 294);
      this.ControlBox = false;
      this.Controls.Add(this.lblStAddress);
      this.Controls.Add(this.lblOrder);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.btnLast);
      this.Controls.Add(this.btnRight);
      this.Controls.Add(this.btnLeft);
      this.Controls.Add(this.btnFirst);
      this.Controls.Add(this.lblCustName);
      this.Controls.Add(lblCustomer);
      this.Controls.Add(this.txtDetails);
      this.Controls.Add(this.lstDetails);
      this.Name = "frmDetails";
      this.Text = "Order Details";
      this.Load += new System.EventHandler(this.frmDetails_Load);
      this.ResumeLayout(false);

    }

    public frmDetails()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Splits one line into fields; a field opening with a quote ends only at a quote directly
    /// followed by a comma, so "a,b",c gives a,b and c. An empty string yields zero fields.
    /// </summary>
    string[] SplitCSV(string s)
    {
      List<string> cols = new List<string>();
      for (int i = 0; i < s.Length; i++)
      {
        bool quoted = s[i] == '"';
        if (quoted)
          i++;
        StringBuilder sb = new StringBuilder();
        while (i < s.Length)
        {
          if (quoted)
          {
            if (s[i] == '"' && i < s.Length - 1 && s[i + 1] == ',')
            {
              // Steps onto the comma so the outer loop's i++ moves past it to the next field.
              i++;
              break;
            }
          }
          else if (s[i] == ',')
            break;
          sb.Append(s[i++]);
        }
        cols.Add(sb.ToString());
      }
      return cols.ToArray();
    }

    private void RefreshDetails()
    {
      // With no orders nothing is drawn and CurrId is never used as an index.
      if (OrderNums.Length > 0)
      {
        lblOrder.Text = "Order #: " + OrderNums[CurrId];
        lblStAddress.Text = StAddress[CurrId];
        // In grid mode each '|' separates a line: the first line holds column headers and each
        // later line becomes one row.
        if (NorleRio.ProvisionSettings.Default.ShowOrderDetailGrid)
        {
          lstDetails.Items.Clear();
          lstDetails.Columns.Clear();
          lstDetails.HeaderStyle = ColumnHeaderStyle.None;
          int cols = 0;
          string s = Details[CurrId];
          string[] lines = s.Split('|');
          if (lines.Length > 0)
          {
            string[] col_names = SplitCSV(lines[0]);
            cols = col_names.Length;
            float[] col_widths = new float[cols];
            for (int i = 0; i < col_widths.Length; i++)
              col_widths[i] = 10; // minimum width
            // Headers stay hidden unless at least one column name is non-empty.
            foreach (string col_name in col_names)
            {
              if (col_name.Length > 0)
              {
                lstDetails.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                break;
              }
            }
            // Each column's width is the widest measured text in that column over all lines,
            // headers included, never below 10. A widest text of 62 gives a column of 77 once the
            // 15 of padding is added.
            using (Graphics gfx = CreateGraphics())
            {
              foreach (string line in lines)
              {
                string[] line_vals = SplitCSV(line);
                for (int i = 0; i < col_widths.Length; i++)
                {
                  if (i >= line_vals.Length)
                    break;
                  SizeF text_width = gfx.MeasureString(line_vals[i], lstDetails.Font);
                  if (text_width.Width > col_widths[i])
                    col_widths[i] = text_width.Width;
                }
              }
            }
            string[] hdrs = SplitCSV(lines[0]);
            for (int i = 0; i < cols; i++)
            {
              lstDetails.Columns.Add(hdrs[i], (int) (col_widths[i] + 15), HorizontalAlignment.Left);
            }
            int line_no = 1;
            while (line_no < lines.Length)
            {
              string[] line_vals = SplitCSV(lines[line_no++]);
              ListViewItem item;
              // A line that splits into zero fields still adds an empty row, so the row count
              // matches the line count.
              if (line_vals.Length > 0)
                item = new ListViewItem(line_vals[0]);
              else
                item = new ListViewItem(String.Empty);
              for (int col = 1; col < cols; col++)
              {
                if (col >= line_vals.Length)
                  break;
                item.SubItems.Add(line_vals[col]);
              }
              lstDetails.Items.Add(item);
            }
          }
        }
        else
          txtDetails.Text = Details[CurrId];
      }
    }

    private void frmDetails_Load(object sender, EventArgs e)
    {
      // Picks which of the two overlapping detail controls is shown.
      txtDetails.Visible = !NorleRio.ProvisionSettings.Default.ShowOrderDetailGrid;
      lstDetails.Visible = NorleRio.ProvisionSettings.Default.ShowOrderDetailGrid;
      Text = NorleRio.ProvisionSettings.Default.ShowOrderDetail;

      NorleRio.SqlStmt stmt = new NorleRio.SqlStmt();
      stmt.Execute("SELECT * FROM stops WHERE id = {0}", stopId);
      if (stmt.Read())
        lblCustName.Text = stmt.fetch("name");
      else
        lblCustName.Text = String.Empty;
      // The count is fetched first to size the arrays that the second query fills.
      int orderCount;
      if (consStopArray != null)
        orderCount = stmt.ExecuteScalar("SELECT COUNT(*) FROM orders WHERE stop_id in ({0})", String.Join(",", consStopArray));
      else
        orderCount = stmt.ExecuteScalar("SELECT COUNT(*) FROM orders WHERE stop_id = {0}", stopId);
      Details = new string[orderCount];
      OrderNums = new string[orderCount];
      StAddress = new string[orderCount];
      if (consStopArray != null)
        stmt.Execute("SELECT * FROM orders WHERE stop_id in ({0}) ORDER BY stop_id, ndx", String.Join(",", consStopArray));
      else
        stmt.Execute("SELECT * FROM orders WHERE stop_id = {0} ORDER BY ndx", stopId);
      Count = 0;
      CurrId = 0;
      while (stmt.Read())
      {
        StringBuilder StAddr = new StringBuilder();
        StAddr.Append(stmt.fetch("st_name"));
        StAddr.Append("\r\n");
        string addr1 = stmt.fetch("st_address1");
        if (addr1.Length > 0)
        {
          StAddr.Append(addr1);
          StAddr.Append("\r\n");
        }
        StAddr.Append(stmt.fetch("st_city"));
        StAddr.Append(" ");
        StAddr.Append(stmt.fetch("st_prov"));
        StAddress[Count] = StAddr.ToString();
        OrderNums[Count] = stmt.fetch("order_num");
        Details[Count] = stmt.fetch("commentx");
        // Text mode turns the '|' line separators into line breaks; grid mode keeps them for
        // RefreshDetails to split.
        if (!NorleRio.ProvisionSettings.Default.ShowOrderDetailGrid)
          Details[Count] = Details[Count].Replace("|", "\r\n");
        // If no row matches OrderNum, CurrId stays at the first order.
        if (OrderNum == stmt.fetch("order_num"))
          CurrId = Count;
        Count++;
      }
      stmt.Close();
      RefreshDetails();
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Swallowing every key keeps the text read-only while still allowing selection and scrolling.
    /// </summary>
    private void txtDetails_KeyPress(object sender, KeyPressEventArgs e)
    {
      e.Handled = true;
    }

    private void btnFirst_Click(object sender, EventArgs e)
    {
      if (CurrId != 0)
      {
        CurrId = 0;
        RefreshDetails();
      }
    }

    private void btnLeft_Click(object sender, EventArgs e)
    {
      if (CurrId > 0)
      {
        CurrId--;
        RefreshDetails();
      }
    }

    private void btnRight_Click(object sender, EventArgs e)
    {
      if (CurrId + 1 < Count)
      {
        CurrId++;
        RefreshDetails();
      }
    }

    private void btnLast_Click(object sender, EventArgs e)
    {
      // With Count 0 this sets CurrId to -1, which RefreshDetails ignores because there are no
      // orders.
      if (CurrId != Count - 1)
      {
        CurrId = Count - 1;
        RefreshDetails();
      }
    }

    private void lblCustName_KeyPress(object sender, KeyPressEventArgs e)
    {
      e.Handled = true;
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
      lstDetails.Items.Clear();
      // Setting DialogResult closes the form when it was shown with ShowDialog.
      DialogResult = DialogResult.Cancel;
    }

  }
}
