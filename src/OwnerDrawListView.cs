/*
 * A details-mode list view of OwnerDrawListViewItem rows, shaded in alternating colour bands per
 * group, where the group is the integer in each item's first column; checked rows use warmer
 * tones. Clicking a column header sorts and then repaints every row, while ItemChecked recolours a
 * single row. Checked states are snapshotted on every selection change and restored on mouse up,
 * so a click that changes the selection leaves checks as they were. SaveToCSV writes the headers
 * and each item's ToString as UTF-16 text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace NoDupe
{
    // Bug fix for danger of changing behaviour of list view when in event
    // https://connect.microsoft.com/VisualStudio/feedback/details/411590/listview-altering-multi-select-behaviour-when-placed-in-the-itemchecked-event
    public class OwnerDrawListView : ListView
    {
        /// <summary>
        /// True only while the mouse-up handler rewrites Checked values; it is public, so code
        /// outside this class can read it.
        /// </summary>
        public bool IgnoreMessages = false;
        /// <summary>
        /// Checked items captured at the last selection change; null when no restore is pending.
        /// </summary>
        private List<OwnerDrawListViewItem> _checkedItemsDotNetBug; 
        public OwnerDrawListView()
			: base() {
		    View = View.Details;
		    FullRowSelect = true;
		    MultiSelect = true;
		    OwnerDraw = false; // Please Note:  false is only correct setting
            ColumnClick += OwnerDrawListView_ColumnHeaderClick;
            ItemChecked += OwnerDrawListView_Check;
            MouseUp += OwnerDrawListView_MouseUp_FixDotNetBug;
            ItemSelectionChanged += OwnerDrawListView_ItemSelectionChanged_FixDotNetBug;
		}

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            DoubleBuffered = true;

            // Disposed together with the control in Dispose.
            ContextMenuStrip = new OwnerDrawListContextMenuStrip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (ContextMenuStrip != null)
                    ContextMenuStrip.Dispose();
            base.Dispose(disposing);
        }

        internal void PaintAllRows()
        {

            // Starting at 0 means a first item whose group is 0 keeps the flag false, while any
            // other first value flips it to true; group texts 5,5,7,7,9 give
            // true,true,false,false,true.
            long nCurBase = 0;
            bool bColourPos = false;

	        // Every item must be an OwnerDrawListViewItem with a numeric first column, because the
	        // cast and Convert.ToInt64 throw otherwise; bands change whenever neighbouring values
	        // differ, so a group split apart by sorting on another column gets several bands.
	        foreach(OwnerDrawListViewItem oLVI in Items)
            {
                if (Convert.ToInt64(oLVI.Text) != nCurBase)
                {
                    bColourPos = !bColourPos;
                    nCurBase = Convert.ToInt64(oLVI.Text);
                }
                oLVI.ColourPos = bColourPos;

                if (oLVI.Checked)
                    oLVI.BackColor = oLVI.ColourPos ? Color.Gold : Color.Khaki;
                else
                    oLVI.BackColor = oLVI.ColourPos ? Color.SkyBlue : Color.PowderBlue;
            }
        }

        // http://support.microsoft.com/kb/319401
		internal void OwnerDrawListView_ColumnHeaderClick(
            object sender, 
            ColumnClickEventArgs e)
        {
            var grid = sender as ListView;
            if (grid == null) 
                return;

            var sorter = grid.ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null) 
                return;

            if (e.Column == sorter.SortColumn)
                // Reverse the current sort direction for this column.
                sorter.OrderOfSort = (sorter.OrderOfSort == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                sorter.SortColumn = e.Column;
                sorter.OrderOfSort = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            Sort();
            // Group boundaries move with the row order, so bands are recomputed after every sort.
            PaintAllRows();
        }

        /// <summary>
        /// Reuses the ColourPos set by the last PaintAllRows, so only the tone changes and the row
        /// stays in its band.
        /// </summary>
        void OwnerDrawListView_Check(object sender, ItemCheckedEventArgs e)
		{
            var oLVI = e.Item as OwnerDrawListViewItem;
            if (oLVI != null)
            {
                if (oLVI.Checked)
                    e.Item.BackColor = oLVI.ColourPos ? Color.Gold : Color.Khaki;
                else
                    oLVI.BackColor = oLVI.ColourPos ? Color.SkyBlue : Color.PowderBlue;
            }
        }

        void OwnerDrawListView_ItemSelectionChanged_FixDotNetBug(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Runs on every selection change and captures all checked items, replacing any earlier
            // snapshot.
            _checkedItemsDotNetBug = Items.Cast<OwnerDrawListViewItem>().Where(lvi => lvi != null && lvi.Checked).ToList(); 
        }

        void OwnerDrawListView_MouseUp_FixDotNetBug(object sender, MouseEventArgs e)
        {
            IgnoreMessages = true;
            if (_checkedItemsDotNetBug != null)
            {
                // Setting Checked raises ItemChecked, which recolours each row as its state is
                // restored.
                foreach (var oLVI in Items.Cast<OwnerDrawListViewItem>().Where(lvi => lvi != null))
                {
                    oLVI.Checked = _checkedItemsDotNetBug.Contains(oLVI);
                }
                // Cleared so that a later mouse up with no new selection change leaves the checks
                // alone.
                _checkedItemsDotNetBug = null;
            }
            IgnoreMessages = false;
        }

		public void SaveToCSV(FileStream fs)
		{
            // Writes from offset 0 over any existing bytes; UnicodeEncoding is UTF-16
            // little-endian here, and GetBytes adds no byte order mark.
            fs.Seek(0, SeekOrigin.Begin);

			var unicode = new UnicodeEncoding();

			string s;
			bool bFirst = true;
			// Each header is wrapped in double quotes, and headers are separated by a comma and a
			// space.
			foreach (ColumnHeader oCH in Columns.OfType<ColumnHeader>())
			{
				s = "";
				if (!bFirst)
					s += ", ";
				s += '\"' + oCH.Text + '\"';
				fs.Write(unicode.GetBytes(s), 0, unicode.GetByteCount(s));
				bFirst = false;
			}

            // Each item row starts with a newline, so the file has no trailing line break; OfType
            // skips entries that are not OwnerDrawListViewItem.
            foreach(string s2 in Items.OfType<OwnerDrawListViewItem>().Select(item => Environment.NewLine + item.ToString()))
            {
                fs.Write(unicode.GetBytes(s2), 0, unicode.GetByteCount(s2));
            }
		}
    }


    class OwnerDrawListViewItem : ListViewItem
    {
        // Used with status strip
        internal bool Invalidated { get; set; }
        // Used for colour
        internal bool ColourPos { get; set; }

        /// <summary>
        /// SubItems includes the item's own text as its first entry, so the group column comes
        /// first; sub-items 3 and a.txt give "3", "a.txt".
        /// </summary>
        public override string ToString()
        {
            string strVal = "";
            bool bFirst = true;
            foreach(ListViewItem.ListViewSubItem item in SubItems.OfType<ListViewItem.ListViewSubItem>())
            {
                if (!bFirst)
                    strVal += ", ";
                strVal += '\"' + item.Text + '\"';
                bFirst = false;
            }
            return strVal;
        }
    }
}
