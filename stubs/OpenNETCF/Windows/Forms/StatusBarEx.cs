// Stands in for the OpenNETCF status bar control (StatusBarEx and its panels), which the tree lacks: a
// bar that draws its panels' texts side by side, each in its own width.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class StatusBarPanel
    {
        private int width = 100;
        private string text = string.Empty;
        internal StatusBarEx owner;

        public int Width
        {
            get { return width; }
            set { width = value; Repaint(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value == null ? string.Empty : value; Repaint(); }
        }

        private void Repaint()
        {
            if (owner != null)
                owner.Invalidate();
        }
    }

    public class StatusBarPanelCollection
    {
        private ArrayList list = new ArrayList();
        private StatusBarEx owner;

        internal StatusBarPanelCollection(StatusBarEx owner)
        {
            this.owner = owner;
        }

        public int Add(StatusBarPanel panel)
        {
            panel.owner = owner;
            int ix = list.Add(panel);
            owner.Invalidate();
            return ix;
        }

        public StatusBarPanel this[int index]
        {
            get { return (StatusBarPanel)list[index]; }
        }

        public int Count
        {
            get { return list.Count; }
        }
    }

    public class StatusBarEx : Control
    {
        private StatusBarPanelCollection panels;
        private bool showPanels;

        public StatusBarEx()
        {
            panels = new StatusBarPanelCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public StatusBarPanelCollection Panels
        {
            get { return panels; }
        }

        /// <summary>
        /// true draws the panels, false the bar's own Text.
        /// </summary>
        public bool ShowPanels
        {
            get { return showPanels; }
            set { showPanels = value; Invalidate(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            if (!showPanels)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(2, 0, Width - 4, Height), ForeColor, flags);
                return;
            }
            int x = 0;
            for (int i = 0; i < panels.Count; i++)
            {
                StatusBarPanel p = panels[i];
                Rectangle r = new Rectangle(x, 0, p.Width, Height);
                ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.SunkenOuter);
                r.Inflate(-2, 0);
                TextRenderer.DrawText(e.Graphics, p.Text, Font, r, ForeColor, flags);
                x += p.Width;
            }
        }
    }
}
