/// <summary>
/// Wraps a value together with a flag saying whether one was supplied. A default instance has
/// HasValue false, while the constructor and the implicit conversion from T0 set the flag.
/// Converting back to T0 returns the stored value even when the flag is false.
/// </summary>
internal struct LazyValue<T0> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 storedValue;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool hasValue;

    public LazyValue(T0 value) {
        storedValue = value;
        hasValue = true;
    }

    public readonly bool HasValue() {
        return hasValue;
    }

    public T0 GetValue() {
        return storedValue;
    }

    public static implicit operator LazyValue<T0>(T0 value) {
        return new LazyValue<T0>(value);
    }

    public static implicit operator T0(LazyValue<T0> lazy) {
        return lazy.GetValue();
    }
}
