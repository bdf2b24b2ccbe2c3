/*
 * Orders INoDupeFileDirInterface entries by FullName, ignoring case, for any caller taking a
 * non-generic IComparer; the direction in OrderOfSort is applied by negating the result.
 */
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
            // The first comparison made while unsorted switches the sorter to Ascending for good,
            // so later calls keep that order.
            if (OrderOfSort == SortOrder.None)
                OrderOfSort = SortOrder.Ascending;

            int compareResult;
            INoDupeFileDirInterface entryX = (INoDupeFileDirInterface)x;
            INoDupeFileDirInterface entryY = (INoDupeFileDirInterface)y;
            // The same reference, including both being null, gives 0; a null x also gives 0, while
            // a null y ranks x after it.
            if (entryX == entryY)
                compareResult = 0;
            else if (entryX == null)
                compareResult = 0;
            else if (entryY == null)
                compareResult = 1;
            else
                compareResult = _caseInsensitiveCompare.Compare(entryX.FullName, entryY.FullName);

            // Calculate correct return value based on object comparison
            return (OrderOfSort == SortOrder.Ascending) ? compareResult : -compareResult;
        }

    }
}
