using System;
using System.Collections.Generic;
using System.Diagnostics;

internal struct GlyphSpan<T> : IEnumerator<T>
{
    /// <summary>Holds the array.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T[] items;
    /// <summary>Holds the count.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int count;
    /// <summary>Holds the current item.</summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T current;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index;

    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphSpan{T}"/> structure with the specified array and count.
    /// </summary>
    internal GlyphSpan(T[] array, int count)
    {
        items = array;
        this.count = count;
        current = default!;
        index = 0;
    }

    /// <summary>
    /// Returns the current element from the enumeration.
    /// </summary>
    public T Current => current;

    /// <summary>
    /// Moves to the next element in the enumeration.
    /// </summary>
    public bool MoveNext()
    {
        // Past the end, Current reads default until Reset.
        if (index >= count)
        {
            current = default!;
            return false;
        }
        else
        {
            // Only the first count elements are visited. A count above the array length makes this
            // index throw. As a mutable struct, each copy advances on its own.
            current = items[index];
            index += 1;
            return true;
        }
    }

    object System.Collections.IEnumerator.Current => current!;

    void System.Collections.IEnumerator.Reset()
    {
        current = default!;
        index = 0;
    }

    void IDisposable.Dispose()
    {
        // Nothing to do here.
    }
}
