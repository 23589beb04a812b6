/*
 * Keeps a per-view list of column settings (id, header text, shown flag, width) in a file named
 * after the view in the application path, and applies that list to a ListView. Load either seeds
 * the file from the view's current headers or reads it back. When reading, it appends any headers
 * the view has gained, then rebuilds the view from only the shown entries, in stored order. Update
 * later copies resized widths back, relying on that same order, and Save writes the whole array,
 * hidden entries included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using NorleRio;

namespace SolneLor
{
    [Serializable]
    public class ListViewColumn
    {
        public int ColumnId;
        public string Text;
        public bool Selected;
        public int Width;

        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// Linear scan that returns the first entry whose ColumnId equals id, or null when none
        /// matches.
        /// </summary>
        public static ListViewColumn FindColumn(ListViewColumn[] columns, int id)
        {
            ListViewColumn ret = null;
            foreach (ListViewColumn c in columns)
            {
                if (c.ColumnId == id)
                {
                    ret = c;
                    break;
                }
            }
            return ret;
        }

        public static ListViewColumn[] Load(string viewName, ListView view)
        {
            ListViewColumn[] columns;
            string xmlfile = FileUtil.ApplicationPath() + viewName + ".xml";
            // On the first run for this view, every existing header becomes a shown entry with ids
            // 0, 1, 2 and so on in header order. The file is written and the view is left as it
            // is.
            if (!File.Exists(xmlfile))
            {
                List<ListViewColumn> tmp = new List<ListViewColumn>();
                int i = 0;
                foreach (ColumnHeader ch in view.Columns)
                {
                    ListViewColumn c = new ListViewColumn();
                    c.Selected = true;
                    c.Text = ch.Text;
                    c.Width = ch.Width;
                    c.ColumnId = i++;
                    tmp.Add(c);
                }
                columns = tmp.ToArray();
                ListViewColumn.Save(viewName, columns);
                tmp.Clear();
            }
            else
            {
                columns = new ListViewColumn[0];
                columns = (ListViewColumn[])NorleRio.Global.DeserializeObject(FileUtil.ApplicationPath() + viewName + ".xml", columns.GetType());
                // The view defines more headers than were stored, so the extra ones are appended
                // by position. For example, 3 stored and 5 in the view adds headers 3 and 4 with
                // ColumnId 3 and 4, all shown, and then resaves.
                if (view.Columns.Count > columns.Length)
                {
                    List<ListViewColumn> tmp = new List<ListViewColumn>();
                    foreach (ListViewColumn c in columns)
                    {
                        tmp.Add(c);
                    }
                    // Add in to list and save new columns
                    for (int i = columns.Length; i < view.Columns.Count; i++)
                    {
                        ColumnHeader ch = view.Columns[i];
                        ListViewColumn c = new ListViewColumn();
                        c.Selected = true;
                        c.Text = ch.Text;
                        c.Width = ch.Width;
                        c.ColumnId = i;
                        tmp.Add(c);
                    }
                    columns = tmp.ToArray();
                    ListViewColumn.Save(viewName, columns);
                    tmp.Clear();
                }

                // Headers are rebuilt from the stored text and width rather than kept, so hidden
                // entries disappear and shown ones appear in array order, all left-aligned.
                view.Columns.Clear();
                foreach (ListViewColumn c in columns)
                {
                    if (c.Selected)
                    {
                        ColumnHeader ch = new ColumnHeader();
                        ch.Text = c.Text;
                        ch.Width = c.Width;
                        ch.TextAlign = HorizontalAlignment.Left;
                        view.Columns.Add(ch);
                    }
                }
            }
            return columns;
        }

        public static void Update(string ListViewName, ListViewColumn[] columns, ListView view)
        {
            // i advances only for shown entries, matching the order in which Load added headers.
            // For example, entries A shown, B hidden and C shown compare view headers 0 and 1 with
            // A and C.
            int i = 0;
            bool saveFlag = false;
            foreach (ListViewColumn c in columns)
            {
                if (c.Selected)
                {
                    ColumnHeader ch = view.Columns[i++];
                    // A header width of 0 is never copied back, and the file is rewritten only if
                    // some width actually changed.
                    if (ch.Width != c.Width && ch.Width > 0)
                    {
                        c.Width = ch.Width;
                        saveFlag = true;
                    }
                }
            }
            if (saveFlag)
            {
                ListViewColumn.Save(ListViewName, columns);
            }
        }

        public static void Save(string ListViewName, ListViewColumn[] columns)
        {
            NorleRio.Global.SerializeObject(FileUtil.ApplicationPath() + ListViewName + ".xml", columns, columns.GetType());
        }
    }
}
