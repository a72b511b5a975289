/*
 * Splits a grid's rows and columns into pages and yields one GridPage for each pair of row page
 * and column page. Rows are split along the available height and columns along the available
 * width. The split uses either a fixed scale or a scale derived from a target page count, and the
 * scale used is handed back. Both splits run on GridPaginatorAutomaton, which walks the items in
 * order, repeats header items at the top of later pages and records each page as an array of item
 * indices.
 */
namespace External.Rendering.GridRendering
{
    using System;
    using System.Collections.Generic;

    using GemBox.Drawing;

    internal static class GridPaginator
    {
        public static IEnumerable<GridPage> Paginate(Grid grid, bool fitToPage, int fitWidthToPages, int fitHeightToPages, double scaleFactor, bool downThenOverPageOrder, Size availableSize, GridRow[] rows, GridColumn[] columns, out double resolvedScaleFactor)
        {
            Paginate(fitToPage, fitWidthToPages, fitHeightToPages, scaleFactor, availableSize, rows, columns,
                out var rowPages, out var columnPages, out resolvedScaleFactor);

            return OrderPages(grid, downThenOverPageOrder, rowPages, columnPages);
        }

        private static IEnumerable<GridPage> OrderPages(Grid grid, bool downThenOverPageOrder, IList<int[]> rowPages, IList<int[]> columnPages)
        {
            // Down-then-over yields every row page of the first column strip before moving to the
            // next strip; otherwise each row strip is finished across all column pages first.
            if (downThenOverPageOrder)
                for (var j = 0; j < columnPages.Count; j++)
                    for (var i = 0; i < rowPages.Count; i++)
                        yield return new GridPage(grid, rowPages[i], columnPages[j]);
            else
                for (var j = 0; j < rowPages.Count; j++)
                    for (var i = 0; i < columnPages.Count; i++)
                        yield return new GridPage(grid, rowPages[j], columnPages[i]);
        }

        private static void Paginate(bool fitToPage, int fitWidthToPages, int fitHeightToPages, double scaleFactor,
            Size availableSize, GridRow[] rows, GridColumn[] columns, out IList<int[]> rowPages,
            out IList<int[]> columnPages, out double resolvedScaleFactor)
        {
            // Fit-to-page mode needs at least one positive page count; otherwise the given
            // scaleFactor is used, with 1 as the fallback for zero or less.
            if (fitToPage && (fitWidthToPages > 0 || fitHeightToPages > 0))
            {
                // Only a width limit is set: the column split fixes the scale, and rows are then
                // broken at that scale, honoring break-before marks.
                if (fitHeightToPages == 0)
                {
                    columnPages = FitToPages(columns, fitWidthToPages, availableSize.Width, out resolvedScaleFactor);
                    rowPages = FitToScale(rows, availableSize.Height, resolvedScaleFactor, respectBreaks: true);
                }
                else if (fitWidthToPages == 0)
                {
                    rowPages = FitToPages(rows, fitHeightToPages, availableSize.Height, out resolvedScaleFactor);
                    columnPages = FitToScale(columns, availableSize.Width, resolvedScaleFactor, respectBreaks: true);
                }
                else
                {
                    // Both limits are set: the smaller of the two scales wins so that both limits
                    // hold, and the other direction is re-split at it with break-before marks
                    // ignored.
                    rowPages = FitToPages(rows, fitHeightToPages, availableSize.Height, out var rowScaleFactor);
                    columnPages = FitToPages(columns, fitWidthToPages, availableSize.Width, out var columnScaleFactor);

                    if (rowScaleFactor < columnScaleFactor)
                    {
                        resolvedScaleFactor = rowScaleFactor;
                        columnPages = FitToScale(columns, availableSize.Width, resolvedScaleFactor, respectBreaks: false);
                    }
                    else
                    {
                        resolvedScaleFactor = columnScaleFactor;

                        // Row pages from FitToPages are kept when the row scale equals the
                        // requested scaleFactor and is not 1; otherwise rows are re-split at the
                        // column scale.
                        if (!(rowScaleFactor == scaleFactor && rowScaleFactor != 1))
                            rowPages = FitToScale(rows, availableSize.Height, resolvedScaleFactor, respectBreaks: false);
                    }
                }
            }
            else
            {
                resolvedScaleFactor = scaleFactor > 0 ? scaleFactor : 1.0;

                rowPages = FitToScale(rows, availableSize.Height, resolvedScaleFactor, respectBreaks: true);
                columnPages = FitToScale(columns, availableSize.Width, resolvedScaleFactor, respectBreaks: true);
            }
        }

        /// <summary>
        /// Greedy split at a fixed scale: items join the current page until the next scaled length
        /// would exceed availableLength. The first item of each page is taken without a check, so
        /// an oversized item still gets a page. Example with limit 100, scale 1 and lengths 40, 40,
        /// 40: 40 and 80 fit, 120 does not, giving pages [0,1] and [2].
        /// </summary>
        private static IList<int[]> FitToScale(GridRowColumn[] items, double availableLength, double scaleFactor, bool respectBreaks)
        {
            var automaton = new GridPaginatorAutomaton(items, respectBreaks);
            var length = automaton.PeekNext().Length * scaleFactor;

            automaton.PushNext();

            while (true)
            {
                var item = automaton.PeekNext();

                if (item == null)
                {
                    if (!FitToScaleNextPage(automaton, scaleFactor, ref length))
                        break;

                    continue;
                }

                length += item.Length * scaleFactor;

                if (length > availableLength)
                {
                    // We should always have at least header rows or columns with only one page.
                    while (!automaton.HasAnyNonHeader)
                        automaton.PushNext();

                    if (FitToScaleNextPage(automaton, scaleFactor, ref length))
                        continue;

                    break;
                }

                automaton.PushNext();
            }

            return automaton.Pages;
        }

