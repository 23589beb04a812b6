/*
 * Dialog for choosing which stored columns of a list view are shown and in what order. On load it
 * reads the file named by ListViewName, which must be set beforehand, putting shown entries in
 * listBoxDD2 ("Used") and hidden ones in listBoxDD1 ("Available"). Entries move between the lists
 * by the arrow buttons or by dragging one list's selected item onto the other, and Up and Down
 * reorder the Used list. Save writes hidden entries first, then Used entries in displayed order,
 * which is the order ListViewColumn.Load shows them in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SolneLor
{
    public partial class frmColumns : Form
    {
        public string ListViewName;
        private ListViewColumn[] colData = new ListViewColumn[0];
        /// <summary>
        /// Pointer position at the last press in either list; a drag starts once the pointer moves
        /// more than 3 pixels horizontally away from it.
        /// </summary>
        private int x = 0;
        private int y = 0;
        private bool draggingFrom = false;
        private bool draggingTo = false;
        /// <summary>
        /// Index selected when a drag began, used on release as the item to move.
        /// </summary>
        private int dragIndexFrom;
        private int dragIndexTo;
        public frmColumns()
        {
            InitializeComponent();
        }
        private void frmColumns_Load(object sender, EventArgs e)
        {
            this.lblViewName.Text = "Editting " + ListViewName;

            colData = (ListViewColumn[])NorleRio.Global.DeserializeObject(NorleRio.FileUtil.ApplicationPath() + ListViewName + ".xml", colData.GetType());
            foreach (ListViewColumn v in colData)
            {
                if (v.Selected)
                {
                    this.listBoxDD2.Items.Add(v);
                }
                else
                {
                    this.listBoxDD1.Items.Add(v);
                }
            }
        }

        private void listBoxDD1_MouseDown(object sender, MouseEventArgs e)
        {
            this.x = e.X;
            this.y = e.Y;
            // A pointer passing over the list with no button held may have started a drag of the
            // item selected then; a press starts afresh.
            this.draggingFrom = false;
        }

        private void listBoxDD1_MouseMove(object sender, MouseEventArgs e)
        {
            if ((!this.draggingFrom) && (Math.Abs(this.x - e.X) > 3))
            {
                this.listBoxDD1.Refresh();
                this.dragIndexFrom = this.listBoxDD1.SelectedIndex;
                this.draggingFrom = true;
            }
        }
        private void MoveTo(int ndx)
        {
            // Appends to the end of the Used list, then removes the item from Available and leaves
            // nothing selected there.
            this.listBoxDD2.Items.Add(this.listBoxDD1.Items[ndx]);
            this.listBoxDD2.Refresh();
            this.listBoxDD1.Items.RemoveAt(ndx);
            this.listBoxDD1.SelectedIndex = -1;
            this.listBoxDD1.Refresh();
        }
        private void MoveFrom(int ndx)
        {
            this.listBoxDD1.Items.Add(this.listBoxDD2.Items[ndx]);
            this.listBoxDD1.Refresh();
            this.listBoxDD2.Items.RemoveAt(ndx);
            this.listBoxDD2.SelectedIndex = -1;
            this.listBoxDD2.Refresh();
        }

        private void listBoxDD1_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.draggingFrom)
            {
                if (this.listBoxDD1.SelectedIndex != -1)
                {
                    // Event coordinates are relative to listBoxDD1. y is shifted by its top to
                    // reach form coordinates for the Bounds test, while x is used as is, so the
                    // release must fall within listBoxDD2's horizontal span from 154 up to 240.
                    int x = e.X;
                    int y = e.Y + this.listBoxDD1.Location.Y;
                    Point p = new Point(x, y);
                    if (this.listBoxDD2.Bounds.Contains(p))
                    {
                        MoveTo(this.dragIndexFrom);
                    }
                }
            }
            this.draggingFrom = false;
        }

        private void listBoxDD2_MouseDown(object sender, MouseEventArgs e)
        {
            this.x = e.X;
            this.y = e.Y;
            this.draggingTo = false;
        }

        private void listBoxDD2_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.draggingTo)
            {
                if (this.listBoxDD2.SelectedIndex != -1 && e.X < 0 )    // Dragging outside the widow to the left
                {
                    int x;
                    int y;
                    Point p = this.listBoxDD2.Location;
                    // Adding listBoxDD2's left edge turns X into form coordinates. For example, a
                    // release at X -100 gives 54, inside listBoxDD1's span of 1 to 90. Both lists
                    // share the top 53, so shifting y by listBoxDD1's top lines up.
                    x = p.X + e.X;
                    y = e.Y + this.listBoxDD1.Location.Y;
                    if (this.listBoxDD1.Bounds.Contains(new Point(x,y)))
                    {
                        MoveFrom(this.dragIndexTo);
                    }
                }
            }
            this.draggingTo = false;
        }

        private void listBoxDD2_MouseMove(object sender, MouseEventArgs e)
        {
            if ((!this.draggingTo) && (Math.Abs(this.x - e.X) > 3))
            {
                this.listBoxDD2.Refresh();
                this.dragIndexTo = this.listBoxDD2.SelectedIndex;
                this.draggingTo = true;
            }
        }

        private void btnTo_Click(object sender, EventArgs e)
        {
            if (this.listBoxDD1.SelectedIndex != -1)
            {
                this.MoveTo(this.listBoxDD1.SelectedIndex);
            }
        }

        private void btnFrom_Click(object sender, EventArgs e)
        {
            if (this.listBoxDD2.SelectedIndex != -1)
            {
                this.MoveFrom(this.listBoxDD2.SelectedIndex);
            }
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // Only the Used list is reordered. Swapping with the item above and moving the
            // selection along lets repeated clicks keep moving the same entry.
            if (this.listBoxDD2.SelectedIndex > 0)
            {
                object o1 = this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex];
                object o2 = this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex - 1];
                this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex] = o2;
                this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex - 1] = o1;
                this.listBoxDD2.SelectedIndex = this.listBoxDD2.SelectedIndex - 1;
                this.listBoxDD2.Refresh();
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // Requires a selection that is not the last item, so Down on the bottom entry does
            // nothing.
            if (this.listBoxDD2.SelectedIndex != -1 && this.listBoxDD2.SelectedIndex < (this.listBoxDD2.Items.Count - 1))
            {
                object o1 = this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex];
                object o2 = this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex + 1];
                this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex] = o2;
                this.listBoxDD2.Items[this.listBoxDD2.SelectedIndex + 1] = o1;
                this.listBoxDD2.SelectedIndex = this.listBoxDD2.SelectedIndex + 1;
                this.listBoxDD2.Refresh();
            }

        }

        /// <summary>
        /// The entries are the same objects read from the file, so their ColumnId and Width are
        /// kept; only Selected is set from the list they ended in. The dialog closes with OK
        /// through the button's DialogResult, and Cancel writes nothing.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            List<ListViewColumn> tmp = new List<ListViewColumn>();
            foreach (object o in this.listBoxDD1.Items)
            {
                ListViewColumn v = (ListViewColumn)o;
                v.Selected = false;
                tmp.Add(v);
            }
            foreach (object o in this.listBoxDD2.Items)
            {
                ListViewColumn v = (ListViewColumn)o;
                v.Selected = true;
                tmp.Add(v);
            }
            ListViewColumn.Save(ListViewName, tmp.ToArray());
            tmp.Clear();
        }
    }
}
