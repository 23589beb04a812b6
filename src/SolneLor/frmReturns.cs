/*
 * Runs a returns-entry dialog that steps through the orders of one stop or of several consolidated
 * stops. On load it fills the type combos, reads each order's number, stop id and required-return
 * flag, and sets OrderNdx to the order shown in txtOrderNo. Back and Next move OrderNdx, keep
 * returns.CurrOrderNo in step with the displayed order and redraw the list. Stepping past either
 * end, or any step while OrderLevel is set, closes the form with Cancel or OK. Both moves are
 * blocked while a flagged order has no listed returns. Load reads returns and either consStops or
 * StopId, so the caller sets them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Forms;

using NorleRio;

namespace SolneLor
{
    public partial class frmReturns : Form
    {
        /// <summary>
        /// Orders in query order; OrderNdx indexes the one currently displayed.
        /// </summary>
        private List<OrderNumData> OrderNums;
        private int OrderNdx;

        public NorleRio.Returns returns;
        public List<NorleRio.ListViewItemCust> consStops;
        public int StopId;

        /// <summary>
        /// When true, Back or Next closes the form instead of moving to another order.
        /// </summary>
        public bool OrderLevel;

        public frmReturns()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Only digits and backspace reach the quantity box; any other key is marked handled and
        /// ignored.
        /// </summary>
        private void allow_Number(object sender, KeyPressEventArgs e)
        {
            // \b == 8 (backspace)
            if ((e.KeyChar < '0' | e.KeyChar > '9') & e.KeyChar != 8)
            {
                e.Handled = true;
            }
        }
        private void menuClear_Click_1(object sender, EventArgs e)
        {
            returns.ClearByOrder(txtOrderNo.Text);
            returns.Refresh(lstReturns);
        }
        private void menuDelete_Click(object sender, EventArgs e)
        {
            foreach (int ndx in lstReturns.SelectedIndices)
            {
                // Each selected row's Tag is looked up in returns and that entry nulled;
                // Global.PackArray runs and the list is redrawn only after every selected row is
                // handled.
                returns[returns.IndexOf(lstReturns.Items[ndx].Tag)] = null;
            }
            Global.PackArray(returns);
            returns.Refresh(lstReturns);
        }

        private void cboReturnType_SelectedIndexChanged(object sender, EventArgs e)
        {
            returns.FillSubTypes(cboReturnType, cboReturnSubType);
        }

        private void frmReturns_Load(object sender, EventArgs e)
        {
            returns.SetupListView(cboReturnType, cboReturnSubType);

            // CurrOrderNo is set before Refresh, in the same order used by Back and Next.
            returns.CurrOrderNo = txtOrderNo.Text;
            returns.Refresh(lstReturns);
            // Get Order Numbers for the Stop ID(s).
            SqlStmt ss = new SqlStmt();
            if (consStops != null)
            {
                List<string> stops = new List<string>();
                foreach (ListViewItemCust lvic in consStops)
                {
                    stops.Add(lvic.StopId.ToString());
                }
                // Stop ids are joined into one IN list, e.g. "12,15", and sorted by stop then ndx,
                // so each stop's orders stay together.
                ss.Execute("SELECT order_num, stop_id, reqreturn FROM orders WHERE stop_id IN ({0}) ORDER BY stop_id, ndx", string.Join(",", stops.ToArray()));
            }
            else
            {
                ss.Execute("SELECT order_num, stop_id, reqreturn FROM orders WHERE stop_id = {0} ORDER BY ndx", StopId);
            }
            OrderNums = new List<OrderNumData>();
            while (ss.Read())
            {
                OrderNumData ond = new OrderNumData();
                ond.StopId = ss.fetchInt("stop_id");
                ond.OrderNo = ss.fetch("order_num");
                ond.ReqReturn = ss.fetchBool("reqreturn");

                OrderNums.Add(ond);
            }
            ss.Close();

            // If the displayed order number isn't found, the index stays 0, the first order.
            OrderNdx = 0;
            OrderNumData ord = OrderNums.Find(
                delegate(OrderNumData ond)
                {
                    return ond.OrderNo == txtOrderNo.Text;
                }
                );
            if (ord != null)
            {
                OrderNdx = OrderNums.IndexOf(ord);
            }
        }

        private bool ReturnCheck()
        {
            bool IsGood = true;
            // Example: reqreturn true with an empty list shows the message and returns false, so
            // navigation is blocked.
            if (OrderNums[OrderNdx].ReqReturn && lstReturns.Items.Count == 0)
            {
                MessageBox.Show("At least one returned item is mandatory for this order", "Returns Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                IsGood = false;
            }
            return IsGood;
        }

        private void btnReturnsBack_Click(object sender, EventArgs e)
        {
            if (ReturnCheck())
            {
                // The decrement happens even when OrderLevel closes the form. Example: OrderNdx 0
                // becomes -1, giving Cancel.
                if (--OrderNdx < 0 || OrderLevel)
                {
                    DialogResult = DialogResult.Cancel;
                    return;
                }
                txtOrderNo.Text = OrderNums[OrderNdx].OrderNo;
                returns.CurrOrderNo = txtOrderNo.Text;
                returns.Refresh(lstReturns);
            }
        }

        private void btnReturnsNext_Click(object sender, EventArgs e)
        {
            if (ReturnCheck())
            {
                // Example: with 3 orders at index 2, the index becomes 3, which is >= 3, giving
                // OK.
                if (++OrderNdx >= OrderNums.Count || OrderLevel)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
                txtOrderNo.Text = OrderNums[OrderNdx].OrderNo;
                returns.CurrOrderNo = txtOrderNo.Text;
                returns.Refresh(lstReturns);
            }
        }

        private void btnAddReturn_Click(object sender, EventArgs e)
        {
            // The new return takes the current order's stop id, which changes from order to order
            // when stops are consolidated; the list is redrawn only when MyAdd reports true.
            if (returns.MyAdd(OrderNums[OrderNdx].StopId, cboReturnType, cboReturnSubType, txtReturnQty))
            {
                returns.Refresh(lstReturns);
            }
        }

    }

    public class OrderNumData
    {
		public OrderNumData()
		{}

       public string OrderNo;
        public int StopId;
        public bool ReqReturn;
    }
}
