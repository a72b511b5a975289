/*
 * Yields the columns or rows from index min onward. In limited mode this covers exactly min
 * through max. Otherwise it runs to the end of the list and skips entries that have no data.
 */
using System.Collections;
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Graphics;
using GemBox.Spreadsheet.Layout;

namespace GemBox.Spreadsheet.Styles
{
	internal sealed partial class RangeStyleHandler : AbstractStyleHandler, IFormatHolder<CellFormatData>
	{
        public static IEnumerable<T0> GetColumnsRows<T0>(bool limitToRange, IList<T0> rowsCols, int min, int max) where T0 : ExcelColumnRowBase
        {
            if (!limitToRange)
                max = rowsCols.Count - 1;

            for (int i = min; i <= max; i++)
            {
                T0 columnRow = rowsCols[i];
                // Entries whose data handler returns null are skipped only in unlimited mode;
                // inside a limited range every entry is yielded.
                if (!limitToRange && columnRow.DataHandler.Get() == null)
                    continue;
                yield return columnRow;
            }
        }
	}
}
