/*
 * Keeps the scroll state, layout rectangle and off-screen bitmap for a list, and does no painting
 * of its own; the protected DestRect, OffScreen and scroll bar properties expose these for
 * drawing. The top row, one ItemHeight tall, is reserved: clicks on it are ignored and the
 * vertical bar starts below it. OnResize sizes the bars and bitmap from the client area. Refresh
 * re-syncs the vertical bar with Items before each repaint, since Items is a plain list that
 * raises no change events. Mouse clicks and the Up and Down keys set the selection and scroll the
 * row into view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using SolneLor;

namespace NorleRio
{
    //
    // Custom control. Draws a list box.
    // This list box can be scrolled both horizontally and vertically.
    class MyDrawnList : Control
    {
        /// <summary>
        /// Rows that fit between the reserved top row and the horizontal bar. OnResize sets it, and
        /// UpdateScrollBars reads it to decide whether the vertical bar shows.
        /// </summary>
        private int viewableItemCount;
        private int vscrollWidth;
        private int hscrollHeight;
        /// <summary>
        /// Area, inset one pixel from the left and top, that the off-screen image is copied into.
        /// It is narrowed by the bar's width while the vertical bar shows.
        /// </summary>
        private Rectangle destRect;
        private int lastY;
        public event EventHandler SelectedIndexChanged;
        private Bitmap offScreen;
        private VScrollBar vs;
        private HScrollBar hs;
        List<ListViewItemCust> items = new List<ListViewItemCust>();
        private int itemHeight = -1;
        private int selectedIndex = -1;
        /// <summary>
        /// 2 on a screen 640 pixels high, otherwise 1. It doubles the default scroll bar width and
        /// height on such a screen.
        /// </summary>
        private int vgaMult;

        // Constructor
        public MyDrawnList()
        {
            bool isVGA = Screen.PrimaryScreen.Bounds.Height == 640;
            if (isVGA)
                vgaMult = 2;
            else
                vgaMult = 1;

            destRect = new Rectangle();

            vs = new VScrollBar();
            vs.Width *= vgaMult;
            vscrollWidth = vs.Width;

            vs.Parent = this;
            vs.Visible = false;
            vs.SmallChange = 1;
            vs.ValueChanged += new EventHandler(ScrollValueChanged);

            hs = new HScrollBar();
            hs.Height *= vgaMult;
            // ItemHeight is virtual, so this reads a subclass override if there is one. With only
            // this class's field it is -1, making the value one more than the bar's height.
            hscrollHeight = hs.Height - ItemHeight;

            hs.Parent = this;
            hs.Visible = false;
            hs.SmallChange = 1;
            hs.ValueChanged += new EventHandler(ScrollValueChanged);
        }

        public List<ListViewItemCust> Items
        {
            get
            {
                return items;
            }
        }

        protected Rectangle DestRect
        {
            get
            {
                return destRect;
            }
        }

        protected Bitmap OffScreen
        {
            get
            {
                return offScreen;
            }
        }

        protected VScrollBar VScrollBar
        {
            get
            {
                return vs;
            }
        }

        protected HScrollBar HScrollBar
        {
            get
            {
                return hs;
            }
        }


        // OnSelectedIndexChanged
        //
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, e);
        }
        //
        // SelectedIndex property
        //
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
                // Every assignment repaints and raises SelectedIndexChanged, even when the value
                // is unchanged or -1.
                Invalidate();
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, System.EventArgs.Empty);
            }
        }

        //
        // ScrollValueChanged
        //
        protected void ScrollValueChanged(object o, EventArgs e)
        {
            // Invalidate to force repaint
            this.Refresh();
        }
        //
        // ItemHeight property
        //
        protected virtual int ItemHeight
        {
            get
            {
                return itemHeight;
            }
            set
            {
                itemHeight = value;
            }
        }

        //
        // EnsureVisible
        public void EnsureVisible(int index)
        {
            // If the selected index is before / after the displayed area, scroll
            // Otherwise don't worry about it because all is visible
            if (index < vs.Value)
            {
                vs.Value = index;
                Refresh();
            }
            else if (index >= vs.Value + DrawCount)
            {
                // Scrolls so that index becomes the last drawn row: with DrawCount 7 and index 12,
                // Value becomes 6 and rows 6 to 12 show.
                vs.Value = index - DrawCount + 1;
                Refresh();
            }
        }

       
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
        }

        public void SelectItem(int y)
        {
            lastY = y;

            // Subtracts one for the reserved top row. With ItemHeight 20, y 45 gives 45 / 20 - 1 =
            // 1, so with the bar at 3, row 4 is chosen. Clicks within the top row give -1 and
            // leave the selection alone.
            int offset = y / ItemHeight - 1;
            if (offset >= 0)
            {
                if (offset + VScrollBar.Value < Items.Count)
                {
                    SelectedIndex = offset + VScrollBar.Value;
                    EnsureVisible(SelectedIndex);
                }
                else
                {
                    // A click below the last item clears the selection.
                    SelectedIndex = -1;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            SelectItem(e.Y);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        public override void Refresh()
        {
            // Scroll bars are recomputed first, so changes to Items since the last resize reach
            // Maximum, LargeChange and bar visibility before drawing.
            UpdateScrollBars();
            base.Refresh();
        }
     
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // Select the next index if its available
                    if (SelectedIndex < Items.Count - 1)
                    {
                        // The assignment raises SelectedIndexChanged and repaints before
                        // EnsureVisible scrolls. From -1, Down selects row 0.
                        EnsureVisible(SelectedIndex = SelectedIndex + 1);
                        Refresh();
                    }
                    break;
                case Keys.Up:
                    // Select the next index if its available
                    if (SelectedIndex > vs.Minimum)
                    {
                        // Up stops at the bar's minimum, so from row 0 or from -1 it does nothing.
                        EnsureVisible(SelectedIndex = SelectedIndex - 1);
                        Refresh();
                    }
                    break;
            }
            base.OnKeyDown(e);
        }

        protected int DrawCount
        {
            get
            {
                // Rows to draw from the current top: LargeChange normally, fewer near the end.
                // With Maximum 10, Value 5 and LargeChange 7, 5 + 7 > 10 gives 10 - 5 + 1 = 6.
                if (vs.Value + vs.LargeChange > vs.Maximum)
                {
                    return (vs.Maximum - vs.Value) + 1;
                }
                return vs.LargeChange;
            }
        }

        // Display scrollbar if needed.
        private void UpdateScrollBars()
        {
            // When all items fit, the offset is reset to 0 so every row draws from the top, and
            // LargeChange equals the item count. Either way Maximum tracks Items.Count.
            if (items.Count > viewableItemCount)
            {
                // Display vertical scroll bar.
                vs.Visible = true;
                vs.LargeChange = viewableItemCount;
                destRect.X = 1;
                destRect.Y = 1;
                destRect.Width = ClientSize.Width - vscrollWidth - 2;
                destRect.Height = ClientSize.Height - hscrollHeight;
            }
            else
            {
                // Hide vertical scroll bar.
                vs.Value = 0;
                vs.Visible = false;
                vs.LargeChange = items.Count;
                destRect.X = 1;
                destRect.Y = 1;
                destRect.Width = ClientSize.Width - 2;
                destRect.Height = ClientSize.Height - hscrollHeight;
            }
            VScrollBar.Maximum = Items.Count;
        }

        protected override void OnResize(EventArgs e)
        {
            // Client height 200, hscrollHeight 21 and item height 20 give 179 / 20 = 8 rows, minus
            // the reserved row, so 7. A height without room for a row gives 0.
            viewableItemCount = Math.Max(0, (ClientSize.Height - hscrollHeight) / ItemHeight - 1);

            // The vertical bar starts one ItemHeight down, below the reserved row, and ends at the
            // horizontal bar.
            vs.Bounds = new Rectangle(ClientSize.Width - vscrollWidth, ItemHeight,
                vscrollWidth, ClientSize.Height - hscrollHeight - ItemHeight);

            hs.Bounds = new Rectangle(0, ClientSize.Height - hscrollHeight,
                ClientSize.Width, hscrollHeight);
            // The horizontal bar always shows; only UpdateScrollBars shows the vertical one.
            hs.Visible = true;
            // Resizing scrolls back to the first row.
            vs.Value = 0;
                        
            // The old bitmap is freed and a new one made for the new size. Math.Max keeps each
            // dimension at least 1 because Bitmap rejects a zero size.
            if (offScreen != null)
                offScreen.Dispose();

            // Double width for scrolling.
            offScreen = new Bitmap(Math.Max(1, ClientSize.Width * 2),
                Math.Max(1, ClientSize.Height - hscrollHeight));

            // Runs after viewableItemCount is updated, since it depends on it.
            UpdateScrollBars();
        }
    }
}
