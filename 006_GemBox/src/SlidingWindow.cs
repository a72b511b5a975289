/*
 * Base for self-typed views over a contiguous range of a shared list. Child windows reuse the root
 * source with absolute offsets, and the measure is computed once by the subclass and then cached.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal abstract class SlidingWindow<T0, T1> where T1 : SlidingWindow<T0, T1>
{
    private readonly ListSlice2<T0> items;
    private double? measure;

    public abstract T1 CreateWindow(int offset, int length);

    protected abstract double ComputeMeasure();

    protected SlidingWindow(IList<T0> source)
    {
        items = new ListSlice2<T0>(source);
    }

    protected SlidingWindow(T1 parent, int offset, int length)
    {
        var parentItems = parent.items;

        // The child slice is built over the parent's underlying source, not the parent slice, so
        // offset is absolute.
        items = new ListSlice2<T0>(parentItems.GetSource(), offset, length);
    }

    public IList<T0> AsList()
    {
        return items;
    }

    public T0 First()
    {
        // Returns default for an empty window instead of throwing.
        return items.Count > 0 ? AsList()[0] : default;
    }

    public T0 Last()
    {
        return items.Count > 0 ? AsList()[items.Count - 1] : default;
    }

    public int Offset()
    {
        return items.GetOffset();
    }

    public int Count()
    {
        return items.Count;
    }

    public double Measure()
    {
        // ComputeMeasure runs on the first call only, and later calls return the cached value.
        return measure ?? (measure = ComputeMeasure()) ?? 0;
    }

    public IEnumerable<T1> Windows(int windowLength)
    {
        // Yields every full-length run at absolute offsets: offset 2, count 5 and length 3 give
        // windows at 2, 3 and 4. A length above the count yields none, and length 0 yields count+1
        // empty windows.
        for (var index = 0; index + windowLength <= items.Count; index++)
        {
            yield return CreateWindow(items.GetOffset() + index, windowLength);
        }
    }

    public override string ToString()
    {
        // Prints the first and last absolute indices, so an empty window shows a last index one
        // below its offset.
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865252092), items.GetOffset(), items.GetOffset() + items.Count - 1);
    }
}
