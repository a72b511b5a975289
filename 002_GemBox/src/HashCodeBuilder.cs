/// <summary>
/// Wrapper around System.HashCode that implements IEnumerable&lt;int&gt; only so
/// collection-initializer syntax can call Add; enumerating it throws. Because it is a struct,
/// copies keep their own hash state.
/// </summary>
internal struct HashCodeBuilder : System.Collections.Generic.IEnumerable<int>
{
    #region Fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.HashCode hash;

    #endregion

    #region Methods

    public void Add(int value) => hash.Add(value);

    /// <summary>
    /// A null value is hashed as 0, so null and 0 give the same hash.
    /// </summary>
    public void Add(int? value) => hash.Add(value.GetValueOrDefault());

    /// <summary>
    /// ToHashCode is meant to be read once per builder when this conversion runs.
    /// </summary>
    public static implicit operator int(HashCodeBuilder builder) =>
        builder.hash.ToHashCode();

    System.Collections.Generic.IEnumerator<int> System.Collections.Generic.IEnumerable<int>.GetEnumerator() => throw new System.NotSupportedException(ResourceStrings.ResolveString(1898178859));

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => throw new System.NotSupportedException(ResourceStrings.ResolveString(1898178859));

    #endregion
}
