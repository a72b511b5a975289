internal sealed partial class ValueSet<T0> : SetBase<T0> where T0 : struct, System.IEquatable<T0> {
    public ValueSet() {
    }

    public ValueSet(System.Collections.Generic.IEnumerable<T0> e) : base(e) {
    }

    /// <summary>
    /// Runs once per closed type, such as ValueSet&lt;int&gt;, so each T0 gets its own Empty,
    /// assigned before the type's first use.
    /// </summary>
    static ValueSet() {
        ValueSet<T0>.Empty = ValueSet<T0>.CreateEmpty();
    }

    public bool Equals(ValueSet<T0> e) {
        return SetEquals(e);
    }
}
