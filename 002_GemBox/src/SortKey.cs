/*
 * Stores a priority, index, row and column for ordering items. Compare looks only at priority and
 * index, and row and column play no part in the ordering.
 */
using System.Diagnostics;

internal struct SortKey
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int priority;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int row;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int column;

    private SortKey(SortKey other)
    {
        SetPriority(other.GetPriority());
        SetIndex(other.GetIndex());
        SetRow(other.GetRow());
        SetColumn(other.GetColumn());
    }

    public readonly int GetPriority()
    {
        return priority;
    }

    public void SetPriority(int value)
    {
        priority = value;
    }

    public readonly int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public readonly int GetRow()
    {
        return row;
    }

    public void SetRow(int value)
    {
        row = value;
    }

    public readonly int GetColumn()
    {
        return column;
    }

    public void SetColumn(int value)
    {
        column = value;
    }

    /// <summary>
    /// A higher priority sorts first, and equal priorities fall back to index. For example,
    /// priority 5 against 3 gives -1, and two keys of priority 2 with index 4 against 7 also give
    /// -1, so the lower index comes first.
    /// </summary>
    public static int Compare(SortKey x, SortKey y)
    {
        if (x.GetPriority() > y.GetPriority())
        {
            return -1;
        }
        else if (x.GetPriority() < y.GetPriority())
        {
            return 1;
        }
        else if (x.GetIndex() >= y.GetIndex())
        {
            return 1;
        }

        return -1;
    }
}
