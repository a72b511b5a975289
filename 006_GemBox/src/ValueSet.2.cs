/// <summary>
/// Holds struct values, built empty or from a sequence; the static constructor stores one shared
/// empty instance in Empty.
/// </summary>
internal sealed class ValueSet<T> : ValueSetBase<T> where T : struct, System.IEquatable<T> {
    public ValueSet() {
    }
    public ValueSet(System.Collections.Generic.IEnumerable<T> values) : base(values) {
    }
    static ValueSet() {
        ValueSet<T>.Empty = ValueSet<T>.CreateEmpty();
    }
    private static ValueSet<T> CreateEmpty() {
        ValueSet<T> set = new ValueSet<T>();
        set.MakeReadOnly(null);
        return set;
    }
    /// <summary>
    /// Equality is decided by the base class's ContentEquals.
    /// </summary>
    public bool Equals(ValueSet<T> other) {
        return ContentEquals(other);
    }
}
