internal sealed partial class ValueSet<T0> : cf<T0> where T0 : struct, System.IEquatable<T0> {
    public ValueSet() {
    }
    public ValueSet(System.Collections.Generic.IEnumerable<T0> e) : base(e) {
    }
    static ValueSet() {
        // The shared Empty instance is built once for each closed generic type, before
        // ValueSet<T0> is first used.
        ValueSet<T0>.Empty = ValueSet<T0>.CreateEmpty();
    }
    private static ValueSet<T0> CreateEmpty() {
        ValueSet<T0> e = new ValueSet<T0>();
        e.wu((object)null);
        return e;
    }
    public bool Equals(ValueSet<T0> e) {
        // Equality is decided entirely by the inherited aid comparison.
        return aid(e);
    }
}
