/*
 * Control that paints a one-pixel black line across its width, one pixel below its top, and holds
 * its height at three pixels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
    //
    // Custom control. Draws a horizontal line.
    //
    class MyLine : Control
    {
        public MyLine()
        {
            Height = 3;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Pen pen = new Pen(Color.Black);
            Rectangle rc = ClientRectangle;
            e.Graphics.DrawLine(pen, rc.Left, rc.Top + 1, rc.Right - 1, rc.Top + 1);
            pen.Dispose();
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Height is reset on every resize so layout cannot stretch the control.
            Height = 3;
            base.OnResize(e);
        }
    }
}
