using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
    //
    // Base of the owner-drawn stop lists: rows of ItemHeight from the top (no header row),
    // a vertical scroll bar when the rows do not fit, and a horizontal one that pans across
    // the double-width OffScreen bitmap. The derived class paints DrawCount rows from
    // VScrollBar.Value into OffScreen and copies it to DestRect.
    class OwnerDrawnList : Control
    {
        private int vscrollWidth;
        private int hscrollHeight;
        private Rectangle destRect;
        private Bitmap offScreen;
        private VScrollBar vs;
        private HScrollBar hs;
        private ArrayList items = new ArrayList();
        private int itemHeight = 16;
        private int selectedIndex = -1;

        // Constructor; vga doubles the scroll bar sizes.
        public OwnerDrawnList(bool vga)
        {
            int vgaMult = vga ? 2 : 1;

            vs = new VScrollBar();
            vs.Width *= vgaMult;
            vscrollWidth = vs.Width;
            vs.Parent = this;
            vs.Visible = false;
            vs.SmallChange = 1;
            vs.ValueChanged += new EventHandler(ScrollValueChanged);

            hs = new HScrollBar();
            hs.Height *= vgaMult;
            hscrollHeight = hs.Height;
            hs.Parent = this;
            hs.SmallChange = 8 * vgaMult;
            hs.ValueChanged += new EventHandler(ScrollValueChanged);
        }

        // Rows, MyListViewItem each.
        public ArrayList Items
        {
            get { return items; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                Invalidate();
            }
        }

        protected int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = value;
                UpdateScrollBars();
            }
        }

        protected Rectangle DestRect
        {
            get { return destRect; }
        }

        protected Bitmap OffScreen
        {
            get { return offScreen; }
        }

        protected VScrollBar VScrollBar
        {
            get { return vs; }
        }

        protected HScrollBar HScrollBar
        {
            get { return hs; }
        }

        // Rows to paint, the last one possibly cut off at the bottom.
        protected int DrawCount
        {
            get { return (destRect.Height + itemHeight - 1) / itemHeight; }
        }

        // Rows that fit whole.
        private int ViewableCount
        {
            get { return Math.Max(1, destRect.Height / itemHeight); }
        }

        public void EnsureVisible(int index)
        {
            UpdateScrollBars();
            if (index < 0 || index >= items.Count)
                return;
            if (index < vs.Value)
                vs.Value = index;
            else if (index >= vs.Value + ViewableCount)
                vs.Value = index - ViewableCount + 1;
            Refresh();
        }

        // Selects the row at y (client coordinates); below the last row nothing is selected.
        public void SelectItem(int y)
        {
            if (y < 0)
                return;
            int index = y / itemHeight + vs.Value;
            if (index < items.Count)
            {
                SelectedIndex = index;
                EnsureVisible(index);
            }
            else
                SelectedIndex = -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            SelectItem(e.Y);
            base.OnMouseDown(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Up || keyData == Keys.Down)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down && selectedIndex < items.Count - 1)
            {
                SelectedIndex = selectedIndex + 1;
                EnsureVisible(selectedIndex);
            }
            else if (e.KeyCode == Keys.Up && selectedIndex > 0)
            {
                SelectedIndex = selectedIndex - 1;
                EnsureVisible(selectedIndex);
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The scroll bars follow Items before each repaint.
        /// </summary>
        public override void Refresh()
        {
            UpdateScrollBars();
            base.Refresh();
        }

        private void ScrollValueChanged(object o, EventArgs e)
        {
            Refresh();
        }

        protected override void OnResize(EventArgs e)
        {
            hs.Bounds = new Rectangle(0, ClientSize.Height - hscrollHeight, ClientSize.Width, hscrollHeight);
            vs.Bounds = new Rectangle(ClientSize.Width - vscrollWidth, 0, vscrollWidth, ClientSize.Height - hscrollHeight);

            if (offScreen != null)
                offScreen.Dispose();
            // Double width for scrolling sideways.
            offScreen = new Bitmap(Math.Max(1, ClientSize.Width * 2), Math.Max(1, ClientSize.Height - hscrollHeight));
            UpdateScrollBars();
            base.OnResize(e);
        }

        private void UpdateScrollBars()
        {
            destRect = new Rectangle(1, 1, ClientSize.Width - 2, ClientSize.Height - hscrollHeight - 1);
            if (items.Count > ViewableCount)
            {
                destRect.Width -= vscrollWidth;
                vs.LargeChange = ViewableCount;
                vs.Maximum = items.Count - 1;
                if (vs.Value > items.Count - ViewableCount)
                    vs.Value = items.Count - ViewableCount;
                vs.Visible = true;
            }
            else
            {
                vs.Visible = false;
                vs.Value = 0;
            }
            if (offScreen != null)
            {
                // Value runs from 0 to the bitmap width the view leaves out.
                int extra = Math.Max(0, offScreen.Width - destRect.Width);
                hs.LargeChange = Math.Max(1, destRect.Width / 2);
                hs.Maximum = extra + hs.LargeChange - 1;
                if (hs.Value > extra)
                    hs.Value = extra;
            }
        }
    }

    /// <summary>
    /// One stop row of ListViewSP.
    /// </summary>
    class MyListViewItem
    {
        public int RecId;               // stops.id
        public string StopType;         // stops.stop_type
        public TrailerType TrailerFlag;
        public string TrailerNum;
        public Color Col;               // row colour
        public string OrderPd;          // stop number as shown, e.g. "12 (E)"
        public string Order;            // the stop number alone, e.g. "12"
        public string Name;
        public string Address;
        public string Address2;
        public string ArrivalTime;      // HH:mm or blank
        public string DepartureTime;
        public TimeSpan ArrivalSpan;    // ArrivalTime as a time of day; Zero when blank
        public bool Completed;
        public bool Danger;
        public bool LateArrival;        // set by ListViewSP.UpdateArrivalTimes

        public MyListViewItem(int recId, string stopType, TrailerType trailerFlag, string trailerNum, Color col,
            string orderPd, string name, string address, string arrivalTime, string departureTime, string address2,
            bool completed, bool danger)
        {
            RecId = recId;
            StopType = stopType;
            TrailerFlag = trailerFlag;
            TrailerNum = trailerNum;
            Col = col;
            OrderPd = orderPd;
            Order = orderPd.Split(' ')[0];
            Name = name;
            Address = address;
            ArrivalTime = arrivalTime;
            DepartureTime = departureTime;
            Address2 = address2;
            Completed = completed;
            Danger = danger;
            if (!TimeSpan.TryParse(arrivalTime, out ArrivalSpan))
                ArrivalSpan = TimeSpan.Zero;
        }
    }
}
