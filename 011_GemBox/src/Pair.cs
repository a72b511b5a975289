internal sealed class Pair<T0, T1> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 second;
    [System.Diagnostics.DebuggerHidden]
    public Pair(T0 first, T1 second) {
        this.first = first;
        this.second = second;
    }
    public T0 GetFirst() {
        return first;
    }
    public T1 GetSecond() {
        return second;
    }
    /// <summary>
    /// A reference check comes first; otherwise both members are compared with their default
    /// comparers, so null members compare equal to null.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj) {
        Pair<T0, T1> other = obj as Pair<T0, T1>;
        return this == other || other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second);
    }
    /// <summary>
    /// The first hash is combined before the second, so swapping the two values usually changes the
    /// hash. The multiplication may overflow and wrap, which is expected here.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode() {
        return (39445865 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
    }
    /// <summary>
    /// A null member is formatted as an empty value rather than throwing.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    public override string ToString() {
        return string.Format(null, StringTable.GetString(-1060706165), first?.ToString(), second?.ToString());
    }
}
