/*
 * Sorts ListView rows and holds a reply code. CMySort compares two ListViewItems by one column,
 * swapping the operands for descending order. ResCodes pairs a name with two flags and shows only
 * the name when listed.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace NorleRio
{
	// Implements the manual sorting of items by columns.
	class CMySort: IComparer 
	{
		bool boolSortAsc;
		int intSortCol;
		public CMySort(bool sortAsc, int sortCol)
		{
			boolSortAsc = sortAsc;
			intSortCol = sortCol;
		}
		public int Compare(Object x, Object y) 
		{
			ListViewItem itemx = (ListViewItem)x;
			ListViewItem itemy = (ListViewItem)y;
			// Column 0 sorts on the item's Tag, which must hold a string, rather than on its shown
			// text. Other columns compare SubItems text with string CompareTo.
			if(intSortCol == 0)
			{
				if(boolSortAsc == true)
					return ((string)itemx.Tag).CompareTo((string)itemy.Tag);
				else
					return ((string)itemy.Tag).CompareTo((string)itemx.Tag);
			}
			else
			{
				// String comparision
				if(boolSortAsc == true )
					return itemx.SubItems[intSortCol].Text.CompareTo(itemy.SubItems[intSortCol].Text);
				else
					return itemy.SubItems[intSortCol].Text.CompareTo( itemx.SubItems[intSortCol].Text);
			}
		}
	}

    public class ResCodes
    {
        public string Name;
        public bool Complete;
        public bool SigRequired;
        public ResCodes(string Name, bool Complete, bool SigRequired)
        {
            this.Name = Name;
            this.Complete = Complete;
            this.SigRequired = SigRequired;
        }
        /// <summary>
        /// List and combo controls show an item's ToString, so entries appear by Name alone.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
