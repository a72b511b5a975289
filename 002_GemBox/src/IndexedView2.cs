/*
 * Reads items indirectly: position i of the view yields the item at the index stored in position i
 * of the index view, so the count is the number of indexes and not the number of items.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

#nullable disable
/// <summary>
/// Provides access to items through an index lookup.
/// </summary>
/// <typeparam name="T0">The type of items in the collection.</typeparam>
internal readonly struct IndexedView2<T0> where T0 : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayView<T0> __items;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayView<int> __indexes;

    public IndexedView2(in ArrayView<T0> items, in ArrayView<int> indexes)
    {
        Guard2.RequireLessThan(items.GetLength(), indexes.GetLength(), ResourceStrings.ResolveString(1898421090));
        this.__items = items;
        this.__indexes = indexes;
    }

    public int GetCount() => this.__indexes.GetLength();

    [IndexerName("Items")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T0 this[int index]
    {
        // Example: with items [a, b, c] and indexes [2, 2, 0], positions 0 and 1 both give c and
        // position 2 gives a, so items can repeat or be left out.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this.__items[this.__indexes[index]];
    }
}
#nullable restore
