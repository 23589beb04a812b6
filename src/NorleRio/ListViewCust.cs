/*
 * Draws an owner-drawn two-column list of customer stops onto the inherited OffScreen bitmap, then
 * copies it to the screen. The header titles come from Text, and each visible row shows a customer
 * name and its comma-joined order numbers, coloured by selection and stop state. The user can drag
 * the column divider in the header row. The mouse handlers move Column2Left, and
 * ColumnWidthChanged is raised after a drag is released or after LeftColumn is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorleRio
{
    class ListViewCust : MyDrawnList
    {
        private int Column1Left;
        private int Column2Left;
        private bool vgaFlag;
        private bool colResizeFlag;
        private int vgaMult;

        public event EventHandler ColumnWidthChanged;              // raised when column width changes

        public ListViewCust()
        {
            // vgaFlag is true only when the primary screen is exactly 640 pixels high. The control
            // is then scaled by 2, and vgaMult doubles the item height and the left margin in
            // Initialize.
            vgaFlag = Screen.PrimaryScreen.Bounds.Height == 640 ? true : false;
            if (vgaFlag)
            {
                this.Scale(new SizeF(2F, 2F));
                vgaMult = 2;
            }
            else
                vgaMult = 1;
            Initialize();
        }
        public void Initialize()
        {
            Graphics g = this.CreateGraphics();
            Font f = new Font(this.Font.Name, 10, FontStyle.Regular);
            this.ItemHeight = 17;
            Column1Left = 2;
            ItemHeight *= vgaMult;
            Column1Left *= vgaMult;
            // The divider position is the measured width of a 17-character string in the 10-point
            // font. Unlike ItemHeight and Column1Left, it is not multiplied by vgaMult.
            Column2Left = (int)g.MeasureString("12345678901234567", f).Width;
            f.Dispose();
            g.Dispose();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Each paint first fills the whole off-screen image with BackColor, so rows from an
            // earlier scroll position do not remain.
            Graphics g = Graphics.FromImage(OffScreen);
            using (SolidBrush b = new SolidBrush(BackColor))
                g.FillRectangle(b, 0, 0, OffScreen.Width, OffScreen.Height);

            Color myColor;
            int j = 0;
            int i;

            // Draw the header lines
            j = this.ItemHeight;
            using (SolidBrush b = new SolidBrush(System.Drawing.SystemColors.Control))
                g.FillRectangle(b, 0, 1, OffScreen.Width, ItemHeight - 2);
            myColor = this.ForeColor;
            Font f = new Font(this.Font.Name, 10, FontStyle.Regular);
            RectangleF r1 = new RectangleF(Column1Left, 0, Column2Left - Column1Left - 3, ItemHeight - 2);
            // Text carries the header titles separated by ';'. For example, "Customer;Orders"
            // gives two titles, while text with no ';' leaves the second header empty.
            string[] hdr = this.Text.Split(new char[] { ';' });
            SolidBrush text = new SolidBrush(myColor);
            g.DrawString(hdr[0], f, text, r1);
            Pen p = new Pen(Color.Black);
            g.DrawLine(p, Column2Left - 1, 0, Column2Left - 1, ItemHeight - 1);
            string fld2 = string.Empty;
            if (hdr.Length > 1)
                fld2 = hdr[1];
            g.DrawString(fld2, f, text, Column2Left + 2, 0);
            g.DrawLine(p, 0, ItemHeight - 1, OffScreen.Width, ItemHeight - 1);
            p.Color = Color.Gray;                                   // the row lines

            // Draw the Lines
            for (i = VScrollBar.Value; i < (VScrollBar.Value + DrawCount) && i < this.Items.Count; i++)
            {
                g.DrawLine(p, 1, j + ItemHeight, OffScreen.Width, j + ItemHeight);
                ListViewItemCust item = this.Items[i];
                if (i == SelectedIndex)
                {
                    using (SolidBrush b = new SolidBrush(SystemColors.Highlight))
                        g.FillRectangle(b, 0, j + 1, OffScreen.Width, ItemHeight - 1);
                    myColor = Color.White;
                }
                else
                {
                    // Row colour priority: the selected row is highlighted first, then arrived
                    // rows, then enroute rows, then pickup or trailer-pick stops. All other rows
                    // use the window colour.
                    Color rowClr = SystemColors.Window;
                    if (item.ArrivedFlag)
                        rowClr = Color.LightBlue;
                    else if (item.EnrouteFlag)
                        rowClr = Color.GreenYellow;
                    else if (item.StopType == ViewStopType.Pickup || item.StopType == ViewStopType.TrailerPick)
                        rowClr = Color.BlanchedAlmond;
                    using (SolidBrush b = new SolidBrush(rowClr))
                        g.FillRectangle(b, 0, j + 1, OffScreen.Width, ItemHeight - 1);
                    myColor = this.ForeColor;
                }
                RectangleF r2 = new RectangleF(Column1Left, j, Column2Left - Column1Left - 3, ItemHeight - 2);
                text.Color = myColor;
                g.DrawString(item.CustName, f, text, r2);
                // Order numbers are drawn from Column2Left with no clipping rectangle, so long
                // lists run to the right edge of the image.
                g.DrawString(String.Join(",", item.OrderNums), f, text, Column2Left, j);
                j += this.ItemHeight;
            }
            f.Dispose();
            text.Dispose();
            p.Dispose();

            // The source rectangle is shifted by the horizontal scroll value, so the part of the
            // image shown moves with that scroll bar.
            Rectangle r = new Rectangle(this.HScrollBar.Value, 0,
                this.DestRect.Width, this.DestRect.Height);
            e.Graphics.DrawImage(OffScreen, this.DestRect, r, GraphicsUnit.Pixel);
            g.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Only a one-pixel black border is drawn here. The list contents are all painted in
            // OnPaint.
            using (Pen p = new Pen(Color.Black))
                e.Graphics.DrawRectangle(p, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
        }

        public int LeftColumn
        {
            get { return Column2Left; }
            // Setting the divider raises ColumnWidthChanged first and then repaints with the new
            // position.
            set
            {
                Column2Left = value;
                OnColumnWidthChanged(EventArgs.Empty);              // changes reported after change
                this.Invalidate();                                  // refresh display per local settings
            }
        }
        protected virtual void OnColumnWidthChanged(EventArgs e)
        {
            if (ColumnWidthChanged != null)
                ColumnWidthChanged(this, e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A drag starts only in the header row, within 8 pixels left to 2 pixels right of the
            // divider. For example, a divider at 120 accepts X from 112 to 122.
            if (e.Y < ItemHeight && e.X >= Column2Left - 8 && e.X <= Column2Left + 2)
            {
                Column2Left = e.X;
                this.Invalidate();
                colResizeFlag = true;
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // While dragging, the divider follows the pointer, and positions at or left of zero
            // are ignored.
            if (colResizeFlag && e.X > 0)
            {
                Column2Left = e.X;
                this.Invalidate();
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (colResizeFlag)
            {
                // ColumnWidthChanged is raised once on release rather than on every move, so
                // listeners see only the final width.
                colResizeFlag = false;
                // The release point is taken with the same e.X > 0 check as during the move.
                if (e.X > 0)
                    Column2Left = e.X;
                this.Invalidate();
                OnColumnWidthChanged(EventArgs.Empty);              // changes reported after change
            }
            base.OnMouseUp(e);
        }
    }
    /// <summary>
    /// Holds one row's data. Only CustName, OrderNums, StopType and the two flags affect drawing,
    /// and StopId and StopSeq are carried for the list's users.
    /// </summary>
    public class ListViewItemCust
    {
        public int StopId;              // stop id or zone id
        public int StopSeq;           // stop seq or zone seq
        public string CustName;          // customer name
        public string[] OrderNums;          // order_num list
        public ViewStopType StopType;
        public bool EnrouteFlag;          // if true then highlight
        public bool ArrivedFlag;          // if true then highlight

        public ListViewItemCust(int stopId, int stopSeq, string custName, ViewStopType stopType, bool enroute, bool arrived, string[] orderNums)
        {
            StopId = stopId;
            StopSeq = stopSeq;
            CustName = custName;
            StopType = stopType;
            OrderNums = orderNums;
            EnrouteFlag = enroute;
            ArrivedFlag = arrived;
        }
    }
}
