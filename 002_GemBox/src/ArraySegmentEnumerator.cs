/*
 * Enumerates the count elements of an array that start at offset. The cursor sits one before the
 * start until the first MoveNext, and Current yields default once the cursor has reached the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#nullable disable
internal sealed class ArraySegmentEnumerator<T0> : IEnumerator<T0>, IEnumerator, IDisposable
{

    private T0[] items;

    private int start;

    private int end;

    private int index;

    public ArraySegmentEnumerator(T0[] array, int offset, int count)
    {
        this.items = array;
        this.start = offset;
        this.end = offset + count;
        this.index = this.start - 1;
    }

    public T0 Current
    {
        get
        {
            return this.index < this.end ? this.items[this.index] : default(T0);
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return this.Current;
        }
    }

    public bool MoveNext()
    {
        // The cursor stops at end, so calling MoveNext again after the last element keeps
        // returning false.
        if (this.index < this.end)
            ++this.index;
        return this.index < this.end;
    }

    public void Reset()
    {
        this.index = this.start - 1;
    }

    public void Dispose()
    {
    }
}
