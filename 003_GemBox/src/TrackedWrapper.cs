/*
 * Abstract wrapper around an integer buffer: each virtual member forwards to the wrapped buffer,
 * and subclasses override only what they need and must supply CreateLookup. It also stores the
 * buffer's Height in lastValue after each SetPosition or Reset.
 */
using System.Runtime.CompilerServices;

abstract class TrackedWrapper : IIntegerBuffer
{
    /// <summary>
    /// Written only by SetPosition and Reset, through the virtual Height(), so a subclass override
    /// of Height changes what is stored.
    /// </summary>
    protected internal int lastValue;
    /// <summary>
    /// Protected and writable, so replacing it sends all later forwarded calls to the new buffer.
    /// </summary>
    protected internal IIntegerBuffer inner;

    public abstract ColorSpace CreateLookup(int first, int second);

    /// <summary>
    /// There is no null check; a null inner makes the first forwarded call throw
    /// NullReferenceException.
    /// </summary>
    protected internal TrackedWrapper(IIntegerBuffer inner)
    {
        this.inner = inner;
    }

    [SpecialName]
    public virtual int MinValue()
    {
        return inner.MinValue();
    }

    [SpecialName]
    public virtual int MaxValue()
    {
        return inner.MaxValue();
    }

    [SpecialName]
    public virtual int Width()
    {
        return inner.Width();
    }

    [SpecialName]
    public virtual int Height()
    {
        return inner.Height();
    }

    [SpecialName]
    public virtual int Depth()
    {
        return inner.Depth();
    }

    [SpecialName]
    public virtual int Count()
    {
        return inner.Count();
    }

    public virtual int GetIndexAt(int index)
    {
        return inner.GetIndexAt(index);
    }

    public virtual int GetStride(int index)
    {
        return inner.GetStride(index);
    }

    public virtual int GetNextIndex(int index)
    {
        return inner.GetNextIndex(index);
    }

    public virtual int GetPreviousIndex(int index)
    {
        return inner.GetPreviousIndex(index);
    }

    public virtual int GetWrapIndex(int index)
    {
        return inner.GetWrapIndex(index);
    }

    public virtual int GetMirrorIndex(int index)
    {
        return inner.GetMirrorIndex(index);
    }

    public virtual int MapIndex(int x, int y, int z)
    {
        return inner.MapIndex(x, y, z);
    }

    public virtual int MapPosition(int x, int y, int z)
    {
        return inner.MapPosition(x, y, z);
    }

    public virtual int GetCellOffset(int x, int y)
    {
        return inner.GetCellOffset(x, y);
    }

    public virtual int GetPixelOffset(int x, int y)
    {
        return inner.GetPixelOffset(x, y);
    }

    /// <summary>
    /// The inner buffer moves first, so the recorded Height reflects the new position.
    /// </summary>
    public virtual void SetPosition(int x, int y)
    {
        inner.SetPosition(x, y);
        lastValue = Height();
    }

    /// <summary>
    /// As in SetPosition, lastValue is refreshed only after the inner buffer has been reset.
    /// </summary>
    public virtual void Reset()
    {
        inner.Reset();
        lastValue = Height();
    }

    public virtual ElementState Process(ElementState state)
    {
        return inner.Process(state);
    }

    public virtual int GetBlockIndex(int x, int y)
    {
        return inner.GetBlockIndex(x, y);
    }

    public virtual int GetBlockOffset(int x, int y)
    {
        return inner.GetBlockOffset(x, y);
    }

    public virtual int GetLevel(int index)
    {
        return inner.GetLevel(index);
    }

    public virtual int GetDepthAt(int index)
    {
        return inner.GetDepthAt(index);
    }

    public virtual ElementState Adjust(ElementState state)
    {
        return inner.Adjust(state);
    }

    public virtual int GetAdjustment()
    {
        return inner.GetAdjustment();
    }
}
