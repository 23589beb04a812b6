/*
 * Custom-drawn check box. Every property setter and every focus or enabled change calls
 * Invalidate, and OnPaint redraws entirely from the image fields, isChecked, Enabled and Focused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
    /// <summary>
    /// A check box drawn from images: a square box at the left holding Image when checked
    /// (DisabledImage while disabled), the Text beside it. A tap or the space bar toggles it.
    /// </summary>
    class CheckButton : Control
    {
        private Image image;
        private Image disabledImage;
        private bool isChecked;

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        public Image DisabledImage
        {
            get { return disabledImage; }
            set { disabledImage = value; Invalidate(); }
        }

        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Invalidate(); }
        }

        protected override void OnClick(EventArgs e)
        {
            // Takes focus first so the redraw shows the focus rectangle. Checked flips before
            // base.OnClick, so Click handlers already see the new state.
            Focus();
            Checked = !Checked;
            base.OnClick(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Space toggles the check but raises no Click.
            if (e.KeyChar == ' ')
                Checked = !Checked;
            base.OnKeyPress(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // One less than the height because DrawRectangle covers width + 1 pixels. With a
            // height of 20, the box spans pixels 0 to 19 and the mark is scaled into 18 by 18 at
            // (1,1), inside the border.
            int side = ClientSize.Height - 1;
            Rectangle box = new Rectangle(0, 0, side, side);
            g.FillRectangle(new SolidBrush(Enabled ? SystemColors.Window : SystemColors.Control), box);
            Image mark = Enabled ? image : disabledImage;
            if (isChecked && mark != null)
                g.DrawImage(mark, new Rectangle(1, 1, side - 1, side - 1), new Rectangle(0, 0, mark.Width, mark.Height), GraphicsUnit.Pixel);
            Pen p = new Pen(Enabled ? ForeColor : SystemColors.GrayText);
            g.DrawRectangle(p, box);
            p.Dispose();
            // The focus rectangle surrounds only the text area to the right of the box.
            if (Focused)
                ControlPaint.DrawFocusRectangle(g, new Rectangle(side + 2, 0, ClientSize.Width - side - 2, ClientSize.Height));
            SolidBrush b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText);
            // Text starts 4 pixels past the box; with a height of 20 that is x = 23.
            g.DrawString(Text, Font, b, new RectangleF(side + 4, 0, ClientSize.Width - side - 4, ClientSize.Height));
            b.Dispose();
            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }
    }
}
