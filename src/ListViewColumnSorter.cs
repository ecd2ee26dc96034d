using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace WC_FileRecovery
{
    /// <summary>
    /// Compares two ListView rows by the text in SortColumn. Text in the form's Date Modified
    /// format compares as dates, so AM/PM and years sort in time order; other text compares
    /// case-insensitively.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int sortColumn;
        // Mono sorts the rows with an unstable sort. Rows that tie in SortColumn are therefore
        // compared by the column sorted before it, so a second sort keeps the first one's order
        // among ties, as the form's date-then-name sort expects.
        private int previousColumn;
        private SortOrder previousOrder = SortOrder.None;

        public int SortColumn
        {
            get { return sortColumn; }
            set
            {
                if (value != sortColumn)
                {
                    previousColumn = sortColumn;
                    previousOrder = Order;
                }
                sortColumn = value;
            }
        }

        public SortOrder Order { get; set; } = SortOrder.None;

        public int Compare(object x, object y)
        {
            int result = Compare((ListViewItem)x, (ListViewItem)y, sortColumn, Order);
            return (result != 0 ? result : Compare((ListViewItem)x, (ListViewItem)y, previousColumn, previousOrder));
        }

        private static int Compare(ListViewItem x, ListViewItem y, int column, SortOrder order)
        {
            // None leaves the rows where they are
            if (order == SortOrder.None)
                return 0;

            string textX = x.SubItems[column].Text;
            string textY = y.SubItems[column].Text;
            int result;
            DateTime dateX, dateY;
            if (DateTime.TryParseExact(textX, "MM/dd/yyyy hh:mm:ss tt", CultureInfo.CurrentCulture, DateTimeStyles.None, out dateX) &&
                DateTime.TryParseExact(textY, "MM/dd/yyyy hh:mm:ss tt", CultureInfo.CurrentCulture, DateTimeStyles.None, out dateY))
            {
                result = DateTime.Compare(dateX, dateY);
            }
            else
            {
                result = string.Compare(textX, textY, true, CultureInfo.CurrentCulture);
            }

            return (order == SortOrder.Descending ? -result : result);
        }
    }
}
