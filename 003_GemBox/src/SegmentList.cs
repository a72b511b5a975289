/// <summary>
/// List of bbt path items that belongs to a kkc owner. The public IList mutators tell the owner
/// through cgnk after a change, while the internal builders AddRectangle, AddMoveTo, AddCurve and
/// Transform change items without telling it. Other helpers test the items, recognise the
/// three-item rectangle shape that AddRectangle writes, and pass each item to a canvas with the end
/// point of the item before it.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<bbt>))]
internal sealed class SegmentList : System.Collections.Generic.IList<bbt> {

    #region Constructors

    internal SegmentList(kkc owner) : this(owner, new System.Collections.Generic.List<bbt>()) {
        this.owner = owner;
    }

    /// <summary>
    /// Keeps the given list itself, not a copy, so later changes made through that list show up
    /// here without notifying the owner.
    /// </summary>
    internal SegmentList(kkc owner, System.Collections.Generic.List<bbt> items) {
        this.owner = owner;
        this.items = items;
    }

    #endregion


    #region Methods

    public int Count {
        get { return items.Count; }
    }

    public bbt this[int index] {
        get { return items[index]; }
        set {
            // Assigning an equal item leaves the list untouched and sends no notification.
            if (!items[index].Equals(value)) {
                items[index] = value;
                NotifyChanged();
            }
        }
    }

    public void Add(bbt item) {
        items.Add(item);
        NotifyChanged();
    }

    internal void AddRectangle(ColorValue start, double x, double y) {
        // x and y are absolute positions, where the first ColorValue argument pairs with bgln()
        // and the second with bglo(): start (1,2) with x 5 and y 7 adds (5,2), (5,7) and (1,7).
        items.Add(new bbt(new ColorValue(x, start.bglo())));
        items.Add(new bbt(new ColorValue(x, y)));
        items.Add(new bbt(new ColorValue(start.bgln(), y)));
    }

    internal void AddMoveTo(ColorValue point) {
        items.Add(new bbt(point));
    }

    internal void AddCurve(ColorValue first, ColorValue second, ColorValue third) {
        items.Add(new bbt(first, second, third));
    }

    public void Insert(int index, bbt item) {
        items.Insert(index, item);
        NotifyChanged();
    }

    public void RemoveAt(int index) {
        items.RemoveAt(index);
        NotifyChanged();
    }

    public bool Remove(bbt item) {
        int index = IndexOf(item);
        if (index >= 0) {
            RemoveAt(index);
            return true;
        }
        return false;
    }

    public void Clear() {
        // Clearing an already empty list sends no notification.
        if (items.Count > 0) {
            items.Clear();
            NotifyChanged();
        }
    }

    public bool Contains(bbt item) {
        return items.Contains(item);
    }

    public int IndexOf(bbt item) {
        return items.IndexOf(item);
    }

    public void CopyTo(bbt[] array, int arrayIndex) {
        items.CopyTo(array, arrayIndex);
    }

    public System.Collections.Generic.IEnumerator<bbt> GetEnumerator() {
        return items.GetEnumerator();
    }

    internal static System.Collections.Generic.List<bbt> FromPoints(System.Collections.Generic.IList<ColorValue> points, int startIndex) {
        // startIndex must not exceed points.Count, or the negative capacity throws.
        var result = new System.Collections.Generic.List<bbt>(points.Count - startIndex);

        for (int i = startIndex, l = points.Count; i < l; i++)
            result.Add(new bbt(points[i]));

        return result;
    }

    internal void Transform(in AffineTransform transform) {
        for (int i = 0, l = items.Count; i < l; i++)
            items[i] = items[i].zgk(in transform);
    }

    private void NotifyChanged() {
        owner.cgnk();
    }

    internal bool ContainsFlagged() {
        return items.Exists(static a => a.zgj());
    }

    internal bool AllSegmentsMatch(ColorValue point) {
        // An empty list returns true.
        return items.TrueForAll(b => b.zgl(point));
    }

    internal bool TryGetRectangleOffsets(ColorValue start, out double width, out double height) {
        // Matches three zgi() items where the first keeps start's bglo(), the second keeps the
        // first's bgln(), and the third keeps the second's bglo() and returns to start's bgln(),
        // the shape AddRectangle writes; for its example, width is 5 - 1 = 4 and height 7 - 2 = 5.
        if (items.Count == 3) {
            bbt pointA = items[0];
            if (pointA.zgi() && Comparers.aofu.Equals(start.bglo(), pointA.zgf().bglo())) {
                bbt pointB = items[1];
                if (pointB.zgi() && Comparers.aofu.Equals(pointA.zgf().bgln(), pointB.zgf().bgln())) {
                    bbt pointC = items[2];
                    if (pointC.zgi() && Comparers.aofu.Equals(pointB.zgf().bglo(), pointC.zgf().bglo()) && Comparers.aofu.Equals(pointC.zgf().bgln(), start.bgln())) {
                        width = pointA.zgf().bgln() - start.bgln();
                        height = pointC.zgf().bglo() - start.bglo();
                        return true;
                    }
                }
            }
        }

        // A failed match reports NaN for both sizes.
        height = width = double.NaN;
        return false;
    }

    internal void ApplyTransform(IVectorCanvas canvas, ColorValue current) {
        for (int i = 0; i < items.Count; i++) {
            bbt item = items[i];
            item.zgm(canvas, current);
            // Each item is handed the previous item's end point, beginning with current.
            current = item.zgf();
        }
    }
    #endregion

    #region Properties implementations

    bool System.Collections.Generic.ICollection<bbt>.IsReadOnly {
        get { return false; }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
    #endregion


    #region Instance fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly kkc owner;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<bbt> items;

    #endregion
}
