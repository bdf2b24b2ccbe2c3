using System.Collections;
using System.Windows.Forms;

namespace NoDupe
{
    class ListViewColumnSorter : IComparer
    {
		readonly CaseInsensitiveComparer _caseInsensitiveCompare;

        internal int SortColumn { get; set; }
        
		//
		// Holds what way we want to sort (Ascending, Descending, or None)
        // 
        internal SortOrder OrderOfSort { get; set; }

		internal ListViewColumnSorter()
        {
            // Initialize the column to '0'
            SortColumn = 0;
            
            OrderOfSort = SortOrder.None;
            
            _caseInsensitiveCompare = new CaseInsensitiveComparer();
        }

        public int Compare(object x, object y)
        {
            // lets have the explorer dirs sorted as they were when scanned...
            if (OrderOfSort == SortOrder.None)
                return 0;

            int compareResult;
            // Items must be OwnerDrawListViewItem or the cast throws, and SortColumn must be a
            // valid subitem index in both rows.
            OwnerDrawListViewItem listviewX = (OwnerDrawListViewItem)x;
            OwnerDrawListViewItem listviewY = (OwnerDrawListViewItem)y;
            int convertedToIntX;
            int convertedToIntY;
            // Numbers compare by value only when both cells parse as int, so "9" sorts before "10"
            // rather than after it as text. Decimals such as "1.5", or values beyond int range,
            // fall back to the text comparison.
            bool isIntX = int.TryParse(listviewX.SubItems[SortColumn].Text, out convertedToIntX);
            bool isIntY = int.TryParse(listviewY.SubItems[SortColumn].Text, out convertedToIntY);
            if (isIntX && isIntY)
            {
                // Comparing directly avoids the overflow that subtracting large values would
                // cause.
                if (convertedToIntX == convertedToIntY)
                    compareResult = 0;
                else
                    compareResult = convertedToIntX > convertedToIntY ? 1 : -1;
            }
            else
            {
                // Compare the two items
                compareResult = _caseInsensitiveCompare.Compare(listviewX.SubItems[SortColumn].Text, listviewY.SubItems[SortColumn].Text);
            }

            // Calculate correct return value based on object comparison
            return (OrderOfSort == SortOrder.Ascending) ? compareResult : -compareResult;
        }

    }
}
