/*
 * Presents a flat list of numbers as a collection of ColorValue pairs, where pair i sits in slots
 * 2i and 2i+1 of the list from GetPoints, so Count is half that list's length. Get and set check
 * the index against Count, then read or write both slots. Insert and remove change both slots in
 * an order that keeps the slot arithmetic valid. Each mutation that changes something then invokes
 * the optional changed callback. Emptying the list calls SetItems(null) on the owner, and element
 * conversion throws NotSupportedException.
 */
using System;
using System.Diagnostics;

internal sealed partial class IndexRangeList : CollectionBase<ColorValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IValueReference owner;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Action changed;

    internal IndexRangeList(IValueReference a, Action b = null)
        : base(null)
    {
        owner = a;
        changed = b;
    }

    internal override IValueReference GetContainer()
    {
        return owner;
    }

    internal override ObjectCollectionBase Source => throw new System.NotSupportedException();

    internal override PdfArray2 GetSourceData()
    {
        return owner.GetItems();
    }

    private protected override int Count()
    {
        ListKinds points = GetPoints();
        // A null list means nothing is stored, as after ClearRanges, and counts as zero pairs.
        if (points == null)
        {
            // Cleared
            return 0;
        }

        return points.Count / 2;
    }

    private protected override int GetSourceCount()
    {
        return (GetContainer().GetItems()?.GetCount()).GetValueOrDefault();
    }

    private protected override ColorValue GetRange(int a)
    {
        if (a < 0 || a >= Count())
        {
            throw new ArgumentOutOfRangeException("A_0", a, FormatHelper.FormatRange(0, Count() - 1));
        }

        ListKinds pts = GetPoints();

        // Converts a pair index to a slot index: pair 3 starts at slot 6 and ends at slot 7.
        a *= 2;
        return new ColorValue(pts[a], pts[a + 1]);
    }

    private protected override void SetRange(int a, ColorValue b)
    {
        if (a < 0 || a >= Count())
        {
            throw new ArgumentOutOfRangeException("A_0", a, FormatHelper.FormatRange(0, Count() - 1));
        }

        ListKinds pts = GetPoints();

        a *= 2;
        pts[a] = b.GetFirst();
        pts[a + 1] = b.GetSecond();

        changed?.Invoke();
    }

    private protected override void InsertRange(int a, ColorValue b)
    {
        // Unlike get and set, a equal to Count is allowed here and appends after the last pair.
        if (a < 0 || a > Count())
        {
            throw new ArgumentOutOfRangeException("A_0", a, FormatHelper.FormatRange(0, Count()));
        }

        ListKinds pts = GetOrCreatePoints();

        a *= 2;
        pts.Insert(a, b.GetFirst());
        pts.Insert(a + 1, b.GetSecond());

        changed?.Invoke();
    }

    private protected override void RemoveRangeAt(int a)
    {
        ListKinds pts = GetPoints();
        if (pts != null)
        {
            a *= 2;
            // The second slot is removed first; removing slot a first would shift the second value
            // into a, and the next RemoveAt would then drop the wrong value.
            pts.RemoveAt(a + 1);
            pts.RemoveAt(a);
            if (pts.Count == 0)
            {
                owner.SetItems(null);
            }

            changed?.Invoke();
        }
    }

    private protected override void ClearRanges()
    {
        ListKinds pts = GetPoints();
        if (pts != null)
        {
            pts.Clear();
            GetContainer().SetItems(null);

            changed?.Invoke();
        }
    }

    private protected override int IndexOfRange(ColorValue a)
    {
        for (int i = 0; i < Count(); i++)
        {
            if (a.Equals(GetRange(i)))
            {
                return i;
            }
        }

        return -1;
    }

    private protected override ColorValue FromElement(Value2 a)
    {
        throw new System.NotSupportedException();
    }

    private protected override Value2 ToElement(ColorValue a)
    {
        throw new System.NotSupportedException();
    }
}
