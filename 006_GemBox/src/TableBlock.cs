/// <summary>
/// Pairs a text plex with its border geometry and decides whether the table's formatting differs
/// from the empty default.
/// </summary>
internal sealed class TableBlock
    : ComponentPair<BorderGeometry, TextPlex>
{
    public TableBlock(TextPlex plex)
        : base(plex.GetGeometry(), plex) { }

    private static bool AllSpanned(System.Collections.ObjectModel.ReadOnlyCollection<LayoutItem> items) {
        for (int i = 0; i < items.Count; ++i) {
            LayoutItem item = items[i];

            if (!item.GetStyle().IsSpanned()) {
                return false;
            } 

            // Skips the cells covered by the span. A span of 2 at index 0 moves i to 2, and the
            // loop increment makes index 3 the next item checked.
            i += item.GetCells()[0].GetSpan();
        }
        return true;
    }
    internal bool HasFormattingChanges()
    {
        if (GetSecondary().HasChanges()) {
            return true;
        }

        System.Collections.ObjectModel.ReadOnlyCollection<LayoutItem> items = GetSecondary().GetTable().GetItems();
        int emptyCount = System.Linq.Enumerable.Count<LayoutItem>(items, item => item.GetStyle().IsEmpty());
        // A table whose items are all spanned counts as unchanged, even if some of their styles
        // are non-empty.
        if (AllSpanned(items)) {
            return false;
        }

        if (items.Count != emptyCount) {
            return true;
        }

        System.Collections.ObjectModel.ReadOnlyCollection<LayoutItem> primaryItems = GetPrimary().GetItems();
        int primaryEmptyCount = System.Linq.Enumerable.Count<LayoutItem>(primaryItems, item => item.GetStyle().IsEmpty());
        if (primaryItems.Count != primaryEmptyCount) {
            return true;
        }

        return false;
    }
}
