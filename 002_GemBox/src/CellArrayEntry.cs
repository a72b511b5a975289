/*
 * Wraps a non-null array of Cell values as an element tagged MultiLocalizedUnicode, with a curve
 * kind that defaults to Unknown. Equality checks the base element state first and then compares
 * the cells pairwise in order, so two entries holding separate arrays of equal cells are equal.
 */
using System;

internal sealed class CellArrayEntry : ElementBase, IEquatable<CellArrayEntry>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Cell[] items;

    public CellArrayEntry(Cell[] items)
        : this(items, CurveKind.Unknown)
    {
    }

    public CellArrayEntry(Cell[] items, CurveKind kind)
        : base(IccTagType.MultiLocalizedUnicode, kind)
    {
        // A null array is rejected here, so GetItems, equality and hashing never see null.
        this.items = items ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408419));
    }

    public Cell[] GetItems()
    {
        return items;
    }

    public override bool Equals(ElementBase other)
    {
        CellArrayEntry entry = other as CellArrayEntry;

        return entry != null && Equals(entry);
    }

    public bool Equals(CellArrayEntry other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // SequenceEqual also compares lengths, and it is order-sensitive, so cells [a, b] and [b,
        // a] make unequal entries.
        return base.Equals((ElementBase)other) && GetItems().AsSpan().SequenceEqual(other.GetItems());
    }

    public override bool Equals(object obj)
    {
        CellArrayEntry entry = obj as CellArrayEntry;

        return entry != null && Equals(entry);
    }

    public override int GetHashCode()
    {
        // The hash combines each cell in order, so content-equal entries with separate arrays
        // hash alike.
        HashCode hash = default;
        hash.Add(ihc());
        foreach (Cell cell in GetItems())
        {
            hash.Add(cell);
        }

        return hash.ToHashCode();
    }
}
