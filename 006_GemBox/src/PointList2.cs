/*
 * Presents a flat PdfArray of numbers as a list of Background pairs, where pair k lives in array
 * slots 2k and 2k+1. The base collection calls the Read, Write, Insert and Remove overrides, which
 * turn pair indexes into slot indexes and wrap each coordinate in a NumericObject. A static
 * constructor registers a factory so that DataSource2 can turn a PdfArray into a PointList2. Each
 * instance links itself back from its array.
 */
using System;

internal sealed class PointList2 : EntryCollectionBase<Background>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly PdfArray store;

    static PointList2()
    {
        DataSource2.bnmd(TypeFactory.axrj<PointList2>(new Func<PdfArray, PointList2>(InstanceFactory.Instance.Create)));
    }

    private PointList2(PdfArray a)
        : base(DoubleVector.avem)
    {
        store = a;
        // Back-link from the array to the list that wraps it.
        store.cyty = this;
    }

    public PointList2()
        : this(PdfArray.cdkw())
    {
    }

    /// <summary>
    /// Passes twice the pair count to cdkw, because each point takes two slots.
    /// </summary>
    internal PointList2(int i)
        : this(PdfArray.cdkw(i * 2))
    {
    }

    internal sealed override DataSource2 Source
    {
        get
        {
            return store;
        }
    }

    internal sealed override PdfArray GetStore()
    {
        return store;
    }

    private protected override int PairCount()
    {
        // Integer division, so an odd trailing slot is not counted as a pair; 5 slots give 2
        // pairs.
        return store.Count / 2;
    }

    private protected override int RawCount()
    {
        return store.cptc();
    }

    private protected override Background ReadPairAt(int a)
    {
        if (a < 0 || a >= PairCount())
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737478), a, StringFormatter.amem(0, PairCount() - 1));
        }

        // Turns the pair index into a slot index; pair 3 reads slots 6 and 7.
        a *= 2;

        return new Background(((NumericObject)store.cdlk(a, blti)).GetValue(), ((NumericObject)store.cdlk(a + 1, blti)).GetValue());
    }

    private protected override void WritePairAt(int a, Background b)
    {
        if (a < 0 || a >= PairCount())
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737489), a, StringFormatter.amem(0, PairCount() - 1));
        }

        a *= 2;

        store[a, blti] = NumericObject.Create(b.bkrr());
        store[a + 1, blti] = NumericObject.Create(b.bkrs());
    }

    private protected override void InsertPairAt(int a, Background b)
    {
        // Unlike read and write, a == PairCount is allowed here, which appends after the last
        // pair.
        if (a < 0 || a > PairCount())
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864737516), a, StringFormatter.amem(0, PairCount()));
        }

        a *= 2;

        // Inserting the first coordinate at 2a and then the second at 2a+1 leaves them adjacent
        // and in order.
        store.cdlo(a, blti, NumericObject.Create(b.bkrr()));
        store.cdlo(a + 1, blti, NumericObject.Create(b.bkrs()));
    }

    private protected override void RemovePairAt(int a)
    {
        a *= 2;

        // The second slot is removed first so that slot a still holds the first coordinate. No
        // range check is done here.
        store.RemoveAt(a + 1);
        store.RemoveAt(a);
    }

    private protected override void ClearPairs()
    {
        store.Clear();
    }

    private protected override int FindPairIndex(Background a)
    {
        // Linear search using Background.Equals; returns the first matching pair index, or -1 if
        // none matches.
        for (var i = 0; i < PairCount(); i++)
        {
            if (a.Equals(ReadPairAt(i)))
            {
                return i;
            }
        }

        return -1;
    }

    private protected override Background ParseEntry(Operand a)
    {
        throw new System.NotSupportedException();
    }

    private protected override Operand FormatEntry(Background a)
    {
        throw new System.NotSupportedException();
    }

    public void AddPoint(double a, double b)
    {
        Add(new Background(a, b));
    }

    [Serializable]
    private sealed class InstanceFactory
    {
        public static readonly InstanceFactory Instance = new InstanceFactory();

        public InstanceFactory()
        {
        }

        internal PointList2 Create(PdfArray a)
        {
            return new PointList2(a);
        }
    }
}
