/// <summary>
/// A list of two-coordinate points kept flat in a PdfArray, where point i occupies array slots 2i
/// (X) and 2i+1 (Y). Every read, write, insert and removal doubles the point index to reach its
/// slots, so the pairs stay adjacent. The static constructor registers a factory that wraps an
/// existing PdfArray as a PointList. Conversions between one item and a single PdfValue throw,
/// because each point spans two values.
/// </summary>
internal sealed class PointList : EnumerableView<BlendMode3> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly PdfArray storage;

    /// <summary>
    /// Runs once per type, before first use, so wrapping PdfArrays is possible as soon as PointList
    /// is touched.
    /// </summary>
    static PointList() {
        ObjectSource.Register(PdfObjectFactory.ForArray<PointList>(a => new PointList(a)));
    }

    private PointList(PdfArray a) : base(NumberSeries.Default) {
        storage = a;
        storage.Owner = this;
    }

    public PointList()
        : this(PdfArray.Create()) {
    }

    /// <summary>
    /// Sizes the array for a points at two numbers each: for example, 5 points give
    /// PdfArray.Create(10).
    /// </summary>
    internal PointList(int a)
        : this(PdfArray.Create(a * 2)) {
    }

    internal sealed override ObjectSource Source {
        get {
            return storage;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sealed override PdfArray Storage() {
        return storage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override int GetCount() {
        // Integer division: an array holding 7 numbers reports 3 points.
        return storage.Count / 2;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override int Capacity() {
        return storage.GetCapacity();
    }

    private protected override BlendMode3 GetItemAt(int a) {
        if (a < 0 || a >= GetCount()) {
            throw new
                System.ArgumentOutOfRangeException(
                    StringTable.GetString(-1061129831),
                    a,
                    RangeFormatter.FormatRange(0, GetCount() - 1));
        }

        // Turns the point index into its X slot: for example, point 2 reads slots 4 and 5.
        a *= 2;
        return new BlendMode3(
            ((NumericValue)storage.GetItem(a, Context)).GetDouble(),
            ((NumericValue)storage.GetItem(a + 1, Context)).GetDouble());
    }

    private protected override void SetItemAt(int a, BlendMode3 b) {
        if (a < 0 || a >= GetCount()) {
            throw new
                System.ArgumentOutOfRangeException(
                    StringTable.GetString(-1061129748),
                    a,
                    RangeFormatter.FormatRange(0, GetCount() - 1));
        }

        a *= 2;
        storage[a, Context] =
            NumericValue.Create(b.GetX());
        storage[a + 1, Context] =
            NumericValue.Create(b.GetY());
    }

    private protected override void InsertItemAt(int a, BlendMode3 b) {
        // a may equal Count, which appends the point at the end.
        if (a < 0 || a > GetCount()) {
            throw new
                System.ArgumentOutOfRangeException(
                    StringTable.GetString(-1061129753),
                    a,
                    RangeFormatter.FormatRange(0, GetCount()));
        }

        a *= 2;
        storage.Insert(
            a,
            Context,
            NumericValue.Create(b.GetX()));
        // Y goes at a+1, right after the X just inserted, keeping the pair together.
        storage.Insert(
            a + 1,
            Context,
            NumericValue.Create(b.GetY()));
    }

    private protected override void RemoveItemAt(int a) {
        a *= 2;
        // Removes Y first so that X stays at index a; removing X first would shift Y down to a.
        storage.RemoveAt(a + 1);
        storage.RemoveAt(a);
    }

    private protected override void ClearItems() {
        storage.Clear();
    }

    private protected override int IndexOfItem(BlendMode3 a) {
        // Linear scan that reads each point and compares it with BlendMode3.Equals, returning the
        // first match or -1.
        for (int b = 0; b < GetCount(); b++) {
            if (a.Equals(GetItemAt(b))) {
                return b;
            }
        }

        return -1;
    }

    private protected override BlendMode3 ToItem(
        PdfValue a) {
        throw new System.NotSupportedException();
    }

    private protected override PdfValue ToKey(
        BlendMode3 a) {
        throw new System.NotSupportedException();
    }

    public void AddPoint(double a, double b) {
        Add(new BlendMode3(a, b));
    }
}
