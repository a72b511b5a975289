/// <summary>
/// Pairs an integer position with a value of any type; both are readonly fields set once by the
/// constructor and read through getters.
/// </summary>
internal struct IndexedValue2<T0> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int index;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 value;

	public IndexedValue2(int index, T0 value) {
		this.index = index;
		this.value = value;
	}

	public readonly int GetIndex() => this.index;

	public readonly T0 GetValue() => this.value;
}
