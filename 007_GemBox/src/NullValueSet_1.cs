internal sealed partial class NullValueSet<T> : ValueSetBase<T> where T : struct, System.IEquatable<T> {
    public NullValueSet() {
    }
    public NullValueSet(System.Collections.Generic.IEnumerable<T> values) : base(values) {
    }
    /// <summary>
    /// Runs once per closed type T before first use, so each NullValueSet&lt;T&gt; shares one
    /// nullSetInstance built by CreateNullSet.
    /// </summary>
    static NullValueSet() {
        NullValueSet<T>.nullSetInstance = NullValueSet<T>.CreateNullSet();
    }
    private static NullValueSet<T> CreateNullSet() {
        NullValueSet<T> set = new NullValueSet<T>();
        // The cast gives null the static type object for overload resolution.
        set.xb((object)null);
        return set;
    }
    public bool Equals(NullValueSet<T> other) {
        return arp(other);
    }
}
