/*
 * Keeps the return records entered on a handheld for one or more stops and orders, and moves them
 * between the local returns table, the list and combo box controls, and an outgoing server buffer.
 * Fill loads a stop's rows and Save writes them back, but only while ProvisionSettings enables
 * returns, either through the returns tab or per order. MyAdd validates the form fields and
 * appends a record for CurrOrderNo, and Refresh then shows only that order's records. SendToServer
 * writes a count followed by one delimited group per record of a stop.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace NorleRio
{
	/// <summary>
	/// Every element is expected to be a ReturnsInfo, because the loops below cast each item to
	/// that type.
	/// </summary>
	public class Returns : ArrayList
	{
		/// <summary>
		/// Refresh and MyAdd both use this order number, so it must be set before records are added
		/// or shown.
		/// </summary>
		public string CurrOrderNo = string.Empty;

		public void Refresh(ListView list)
		{
			list.Items.Clear();

			foreach ( ReturnsInfo rec in this )
			{
				if ( rec.OrderNo == CurrOrderNo )
				{
				    ListViewItem li = new ListViewItem();
				    li.Tag = rec;
					li.Text = rec.ReturnType;
					li.SubItems.Add(rec.ReturnSubType);
					// The quantity is formatted with "###0", so 12 shows as "12" and 0 still shows
					// as "0".
					li.SubItems.Add(Global.IntToString(rec.Qty, "###0"));
				    list.Items.Add(li);
				}
			}
		}

		/// <summary>
		/// Matching entries are set to null rather than removed, so the loop indexes stay valid
		/// while it runs.
		/// </summary>
		public void ClearByOrder(string orderNo)
		{
			for(int ndx = 0; ndx < this.Count; ndx++)
			{
				if(((ReturnsInfo)this[ndx]).OrderNo == orderNo)
					this[ndx] = null;
			}
			// The list still holds those nulls until Global.PackArray processes it.
			Global.PackArray(this);
		}
        
		public int CountByOrder(string orderNo)
		{
			int cnt = 0;
			foreach ( ReturnsInfo rec in this )
			{
				if ( rec.OrderNo == orderNo )
					cnt++;
			}
			return cnt;
		}

		public void Fill(int StopId)
		{
            if (ProvisionSettings.Default.ShowReturnsTab || ProvisionSettings.Default.ReturnsPerOrder)
            {
                SqlStmt ss = new SqlStmt();
                // Rows are appended to whatever the list already holds, sorted by order number and
                // then by ndx.
                ss.Execute("SELECT * FROM returns WHERE stop_id = " + StopId.ToString() + " ORDER BY order_num, ndx");
                while (ss.Read())
                {
                    ReturnsInfo ri = new ReturnsInfo();
                    ri.StopId = StopId;
                    ri.OrderNo = ss.fetch("order_num");
                    ri.ReturnType = ss.fetch("return_type");
                    ri.ReturnSubType = ss.fetch("sub_type");
                    ri.Qty = ss.fetchInt("quantity");
                    this.Add(ri);
                }
                ss.Close();
            }
		}

        public void FillSubTypes(ComboBox cboReturnType, ComboBox cboReturnSubType)
        {
            SqlStmt ss = new SqlStmt();
            // Single quotes are doubled because the type text is placed inside a quoted SQL
            // literal, so O'Brien becomes O''Brien.
            String _type = cboReturnType.Text.Replace("'", "''");
            ss.Execute("SELECT * FROM rtypes WHERE return_type = '" + _type + "' ORDER BY ndx");
            cboReturnSubType.Items.Clear();
            while (ss.Read())
            {
                cboReturnSubType.Items.Add(ss.fetch("sub_type"));
            }
            cboReturnSubType.SelectedIndex = -1;
            ss.Close();
        }

        public bool MyAdd(int StopId, ComboBox cboReturnType, ComboBox cboReturnSubType, TextBox txtReturnQty)
        {
            bool ok = true;
            int qty = 0;

            try
            {
                // Convert.ToInt32 throws on empty or non-numeric text, so a blank quantity box
                // also counts as invalid.
                qty = Convert.ToInt32(txtReturnQty.Text);
            }
            catch
            {
                ok = false;
            }

            bool flag = true;
            string msg = string.Empty;
            // Only the first failing check is reported and focused; the quantity is checked only
            // once a return type is present.
            if (cboReturnType.Text == string.Empty)
            {
                msg += "Return type is mandatory";
                cboReturnType.Focus();
                flag = false;
            }
            else if (!ok)
            {
                msg += "Quantity is invalid\r\n";
                txtReturnQty.Focus();
                flag = false;
            }

            if (flag)
            {
                ReturnsInfo ri = new ReturnsInfo();
                ri.StopId = StopId;
                ri.OrderNo = this.CurrOrderNo;
                ri.ReturnType = Global.MaxLength(cboReturnType.Text, 40);
                ri.ReturnSubType = Global.MaxLength(cboReturnSubType.Text, 40);
                ri.Qty = qty;
                this.Add(ri);

                // The type is cleared only when the combo allows free text; in DropDownList mode
                // the chosen type stays selected for the next entry.
                if (cboReturnType.DropDownStyle == ComboBoxStyle.DropDown)
                {
                    cboReturnType.SelectedIndex = -1;
                    cboReturnType.Text = string.Empty;
                }
                cboReturnSubType.SelectedIndex = -1;
                cboReturnSubType.Text = string.Empty;
                txtReturnQty.Text = string.Empty;
                cboReturnType.Focus();
            }
            else
                MessageBox.Show(msg, "Invalid Entry");
            // False when validation fails and a message is shown.
            return flag;
        }

		public void SendJustReturnsToServer(int StopId)
		{
			SqlStmt ss = new SqlStmt();
			ss.Execute("SELECT * FROM stops WHERE id = " + StopId.ToString());
			ss.Read();
			FileUtil fu = FileUtil.NewFileUtil();
			fu.Add((Byte)'W');
			fu.Add((Byte)4);
			fu.Add(Global.blkCountIP++);		//blockCount
			fu.Add( (Int16)UserAppSettings.Default.HandheldName );			//DeviceId
			int sn = ss.fetchInt("stop_id");
			// A stop_id of -1 is replaced by the negated row id. For example, row id 57 is sent as
			// stop number -57.
			if ( sn == -1 )
				sn = -ss.fetchInt("id");
			fu.Add(sn);		//stopnum

			// The return records are appended after the header fields before the buffer is passed
			// to Append.
			SendToServer( StopId, fu );
			fu.Append(fu.byteArray);
			fu.Close();
			ss.Close();
		}

		public void SendToServer(int StopId, FileUtil fu)
		{
			int n = 0;
			// The empty field reserves the position where the record count is inserted once the
			// loop has counted the matching records.
			int ndx = fu.AddDelim(string.Empty);
			foreach ( ReturnsInfo ri in this )
			{
				if ( ri.StopId == StopId )
				{
					fu.AddDelim(ri.OrderNo);
					fu.AddDelim(ri.ReturnType);
					fu.AddDelim(ri.ReturnSubType);
					fu.AddDelim(ri.Qty.ToString());
					n++;
				}
			}
			// For 3 matching records, "3" goes into the reserved slot, ahead of the 12 fields that
			// were written.
			fu.Insert(n.ToString(), ndx);
		}

		/// <summary>
		/// Save replaces the stop's stored rows: all of them are deleted, then only the list
		/// entries for that StopId are inserted.
		/// </summary>
		public void Save(int StopId)
		{
            if (ProvisionSettings.Default.ShowReturnsTab || ProvisionSettings.Default.ReturnsPerOrder)
            {
                SqlHelper sh = new SqlHelper();
                SqlStmt ss = new SqlStmt();
                //delete everything associated with the stop
                ss.ExecuteNonQuery("DELETE FROM returns WHERE stop_id = " + StopId.ToString());

                //loop thru the list and save
                foreach ( ReturnsInfo ri in this )
                {
                    if ( ri.StopId == StopId )
                    {
                        sh.Clear();
                        sh.Add("stop_id", StopId);
                        sh.Add("order_num", ri.OrderNo);
                        sh.Add("return_type", ri.ReturnType);
                        sh.Add("sub_type", ri.ReturnSubType);
                        sh.Add("quantity", ri.Qty);
                        ss.ExecuteNonQuery(sh.BuildInsert("INSERT INTO returns"));
                    }
                }
                ss.Close();
            }
		}

        public void SetupListView(ComboBox cboReturnType, ComboBox cboReturnSubType)
        {
            if (ProvisionSettings.Default.ShowReturnsTab || ProvisionSettings.Default.ReturnsPerOrder)
            {
                SqlStmt ss = new SqlStmt();
                ss.Execute("SELECT * FROM rtypes ORDER BY ndx");

                // The sentinel differs from any real type, so the first row's type is always
                // added. Later duplicates are skipped only when they are adjacent in ndx order.
                string oldtype = "*******";
                bool first = true;
                while (ss.Read())
                {
                    string newtype = ss.fetch("return_type");
                    if (first)
                    {
                        first = false;
                        // If the first row's type is empty, that row is skipped and both combos
                        // keep their current style, which lets the user type a value.
                        if (newtype == string.Empty)
                            continue;
                        cboReturnSubType.DropDownStyle = ComboBoxStyle.DropDownList;
                        cboReturnType.DropDownStyle = ComboBoxStyle.DropDownList;
                    }

                    if (oldtype != newtype)
                    {
                        cboReturnType.Items.Add(newtype);
                        oldtype = newtype;
                    }
                }
                ss.Close();
            }
        }
	}

	public class ReturnsInfo
	{
		public string ReturnType = string.Empty;
        public string ReturnSubType = string.Empty;
        public string OrderNo = string.Empty;
		public int StopId = 0;
		public int Qty = 0;
	}
}
