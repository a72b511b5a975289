/*
 * A read-only view that reaches values through a list of positions: its length is the index count
 * and item i is values[indices[i]]. For example, values [a, b, c] with indices [2, 0] yields c,
 * then a.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct IndexedView<T> where T : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArraySlice2<T> values;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArraySlice2<int> indices;

    public IndexedView(in ArraySlice2<T> values, in ArraySlice2<int> indices)
    {
        // The guard compares counts only, so values must be at least as long as indices.
        Guard.MustBeGreaterThanOrEqualTo(values.GetCount(), indices.GetCount(), ResourceStrings.GetString(-1865260619));
        this.values = values;
        this.indices = indices;
    }

    public int GetLength()
    {
        return indices.GetCount();
    }

    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T this[int index]
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => values[indices[index]];
    }
}
