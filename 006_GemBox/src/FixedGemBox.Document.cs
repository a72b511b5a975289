internal sealed partial class ValueSet<T0> : EquatableList<T0>
  where T0 : struct, System.IEquatable<T0>
{
	public ValueSet() { }
	public ValueSet(System.Collections.Generic.IEnumerable<T0> a) : base(a) { }
  /// <summary>
  /// Runs once per closed type, so each T0 gets its own shared EmptyInstance, built before any
  /// static member of that type is used.
  /// </summary>
  static ValueSet() => ValueSet<T0>.EmptyInstance = ValueSet<T0>.CreateEmptyInstance();
  private static ValueSet<T0> CreateEmptyInstance()
  {
    ValueSet<T0> a = new ValueSet<T0>();
    a.Configure(null);
    return a;
  }
    public bool Equals(ValueSet<T0> a) => this.EqualsCore(a);

    protected override bool ElementsEqual(
      System.Collections.Generic.IList<T0> a,
      System.Collections.Generic.IList<T0> b)
  {
    return ListComparer.SequenceEqual<T0>(a, b);
  }

    protected override void AddElementHashes( ref HashCodeCombiner a,  System.Collections.Generic.IList<T0> b)
  {
    // Feeds every element's hash in index order, so two lists with the same elements in the same
    // order give the same hash, matching ElementsEqual.
    for (int index = 0; index < b.Count; ++index)
      a.Add(b[index].GetHashCode());
  }
}
