/*
 * Compares two ListView rows by the text of one chosen column, ignoring case, so a ListView can
 * sort on that column. The caller sets SortColumn and Order before sorting. With Order None, every
 * pair compares equal.
 */
using System.Collections;
using System.Windows.Forms;

namespace DRAROTRO.HumanResources.SS2020.Helpers
{
    public class ListViewColumnSorter : IComparer
    {
         private int ColumnToSort;
         private SortOrder OrderOfSort;
         private CaseInsensitiveComparer ObjectCompare;

         public ListViewColumnSorter()
         {
             ColumnToSort = 0;

             OrderOfSort = SortOrder.None;

             ObjectCompare = new CaseInsensitiveComparer();
         }

         public int Compare(object x, object y)
         {
          

             int compareResult;
             ListViewItem listviewX, listviewY;

             listviewX = (ListViewItem)x;
             listviewY = (ListViewItem)y;

             // SubItems[ColumnToSort] throws if a row has fewer subitems than the column index;
             // subitem 0 is the item's own text.
             compareResult = ObjectCompare.Compare(listviewX.SubItems[ColumnToSort].Text, listviewY.SubItems[ColumnToSort].Text);

             if (OrderOfSort == SortOrder.Ascending)
             {
                 return compareResult;
             }
             else if (OrderOfSort == SortOrder.Descending)
             {
                 // Negating flips the result, e.g. "apple" against "Banana" is negative when
                 // ascending and positive when descending.
                 return (-compareResult);
             }
             else
             {
                 return 0;
             }
         }

        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    }
}
