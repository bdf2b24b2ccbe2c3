using System.Collections;
using System.Windows.Forms;

namespace NoDupe
{
    class INoDupeFileDirInterfaceSorter : IComparer
    {
		readonly CaseInsensitiveComparer _caseInsensitiveCompare;

        //
        // Holds what way we want to sort (Ascending, Descending, or None)
        // 
        internal SortOrder OrderOfSort { get; set; }

		internal INoDupeFileDirInterfaceSorter()
        {
            OrderOfSort = SortOrder.None;
            
            _caseInsensitiveCompare = new CaseInsensitiveComparer();
        }

        public int Compare(object x, object y)
        {
            // An unset order becomes Ascending on the first comparison and stays that way, so
            // entries are always put in path order.
            if (OrderOfSort == SortOrder.None)
                OrderOfSort = SortOrder.Ascending;

            int compareResult;
            // Both items must implement INoDupeFileDirInterface or the cast throws.
            INoDupeFileDirInterface iListViewX = (INoDupeFileDirInterface)x;
            INoDupeFileDirInterface iListViewY = (INoDupeFileDirInterface)y;
            // The same reference, including both being null, compares equal. If only y is null, x
            // sorts after it when ascending.
            if (iListViewX == iListViewY)
                compareResult = 0;
            else if (iListViewX == null)
                compareResult = 0;
            else if (iListViewY == null)
                compareResult = 1;
            else
                compareResult = _caseInsensitiveCompare.Compare(iListViewX.FullName, iListViewY.FullName);

            // Calculate correct return value based on object comparison
            return (OrderOfSort == SortOrder.Ascending) ? compareResult : -compareResult;
        }

    }
}
