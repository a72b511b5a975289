/*
 * Lazily yields column or row entries from a list by index; when getNew is false it scans to the
 * end of the list and skips entries that hold no stored data.
 */
namespace GemBox.Spreadsheet.Styles
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using GemBox.Spreadsheet;

    [DebuggerDisplay("Range: {Object}")]
    internal sealed partial class RangeStyleHandler : AbstractStyleHandler, IFormatHolder<CellFormatData>
    {
        internal IEnumerable<T> GetColumnsRows<T>(bool getNew, IList<T> columnsRows, int firstIndex, int lastIndex) where T: ExcelColumnRowBase
        {
            // In this mode the caller's lastIndex is replaced; for example, with 10 entries and
            // firstIndex 3, indices 3 through 9 are visited.
            if (!getNew)
                lastIndex = columnsRows.Count - 1;

            for (var i = firstIndex; i <= lastIndex; i++)
            {
                var data = columnsRows[i];

                // Entries are skipped only when getNew is false, so in getNew mode every index in
                // the range is yielded.
                if (!getNew && (data.DataHandler.Get() == null))
                    continue;

                yield return data;
            }
        }
    }
}
