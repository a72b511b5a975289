internal partial class QuadPointCollection : CollectionBase<QuadPoints>
{
    /// <summary>
    /// Supplies the flat coordinate list through GetItems. SetItems(null) is how an emptied
    /// collection detaches that list.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IValueReference owner;
    /// <summary>
    /// May be null. When set, every change to the points calls Invalidate on it.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly AnnotationBase annotation;

    internal QuadPointCollection(IValueReference valueOwner, AnnotationBase ownerAnnotation)
      : base(null)
    {
        owner = valueOwner;
        annotation = ownerAnnotation;
    }

    internal sealed override IValueReference GetOwner() => owner;

    internal sealed override ObjectCollectionBase Source => throw new System.NotSupportedException();

    internal sealed override PdfArray2 GetOwnerEntries() => owner.GetItems();

    /// <summary>
    /// Each item takes eight numbers, four x,y pairs. A list of 16 gives 2 items, a trailing
    /// partial group is not counted, and no list gives 0.
    /// </summary>
    private protected sealed override int GetItemCount()
    {
        ListKinds points = this.GetPoints();
        return points == null ? 0 : points.Count / 8;
    }

    private protected sealed override int GetEntryCount() => owner.GetItems()?.GetCount() ?? 0;

    private protected sealed override QuadPoints GetItem(int index)
    {
        if (index < 0 || index >= GetItemCount())
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535455388), (object)index, FormatHelper.FormatRange((object)0, (object)(GetItemCount() - 1)));
        ListKinds points = this.GetPoints();
        // Converts the item index into a list offset; for example, item 2 starts at element 16.
        index *= 8;
        // Consecutive pairs become Point1 to Point4, each built from x then y.
        QuadPoints item = new QuadPoints(new ColorValue(points[index], points[index + 1]), new ColorValue(points[index + 2], points[index + 3]), new ColorValue(points[index + 4], points[index + 5]), new ColorValue(points[index + 6], points[index + 7]));
        this.OnItemRead(ref item);
        return item;
    }

    private protected sealed override void SetItem(int index, QuadPoints item)
    {
        if (index < 0 || index >= GetItemCount())
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535455585), (object)index, FormatHelper.FormatRange((object)0, (object)(GetItemCount() - 1)));
        // The writing hook runs before the values are stored, so a derived class can change what
        // lands in the list.
        this.OnItemWriting(ref item);
        ListKinds points = this.GetPoints();
        index *= 8;
        points[index] = item.Point1.GetX();
        points[index + 1] = item.Point1.GetY();
        points[index + 2] = item.Point2.GetX();
        points[index + 3] = item.Point2.GetY();
        points[index + 4] = item.Point3.GetX();
        points[index + 5] = item.Point3.GetY();
        points[index + 6] = item.Point4.GetX();
        points[index + 7] = item.Point4.GetY();
        annotation?.Invalidate();
    }

    private protected sealed override void InsertItem(int index, QuadPoints item)
    {
        // The index may equal the count, which appends after the last item.
        if (index < 0 || index > GetItemCount())
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535455606), (object)index, FormatHelper.FormatRange((object)0, (object)GetItemCount()));
        this.OnItemWriting(ref item);
        ListKinds points = this.GetOrCreatePoints();
        index *= 8;
        // Each insert lands one place after the previous one, so the eight numbers keep their x,y
        // order at the new offset.
        points.Insert(index, item.Point1.GetX());
        points.Insert(index + 1, item.Point1.GetY());
        points.Insert(index + 2, item.Point2.GetX());
        points.Insert(index + 3, item.Point2.GetY());
        points.Insert(index + 4, item.Point3.GetX());
        points.Insert(index + 5, item.Point3.GetY());
        points.Insert(index + 6, item.Point4.GetX());
        points.Insert(index + 7, item.Point4.GetY());
        annotation?.Invalidate();
    }

    private protected sealed override void RemoveItem(int index)
    {
        ListKinds points = this.GetPoints();
        if (points == null)
            return;
        // Called only for its range check, which throws for a bad index before anything is
        // removed.
        this.GetItem(index);
        index *= 8;
        // Removing from the highest offset downward keeps the lower offsets pointing at the same
        // elements.
        for (int offset = 7; offset >= 0; --offset)
            points.RemoveAt(index + offset);
        // An emptied list is detached from the owner rather than left as an empty array.
        if (points.Count == 0)
            owner.SetItems(null);
        annotation?.Invalidate();
    }

    private protected sealed override void ClearItems()
    {
        ListKinds points = this.GetPoints();
        if (points == null)
            return;
        points.Clear();
        this.GetOwner().SetItems(null);
        annotation?.Invalidate();
    }

    private protected sealed override int IndexOfItem(QuadPoints item)
    {
        int count = this.GetItemCount();
        for (int index = 0; index < count; ++index)
        {
            if (item.Equals(this.GetItem(index)))
                return index;
        }
        return -1;
    }

    /// <summary>
    /// Items are stored as flat numbers rather than as single values, so both per-value conversion
    /// paths throw.
    /// </summary>
    private protected sealed override QuadPoints FromValue(Value2 value) => throw new System.NotSupportedException();

    private protected sealed override Value2 ToValue(QuadPoints item) => throw new System.NotSupportedException();

    /// <summary>
    /// Derived classes may adjust an item here after it is read; the base class does nothing.
    /// </summary>
    private protected virtual void OnItemRead(ref QuadPoints item)
    {
    }

    private protected virtual void OnItemWriting(ref QuadPoints item)
    {
    }

    /// <summary>
    /// Returns the axis-aligned box around every coordinate pair in the list, as x, y, width and
    /// height. It returns the default rectangle when fewer than two numbers exist.
    /// </summary>
    internal BoundingRect GetBounds()
    {
        ListKinds points = this.GetPoints();
        if (points == null || points.Count < 2)
            return default(BoundingRect);
        double minX = points[0];
        double minY = points[1];
        double maxX = minX;
        double maxY = minY;
        int count = points.Count;
        // Even positions hold x values and odd positions hold y values. For points (1,5) and (3,2)
        // the result is x 1, y 2, width 2, height 3.
        for (int index = 2; index < count; index += 2)
        {
            double x = points[index];
            if (x < minX)
                minX = x;
            if (x > maxX)
                maxX = x;
        }
        for (int index = 3; index < count; index += 2)
        {
            double y = points[index];
            if (y < minY)
                minY = y;
            if (y > maxY)
                maxY = y;
        }
        return new BoundingRect(minX, minY, maxX - minX, maxY - minY);
    }
}
