/*
 * Computes a pivot table rank value. For the item being evaluated, it reads the cached numbers of
 * all items in its group and returns the 1-based position of its value among them, ascending or
 * descending. RankSource decides which items form the group and where each value is read from. A
 * group that is not found, or a current item without a value, yields null.
 */
using GemBox.Spreadsheet.PivotTables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

internal sealed class RankCalculator : CachedValueReader
{
    private readonly bool ascending;
    private readonly RankSource rankSource;

    public RankCalculator(bool ascending, PivotTableLayout layout, PivotField field, IPivotItemCollection items, IPivotItemCollection rowItems, IPivotItemCollection columnItems)
        : base(items)
    {
        this.ascending = ascending;
        this.rankSource = new RankSource(layout, field, rowItems, columnItems);
    }

    /// <summary>
    /// Tied values share the better rank, because the current value is placed before the first
    /// other value it does not lose to. For example, ascending with others 3, 5, 8 and current 5:
    /// index 0 fails (5 &gt; 3) and index 1 passes, giving 2. A current value of 9 passes nowhere
    /// and gives 4.
    /// </summary>
    public override object ConvertValue(ValuePair value)
    {
        int position;
        double? currentValue;
        if (this.rankSource.GetPosition(value) <= RankSource.RankPosition.ItemsNotFound)
        {
            return null;
        }
        WorksheetItem current = this.rankSource.GetCurrentItem(value);
        IList<WorksheetItem> items = this.rankSource.GetItems(value);
        // Holds every value except the current item's, ordered by the chosen comparer; its
        // capacity is the group size minus the current item.
        SortedRanks<double> others = new SortedRanks<double>(items.Count - 1, this.ascending ? Comparer<double>.Default : (IComparer<double>)new DescendingComparer<double>());
        currentValue = null;
        foreach (WorksheetItem item in items)
        {
            object cached = this.ReadCachedValue(this.rankSource.GetValue(value, item));
            // Items without a cached value are left out, so they neither get a rank nor push other
            // items down.
            if (cached != null)
            {
                double number = Convert.ToDouble(cached, CultureInfo.InvariantCulture);
                if (item == current)
                {
                    currentValue = new double?(number);
                }
                else
                {
                    others.Add(number);
                }
            }
        }
        // A current item with no cached value gets no rank.
        if (!currentValue.HasValue)
        {
            return null;
        }
        for (position = 0; position < others.Count; position++)
        {
            if (this.ascending)
            {
                double? ascendingValue = currentValue;
                double other = others[position];
                if ((ascendingValue.GetValueOrDefault() <= other) && ascendingValue.HasValue)
                {
                    return position + 1;
                }
            }
            else
            {
                double? descendingValue = currentValue;
                double other = others[position];
                if ((descendingValue.GetValueOrDefault() >= other) && descendingValue.HasValue)
                {
                    return position + 1;
                }
            }
        }
        return others.Count + 1;
    }

    /// <summary>
    /// Reverses the default ordering for descending ranks by negating its comparison result.
    /// </summary>
    private sealed class DescendingComparer<T> : IComparer<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Comparer<T> defaultComparer = Comparer<T>.Default;

        public DescendingComparer()
        {
        }

        public int Compare(T x, T y)
        {
            return -this.defaultComparer.Compare(x, y);
        }
    }
}

/// <summary>
/// Owns its own scope collection and works out its position by asking the owning context for its
/// index on every call.
/// </summary>
internal sealed class ChartContext
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly WorkbookContext4 context;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly KeyedItemCollection scope;

    internal ChartContext(WorkbookContext4 context)
    {
        this.context = context;
        this.scope = new KeyedItemCollection(null);
    }

    public KeyedItemCollection GetScope()
    {
        return this.scope;
    }

    public int GetPosition()
    {
        return this.context.IndexOf(this);
    }
}
