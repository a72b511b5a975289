/// <exclude/>
internal abstract class BoxWriter : DrawingWriter3
{
    /// <summary>
    /// Subclasses supply the actual writing of a named stream from the object map.
    /// </summary>
    public abstract void Write(IObjectMap map, string name, System.IO.Stream stream);

    protected BoxWriter(InternalContext context)
    {
        this.context = context;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected readonly InternalContext context;

    /// <summary>
    /// Treats the looked-up box as insets from the entry size: for anzz() 100, left 10 and right 5
    /// the width is 100 - (10 + 5) = 85; the height uses aoab(), bottom and top the same way.
    /// </summary>
    protected static FloatRect ComputeBounds(IObjectMap map, int index, object key)
    {
        BoundingBox6 box = map.Lookup(index, key);
        // A NaN in the box gives FloatRect.Empty rather than a rectangle of NaN values.
        if (box.HasNaN())
            return FloatRect.Empty;

        SizeD size = map.GetEntry(index);
        return new FloatRect((float)box.GetLeft(), (float)box.GetBottom(), (float)(size.anzz() - (box.GetLeft() + box.GetRight())), (float)(size.aoab() - (box.GetBottom() + box.GetTop())));
    }
}