        /// <summary>
        /// Closes the page and, when items remain, opens the next page with its first item. That
        /// item is a repeated header if one was seen, and length is reset to its scaled length.
        /// </summary>
        private static bool FitToScaleNextPage(GridPaginatorAutomaton automaton, double scaleFactor, ref double length)
        {
            if (automaton.PushNextPage())
            {
                length = automaton.PeekNext().Length * scaleFactor;
                automaton.PushNext();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The scale only ever shrinks: a largest page of 250 in 200 gives 0.8, while 150 in 200
        /// stays at 1.
        /// </summary>
        private static IList<int[]> FitToPages(GridRowColumn[] items, int maxPageCount, double availableLength, out double scaleFactor)
        {
            var pages = FitToPages(items, maxPageCount, out var maxPageSize);

            scaleFactor = maxPageSize > availableLength ? availableLength / maxPageSize : 1.0;

            return pages;
        }

        /// <summary>
        /// Starts with one page holding all items and their total length, then re-splits using the
        /// previous largest page as the limit. Every page of an accepted split is shorter than that
        /// limit, so the limit keeps dropping until a split needs too many pages. Example with four
        /// items of 30 and two pages: limits 120 and 90 give largest pages 90 and 60; limit 60
        /// needs three pages, so [0,1],[2,3] with 60 is kept.
        /// </summary>
        private static IList<int[]> FitToPages(GridRowColumn[] items, int maxPageCount, out double maxPageSize)
        {
            IList<int[]> pages = new List<int[]>();

            var singlePage = new int[items.Length];
            for (var i = 0; i < singlePage.Length; i++)
                singlePage[i] = i;
            pages.Add(singlePage);

            var newLargestPageLength = 0.0;
            foreach (var row in items)
                newLargestPageLength += row.Length;

            while (FitToPages(items, maxPageCount, newLargestPageLength, out var newPages, out var localNewLargestPageLength))
            {
                pages = newPages;
                newLargestPageLength = localNewLargestPageLength;
            }

            maxPageSize = newLargestPageLength;

            return pages;
        }

        /// <summary>
        /// Makes one pass with largestPageLength as an exclusive limit: a page closes once adding
        /// the next item would reach it. Returns false once maxPageCount pages are closed with
        /// items left; otherwise returns true with the longest page length. Repeated headers count
        /// towards page length.
        /// </summary>
        private static bool FitToPages(GridRowColumn[] items, int maxPageCount, double largestPageLength, out IList<int[]> pages, out double newLargestPageLength)
        {
            newLargestPageLength = 0.0;

            var automaton = new GridPaginatorAutomaton(items, respectBreaks: false);
            var length = 0.0;

            while (true)
            {
                var item = automaton.PeekNext();

                if (item == null)
                    break;
               
                if (length + item.Length >= largestPageLength)
                {
                    if (length > newLargestPageLength)
                        newLargestPageLength = length;

                    var pushedNext = automaton.PushNextPage();
                    if (automaton.Pages.Count >= maxPageCount && pushedNext)
                    {
                        pages = automaton.Pages;
                        return false;
                    }
                    if (!pushedNext)
                    {
                        pages = automaton.Pages;
                        return true;
                    }

                    length = 0;
                }
                else
                {
                    length += item.Length;
                    automaton.PushNext();
                }
            }

            if (length > newLargestPageLength)
                newLargestPageLength = length;

            //We must not have a page with only headers
            if (automaton.HasAnyNonHeader)
                automaton.PushNextPage();

            pages = automaton.Pages;

            return true;
        }

        /// <summary>
        /// Header items are recorded as they are taken and replayed in order at the start of each
        /// later page. With respectBreaks, a break-before item ends the page, but only once the
        /// page holds a non-header item.
        /// </summary>
        private sealed class GridPaginatorAutomaton
        {
            private readonly GridRowColumn[] items;
            private readonly bool respectBreaks;
            public IList<int[]> Pages { get; private set; }

            private readonly List<int> currentPage = new List<int>();
            private readonly List<int> headers = new List<int>();
            /// <summary>
            /// current is the index of the last item taken from the sequence, and pageStart is its
            /// value when the last page closed; starting both at -1 lets the first item count as
            /// content.
            /// </summary>
            private int current = -1;
            private int pageStart = -1;

            public GridPaginatorAutomaton(GridRowColumn[] items, bool respectBreaks)
            {
                Pages = new List<int[]>();
                this.items = items;
                this.respectBreaks = respectBreaks;
            }

            public bool HasAnyNonHeader => current > pageStart;

            /// <summary>
            /// PushNext applies the same rules, so a push always takes what the preceding peek
            /// returned.
            /// </summary>
            public GridRowColumn PeekNext()
            {
                if (currentPage.Count < headers.Count)
                    return items[headers[currentPage.Count]];

                if (current + 1 < items.Length && !IsBreakBeforeNext())
                    return items[current + 1];

                return null;
            }

            private bool IsBreakBeforeNext() => respectBreaks && items[current + 1].IsBreakBefore && HasAnyNonHeader;
            
            public void PushNext()
            {
                if (currentPage.Count < headers.Count)
                {
                    currentPage.Add(headers[currentPage.Count]);
                    return;
                }

                if (current + 1 < items.Length && !IsBreakBeforeNext())
                {
                    current++;

                    currentPage.Add(current);

                    if (items[current].IsHeader)
                        headers.Add(current);
                }
            }

            public bool PushNextPage()
            {
                Pages.Add(currentPage.ToArray());
                currentPage.Clear();

                pageStart = current;

                return current + 1 < items.Length;
            }
        }
    }
}
