using System;
using System.Collections;
using System.Collections.Generic;
internal struct OffsetEntry : IEquatable<OffsetEntry>
{
    private readonly int index;
    private readonly XRefEntry range;
    internal OffsetEntry(int index,
                         XRefEntry range)
    {
        this.index = index;
        this.range = range;
    }

    public readonly int GetIndex()
        => index;

    public readonly XRefEntry GetRange()
        => range;

    internal static readonly IComparer<OffsetEntry> Comparer = new IndexComparer();

    internal static IEnumerable<OffsetEntry> Ranges(IEnumerable<CellPosition> positions,
                                                    int end)
    {
        var current = new CellPosition(0, 65535);
        var any = false;

        foreach (var position in positions)
        {
            yield return new OffsetEntry(current.GetRow(), new XRefEntry(XRefEntryType.Free, position.GetRow(), current.GetColumn()));
            current = new CellPosition(position.GetRow(), position.GetColumn() + 1);
            any = true;
        }

        if (any)
            yield return new OffsetEntry(current.GetRow(), new XRefEntry(XRefEntryType.Free, end, current.GetColumn()));
    }

    public bool Equals(OffsetEntry other)
        => GetIndex() == other.GetIndex() && GetRange() == other.GetRange();

    public override bool Equals(object? obj)
        => obj is OffsetEntry other && Equals(other);

    public override int GetHashCode()
        => HashBuilder.Combine(GetIndex(), GetRange().GetHashCode());

    public override string ToString()
        => FormatHelper.FormatText(StringTable.GetLabel(-535404647), new object[] { GetIndex(), GetRange() });

    public static bool operator ==(OffsetEntry left,
                                   OffsetEntry right)
        => left.Equals(right);

    public static bool operator !=(OffsetEntry left,
                                   OffsetEntry right)
        => !(left == right);
    private sealed class IndexComparer : IComparer<OffsetEntry>
    {
        public int Compare(OffsetEntry x,
                           OffsetEntry y)
            => x.GetIndex() - y.GetIndex();
    }
}
