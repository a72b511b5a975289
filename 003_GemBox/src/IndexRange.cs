/*
 * Abstract base that stores an inclusive first and last index plus an inner start and end, and
 * leaves subrange and region lookup to subclasses.
 */
using System;

internal abstract class IndexRange : ReferenceValue, Expression, IIndexRange
{
    private int firstIndex;
    private int lastIndex;
    private int innerStart;
    private int innerEnd;

    protected IndexRange(IIndexRange range, int innerStart, int innerEnd)
    {
        // A null range is rejected with ArgumentException before any field is read.
        if (range == null)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535697002));
        }
        // Copies the bounds out of range and keeps no reference to it.
        firstIndex = range.FirstIndex();
        lastIndex = range.__nbef96e6da5696cfa652c7ed4();
        this.innerStart = innerStart;
        this.innerEnd = innerEnd;
    }

    protected IndexRange(int firstIndex, int lastIndex, int innerStart, int innerEnd)
    {
        this.firstIndex = firstIndex;
        this.lastIndex = lastIndex;
        this.innerStart = innerStart;
        this.innerEnd = innerEnd;
    }

    /// <summary>
    /// A single index becomes a range whose first and last index are equal, so GetCount returns 1.
    /// </summary>
    protected IndexRange(int index, int innerStart, int innerEnd):this(index, index, innerStart, innerEnd)
    {
    }

    /// <summary>
    /// The count is inclusive: first 2 and last 5 give 4, and a last index below the first gives
    /// zero or less.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount()
    {
        return lastIndex - firstIndex + 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int FirstIndex()
    {
        return firstIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int __nbef96e6da5696cfa652c7ed4()
    {
        return lastIndex;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetInnerStart()
    {
        return innerStart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int __n529e264917d55fefea695aaa()
    {
        return innerEnd;
    }

    public abstract Expression GetSubrange(int index);

    public abstract IGridMatrix GetRegion(int firstRow, int firstColumn, int lastRow, int lastColumn);
}
