/*
 * Draws a bordered, vertically scrolling list of objects, each shown by its ToString. Rows are
 * painted into an off-screen bitmap the size of the client area, then copied into DestRect in one
 * step. OnResize must run first to create that bitmap and place the scroll bar. Each paint then
 * recomputes the bar from Items, so items added to the plain list show on the next repaint. Clicks
 * and the Up and Down keys pick a row and scroll it into view, and SelectedIndexChanged reports
 * each assignment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SolneLor
{
    //
    // Custom control. Draws a list box
    //
    class ListBoxDD : Control
    {
        private int vscrollWidth;
        private Rectangle destRect;
        private int lastY;
        public event EventHandler SelectedIndexChanged;
        private Bitmap offScreen;
        private VScrollBar vs;
        List<object> items = new List<object>();
        private int itemHeight = -1;
        private int selectedIndex = -1;

        // Constructor
        public ListBoxDD()
        {
            // Fixed row height in pixels; click rows, paint positions and the visible row count
            // are all derived from it.
            ItemHeight = 18;

            destRect = new Rectangle();

            vs = new VScrollBar();
            vscrollWidth = vs.Width;

            vs.Parent = this;
            vs.Visible = false;
            vs.SmallChange = 1;
            vs.ValueChanged += new EventHandler(ScrollValueChanged);
        }

        public List<object> Items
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
        // Display scrollbar if needed.
        private void DisplayScrollBar()
        {
            // Whole rows that fit, e.g. 100 / 18 = 5. With more items than that, the bar shows
            // with a page of that many rows.
            int viewableItemCount = ClientSize.Height / ItemHeight;

            if (items.Count > viewableItemCount)
            {
                vs.Visible = true;
                vs.LargeChange = viewableItemCount;
                destRect.X = 1;
                destRect.Y = 1;
                destRect.Width = ClientSize.Width - vscrollWidth - 2;
                destRect.Height = ClientSize.Height - 2;
            }
            else
            {
                vs.Visible = false;
                // When all items fit, LargeChange is the item count, so DrawCount covers every
                // item.
                vs.LargeChange = items.Count;
                destRect.X = 1;
                destRect.Y = 1;
                destRect.Width = ClientSize.Width - 2;
                destRect.Height = ClientSize.Height - 2;
            }
            // Maximum equals the item count; DrawCount and the Down key bound both read it.
            vs.Maximum = items.Count;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // OffScreen is created by OnResize, which must have run before the first paint.
            Graphics newGraph = Graphics.FromImage(OffScreen);

            // The bar and DestRect are recomputed on every paint so they follow changes to Items.
            DisplayScrollBar();

            using (SolidBrush back = new SolidBrush(this.BackColor))
                newGraph.FillRectangle(back, 0, 0, OffScreen.Width, OffScreen.Height);

            int yPos = 0;
            Color c;
            // DrawCount can reach one past the last item because Maximum is the count. The check
            // below skips that row while yPos still advances.
            for (int i = vs.Value; i < vs.Value + DrawCount; i++)
            {
                if (i < Items.Count)
                {
                    // The selected row gets the highlight colour and white text; other rows get
                    // the window colour and ForeColor. Each fill starts one pixel down and is one
                    // pixel short, leaving a one-pixel gap between rows.
                    if (i == this.SelectedIndex)
                    {
                        using (SolidBrush b = new SolidBrush(SystemColors.Highlight))
                            newGraph.FillRectangle(b, 0, yPos + 1, OffScreen.Width, ItemHeight - 1);
                        c = Color.White;
                    }
                    else
                    {
                        using (SolidBrush b = new SolidBrush(SystemColors.Window))
                            newGraph.FillRectangle(b, 0, yPos + 1, OffScreen.Width, ItemHeight - 1);
                        c = this.ForeColor;
                    }
                    // A 10-point regular font in the control's font family, created and disposed
                    // for each row.
                    Font fnt = new Font(this.Font.Name, 10, FontStyle.Regular);
                    using (SolidBrush b = new SolidBrush(c))
                        newGraph.DrawString(Items[i].ToString(), fnt, b, 2, yPos);
                    fnt.Dispose();
                }
                yPos += ItemHeight;
            }

            // Copies the DestRect-sized top-left area of the bitmap to DestRect, one pixel in from
            // the border.
            Rectangle srcRect = new Rectangle(0, 0, this.DestRect.Width, this.DestRect.Height);

            e.Graphics.DrawImage(OffScreen, DestRect, srcRect, GraphicsUnit.Pixel);

            newGraph.Dispose(); // unmanaged system resource
        }



        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Only the one-pixel black border is drawn here. The default background fill is
            // skipped because OnPaint covers the interior.
            using (Pen border = new Pen(Color.Black))
                e.Graphics.DrawRectangle(border, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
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
                // Assigning raises the event each time but does not repaint; SelectItem and the
                // key handler do that.
                selectedIndex = value;
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        //
        // ScrollValueChanged
        //
        protected void ScrollValueChanged(Object o, EventArgs e)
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
                // Makes index the last drawn row: with DrawCount 5 and index 9, Value becomes 5.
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

            // No reserved row here: y 40 with height 18 gives row 2, plus the scroll offset. A
            // click below the last item clears the selection.
            int offset = y / ItemHeight;

            if (offset + VScrollBar.Value < Items.Count)
            {
                SelectedIndex = offset + VScrollBar.Value;
                EnsureVisible(SelectedIndex);
                Invalidate();
            }
            else
            {
                SelectedIndex = -1;
                Invalidate();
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

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // Select the next index if its available
                    if (SelectedIndex < vs.Maximum - 1)
                    {
                        EnsureVisible(SelectedIndex = SelectedIndex + 1);
                        Refresh();
                    }
                    break;
                case Keys.Up:
                    // Select the next index if its available
                    if (SelectedIndex > vs.Minimum)
                    {
                        // Up stops at row 0; from -1 it does nothing.
                        EnsureVisible(SelectedIndex = SelectedIndex - 1);
                        Refresh();
                    }
                    break;
            }
            base.OnKeyDown(e);
        }

        // Up and Down come to OnKeyDown, as on the handheld, instead of moving the focus.
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected int DrawCount
        {
            get
            {
                // With Maximum 10, Value 5 and LargeChange 7, 5 + 7 > 10 gives 10 - 5 + 1 = 6
                // rows.
                if (vs.Value + vs.LargeChange > vs.Maximum)
                {
                    return (vs.Maximum - vs.Value) + 1;
                }
                return vs.LargeChange;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Resizing scrolls back to the first row.
            vs.Value = 0;

            if (offScreen != null)
                offScreen.Dispose();

            // The bitmap matches the full client area; only its DestRect portion reaches the
            // screen.
            offScreen = new Bitmap(ClientSize.Width, ClientSize.Height);

            // The bar runs the full height along the right edge; DisplayScrollBar decides whether
            // it shows.
            vs.Bounds = new Rectangle(ClientSize.Width - vscrollWidth, 0, vscrollWidth,
            ClientSize.Height);
            DisplayScrollBar();
        }
    }
}
