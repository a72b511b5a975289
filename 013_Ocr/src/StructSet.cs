internal sealed partial class StructSet<T0> : ValueCollectionBase<T0> where T0 : struct, System.IEquatable<T0> {
    public StructSet() { }
    public StructSet(System.Collections.Generic.IEnumerable<T0> c) : base(c) { }
    /// <summary>
    /// Runs once per closed type, so each T0 gets its own hjq instance built by CreateEmpty.
    /// </summary>
    static StructSet() { hjq = CreateEmpty(); }
    private static StructSet<T0> CreateEmpty() {
        StructSet<T0> c = new StructSet<T0>();
        c.__n571961d573650b3a1bdbef62(null);
        return c;
    }
    /// <summary>
    /// Typed overload that hands the comparison to iqn.
    /// </summary>
    public bool Equals(StructSet<T0> c) { return iqn(c); }
}
