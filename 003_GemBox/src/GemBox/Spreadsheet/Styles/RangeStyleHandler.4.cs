/*
 * Yields the columns or rows of a list between two indexes. When empty items are excluded, the
 * upper bound is widened to the list's end and items without data are skipped.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Styles
{
    internal sealed partial class RangeStyleHandler : AbstractStyleHandler, IFormatHolder<CellFormatData>
    {
        private static IEnumerable<T> Enumerate<T>(bool includeEmpty, IList<T> list, int first, int last) where T : ExcelColumnRowBase
        {
            if (!includeEmpty)
                last = list.Count - 1;
            for (int i = first; i <= last; i++)
            {
                T item = list[i];
                if (includeEmpty || item.DataHandler.Get() != null)
                    yield return item;
            }
        }
    }
}
