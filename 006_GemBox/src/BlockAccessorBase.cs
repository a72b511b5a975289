/*
 * Abstract TreeValue subtype that only declares members for block-shaped data: getters for counts,
 * sizes, capacity, offset, stride, length, padding and sort state, and operations that copy or
 * move a span between two buffers, plus a range test. Every member is abstract, so all numbers and
 * all transfer semantics come from subclasses.
 */
#nullable disable

internal abstract class BlockAccessorBase : TreeValue
{
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int ElementCount();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int ElementSize();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int RowCount();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool IsSorted();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int ColumnCount();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Capacity();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Offset();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Stride();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Length();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int BlockSize();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Padding();

    /// <summary>
    /// Source and destination each carry their own offset, stride and length, so one call can
    /// transfer between differently laid out buffers; start, count and the untyped state take
    /// whatever meaning a subclass gives them.
    /// </summary>
    public abstract void CopyBlock(object source, int sourceOffset, int sourceStride, int sourceLength, object destination, int destinationOffset, int destinationStride, int destinationLength, object state, int start, int count);

    public abstract void MoveBlock(object source, int sourceOffset, int sourceStride, int sourceLength, object destination, int destinationOffset, int destinationStride, int destinationLength, object state, int start, int count);

    public abstract bool IsInRange(int value, int lower, int upper);

    protected BlockAccessorBase()
    {
    }
}
