/*
 * Presents items through an index table. Element i is items[indices[i]], returned by reference so
 * callers can change the underlying item in place, and the view's length is the number of indices.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct IndexedView3<T> where T : struct
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BufferSegment<T> items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BufferSegment<int> indices;

	public IndexedView3(in BufferSegment<T> items, in BufferSegment<int> indices)
	{
		Guard2.RequireLessThan(items.mxg(), indices.mxg(), ResourceStrings.ResolveString(1898421090));

		this.items = items;
		this.indices = indices;
	}

	public int GetLength()
	{
		return indices.mxg();
	}

	[System.Runtime.CompilerServices.IndexerName("Element")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ref T this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get => ref items[indices[index]];
	}
}
