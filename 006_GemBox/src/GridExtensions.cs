/*
 * Provides bounds-tolerant cell reads and index enumeration for Grid. A dimension of size 1 is
 * broadcast, so any index along it reads index 0. An index beyond a larger dimension, or any
 * exception from the indexer, yields a shared sentinel instead of throwing.
 */
using System.Collections.Generic;

internal static class GridExtensions
{
    /// <summary>
    /// The delegate throws TextWriterException only when it is invoked, so an out-of-range read is
    /// reported lazily rather than at lookup.
    /// </summary>
    private static readonly DeferredValue OutOfRangeSentinel = new(
        delegate
        {
            throw new TextWriterException(ResourceStrings.GetString(-1865303462));
        });

    public static object GetCellOrSentinel(this Grid grid, int row, int column)
    {
        // When this count is 1, every row index folds to 0, so row 7 reads row 0. Otherwise row
        // must be below the count.
        if (grid.__n6f1c6e2311e7a94cd75b9ebd() == 1)
        {
            row = 0;
        }
        else if (grid.__n6f1c6e2311e7a94cd75b9ebd() <= row)
        {
            return OutOfRangeSentinel;
        }

        if (grid.__n0acad58483633e3f2b2f8a57() == 1)
        {
            column = 0;
        }
        else if (grid.__n0acad58483633e3f2b2f8a57() <= column)
        {
            return OutOfRangeSentinel;
        }

        // Any exception from the indexer, not only range errors, is mapped to the sentinel.
        try
        {
            return grid[row, column];
        }
        catch
        {
            return OutOfRangeSentinel;
        }
    }

    /// <summary>
    /// Lazily yields (row, column) pairs bounded by the same two counts. With two rows and three
    /// columns, column-major gives (0,0),(1,0),(0,1)…, and row-major gives (0,0),(0,1),(0,2)….
    /// </summary>
    public static IEnumerable<(int, int)> EnumerateIndices(this Grid grid, bool columnMajor)
    {
        if (columnMajor)
        {
            for (var outer = 0; outer < grid.__n0acad58483633e3f2b2f8a57(); outer++)
            {
                for (var inner = 0; inner < grid.__n6f1c6e2311e7a94cd75b9ebd(); inner++)
                {
                    yield return (inner, outer);
                }
            }
        }
        else
        {
            for (var outer = 0; outer < grid.__n6f1c6e2311e7a94cd75b9ebd(); outer++)
            {
                for (var inner = 0; inner < grid.__n0acad58483633e3f2b2f8a57(); inner++)
                {
                    yield return (outer, inner);
                }
            }
        }
    }
}
