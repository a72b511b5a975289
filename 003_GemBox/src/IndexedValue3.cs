/*
 * Immutable pairing of an integer index with a value of any type, set once in the constructor and
 * read back through GetIndex and GetValue.
 */
using System.Diagnostics;

internal readonly struct IndexedValue3<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T value;

	public IndexedValue3(int index, T value)
	{
		this = default(IndexedValue3<T>);
		this.index = index;
		this.value = value;
	}

	public readonly int GetIndex()
	{
		return index;
	}

	public readonly T GetValue()
	{
		return value;
	}
}
