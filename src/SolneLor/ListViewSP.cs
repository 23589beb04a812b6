/*
 * Paints a scrollable list of stop items by drawing each visible row into an off-screen bitmap and
 * copying the horizontally scrolled part onto the control. The constructor picks a multiplier of 1
 * or 2. Initialize applies it to the row height and the left column, and OnPaint applies it to the
 * vertical text offsets. Until Initialize runs, both column positions are zero. UpdateArrivalTimes
 * sets or clears each item's LateArrival flag from the clock, and OnPaint reads that flag to draw
 * the arrival time in bold red.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SolneLor
{
    class ListViewSP : OwnerDrawnList
    {
        /// <summary>
        /// X offset of the left column, which holds the order text and times. It is 2 pixels, or 4
        /// when the multiplier is 2.
        /// </summary>
        int Column1Left;
        /// <summary>
        /// X offset of the right column. Initialize sets it to the width of "123456" in the bold
        /// 10-point font.
        /// </summary>
        int Column2Left;

        bool vgaFlag;
        /// <summary>
        /// 2 when constructed with vga set, otherwise 1. It scales the fixed pixel offsets used in
        /// layout and painting.
        /// </summary>
        int vgaMult;

        public ListViewSP(bool vga) :base(vga)
        {
            vgaFlag = vga;
            if (vga)
            {
                // Doubles the control's location and size before the rest of the setup runs.
                this.Scale(new SizeF(2, 2));
                vgaMult = 2;
            }
            else
            {
                vgaMult = 1;
            }
        }

        public void Initialize()
        {
            Graphics devContext = this.CreateGraphics();
            Font f = new Font(this.Font.Name, 10, FontStyle.Bold);
            // A row height of 40 becomes 80 when the multiplier is 2.
            ItemHeight = 40;
            Column1Left = 2;
            ItemHeight = ItemHeight * vgaMult;
            Column1Left = Column1Left * vgaMult;

            // This measured width is not multiplied by vgaMult, unlike the other offsets.
            Column2Left = (int)devContext.MeasureString("123456", f).Width;
            f.Dispose();
            devContext.Dispose();
        }

        /// <summary>
        /// A negative MinutesToHiLiteAppTime turns the check off entirely. An uncompleted item
        /// already flagged late is cleared and then tested again in the same pass, so it stays
        /// flagged only while it is still inside the window. A completed item that is flagged keeps
        /// its flag. Example: with 15 minutes and an ArrivalSpan of 14:00, the item is flagged from
        /// 13:45 onward.
        /// </summary>
        public void UpdateArrivalTimes()
        {
            // check if needed
            if (NorleRio.ProvisionSettings.Default.MinutesToHiLiteAppTime < 0)
                return;

            // check related item values
            foreach (MyListViewItem item in this.Items)
            {
                // check for completion
                if (!item.Completed && item.LateArrival)
                {
                    item.LateArrival = false;
                    this.Refresh();
                }

                // check for duplicate work
                if (item.LateArrival)
                    continue;

                // check for no item values
                if (item.ArrivalSpan == TimeSpan.Zero)
                    continue;

                // check if should enable now
                TimeSpan toHilite = TimeSpan.FromMinutes(NorleRio.ProvisionSettings.Default.MinutesToHiLiteAppTime);
                // Gives the current time of day as a TimeSpan to the second, so it can be compared
                // with ArrivalSpan.
                TimeSpan currTime = TimeSpan.Parse(DateTime.Now.ToString("HH:mm:ss"));
                
                // should hilite
                if (currTime >= item.ArrivalSpan.Subtract(toHilite))
                {
                    item.LateArrival = true;
                    this.Refresh();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // All drawing goes to the off-screen bitmap first; only the copy at the end touches
            // the screen.
            Graphics drawContext = Graphics.FromImage(this.OffScreen);

            using (SolidBrush back = new SolidBrush(this.BackColor))
                drawContext.FillRectangle(back, 0, 0, OffScreen.Width, OffScreen.Height);
            int start = 0;
            // Starts at the first row scrolled into view and covers DrawCount rows. Rows at or
            // past Items.Count get only the separator line.
            for (int i = this.VScrollBar.Value; i < (this.VScrollBar.Value + this.DrawCount); i++)
            {
                // Separator line at the bottom edge of each row slot.
                drawContext.DrawLine(new Pen(Color.Gray),1,start + ItemHeight, 
                    this.OffScreen.Width, start + ItemHeight);
                if (i < Items.Count)
                {
                    MyListViewItem curItem = (MyListViewItem)Items[i];

                    Color writeColor;

                    // The selected row gets the system highlight with white text. Other rows are
                    // filled with the item's own Col color.
                    if (i == this.SelectedIndex)
                    {
                        drawContext.FillRectangle(new SolidBrush(System.Drawing.SystemColors.Highlight), 0, start + 1,
                            this.OffScreen.Width, ItemHeight - 1);
                        writeColor = Color.White; 
                    }
                    else
                    {
                        drawContext.FillRectangle(new SolidBrush(curItem.Col), 0, start + 1,
                            this.OffScreen.Width, ItemHeight - 1);
                        writeColor = this.ForeColor;
                    }

                    Font f = new Font(this.Font.Name, 10, FontStyle.Bold);

                    Font boldF = new Font(this.Font.Name, 10, FontStyle.Bold);

                    Font regularF = new Font(this.Font.Name, 10, FontStyle.Regular);

                    drawContext.DrawString(curItem.OrderPd, regularF,
                        new SolidBrush(writeColor), Column1Left, start);

                    // Flagged rows use three text lines at offsets 0, 12 and 24 times the
                    // multiplier, and the red banner takes the first line of the right column.
                    if ((curItem.TrailerFlag != TrailerType.None) || curItem.Danger)
                    {
                        string trailerString;

                        if (curItem.TrailerFlag == TrailerType.Drop)
                        {
                            // Drop shows DROP; any other flag value shows PICK. The text is
                            // replaced below when Danger is set.
                            trailerString = string.Format("TRAILER DROP({0})",
                               curItem.TrailerNum);
                        }
                        else
                        {
                            trailerString = string.Format("TRAILER PICK({0})",
                                curItem.TrailerNum);
                        }

                        // When a trailer flag and Danger are both set, a short combined label is
                        // used so both fit on one line.
                        if ((curItem.TrailerFlag != TrailerType.None) && curItem.Danger)
                        {
                            if (curItem.TrailerFlag == TrailerType.Drop)
                            {
                                trailerString = "TR-DROP + HAZMAT";
                            }
                            else
                            {
                                trailerString = "TR-PICK + HAZMAT";
                            }
                        }
                        else if (curItem.Danger)
                        {
                            trailerString = "**** HAZARDOUS ****";
                        }

                        drawContext.DrawString(trailerString, f,
                            new SolidBrush(Color.Red), Column2Left, start);

                        drawContext.DrawString(curItem.Name, f,
                            new SolidBrush(writeColor), Column2Left, start + 12 * vgaMult);

                        // A late arrival is drawn in bold red; otherwise it is drawn in regular
                        // weight in the row's text color.
                        if (curItem.LateArrival)
                        {
                            drawContext.DrawString(curItem.ArrivalTime, f,
                                new SolidBrush(Color.Red), Column1Left, start + 12 * vgaMult);
                        }
                        else
                        {
                            drawContext.DrawString(curItem.ArrivalTime, regularF,
                                new SolidBrush(writeColor), Column1Left, start + 12 * vgaMult);
                        }

                        drawContext.DrawString(curItem.DepartureTime, regularF,
                            new SolidBrush(writeColor), Column1Left, start + 24 * vgaMult);

                        drawContext.DrawString(curItem.Address, regularF,
                            new SolidBrush(writeColor), Column2Left, start + 24 * vgaMult);
                    }
                    else
                    {
                        // Without a banner, the name takes the top line, and Address and Address2
                        // fill the second and third lines of the right column. Address2 is drawn
                        // only in this layout.
                        drawContext.DrawString(curItem.Name, f,
                            new SolidBrush(writeColor), Column2Left, start );

                        if (curItem.LateArrival)
                        {
                            drawContext.DrawString(curItem.ArrivalTime, f,
                                new SolidBrush(Color.Red), Column1Left, start + 12 * vgaMult);
                        }
                        else
                        {
                            drawContext.DrawString(curItem.ArrivalTime, regularF,
                                new SolidBrush(writeColor), Column1Left, start + 12 * vgaMult);
                        }

                        drawContext.DrawString(curItem.DepartureTime, regularF,
                            new SolidBrush(writeColor), Column1Left, start + 24 * vgaMult);

                        drawContext.DrawString(curItem.Address, regularF,
                            new SolidBrush(writeColor), Column2Left, start + 12 * vgaMult);

                        drawContext.DrawString(curItem.Address2, regularF,
                            new SolidBrush(writeColor), Column2Left, start + 24 * vgaMult);
                    }

                    f.Dispose();
                    boldF.Dispose();
                    regularF.Dispose();
                }

                start += ItemHeight;
            }

            // Shifts the source area by the horizontal scroll value, so only the visible slice of
            // the bitmap is copied into DestRect.
            Rectangle sourceRect = new Rectangle(this.HScrollBar.Value, 0,
                this.DestRect.Width, this.DestRect.Height);

            e.Graphics.DrawImage(this.OffScreen, this.DestRect, sourceRect,
                GraphicsUnit.Pixel);

            drawContext.Dispose();
        }

        /// <summary>
        /// Draws only a one-pixel black border and no fill; the rows themselves come from the
        /// bitmap copy in OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (Pen border = new Pen(Color.Black))
                e.Graphics.DrawRectangle(border, 0, 0, this.ClientSize.Width - 1,
                   this.ClientSize.Height - 1);
        }
    }

    
}
