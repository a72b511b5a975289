internal struct OptionalValue<T0>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 _value;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool _hasValue;

	public OptionalValue(T0 value)
	{
		this._value = value;
		this._hasValue = true;
	}

	public readonly bool HasValue() => this._hasValue;

	public T0 GetValue() => this._value;

	// User-defined conversions to-from type.
	public static implicit operator OptionalValue<T0>(T0 value) => new OptionalValue<T0>(value);

	public static implicit operator T0(OptionalValue<T0> optionalValue) => optionalValue.GetValue();
}
