/// <summary>
/// Wrapper base that implements IEquatableStructure by forwarding every member to the wrapped Inner
/// instance. A subclass overrides only the members it wants to change and inherits pass-through
/// behaviour for the rest. Resize and Rebuild are the only mutating members. After delegating, they
/// refresh CachedLength from Length(), which is virtual, so an overridden Length in a subclass
/// decides the cached value.
/// </summary>
internal abstract class IFilterSource : IEquatableStructure
{
    /// <summary>
    /// Snapshot of Length() taken after the last Resize or Rebuild. The constructor leaves it at
    /// zero until one of those runs.
    /// </summary>
    protected internal int CachedLength;

    /// <summary>
    /// The structure every pass-through member delegates to. The constructor stores it as given,
    /// without a null check, so a null inner fails on the first forwarded call.
    /// </summary>
    protected internal IEquatableStructure Inner;

    protected internal IFilterSource(IEquatableStructure inner)
    {
        this.Inner = inner;
    }

    public virtual int ColorCount()
    {
        return this.Inner.ColorCount();
    }
    public virtual int Size()
    {
        return this.Inner.Size();
    }
    public virtual int MaxIndex()
    {
        return this.Inner.MaxIndex();
    }
    public virtual int MinValue()
    {
        return this.Inner.MinValue();
    }
    public virtual int Depth()
    {
        return this.Inner.Depth();
    }
    public virtual int Rank()
    {
        return this.Inner.Rank();
    }
    public virtual int Flags()
    {
        return this.Inner.Flags();
    }
    public virtual int Length()
    {
        return this.Inner.Length();
    }
    public virtual int Offset()
    {
        return this.Inner.Offset();
    }
    public virtual int Stride()
    {
        return this.Inner.Stride();
    }
    public virtual int Layers()
    {
        return this.Inner.Layers();
    }
    public virtual int Version()
    {
        return this.Inner.Version();
    }
    public virtual int GetValueAt(int index)
    {
        return this.Inner.GetValueAt(index);
    }
    public virtual int GetIndexOf(int value)
    {
        return this.Inner.GetIndexOf(value);
    }
    public virtual int ComputeRange(int first, int second)
    {
        return this.Inner.ComputeRange(first, second);
    }
    public virtual int ComputeOffset(int first, int second)
    {
        return this.Inner.ComputeOffset(first, second);
    }
    public virtual int ToLevel(int value)
    {
        return this.Inner.ToLevel(value);
    }
    public virtual int ToIndex(int value)
    {
        return this.Inner.ToIndex(value);
    }
    public virtual int ToCount(int value)
    {
        return this.Inner.ToCount(value);
    }
    public virtual void Resize(int first, int second)
    {
        this.Inner.Resize(first, second);
        this.CachedLength = this.Length();
    }
    public virtual void Rebuild()
    {
        this.Inner.Rebuild();
        this.CachedLength = this.Length();
    }
    public virtual IntPoint Transform(IntPoint point)
    {
        return this.Inner.Transform(point);
    }
    public virtual int GetStep(int value)
    {
        return this.Inner.GetStep(value);
    }
    public virtual int GetBias(int value)
    {
        return this.Inner.GetBias(value);
    }
    public virtual IntPoint Convert(IntPoint point)
    {
        return this.Inner.Convert(point);
    }
    public virtual int ComputeLength()
    {
        return this.Inner.ComputeLength();
    }
}
