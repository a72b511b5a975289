/// <summary>
/// Pairs a value with a flag that only the constructor sets. A default instance reports no value.
/// One built from, or implicitly converted from, any T reports a value, even when that T is null.
/// </summary>
internal struct CachedValue<T>
{
	public CachedValue(T value)
	{
		this.value = value;
		hasValue = true;
	}

	[System.Diagnostics.DebuggerBrowsable(
		System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T value;

	[System.Diagnostics.DebuggerBrowsable
		(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool hasValue;

	public readonly bool HasValue() =>
		hasValue;

	public T GetValue() =>
		value;

	public static implicit operator CachedValue<T>(T value) =>
		new CachedValue<T>(value);

	public static implicit operator T(CachedValue<T> value) =>
		value.GetValue();
}
