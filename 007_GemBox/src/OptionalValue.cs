/// <summary>
/// Pairs a value with a flag saying whether one was supplied; default(OptionalValue&lt;T&gt;)
/// reports no value, and the implicit conversions let it stand in for T.
/// </summary>
internal struct OptionalValue<T>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T _value;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool _hasValue;

	public OptionalValue(T value)
	{
		// Any argument, null included, counts as present.
		this._value = value;
		this._hasValue = true;
	}

	public readonly bool HasValue() => this._hasValue;

	/// <summary>
	/// Returns default(T) when unset, with no check.
	/// </summary>
	public T GetValue() => this._value;

	// User-defined conversions to-from type.
	public static implicit operator OptionalValue<T>(T value) => new OptionalValue<T>(value);

	public static implicit operator T(OptionalValue<T> optionalValue) => optionalValue.GetValue();
}
