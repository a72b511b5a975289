/// <summary>
/// Immutable pairing of an int index with a value of T, readable through two getters. Only code in
/// the same assembly can construct it.
/// </summary>
internal readonly struct IndexedValue<T>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int index;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T value;

	public int GetIndex()
	{
		return index;
	}

	public T GetValue()
	{
		return value;
	}

	internal IndexedValue(int index, T value)
	{
		this.index = index;
		this.value = value;
	}
}
