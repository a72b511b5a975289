using System;
using System.Diagnostics;

/// <summary>
/// Equality compares all three values in order. ToString joins them with a separator taken from the
/// resource strings.
/// </summary>
internal readonly struct IntTriple : IEquatable<IntTriple> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int second;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int third;

    public IntTriple(int first, int second, int third) {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public int GetFirst() => first;
    public int GetSecond() => second;
    public int GetThird() => third;

    /// <summary>
    /// Indicates whether the object is equal to another.
    /// </summary>
    /// <param name="other">The object to compare.</param>
    /// <returns><c>true</c> when this object is equal to <paramref name="other"/>, otherwise <c>false</c>.</returns>
    public bool Equals(IntTriple other) => GetFirst() == other.GetFirst() && GetSecond() == other.GetSecond() && GetThird() == other.GetThird();

    /// <summary>
    /// Casts this object to a string.
    /// </summary>
    /// <returns>The resulting string.</returns>
    public override string ToString() => string.Join(ResourceStrings.ResolveString(1898442050), GetFirst(), GetSecond(), GetThird());
}
